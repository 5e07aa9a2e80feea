/*
 * Second-level provider list for NorteRia. Its further list targets are new instances of this same
 * type, so nested groups stay on this screen. Both number-entry targets use the mobile number
 * entry page.
 */
using UI;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Second-level provider list for NorteRia.
    /// </summary>
    public class NorteRia_Pages2 : BasePages2PageType<Pages.Theme1.Pages>
    {
        public NorteRia_Pages2(App app)
            : base(app)
        {
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is NorteRiaNavigationButton)
            {
                // Only the Menu button navigates; other buttons are ignored.
                if (obj is NorteRiaNavigationButton_Menu)
                    Application.CurrentPageType = new NorteRia_Main(Application);
            }
        }

        protected override IBasePageType Pages
        {
            // Pages and Pages2 return the same type, so either path down the tree reuses this
            // screen.
            get { return new NorteRia_Pages2(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return new NorteRia_Pages2(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            // EnterNumber and MobileEnterNumber return the same page, so providers of either kind
            // share one entry screen.
            get { return new NorteRia_MobileEnterNumber(Application); }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new NorteRia_MobileEnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new NorteRia_InformationPage(Application, label);
        }
        
        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override IBasePageType Validate
        {
            get { return new NorteRia_Validate(Application); }
        }
    }
}
