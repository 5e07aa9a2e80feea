/*
 * Runs a numeric on-screen keypad. Pressing a key image raises onKeyboardClick with the text of
 * that image's Tag, insets the key's parent with a 3-unit margin and plays a click sound off the
 * UI thread. A Windows Forms timer removes the margin 250 ms later. The timer shares currentImage
 * with the press handler, so a new press first releases the previous key. NoAnimation turns off
 * the inset, NoSound turns off the sound, and Dispose releases the timer.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UI
{
    public partial class NumberKeyboardGarmeBexControl : UserControl, IDisposable
    {
        #region Свойства

        /// <summary>
        /// Delegate, vyzyvaemyi vo vremya togo kak numerovanyi button byl nayden.
        /// Vy peredaet v metod numerovanyi button.
        /// </summary>
        public event Action<string> onKeyboardClick;

        public bool NoSound { get; set; }
        public bool NoAnimation { get; set; }
        #endregion

        #region private

        private Image currentImage;
        private readonly System.Windows.Forms.Timer timer;
        /// <summary>
        /// Key images and the click sound are found relative to the process working directory.
        /// </summary>
        private readonly string PATH = Environment.CurrentDirectory;
        private readonly SoundPlayer simpleSound;
        #endregion

        public NumberKeyboardGarmeBexControl()
        {
            timer = new System.Windows.Forms.Timer();
            timer.Tick += timer_Tick;
            timer.Interval = 250;
            // The sound file is only read when playback starts, so a missing file shows up inside
            // PlaySound, where the exception is caught.
            this.simpleSound = new SoundPlayer(PATH + "\\Content\\Tenge\\Keyboard\\click.WAV");
            InitializeComponent();
            // If any image fails to load, that image and every later one are left without a
            // source, and construction still completes.
            try
            {
                image_1.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\1_off.png");
                image_2.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\2_off.png");
                image_3.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\3_off.png");
                image_4.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\4_off.png");
                image_5.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\5_off.png");
                image_6.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\6_off.png");
                image_7.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\7_off.png");
                image_8.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\8_off.png");
                image_9.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\9_off.png");
                image_0.Source = BitmapCacher.GetImage(PATH + "\\Content\\Tenge\\keyboard\\0_off.png");
            }
            catch { }
        }

        /// <summary> По таймеру вернуть нажатую кнопку в исходное состояние </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            OffCurentImage();
            timer.Stop();
        }

        private void image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Releasing first means a second press within the 250 ms window restores the earlier
            // key at once, so two keys are never inset together.
            OffCurentImage();
            timer.Stop();
            var targetImage = sender as Image;
            // Every key image needs a Tag; a null Tag throws here before any subscriber is called.
            string tag = targetImage.Tag.ToString();
            if (onKeyboardClick != null)
                onKeyboardClick(tag);
            if (!NoAnimation)
            {
                targetImage.Parent.SetValue(FrameworkElement.MarginProperty, new Thickness(3));
                timer.Start();
            }
            // The pressed image is recorded even when NoAnimation is on, but OffCurentImage clears
            // it only when animation is enabled.
            currentImage = targetImage;

            // BeginInvoke runs the blocking PlaySync on a thread-pool thread, so playback does not
            // hold up the UI.
            if (!NoSound)
                new Action(PlaySound).BeginInvoke(null, null);
        }
        private void PlaySound()
        {
            try
            {
                // Any playback failure, such as a missing or unreadable file, is swallowed and
                // leaves the keypad working silently.
                this.simpleSound.PlaySync();
            }
            catch
            { }
        }

        /// <summary> Вернуть предыдущую картинку на место </summary>
        private void OffCurentImage()
        {
            if (!NoAnimation && currentImage != null)
            {
                //Return border to instance
                currentImage.Parent.SetValue(FrameworkElement.MarginProperty, new Thickness(0));
                currentImage = null;
            }
        }

        public void Dispose()
        {
            if (timer != null)
                timer.Dispose();
        }
    }
}
