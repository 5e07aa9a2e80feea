/*
 * Main page for the GarmeBex theme, whose index reacts to two control buttons. Inicialize hooks
 * those buttons. The TM cell and OBMENO buttons each store in LastItem a provider looked up by a
 * fixed service id, then open GarmeBex_EnterNumber. Routes this theme lacks (Pages, Pages2,
 * MobileEnterNumber, Validate and NotEnable) throw InvalidOperationException when requested.
 * Navigation buttons and the main-page sound do nothing.
 */
using pelranix;
 
using UI;

namespace Integrator
{
    /// <summary>
    /// Индексная страница для терминала TM
    /// </summary>
    public class GarmeBex_Index : BaseMainPageType<Pages.GarmeBexTheme.Index>
    {
        public GarmeBex_Index(App app)
            : base(app)
        {

        }

        public override void Handle()
        {
            // Handle replaces the current page with one from GarmeBex_IndexFactory, passing false
            // as the second argument.
            Application.CurrentPageType = States.GarmeBexTheme.Factories.GarmeBex_IndexFactory.GetInstance(Application, false);
        }

        public override void Inicialize()
        {
            base.Inicialize();

            var iPage = Page as global::Pages.IIndexPage;

            if (iPage != null)
            {
                // The handler is added only when the page implements IIndexPage, and each call to
                // Inicialize adds one more subscription.
                iPage.onControlButtonClick += iPage_onControlButtonClick;
            }
        }

        private void iPage_onControlButtonClick(ControlButton obj)
        {            
            // The two type checks run independently. LastItem is set before EnterNumber builds the
            // next page. Service id "1" is used here and "2" below.
            if (obj is UI.TMControlButton_TMCell)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("1");
                Application.CurrentPageType = EnterNumber;
            }

            if (obj is UI.TMControlButton_OBMENO)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("2");
                Application.CurrentPageType = EnterNumber;
            }
        }

        protected override void PlaySoundOnMain()
        {
            
        }

        protected override IBasePageType Pages
        {
            // Requesting a page the GarmeBex theme does not have throws rather than returning
            // null.
            get { throw new System.InvalidOperationException("Такой страницы в TM нет!"); }
        }

        protected override IBasePageType EnterNumber
        {
            get { return new GarmeBex_EnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            throw new System.InvalidOperationException("Такой страницы в TM нет!");
        }

        /// <summary>
        /// Overridden empty, so navigation buttons are ignored on this page.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { throw new System.InvalidOperationException("Такой страницы в TM нет!"); }
        }

        protected override IBasePageType Pages2
        {
            get { throw new System.InvalidOperationException("Такой страницы в TM нет!"); }
        }

        protected override IBasePageType Validate
        {
            get { throw new System.InvalidOperationException("Такой страницы в TM нет!"); }
        }
    }
}
