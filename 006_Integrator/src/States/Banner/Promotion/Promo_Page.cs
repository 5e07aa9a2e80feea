namespace Integrator.States.Banner.Promotion
{
    /// <summary>
    /// Промо-страница
    /// </summary>
    public class Promo_Page : BasePageType<Pages.Banner.Promotion.Promo_Page>, IAutoRefresh
    {
        #region private fields

        /// <summary>
        /// Promo page shown from the entry screens. It stays for 15 seconds unless the refresh is
        /// reset.
        /// </summary>
        private int _promoNumber;
        #endregion

        #region конструктор/деструктор

        public Promo_Page(App app, int promoNumber)
            : base(app)
        {
            _promoNumber = promoNumber;
            Page = new Pages.Banner.Promotion.Promo_Page();

            //Под время промо должна закрыться углубленная инкассация если в настройках таймаут не будет меньше времени показа промо
            App.closeDeepIncassationTimer.CurrentTimeRemains = 120;
        }

        #endregion

        #region Inicialize

        public override void Inicialize()
        {
        }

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

        #region реализация IAutoRefresh
        public int TimeOnPage
        {
            get { return 15; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
        #endregion
    }
}
