/*
 * Shows a numeric on-screen keyboard whose twelve keys are images loaded through BitmapCacher from
 * a folder under the working directory. A mouse press on a key forwards that image's Tag string to
 * onKeyboardClick subscribers. A pressed-key highlight is undone by swapping its image source from
 * an "on" file to an "off" file, which a single timer tick can do once before stopping. Disposing
 * the control releases that timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Markup;

using System.Media;
using System.Runtime.CompilerServices;


namespace UI
{
    /// <summary>
    /// Interaction logic for NumberKeyboardRenneBexControl.xaml
    /// </summary>
    public partial class NumberKeyboardRenneBexControl : UserControl, IDisposable
    {
        /// <summary>
        /// The working directory is read once per instance, so images resolve relative to wherever
        /// the process was started, not to the executable.
        /// </summary>
        private readonly string PATH = Environment.CurrentDirectory + "/Content/CommonPages/RenneBex/KeyBoard/";
        private  Image currentImage ;

        /// <summary>
        /// Subscribers receive the Tag text of the pressed key image, not its name.
        /// </summary>
        public event Action<String> onKeyboardClick;
        private System.Windows.Forms.Timer timer;

        public Boolean NoSound { get; set; }
        /// <summary>
        /// When true, OffCurentImage returns at once and leaves any highlighted key as it is.
        /// </summary>
        public Boolean NoAnimation { get; set; }
        SoundPlayer simpleSound;

        public  NumberKeyboardRenneBexControl()
        {
            InitializeComponent();

            // Images load in order, so an exception on one leaves it and every later key without a
            // source, and the error is swallowed.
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
                image_0.Source = BitmapCacher.GetImage(PATH + "0.png");
                image_arr.Source = BitmapCacher.GetImage(PATH + "erase.png");
                image_clr.Source = BitmapCacher.GetImage(PATH + "clean.png");
            }
            catch
            {
            }

        }
        /// <summary>
        /// Stopping the timer after the first tick makes it fire only once per start.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            OffCurentImage();
            timer.Stop();
        }

        /// <summary>
        /// The sender must be an Image with a non-null Tag, or ToString throws before any
        /// subscriber is called.
        /// </summary>
        void image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image image= sender as Image;
            String tag = image.Tag.ToString();

            if (onKeyboardClick != null)
                onKeyboardClick(tag);
        }

        /// <summary>
        /// PlaySync blocks the calling thread until the sound ends, and any exception, including
        /// one from an unset player, is ignored.
        /// </summary>
        private void PlaySound()
        {
            try
            {
                simpleSound.PlaySync();
            }catch{}         
        }

        /// <summary>
        /// Example: a source URI ending "5on.png" becomes "5off.png", and a URI without "on.png"
        /// stays the same but is still reloaded.
        /// </summary>
        void OffCurentImage()
        {
            if (NoAnimation)
                return;

            if (currentImage != null)
            {
                BitmapImage image = currentImage.Source as BitmapImage;
                if (image != null)
                {
                    Uri uri = image.UriSource;
                    if (uri != null)
                    {
                        String on = uri.AbsoluteUri.Replace("on.png", "off.png");
                        currentImage.Source = BitmapCacher.GetImage(on);
                    }
                }
                // Clearing the reference makes a second call do nothing until another key is
                // highlighted.
                currentImage = null;
            }

        }

        /// <summary>
        /// Only the timer is released, and a null timer is skipped.
        /// </summary>
        public void Dispose()
        {
            if(timer!=null)
                timer.Dispose();
        }
    }
}
