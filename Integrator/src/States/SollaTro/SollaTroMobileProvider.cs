/*
 * Mobile number entry state for the SollaTro theme. On construction, if the page implements
 * IBeelineInternetPageKZ, it passes the page a flag that is true when the selected provider's
 * Service_Id is "3" or "100". Back and Handle lead to the SollaTro index, and Next opens
 * authorization only for providers that need it.
 */
using pelranix;
using UI;
using Pages.SollaTro;
using Integrator.States.SollaTro;
using Pages;
using Integrator.States.SollaTro.Factories;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// Mobile number entry for SollaTro. It sets the page's internet-or-phone mode when it is built.
    /// </summary>
    public class SollaTroMobileProvider : BaseEnterNumberMobilePageType<MobileProviderPage>
    {
        public SollaTroMobileProvider(App app) : base(app)
        {
            CheckBelineKZ();
        }

        private void CheckBelineKZ()
        {
            var page = Page as IBeelineInternetPageKZ;
            if (page != null)
            {
                // LastItem must be a ProviderItem: for any other type the as cast yields null, and
                // the Service_Id access then throws out of the constructor.
                var newVersion = (Application.LastItem as ProviderItem).Service_Id == "3" || (Application.LastItem as ProviderItem).Service_Id == "100";
                page.SetBeelineInetOrPhoneFlag(newVersion);
            }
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
            try
            {
                if (obj != null && obj is SollaTroNavigationButton)
                {
                    if (obj is SollaTroNavigationButton_Back)
                    {
                        Handle();
                        return;
                    }

                    // The cast runs for every SollaTro button except Back. A LastItem that is not
                    // a ProviderItem throws here, and the empty catch swallows it.
                    var item = (ProviderItem)Application.LastItem;
                    if (obj is SollaTroNavigationButton_Next)
                    {
                        // When no authorization is needed, Next leaves the state unchanged,
                        // because this override never calls the base handler.
                        if(item.NeedAuthorization)
                        {
                            Application.CurrentPageType = new SollaTroAuthorization(Application);
                        }
                    }
                    return;
                }
            }
            catch
            {
            }
        }
    }
}
