/*
 * Supplies NorteRia page objects to a shared pages base type, which picks among them. Each
 * property getter builds a new instance on every read, so callers get a fresh page rather than a
 * cached one. EnterNumber is picked by a factory from Application.LastItem. Handle and the Menu
 * navigation button both lead to NorteRia_Main.
 */
using UI;
using Pages.Theme1;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Page listing for the NorteRia theme. The overrides supply the NorteRia-specific screens that
    /// the shared base navigates to.
    /// </summary>
    public class NorteRia_Pages : BasePagesPageType<Pages.Theme1.Pages>
    {
        public NorteRia_Pages(App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override IBasePageType Pages
        {
            // Returns a new NorteRia_Pages, not this instance.
            get { return new NorteRia_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get { return NorteRia_EnterNumberFactory.getPage(Application.LastItem, Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            // The label is handed to the information page's constructor.
            return new NorteRia_InformationPage(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Only the Menu button is handled here. Other NorteRia buttons and non-NorteRia
            // buttons do nothing.
            var _button = obj as NorteRiaNavigationButton;
            if (_button != null)
            {
                if (_button is NorteRiaNavigationButton_Menu)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                }
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new NorteRia_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return new NorteRia_Pages2(Application); }
        }

        protected override IBasePageType Validate
        {
            get { return new NorteRia_Validate(Application); }
        }
    }
}
