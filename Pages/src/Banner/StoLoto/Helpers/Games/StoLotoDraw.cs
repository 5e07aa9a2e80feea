using System;

namespace Pages.Banner.StoLoto.Helpers.Games
{
    /// <summary>Тираж игры СтоЛото</summary>
    public class StoLotoDraw
    {
        public long DrawNumber { get; set; }

        public DateTime DrawTime { get; set; }

        /// <summary>Наименьшая цена билета в тираже</summary>
        public int MinPrice { get; set; }
    }
}
