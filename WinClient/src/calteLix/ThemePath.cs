namespace calteLix
{
    /// <summary>
    /// Путь до темы и имя темы
    /// </summary>
    public struct ThemePath
    {
        /// <summary>
        /// Public fields on a struct: a default ThemePath has both Name and DictionaryPath null.
        /// </summary>
        public string Name;
        public string DictionaryPath;
        /// <summary>
        /// Конструктор структуры
        /// </summary>
        public ThemePath(string name, string dictionaryPath)
        {
            Name = name;
            DictionaryPath = dictionaryPath;
        }
    }
}
