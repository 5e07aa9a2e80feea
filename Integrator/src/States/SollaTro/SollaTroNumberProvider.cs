/*
 * Number-entry state for SollaTro providers. Handle and the Back button return to the index. Next
 * reads the current provider's NeedAuthorization flag and opens authorization only when the flag
 * is set. When the flag is false, Next returns without changing the page.
 */
using Pages;
using Pages.SollaTro;
using pelranix;
using UI;
using Integrator.States.SollaTro.Factories;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// SollaTro number entry. Back goes to the index, and Next opens authorization only for providers
    /// that need it.
    /// </summary>
    public class SollaTroNumberProvider : BaseEnterNumberPageType<NumberProviderPage>
    {
        public SollaTroNumberProvider(App app) : base(app) 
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

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                if (obj != null && obj is SollaTroNavigationButton)
                {
                    if (obj is SollaTroNavigationButton_Back)
                    {
                        Handle();
                        return;
                    }

                    // The cast runs before the Next check, so any SollaTro button other than Back
                    // needs LastItem to be a ProviderItem. Otherwise the InvalidCastException is
                    // caught below and ignored.
                    ProviderItem item = (ProviderItem)Application.LastItem;

                    if (obj is SollaTroNavigationButton_Next)
                    {
                        if (item.NeedAuthorization)
                        {
                            Application.CurrentPageType = 
                                new SollaTroAuthorization(Application);
                            return;
                        }
                    }
                }
            }
            catch
            { }

            return;
        }
    }
}
