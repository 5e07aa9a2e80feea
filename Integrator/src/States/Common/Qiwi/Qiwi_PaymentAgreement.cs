/*
 * Shows the Qiwi payment agreement. The yes button, the no button and the timeout all lead to the
 * Qiwi authorization page, so declining does not end the flow here.
 */
using System;

namespace Integrator.States.Common.Qiwi
{
    using Pages.CommonPages.Qiwi;

    /// <summary>
    /// Соглашение об оплате сервисов Qiwi
    /// </summary>
    public class Qiwi_PaymentAgreement : BasePageType<PaymentAgreement>, IAutoRefresh
    {
        public Qiwi_PaymentAgreement(App app)
            : base(app)
        {
            this.Page = new PaymentAgreement();
            this.Page.onYesButtonClick += new Action(Page_onYesButtonClick);
            this.Page.onNoButtonClick += new Action(Page_onNoButtonClick);
        }

       
        void Page_onNoButtonClick()
        {
            Handle();
        }

        void Page_onYesButtonClick()
        {
            this.Application.CurrentPageType = new Qiwi_Authorization(this.Application);
        }


        public override void Inicialize()
        {}

        public int TimeOnPage
        {
            // 3, against the 30 or more used by the other pages here.
            get { return 3; }
        }

        public void Handle()
        {
            this.Application.CurrentPageType = new Qiwi_Authorization(this.Application);
        }


        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
