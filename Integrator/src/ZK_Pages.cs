/*
 * ZahlKult list page built on BasePagesPageType. Handle returns to the ZK main page from its
 * factory, while the Menu button builds a new ZK_Main directly. The enter-number screen is chosen
 * by ZK_EnterNumberFactory from LastItem, and Pages2 and Validate return null.
 */
using Pages.ZahlKult;
using Pages;
using UI;
using Integrator.States;

namespace Integrator
{
    public class ZK_Pages : BasePagesPageType<ZKPages>
    {
        public ZK_Pages(App app)
            : base(app)
        {  
        }
        public override void Inicialize()
        {
            // Adds nothing to the base initialization.
            base.Inicialize();
        } 
        public override void Handle()
        {
            // Handle goes through ZK_MainFactory with true, unlike the Menu button, which
            // constructs ZK_Main itself.
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
        }
        protected override IBasePageType Pages
        {
            get { return new ZK_Pages(Application); }
        }
        protected override IBasePageType EnterNumber
        {
            // LastItem is read each time the property is read, so the factory sees the item
            // selected at that moment.
            get { return ZK_EnterNumberFactory.getPage(Application.LastItem, Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            // Unavailable items are reported through a ZK information page carrying the given
            // label.
            return new ZK_InformationPage(Application, label);
        }

        /// <summary>
        /// Only the VELRELIN Menu button is handled here; other navigation buttons do nothing.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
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
            // Always returns a new ZK_MobileEnterNumber, with no factory lookup.
            get { return new ZK_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            // No second-level list page is provided for this theme.
            get { return null; }
        }

        protected override IBasePageType Validate
        {
            get
            {
                // No validation screen is provided for this theme.
                return null;
            }
        }
    }
}
