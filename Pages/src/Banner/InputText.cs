namespace Pages.Banner
{
    /// <summary>
    /// Ввод текста с экранной клавиатуры страниц баннеров, кошельков и игр: клавиша добавляет
    /// символ, "arr" стирает последний, "clr" очищает поле, "enter" поле не меняет.
    /// </summary>
    public static class InputText
    {
        public static string Apply(string text, string key, int maxLength)
        {
            text = text ?? string.Empty;
            switch (key)
            {
                case "clr":
                    return string.Empty;
                case "arr":
                    return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                case "enter":
                    return text;
            }
            if (string.IsNullOrEmpty(key) || text.Length + key.Length > maxLength)
                return text;
            return text + key;
        }
    }
}
