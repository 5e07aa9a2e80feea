/*
 * A WPF on-screen keyboard that builds up a typed string in the Text dependency property and
 * raises KeyPress after each change. Character keys append their own caption, so the text typed
 * always matches what the key currently shows. The language toggles and Shift do not type
 * anything. They rewrite the captions of the 47 character keys through FillEnglishAlphabete or
 * FillRussianAlphabete. Shift state lives in shiftLeftButton, and the active layout is whichever
 * of EnglishButton and RussianButton is checked. The public Delete and BackSpace methods let
 * outside code edit the text and still raise the same notification.
 */
namespace Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using Action = System.Action;

    /// <summary>
    /// Interaction logic for AdvancedKeyboard.xaml
    /// </summary>
    public partial class AdvancedKeyboard
    {
        #region Static Fields

        /// <summary>
        /// The text property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AdvancedKeyboard), new UIPropertyMetadata(string.Empty));

        #endregion

        #region Public Events

        /// <summary>
        ///     The key press.
        /// </summary>
        public event Action KeyPress;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Набранный текст.
        /// </summary>
        public string Text
        {
            get
            {
                // The registered metadata defaults this to an empty string, so Text is non-null
                // unless a caller assigns null.
                return (string)this.GetValue(TextProperty);
            }
            set
            {
                this.SetValue(TextProperty, value);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        ///     Конструктор по умолчанию класса виртуальной клавиатуры.
        /// </summary>
        public AdvancedKeyboard()
        {
            // InitializeComponent must run first, because it creates the named buttons that the
            // following lines use.
            this.InitializeComponent();
            // This marks Russian as the active layout, so ShiftButton_MouseDown refills Russian
            // captions until the English toggle is pressed. The captions themselves are not
            // refilled here.
            this.RussianButton.IsChecked = true;
            // Assigning an empty string clears the text and keeps BackSpace's Length check valid
            // from the start.
            this.Text = string.Empty;
        }
        #endregion
        #region Events

        /// <summary>
        /// Обработчик нажатия клавиши мыши.
        /// </summary>
        /// <param name="sender">
        /// Клавиша-отправитель события.
        /// </param>
        /// <param name="e">
        /// Аргументы события.
        /// </param>
        private void button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This is a direct cast, so a null sender gives a null button, which the next check
            // skips. Only the KeyPress notification runs in that case.
            var button = (Button)sender;
            if (button != null)
            {
                // The clear and space keys are matched by reference before the general case,
                // because their captions are not the text they should produce.
                if (button == this.del)
                {
                    this.Text = string.Empty;
                } else
                    if (button == this.space)
                    {
                        // Space is written explicitly rather than taken from the key's content.
                        this.Text += " ";
                    } else
                    {
                        // Any other key appends its current caption. For example, with English
                        // active and Shift on, b11 shows "Q" and typing it turns "ab" into "abQ".
                        // A typed character does not turn Shift off.
                        this.Text += button.Content.ToString();
                    }
            }
            // KeyPress fires after every key handled here, including the clear key, so subscribers
            // can re-read Text after any change.
            if (this.KeyPress != null)
            {
                this.KeyPress();
            }
        }

        /// <summary>
        /// Очищает набранный текст.
        /// </summary>
        public void Delete()
        {
            // This does the same as the clear key in button_MouseDown, but it can be called from
            // outside the control.
            this.Text = string.Empty;
            if (this.KeyPress != null)
            {
                this.KeyPress();
            }
        }

        /// <summary>
        /// Удаляет последний символ набранного текста.
        /// </summary>
        public void BackSpace()
        {
            // On empty text there is nothing to remove. The check skips Substring, which would
            // otherwise get a length of -1.
            if (this.Text.Length != 0)
            {
                // This keeps everything but the last character. For example, "abc" has length 3,
                // and Substring(0, 2) gives "ab".
                this.Text = this.Text.Substring(0, this.Text.Length - 1);
            }
            // KeyPress is raised even when the text was already empty and nothing changed.
            if (this.KeyPress != null)
            {
                this.KeyPress();
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки выбора языка.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Аргументы события.</param>
        private void languageButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var languageButton = (ToggleButton)sender;
            // Both toggles are set explicitly in each branch, so exactly one language is checked
            // after any press. ShiftButton_MouseDown relies on this when it reads EnglishButton.
            if (languageButton == this.EnglishButton)
            {
                this.EnglishButton.IsChecked = true;
                this.RussianButton.IsChecked = false;
                // Captions are refilled at once for the current Shift state, so switching language
                // keeps the case. For example, Shift on followed by English gives "Q" on b11.
                this.FillEnglishAlphabete();
                // Marking the routed event handled stops it from travelling further up the element
                // tree.
                e.Handled = true;
            } else
            {
                this.RussianButton.IsChecked = true;
                this.EnglishButton.IsChecked = false;
                this.FillRussianAlphabete();
                e.Handled = true;
            }
        }

        #endregion

        /// <summary>
        /// Функция вспомогательная. Задает букву на английской клавиатуре.
        /// </summary>
        private void FillEnglishAlphabete()
        {
            // Shift state is read only from the left shift toggle. ShiftButton_MouseDown copies
            // that state to the right toggle, so both always agree.
            if (this.shiftLeftButton.IsChecked.Value)
            {
                // The shifted set covers all 47 keys in four rows: b00–b012, b11–b113, b21–b211
                // and b31–b310. The unshifted branch must assign the same keys, or captions from
                // the other state would remain.
                this.b00.Content = "~";
                this.b01.Content = "!";
                this.b02.Content = "@";
                this.b03.Content = "#";
                this.b04.Content = "$";
                this.b05.Content = "%";
                this.b06.Content = "^";
                this.b07.Content = "&";
                this.b08.Content = "*";
                this.b09.Content = "(";
                this.b010.Content = ")";
                this.b011.Content = "_";
                this.b012.Content = "+";
                this.b11.Content = "Q";
                this.b12.Content = "W";
                this.b13.Content = "E";
                this.b14.Content = "R";
                this.b15.Content = "T";
                this.b16.Content = "Y";
                this.b17.Content = "U";
                this.b18.Content = "I";
                this.b19.Content = "O";
                this.b110.Content = "P";
                this.b111.Content = "{";
                this.b112.Content = "}";
                this.b113.Content = "|";
                this.b21.Content = "A";
                this.b22.Content = "S";
                this.b23.Content = "D";
                this.b24.Content = "F";
                this.b25.Content = "G";
                this.b26.Content = "H";
                this.b27.Content = "J";
                this.b28.Content = "K";
                this.b29.Content = "L";
                this.b210.Content = ":";
                this.b211.Content = "\"";
                this.b31.Content = "Z";
                this.b32.Content = "X";
                this.b33.Content = "C";
                this.b34.Content = "V";
                this.b35.Content = "B";
                this.b36.Content = "N";
                this.b37.Content = "M";
                this.b38.Content = "<";
                this.b39.Content = ">";
                this.b310.Content = "?";
            } else
            {
                // The unshifted set holds digits and lower-case letters in the same 47 positions
                // as the shifted set above.
                this.b00.Content = "`";
                this.b01.Content = "1";
                this.b02.Content = "2";
                this.b03.Content = "3";
                this.b04.Content = "4";
                this.b05.Content = "5";
                this.b06.Content = "6";
                this.b07.Content = "7";
                this.b08.Content = "8";
                this.b09.Content = "9";
                this.b010.Content = "0";
                this.b011.Content = "-";
                this.b012.Content = "=";
                this.b11.Content = "q";
                this.b12.Content = "w";
                this.b13.Content = "e";
                this.b14.Content = "r";
                this.b15.Content = "t";
                this.b16.Content = "y";
                this.b17.Content = "u";
                this.b18.Content = "i";
                this.b19.Content = "o";
                this.b110.Content = "p";
                this.b111.Content = "[";
                this.b112.Content = "]";
                this.b113.Content = "\\";
                this.b21.Content = "a";
                this.b22.Content = "s";
                this.b23.Content = "d";
                this.b24.Content = "f";
                this.b25.Content = "g";
                this.b26.Content = "h";
                this.b27.Content = "j";
                this.b28.Content = "k";
                this.b29.Content = "l";
                this.b210.Content = ";";
                this.b211.Content = "'";
                this.b31.Content = "z";
                this.b32.Content = "x";
                this.b33.Content = "c";
                this.b34.Content = "v";
                this.b35.Content = "b";
                this.b36.Content = "n";
                this.b37.Content = "m";
                this.b38.Content = ",";
                this.b39.Content = ".";
                this.b310.Content = "/";
            }
        }

        /// <summary>
        /// Функция вспомогательная. Задает буквы на русской клавиатуре.
        /// </summary>
        private void FillRussianAlphabete()
        {
            // This uses the same shift source and the same key set as FillEnglishAlphabete. Only
            // the captions differ, so switching language replaces every character key.
            if (this.shiftLeftButton.IsChecked.Value)
            {
                // In the shifted Russian layout some keys give letters where the English layout
                // gives symbols. For example, b210 gives "Ж" here but ":" in English.
                this.b00.Content = "Ё";
                this.b01.Content = "!";
                this.b02.Content = "\"";
                this.b03.Content = "№";
                this.b04.Content = ";";
                this.b05.Content = "%";
                this.b06.Content = ":";
                this.b07.Content = "?";
                this.b08.Content = "*";
                this.b09.Content = "(";
                this.b010.Content = ")";
                this.b011.Content = "_";
                this.b012.Content = "+";
                this.b11.Content = "Й";
                this.b12.Content = "Ц";
                this.b13.Content = "У";
                this.b14.Content = "К";
                this.b15.Content = "Е";
                this.b16.Content = "Н";
                this.b17.Content = "Г";
                this.b18.Content = "Ш";
                this.b19.Content = "Щ";
                this.b110.Content = "З";
                this.b111.Content = "Х";
                this.b112.Content = "Ъ";
                this.b113.Content = "/";
                this.b21.Content = "Ф";
                this.b22.Content = "Ы";
                this.b23.Content = "В";
                this.b24.Content = "А";
                this.b25.Content = "П";
                this.b26.Content = "Р";
                this.b27.Content = "О";
                this.b28.Content = "Л";
                this.b29.Content = "Д";
                this.b210.Content = "Ж";
                this.b211.Content = "Э";
                this.b31.Content = "Я";
                this.b32.Content = "Ч";
                this.b33.Content = "С";
                this.b34.Content = "М";
                this.b35.Content = "И";
                this.b36.Content = "Т";
                this.b37.Content = "Ь";
                this.b38.Content = "Б";
                this.b39.Content = "Ю";
                this.b310.Content = ",";
            } else
            {
                // The unshifted Russian set mirrors the shifted one in lower case. The digits and
                // b113 match the English unshifted row.
                this.b00.Content = "ё";
                this.b01.Content = "1";
                this.b02.Content = "2";
                this.b03.Content = "3";
                this.b04.Content = "4";
                this.b05.Content = "5";
                this.b06.Content = "6";
                this.b07.Content = "7";
                this.b08.Content = "8";
                this.b09.Content = "9";
                this.b010.Content = "0";
                this.b011.Content = "-";
                this.b012.Content = "=";
                this.b11.Content = "й";
                this.b12.Content = "ц";
                this.b13.Content = "у";
                this.b14.Content = "к";
                this.b15.Content = "е";
                this.b16.Content = "н";
                this.b17.Content = "г";
                this.b18.Content = "ш";
                this.b19.Content = "щ";
                this.b110.Content = "з";
                this.b111.Content = "х";
                this.b112.Content = "ъ";
                this.b113.Content = "\\";
                this.b21.Content = "ф";
                this.b22.Content = "ы";
                this.b23.Content = "в";
                this.b24.Content = "а";
                this.b25.Content = "п";
                this.b26.Content = "р";
                this.b27.Content = "о";
                this.b28.Content = "л";
                this.b29.Content = "д";
                this.b210.Content = "ж";
                this.b211.Content = "э";
                this.b31.Content = "я";
                this.b32.Content = "ч";
                this.b33.Content = "с";
                this.b34.Content = "м";
                this.b35.Content = "и";
                this.b36.Content = "т";
                this.b37.Content = "ь";
                this.b38.Content = "б";
                this.b39.Content = "ю";
                this.b310.Content = ".";
            }
        }

        /// <summary>
        /// The shift left button_ mouse down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ShiftButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This toggles Shift on each press. It acts as a latch that stays on until pressed
            // again, not as a key that must be held.
            this.shiftLeftButton.IsChecked = !this.shiftLeftButton.IsChecked;
            // The right shift toggle copies the left one, so either toggle shows the same state.
            // The Fill methods read only the left one.
            this.shiftRightButton.IsChecked = this.shiftLeftButton.IsChecked;
            // The press is marked handled before the captions are refilled. This stops the mouse
            // event from routing further.
            e.Handled = true;
            // The layout to refill is chosen by EnglishButton alone. If English is not checked,
            // the Russian captions are used.
            if (this.EnglishButton.IsChecked.Value)
            {
                this.FillEnglishAlphabete();
            } else
            {
                this.FillRussianAlphabete();
            }
        }
    }
}
