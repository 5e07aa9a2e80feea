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

        /// <summary>
        /// While set, the page may be refreshed after its time on screen.
        /// </summary>
        private bool RefreshIsNeed = true;
        #endregion

        #region методы
        /// <summary>
        /// This turns off the pending refresh on the page.
        /// </summary>
        public void ResetAutoRefresh()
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
