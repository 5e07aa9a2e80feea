/*
 * A WPF on-screen digit keyboard whose constructor loads twelve key images from a folder under the
 * current directory. A mouse press on any key image sends that image's Tag string to every
 * onKeyboardClick subscriber held in the delegate field m. A timer tick switches currentImage from
 * its "on" picture back to its "off" picture and then stops the timer. Dispose releases the timer.
 */
using System;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Forms = System.Windows.Forms;


namespace UI
{
    /// <summary>
    /// Interaction logic for NumberKeyboardLorraRelControl.xaml
    /// </summary>
    public partial class NumberKeyboardLorraRelControl : UserControl, IDisposable
    {
        public NumberKeyboardLorraRelControl()
        {
            InitializeComponent();

            // An exception from any load is swallowed, so construction still succeeds and the
            // images after the failing one stay unset.
            try
            {
                image_1.Source = BitmapCacher.GetImage(PATH + "1.png");
                image_2.Source = BitmapCacher.GetImage(PATH + "2.png");
                image_3.Source = BitmapCacher.GetImage(PATH + "3.png");
                image_4.Source = BitmapCacher.GetImage(PATH + "4.png");
                image_5.Source = BitmapCacher.GetImage(PATH + "5.png");
                image_6.Source = BitmapCacher.GetImage(PATH + "6.png");
                image_7.Source = BitmapCacher.GetImage(PATH + "7.png");
                image_8.Source = BitmapCacher.GetImage(PATH + "8.png");
                image_9.Source = BitmapCacher.GetImage(PATH + "9.png");
                image_arr.Source = BitmapCacher.GetImage(PATH + "erase.png");
                image_0.Source = BitmapCacher.GetImage(PATH + "0.png");
                image_clr.Source = BitmapCacher.GetImage(PATH + "clean.png");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this path is built from the
        /// process working directory at creation time, not from the executable's folder.
        /// </summary>
        readonly string PATH = System.Environment.CurrentDirectory + "/Content/CommonPages/LorraRel/KeyBoard/";
        
        Action<string> m;
        Image currentImage;

        Forms.Timer timer;
        System.Media.SoundPlayer simpleSound;

        public event Action<string> onKeyboardClick
        {
            add
            {
                Action<string> a = m;
                // Delegates are immutable. Each pass combines the snapshot a2 with the new handler
                // and stores the result only if m still equals a2. If another thread changed m in
                // between, the loop retries with the newer value, so concurrent subscriptions are
                // not lost.
                while (true)
                {
                    Action<string> a2 = a;
                    Action<string> value2 = (Action<string>)Delegate.Combine(a2, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<string>>(ref m, value2, a2);
                    if (object.ReferenceEquals(a, a2)) break;
                }
            }
            remove
            {
                Action<string> a = m;
                while (true)
                {
                    Action<string> a2 = a;
                    Action<string> value2 = (Action<string>)Delegate.Remove(a2, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<string>>(ref m, value2, a2);
                    if (object.ReferenceEquals(a, a2)) break;
                }
            }
        }

        public bool NoSound
        {
            get;
            set;
        }

        public bool NoAnimation
        {
            get;
            set;
        }

        /// <summary>
        /// The timer is stopped after the first tick, so each start produces one revert.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            OffCurentImage();
            timer.Stop();
        }

        /// <summary>
        /// The sender must be an Image with a non-null Tag; otherwise this method throws before any
        /// handler runs.
        /// </summary>
        private void image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image im = sender as Image;
            string EnterValue = im.Tag.ToString();
            
            // With no subscribers, the press is ignored.
            if (m != null)
                m(EnterValue);
        }

        void PlaySound()
        {
            // PlaySync blocks the calling thread until playback ends. Any exception, including one
            // raised when simpleSound is null, is discarded.
            try { this.simpleSound.PlaySync(); } catch { }
        }

        void OffCurentImage()
        {
            // When NoAnimation is true, nothing happens and currentImage keeps its value.
            if (NoAnimation == false)
                if (currentImage != null)
                {
                    var a = currentImage.Source as System.Windows.Media.Imaging.BitmapImage;
                    if (a != null)
                    {
                        Uri uri = a.UriSource;
                        if (uri != null)
                        {
                            // Replace affects every occurrence, so a source URI ending in
                            // "key_on.png" becomes "key_off.png". A source with no "on.png" is
                            // reloaded unchanged.
                            string str = uri.AbsoluteUri.Replace("on.png", "off.png");
                            currentImage.Source = BitmapCacher.GetImage(str);
                        }
                    }
                    // Clearing currentImage makes later calls do nothing until another image is
                    // set as current.
                    currentImage = null;
                }
        }

        /// <summary>
        /// Only the timer is disposed, and only if one exists.
        /// </summary>
        public void Dispose()
        {
            if (timer != null)
                timer.Dispose();
        }
    }
}
