/*
 * Phone-entry step of the FairPlay flow. Left goes back to the start screen. Right copies the
 * entered phone into the account number, picks the payment item and opens the wait screen. Handle
 * leaves the flow for the Tenge main page.
 */
using Pages;
using Pages.Banner;
using Pages.Banner.FairPlay;
using pelranix;

namespace Integrator.States.Banner.FairPlay
{
    public class FairPlay_Phone : BasePageType<PhonePage>, IAutoRefresh
    {
        public FairPlay_Phone(App app)
            : base(app)
        {
            Page = new PhonePage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        void Page_onControlButtonClick(Pages.Banner.FairPlay.Helpers.FPControlButton obj)
        {
            if (obj == Pages.Banner.FairPlay.Helpers.FPControlButton.Left)
            {
                // Each press builds a new start screen rather than reusing an earlier one.
                Application.CurrentPageType = new FairPlay_Start(Application);
            }

            if (obj == Pages.Banner.FairPlay.Helpers.FPControlButton.Right)
            {
                // The phone entered in the flow becomes the account number for payment.
                Application.CurrentAccountNumber = Pages.Banner.FairPlay.Helpers.FPGlobalValues.Phone;

                // Payment goes to the provider item with id 4063, set before the wait screen
                // loads.
                Application.LastItem = Application.UIDataLayerManager.GetItemById(4063);
                Application.CurrentPageType = new FairPlay_Wait(Application);
            }
        }

        public override void Inicialize()
        {
        }

        public int TimeOnPage
        {
            // This page returns 90, longer than the 40 of the church service screen.
            get { return 90; }
        }

        public void Handle()
        {
            // Ignores any recorded origin page and passes true to the Tenge main factory.
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public bool MayBeRefresh
        {
            // Always true, so refresh is always permitted.
            get { return true; }
        }
    }
}
