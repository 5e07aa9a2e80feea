using System;

namespace MusicTerminal
{
    /// <summary>
    /// One logged search: the query text, when it was made and an integer search result.
    /// </summary>
    public class StatisticItem
    {
        /// <summary>
        /// Поисковый запрос
        /// </summary>
        public string Query { get; set; }
        /// <summary>
        /// Дата поискового запроса
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Результат поиска
        /// </summary>
        public int SearchResult { get; set; }
    }
}
