/*
 * Confirmation page that shows the chosen provider and account number. It moves on to
 * Qiwi_PaymentAccept when OK is pressed or whenever Handle is called.
 */
using pelranix;


using UI;

namespace Integrator.States.Common.Qiwi
{
    public class Qiwi_SelectProvider : BasePageType<Pages.CommonPages.Qiwi.SelectProvider>, IAutoRefresh
    {
        public Qiwi_SelectProvider(App app) : base(app)
        {
            Page = new Pages.CommonPages.Qiwi.SelectProvider();
            Page.onOkButtonClick += Page_onOkButtonClick;
        }

        private void Page_onOkButtonClick()
        {
            Handle();
        }

        public override void Inicialize()
        {
            // The direct cast throws InvalidCastException if the page does not implement
            // ICurrentOperationInformation.
            var p = (Pages.ICurrentOperationInformation)Page;

            p.SetProvider(Application.LastItem);
            p.SetNumber(Application.CurrentAccountNumber);
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // The validator is deactivated after the base download step, once this page has
            // loaded.
            Application.DesactivateValidator();
        }

        public int TimeOnPage
        {
            // The shortest time value among these pages: 3, against 15, 60 or 90 elsewhere.
            get { return 3; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new Qiwi_PaymentAccept(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
