/*
 * Numeric keypad for the PIN pad. The constructor loads the off-state picture for each of the
 * twelve key images from the Content\PinPad\Keyboard folder under the current directory. A
 * mouse-down handler turns the clicked image's name into a key value and raises onKeyboardClick
 * with it.
 */
using System;
using System.Windows.Controls;

namespace UI
{
    public partial class NumberKeyboardPinPadControl : UserControl
    {
        /// <summary>
        /// Image paths are built from the process's current directory when the control is created,
        /// not from the executable's location.
        /// </summary>
        private readonly string PATH = Environment.CurrentDirectory;

        public NumberKeyboardPinPadControl()
        {
            InitializeComponent();
            // If any load throws, control jumps to the empty catch, leaving that image and every
            // later one without a source while the control still constructs.
            try
            {
                image_1.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_1_off.png"));
                image_2.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_2_off.png"));
                image_3.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_3_off.png"));
                image_4.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_4_off.png"));
                image_5.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_5_off.png"));
                image_6.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_6_off.png"));
                image_7.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_7_off.png"));
                image_8.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_8_off.png"));
                image_9.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_9_off.png"));
                image_arr.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_del_off.png"));
                image_0.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_0_off.png"));
                image_clr.Source = BitmapCacher.GetImage((PATH + "\\Content\\PinPad\\Keyboard\\btn_erase_off.png"));
            }
            catch { }
        }

        public event Action<string> onKeyboardClick;

        private void image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image img = (sender as System.Windows.Controls.Image);
            // The key value is the image name after the first underscore: image_7 gives "7",
            // image_arr gives "arr" and image_clr gives "clr". A name with no underscore yields
            // the whole name, because IndexOf returns -1 and Substring(0) keeps everything.
            string value = img.Name.Substring(img.Name.IndexOf('_') + 1);
            if (onKeyboardClick != null)
            {
                onKeyboardClick(value);
            }
        }


    }
}
