namespace WinClient.UI.Helpers
{
    /// <summary>
    /// Заполнение масок ввода вида "(***) ***-**-**": каждая '*' - место под один знак,
    /// остальные символы маски - постоянные разделители.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Раскладывает буквы и цифры значения по местам '*' шаблона по порядку; лишние знаки
        /// значения отбрасываются, незаполненные места остаются '*'.
        /// Пример: "9123456789" и "(***) ***-**-**" дают "(912) 345-67-89".
        /// </summary>
        public static string FillTemplate(this string value, string template)
        {
            char[] result = template.ToCharArray();
            int slot = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (!char.IsLetterOrDigit(c))
                    continue;
                while (slot < result.Length && result[slot] != '*')
                    slot++;
                if (slot == result.Length)
                    break;
                result[slot++] = c;
            }
            return new string(result);
        }

        /// <summary>Заменяет один знак в позиции index строкой value</summary>
        public static string ReplaceAt(this string text, int index, string value)
        {
            return text.Substring(0, index) + value + text.Substring(index + 1);
        }

        /// <summary>Заменяет первое вхождение symbol строкой value; нет такого знака - строка не меняется</summary>
        public static string ReplaceFirstSymbol(this string text, char symbol, string value)
        {
            int index = text.IndexOf(symbol);
            return index == -1 ? text : text.ReplaceAt(index, value);
        }

        /// <summary>Заменяет последнюю цифру строки знаком symbol (стирание в маске)</summary>
        public static string ReplaceLastDigit(this string text, char symbol)
        {
            int index = text.LastIndexOfAny("0123456789".ToCharArray());
            return index == -1 ? text : text.ReplaceAt(index, symbol.ToString());
        }
    }
}
