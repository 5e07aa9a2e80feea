/*
 * Receipt-duplicate page for the SollaTro theme. Its timeout Handle returns to the SollaTro index,
 * and the navigation handler reuses Handle, so Menu and Back take the same route.
 */
using Integrator.States.SollaTro.Factories;
using Pages.SollaTro;
using UI;

namespace Integrator.States.SollaTro
{
	public class SollaTroCheckDuplicate : BasePrintCheckDuplicatePageType<CheckDuplicatePage>
	{
        public SollaTroCheckDuplicate(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Menu and Back both go to the SollaTro index. Exceptions are swallowed, and the page
            // stays.
            try
            {
                // The null check comes first, though the type checks below would also reject null.
                if (obj != null)
                    if (obj is UI.SollaTroNavigationButton)
                        if (obj is UI.SollaTroNavigationButton_Menu || obj is UI.SollaTroNavigationButton_Back)
                        {
                            this.Handle();
                            // Any other button, or a null one, falls through and leaves the page
                            // as it is.
                            return;
                        }
            }
            catch
            {
            }
        }
	}
}
