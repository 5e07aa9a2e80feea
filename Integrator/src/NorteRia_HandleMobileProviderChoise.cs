/*
 * Supplies NorteRia theme page states to the shared mobile provider choice logic in
 * BaseHandleMobileProviderChoise, which reads these overridden members to decide where a selection
 * leads. Each getter builds a new state object bound to the same Application every time it is
 * read. EnterNumber returns null, while Handle and the Menu button lead to NorteRia_Main.
 */
using pelranix;
using UI;
using Pages.Theme1;

namespace Integrator
{
    public class NorteRia_HandleMobileProviderChoise : BaseHandleMobileProviderChoise<Pages.Theme1.Pages>
    {
        public NorteRia_HandleMobileProviderChoise(App app) : base(app) {}

        protected override IBasePageType Pages
        {
            get
            {
                return new NorteRia_Pages(Application);
            }
        }

        /// <summary>
        /// Выбранный получатель ведет сразу к проверке (см. pPage_onSelectItem базы), так что
        /// общей страницы ввода номера здесь нет.
        /// </summary>
        protected override IBasePageType EnterNumber
        {
            get { return null; }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get
            {
                return new NorteRia_MobileEnterNumber(Application);
            }
        }

        /// <summary>
        /// Wraps the given label in a NorteRia information page.
        /// </summary>
        protected override IBasePageType NotEnable(string label)
        {
            return new NorteRia_InformationPage(Application, label);
        }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // This override does not call the base handler, so any button other than the NorteRia
            // Menu button leaves the current state unchanged.
            if (obj is NorteRiaNavigationButton && obj is NorteRiaNavigationButton_Menu)
            {
                Application.CurrentPageType = new NorteRia_Main(Application);
            }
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
