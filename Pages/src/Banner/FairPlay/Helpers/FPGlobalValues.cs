namespace Pages.Banner.FairPlay.Helpers
{
    /// <summary>Состояние сценария FairPlay между страницами</summary>
    public static class FPGlobalValues
    {
        public static string Account { get; set; }

        public static string Phone { get; set; }

        /// <summary>0 - успех, 1 - неверный счёт, другое - ошибка без счёта</summary>
        public static int ErrorCode { get; set; }
    }
}
