/*
 * Shows a numeric keypad made of images and passes each pressed key to onKeyboardClick subscribers
 * as the part of the image's name after its first underscore. On a press, the image's "off" bitmap
 * is swapped for its "act" counterpart, and a 250 ms timer swaps it back, with currentImage
 * remembering which image to restore. A click sound plays off the UI thread. NoAnimation and
 * NoSound turn these effects off, and Dispose releases the timer.
 */
using System.Media;
using System.Windows.Input;
using System;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;
using WinControls = System.Windows.Controls;
using Timers = System.Windows.Forms.Timer;

namespace UI
{
    /// <summary>
    /// Interaction logic for NumberKeyboardControl.xaml
    /// </summary>
    public partial class NumberKeyboardControl : WinControls.UserControl, IDisposable
    {
        /// <summary>
        /// Backing delegate for onKeyboardClick; image_MouseDown reads it directly to raise the
        /// event.
        /// </summary>
        private Action<string> ClickFunction;
        WinControls.Image currentImage;
        readonly string PATH = Environment.CurrentDirectory;
        Timers timer;
        SoundPlayer simpleSound;

        /// <summary>
        /// Handlers are added and removed with a compare-and-swap loop. The new delegate is stored
        /// only if the field still holds the value that was read; otherwise the loop retries with
        /// the newer value, so concurrent subscriptions are not lost.
        /// </summary>
        public event Action<string> onKeyboardClick
        {
            add
            {
                var onKeyboardClickTmp = ClickFunction;
                Action<string> compare;
                do
                {
                    compare = onKeyboardClickTmp;
                    onKeyboardClickTmp = System.Threading.Interlocked.CompareExchange(ref ClickFunction, (Action<string>)Delegate.Combine(compare, value), compare);
                } while (onKeyboardClickTmp != compare);
            }
            remove
            {
                var tmpHandler = ClickFunction;
                Action<string> compare;
                do
                {
                    compare = tmpHandler;
                    tmpHandler = System.Threading.Interlocked.CompareExchange(ref ClickFunction, (Action<string>)Delegate.Remove(compare, value), compare);
                } while (tmpHandler != compare);
            }
        }

        public bool NoSound { get; set; }

        public bool NoAnimation { get; set; }

        public NumberKeyboardControl()
        {
            timer = new Timers();
            timer.Tick += timer_Tick;
            timer.Interval = 250;
            // The sound file is looked up relative to the process's current directory.
            simpleSound = new SoundPlayer(PATH + "\\Content\\ui\\NumberKeyboard\\click.WAV");

            InitializeComponent();

            // If any image fails to load, the constructor returns at once, the assignments after
            // it are skipped and no error reaches the caller.
            try
            {
            image_1.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\01_off.png");
            image_2.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\02_off.png");
            image_3.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\03_off.png");
            image_4.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\04_off.png");
            image_5.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\05_off.png");
            image_6.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\06_off.png");
            image_7.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\07_off.png");
            image_8.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\08_off.png");
            image_9.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\09_off.png");
            image_arr.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\arr_off.png");
            image_0.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\00_off.png");
            image_clr.Source = BitmapCacher.GetImage(PATH + "\\Content\\ui\\NumberKeyboard\\c_off.png");
        }
            catch(FileNotFoundException)
            {
                return;
            }
            catch
            {
                return;
            }

        }

        void timer_Tick(object sender, EventArgs e)
        {
            // WinForms timer ticks run on the thread's message loop, so the image can be changed
            // here. Stopping the timer makes the revert happen once per press.
            OffCurentImage();
            timer.Stop();
        }

        void image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press that comes before the previous tick first reverts the earlier image and then
            // restarts the delay.
            OffCurentImage();
            timer.Stop();
            var img = sender as WinControls.Image;
            // For example, image_7 yields "7", image_clr yields "clr" and image_arr yields "arr".
            var text = img.Name.Substring(img.Name.IndexOf('_') + 1);
            if (ClickFunction != null)
                ClickFunction(text);
            if (!NoAnimation)
            {
                var tmpImage = img.Source as BitmapImage;
                if (tmpImage != null && tmpImage.UriSource != null)
                {
                    var tmpUri = tmpImage.UriSource;
                    // This relies on file naming: 07_off.png becomes 07_act.png. A source without
                    // a UriSource stays unanimated, and the timer is not started.
                    var tmpPath = tmpUri.AbsoluteUri.Replace("off.png", "act.png");
                    img.Source = BitmapCacher.GetImage(tmpPath);
                    timer.Start();
                }
            }
            this.currentImage = img;
            // PlaySync blocks, so it runs on a thread-pool thread through BeginInvoke, which keeps
            // the UI responsive; PlaySound swallows any failure.
            if (!NoSound)
                new Action(PlaySound).BeginInvoke(null, null);
        }

        void PlaySound()
        {
            try
            {
                simpleSound.PlaySync();
            }
            catch
            {
            }
        }

        void OffCurentImage()
        {
            // With NoAnimation set, nothing is reverted and currentImage is left as it is.
            if (!NoAnimation)
            {
                if (this.currentImage != null)
                {
                    var s = this.currentImage.Source as BitmapImage;
                    if (s != null)
                    {
                        var tmpUri = s.UriSource;

                        if (tmpUri != null)
                        {
                            var path = tmpUri.AbsoluteUri.Replace("act.png", "off.png");
                            this.currentImage.Source = BitmapCacher.GetImage(path);

                        }
                    }
                    // The field is cleared even when the source could not be swapped back, so each
                    // image is reverted at most once.
                    this.currentImage = null;
                }
            }
        }

        public void Dispose()
        {
            if (timer != null)
                timer.Dispose();
        }
    }
}
