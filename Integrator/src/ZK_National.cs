/*
 * Main-menu state for the ZKNational page. The base type builds the provider, number-entry and
 * information states from the properties below. The page's two group buttons select fixed items
 * before opening ZK_Pages. The Menu button and Handle both return to a ZK main state, one through
 * a new ZK_Main and the other through ZK_MainFactory.
 */
using System.Windows;
using Integrator.States.PinPadTheme;
using pelranix;
using UI;
using UISlotControl;

namespace Integrator
{
    #region ZK
    public class ZK_National : BaseMainPageType<Pages.WelbeNor.ZKNational>
    {
        public ZK_National(App app) : base(app) { }
        public override void Inicialize()
        {
            // Base setup runs first, and the control-button handler is attached only when a page
            // exists.
            base.Inicialize();
            if (Page != null)
            {
                Page.onControlButtonClick += iPage_onControlButtonClick;
            }
        }

        public override void Handle()
        {
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
        }

        protected override IBasePageType Pages
        {
            get { return new ZK_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get
            {
                // The number-entry state depends on the last chosen item; ZK_EnterNumberFactory
                // picks it.
                var enterNumber = ZK_EnterNumberFactory.getPage(Application.LastItem, Application);
                return enterNumber;
            }
        }

        protected override IBasePageType NotEnable(string label)
        {
            ZK_InformationPage page = new ZK_InformationPage(Application, label);
            return page;
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                // Only Menu is handled; Back and other buttons do nothing here.
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = new ZK_Main(Application);

                }
            }
        }

        void iPage_onControlButtonClick(ControlButton obj)
        {
            if (obj is DEControlButton_LeftGroup)
            {
                // LastItem is set before ZK_Pages is created: the left group uses item 501 and the
                // right group 502.
                Application.LastItem = Application.UIDataLayerManager.GetItemById(501);
                Application.CurrentPageType = new ZK_Pages(Application);
                return;
            }
            if (obj is DEControlButton_RightGroup)
            {
                Application.LastItem = Application.UIDataLayerManager.GetItemById(502);
                Application.CurrentPageType = new ZK_Pages(Application);
                return;
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Integrator.ZK_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            // There is no second list or validate state; both return null.
            get { return null; }
        }

        protected override IBasePageType Validate
        {
            get { return null; }
        }
    }

    #endregion ZK
}
