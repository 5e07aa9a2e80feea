/*
 * Drives the KarTel main page, which offers two tariffs. The constructor stores both tariffs in
 * static KarTelGlobalValues and builds the page from them. Each tariff button copies its tariff
 * into CurrentTariff and opens the phone page. The center button opens mobile number entry only
 * when the last chosen provider can take payments. Handle, also used by the left button, returns
 * to the Tenge main page.
 */
using Pages;
using Pages.Banner.KarTel;
using Pages.Banner.KarTel.Helpers;
using pelranix;

namespace Integrator.States.KarTel
{
    public class KarTel_Main : BasePageType<MainPage>, IAutoRefresh
    {
        public KarTel_Main(App app, string tariff1, string tariff2)
            : base(app)
        {
            // The tariffs are written to static state before the page is built, so the page and
            // later pages read the same values.
            KarTelGlobalValues.Tariff1 = tariff1;
            KarTelGlobalValues.Tariff2 = tariff2;
            Page = new MainPage(KarTelGlobalValues.Tariff1, KarTelGlobalValues.Tariff2);
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.Left)
            {
                Handle();
            }

            if (obj == ControlButton.Center)
            {
                // All three checks must pass to enter mobile number entry: a last item exists, it
                // is not blocked, and its service is not disabled. Any failure falls through to
                // the information page below.
                if (Application.LastItem != null)
                    if (!((ProviderItem)Application.LastItem).IsBlocked)
                        if (!ProviderTroublesManager.Instance.IsDisableService(((ProviderItem)Application.LastItem).Service_Id))
                        {
                            Application.CurrentPageType = new Tenge_MobileEnterNumber(Application);
                            // This return stops the fall-through to the "provider temporarily
                            // unavailable" message.
                            return;
                        }

                Application.CurrentPageType = new Tenge_InformationPage(Application, "Провайдер временно не доступен");
            }

            if (obj == ControlButton.Right1)
            {
                // CurrentTariff is set before navigating, so later pages can read the chosen
                // tariff from static state as well as from the constructor argument.
                KarTelGlobalValues.CurrentTariff = KarTelGlobalValues.Tariff1;
                Application.CurrentPageType = new KarTel_Phone(Application, KarTelGlobalValues.CurrentTariff);
            }

            if (obj == ControlButton.Right2)
            {
                KarTelGlobalValues.CurrentTariff = KarTelGlobalValues.Tariff2;
                Application.CurrentPageType = new KarTel_Phone(Application, KarTelGlobalValues.CurrentTariff);
            }
        }

        public override void Inicialize()
        {
        }

        public int TimeOnPage
        {
            get { return 45; }
        }

        public void Handle()
        {
            // Passing true asks the factory for its fresh-instance variant; what the flag does
            // depends on Tenge_MainFactory.
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
