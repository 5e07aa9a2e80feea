using System;

namespace MusicTerminal
{
    /// <summary>
    /// One ordered song with its details, the time of the order and its two prices.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Название композиции
        /// </summary>
        public string SongName { get; set; }

        /// <summary>
        /// Название альбома
        /// </summary>
        public string Album { get; set; }

        /// <summary>
        /// Имя исполнителя
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Имя жанра
        /// </summary>
        public string Genre { get; set; }

        /// <summary>
        /// Язык композиции
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Дата заказа
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Цена композиции
        /// </summary>
        public int Cost { get; set; }

        /// <summary>
        /// Цена проигрывания тома
        /// </summary>
        public int VolumeCost { get; set; }

        /// <summary>
        /// Представление цен в строку ЦЕНА / ОБЩАЯ ЦЕНА
        /// </summary>
        public string CostViewString
        {
            // Cost comes first, then VolumeCost. For example, 50 and 200 give "50 / 200".
            get
            {
                return Cost + " / " + VolumeCost;
            }
        }
    }
}
