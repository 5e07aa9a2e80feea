using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UI.Controls
{
    /// <summary>
    /// Экранная буквенно-цифровая клавиатура (русская/латинская раскладка, Caps).
    /// Каждое нажатие уходит в KeyboardClick текстом клавиши, Enter - строкой "enter".
    /// </summary>
    public class KeyBoardControl2 : UserControl
    {
        static readonly string[] Rus = { "1234567890", "йцукенгшщзхъ", "фывапролджэ", "ячсмитьбю.@" };
        static readonly string[] Lat = { "1234567890", "qwertyuiop", "asdfghjkl-_", "zxcvbnm.@" };
        readonly Brush keyBrush, textBrush;
        bool isRus, isCapsLock;

        public event Action<string> KeyboardClick;

        public KeyBoardControl2() : this(Brushes.WhiteSmoke, Brushes.Black) { }

        protected KeyBoardControl2(Brush keyBrush, Brush textBrush)
        {
            this.keyBrush = keyBrush;
            this.textBrush = textBrush;
            Build();
        }

        public bool IsRus { set { isRus = value; Build(); } }

        public bool IsCapsLock { set { isCapsLock = value; Build(); } }

        void Build()
        {
            var rows = new StackPanel();
            foreach (var line in isRus ? Rus : Lat)
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                foreach (var c in line)
                {
                    var s = c.ToString();
                    if (isCapsLock) s = s.ToUpper();
                    row.Children.Add(Key(s, s, 50));
                }
                rows.Children.Add(row);
            }
            var last = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            var caps = Key("Caps", null, 90);
            caps.Click += (s, e) => { isCapsLock = !isCapsLock; Build(); };
            var lang = Key(isRus ? "EN" : "RU", null, 70);
            lang.Click += (s, e) => { isRus = !isRus; Build(); };
            last.Children.Add(caps);
            last.Children.Add(lang);
            last.Children.Add(Key(" ", " ", 300));
            last.Children.Add(Key("Enter", "enter", 120));
            rows.Children.Add(last);
            Content = rows;
        }

        Button Key(string label, string text, double width)
        {
            var b = new Button { Content = label, Width = width, Height = 50, Margin = new Thickness(2), FontSize = 24, Background = keyBrush, Foreground = textBrush, Focusable = false };
            if (text != null)
                b.Click += (s, e) => { var h = KeyboardClick; if (h != null) h(text); };
            return b;
        }
    }

    /// <summary>Та же клавиатура в цветах темы RenneBex.</summary>
    public class KeyBoardRenneBexControl : KeyBoardControl2
    {
        public KeyBoardRenneBexControl() : base(new SolidColorBrush(Color.FromRgb(0x1E, 0x5A, 0x96)), Brushes.White) { }
    }
}
