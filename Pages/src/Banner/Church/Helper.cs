namespace Pages.Banner.Church
{
    /// <summary>Регионы храмов баннера «Церковь»; значение - код региона</summary>
    public static class Helper
    {
        public enum Regions : long
        {
            Adygeya = 1,
            Krasnodar = 23,
            Stavropol = 26,
            ChechenRepublic = 95
        }

        public static string RegionName(long region)
        {
            switch ((Regions)region)
            {
                case Regions.Adygeya: return "Республика Адыгея";
                case Regions.Krasnodar: return "Краснодарский край";
                case Regions.Stavropol: return "Ставропольский край";
                case Regions.ChechenRepublic: return "Чеченская Республика";
                default: return string.Empty;
            }
        }
    }
}
