using System;

namespace Pages.TM.Helpers
{
    /// <summary>
    /// Набор номера или суммы с клавиатур тем TM, GarmeBex, ZK, PinPad и RenneBex: цифры и буквы
    /// дописываются, "arr"/"BACKSPACE" стирает последний знак, "clr"/"CLEAR" очищает всё
    /// </summary>
    public static class PageInput
    {
        public const string Backspace = "arr";

        public static bool IsEnter(string key)
        {
            return string.Equals(key, "enter", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Текст после нажатия клавиши; maxLength 0 - длина не ограничена</summary>
        public static string Apply(string text, string key, int maxLength)
        {
            text = text ?? string.Empty;
            if (string.IsNullOrEmpty(key) || IsEnter(key))
                return text;
            if (key == Backspace || key == "BACKSPACE")
                return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            if (key == "clr" || key == "CLEAR")
                return string.Empty;
            if (maxLength > 0 && text.Length + key.Length > maxLength)
                return text;
            return text + key;
        }

        /// <summary>Цифра клавиши PinPad, для прочих клавиш null</summary>
        public static string Digit(devices.PinPad.PinPadKeys key)
        {
            int n = (int)key - (int)devices.PinPad.PinPadKeys.Digit_0;
            return n >= 0 && n <= 9 ? n.ToString() : null;
        }

        /// <summary>Номер боковой кнопки PinPad (Btn_1 - 0, Btn_8 - 7), для прочих клавиш -1</summary>
        public static int SideButton(devices.PinPad.PinPadKeys key)
        {
            int n = (int)key - (int)devices.PinPad.PinPadKeys.Btn_1;
            return n >= 0 && n < 8 ? n : -1;
        }
    }
}
