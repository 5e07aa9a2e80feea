/*
 * Message page state for the GarmeBex theme that shows the label passed to its constructor. Handle
 * and every navigation button click, whatever the button's type, return to the GarmeBex index.
 */
using pelranix;
using UI;
using Pages.GarmeBexTheme;
using Integrator.States.GarmeBexTheme.Factories;

namespace Integrator
{
    public class GarmeBex_InformationPage : BaseInformationPageType<MessagePage>
    {
        public GarmeBex_InformationPage(App app, string label) : base(app, label) {}

        public override void Handle()
        {
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
        }
    }
}
