/*
 * Main-screen state whose page offers two group buttons: the left one opens ZK_National, and the
 * right one opens ZK_Pages for item 102. Inicialize runs the base setup, then hooks those buttons
 * when the page is an IIndexPage. The overridden properties and NotEnable build ZK states, while
 * Pages2 and Validate return null. The menu button opens a new ZK_Main.
 */
using System.Windows;
using System.Windows.Controls;
using Pages;
using UI;
using pelranix;
using Pages.Regional;

namespace Integrator
{
    public class ZK_Telecom : BaseMainPageType<Pages.ZahlKult.ZKTelecom>
    {
        public ZK_Telecom(App app)
            : base(app)
        {
        }

        /// <summary>
        /// Subscribes only if the page implements IIndexPage. Otherwise the group buttons do
        /// nothing.
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();
            var page = Page as IIndexPage;
            if (page != null)
            {
                // No cache check is made here, so each Inicialize call on the same page adds one
                // more handler.
                page.onControlButtonClick += iPage_onControlButtonClick;
            }
        }

        public override void Handle()
        {
            // Handle uses ZK_MainFactory, whereas the menu button below constructs ZK_Main
            // directly.
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
        }

        protected override IBasePageType Pages
        {
            get
            {
                return new ZK_Pages(Application);
            }
        }

        protected override IBasePageType EnterNumber
        {
            get
            {
                // The number-entry state is picked by the factory from the current LastItem.
                return ZK_EnterNumberFactory.getPage(Application.LastItem, Application);
            }
        }

        protected override IBasePageType NotEnable(string label)
        {
            // The label is passed through unchanged to the information page.
            return new ZK_InformationPage(Application, label);
        }

        /// <summary>
        /// Only the menu button is handled here. Other navigation buttons are ignored.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = new ZK_Main(Application);
                }
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get
            {
                return new ZK_MobileEnterNumber(Application);
            }
        }

        protected override IBasePageType Pages2
        {
            get
            {
                // This screen has no second list or validation state.
                return null;
            }
        }

        protected override IBasePageType Validate
        {
            get
            {
                return null;
            }
        }

        void iPage_onControlButtonClick(UI.ControlButton obj)
        {
            // The left group goes straight to ZK_National without changing LastItem.
            if (obj is DEControlButton_LeftGroup)
            {
                Application.CurrentPageType = new ZK_National(Application);
                return;
            }
            // The right group opens the provider list for item 102, set as LastItem before the
            // page is created.
            if (obj is DEControlButton_RightGroup)
            {
                Application.LastItem = Application.UIDataLayerManager.GetItemById(102);
                Application.CurrentPageType = new ZK_Pages(Application);
            }
        }
    }
}
