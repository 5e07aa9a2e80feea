/*
 * Phone-entry screen of the Utinet banner flow. EnterNumberButton stores the entered number as
 * CurrentAccountNumber and moves to Utinet_EnterSumm. Menu returns to Utinet_Main, and Handle, on
 * timeout, returns to the index recorded in UtinetGlobalValues.
 */
using Pages.Banner.Utinet;
using Pages.Banner.Utinet.Helpers;
namespace Integrator.States.Utinet
{
    public class Utinet_Phone : BasePageType<PhonePage>, IAutoRefresh
    {
        public Utinet_Phone(App app)
            : base(app)
        {
            Page = new PhonePage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        private void Page_onControlButtonClick(Pages.Banner.Utinet.Helpers.ControlButton obj)
        {
            if (obj == ControlButton.Menu)
                Application.CurrentPageType = new Utinet_Main(Application);
            if (obj == ControlButton.EnterNumberButton) 
            {
                // The account number is set before Utinet_EnterSumm is constructed, so the new
                // page already finds it in Application.
                Application.CurrentAccountNumber = Page.AccountNumber;
                Application.CurrentPageType = new Utinet_EnterSumm(Application);
            }
         
        }       
        public override void Inicialize()
        {
            if (UtinetGlobalValues.PaymentSystemIndexPage == null)
            {
                // The origin is recorded only when empty, so the first screen of the flow keeps
                // it.
                UtinetGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }
        public int TimeOnPage
        {
            get { return 90; }
        }
        public void Handle()
        {
            // If the origin is null, or is neither VELRELIN nor Regional, Handle leaves the current
            // page unchanged.
            if (UtinetGlobalValues.PaymentSystemIndexPage != null)
            {
                if (UtinetGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                if (UtinetGlobalValues.PaymentSystemIndexPage is Regional_Index)                
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);                
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
