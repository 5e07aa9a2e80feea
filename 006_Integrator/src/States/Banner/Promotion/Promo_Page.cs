namespace Integrator.States.Banner.Promotion
{
    /// <summary>
    /// Промо-страница
    /// </summary>
    public partial class Promo_Page
    {
        #region private fields

        /// <summary>
        /// Promo page shown from the entry screens. It stays for 25 seconds unless the refresh is
        /// reset.
        /// </summary>
        private int _promoNumber;
        #endregion

        #region методы
        /// <summary>
        /// This turns off the pending refresh on the page.
        /// </summary>
        public override void ResetAutoRefresh()
        {
            RefreshIsNeed = false;
        }

        #endregion

        #region свойства

        public string UrlVideo { get; private set; }

        public string SizeVideo { get; private set; }
        #endregion
    }
}
