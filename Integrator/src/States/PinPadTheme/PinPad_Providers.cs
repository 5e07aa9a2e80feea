/*
 * Provider list state for the PinPad theme. The base page type reads the properties below to build
 * the state for each user choice. The number-entry state is picked by PinPad_EnterNumberFactory
 * from Application.LastItem.
 */
using Integrator.States.PinPadTheme.Factories;
using pelranix;

namespace Integrator.States.PinPadTheme
{
    #region Providers
    public class PinPad_Providers : BasePagesPageType<Pages.PinPadTheme.Providers>
    {
        public PinPad_Providers(App app) : base(app) { }

        public override void Handle()
        {
            Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
        }

        protected override IBasePageType Pages
        {
            // Moving to another page of providers opens a new instance of this same state.
            get { return new Integrator.States.PinPadTheme.PinPad_Providers(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get
            {
                var enterNumber = PinPad_EnterNumberFactory.getPage(Application.LastItem, Application);
                return enterNumber;
            }
        }

        protected override IBasePageType NotEnable(string label)
        {
            // A disabled provider opens PinPad_Info with the given label.
            PinPad_Info page = new PinPad_Info(Application, label);
            return page;
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.PinPadNavigationButton)
            {
                // Only Back is handled; other PinPad buttons do nothing here.
                if (obj is UI.PinPadNavigationButton_Back)
                {
                    Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);

                }
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new PinPad_MobileKeyboard(Application); }
        }

        protected override IBasePageType Pages2
        {
            // There is no second list or validate state here; both return null.
            get { return null; }
        }

        protected override IBasePageType Validate
        {
            get { return null; }
        }
    }

    #endregion Providers
}
