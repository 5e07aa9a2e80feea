/*
 * Account entry for the LorraRel flow, used both for payment and for wallet registration as chosen
 * by the isPayment flag, which is also passed to the page. Next goes to LorraRel_EnterSumm in
 * payment mode and to a RegisterWallet operation otherwise. Back and timeout clear the stored
 * account number and return to LorraRel_Promo.
 */
using System;
using Integrator;
using Logs = pelranix.Logs;
using System.Windows.Controls;
using Pages;

namespace Integrator.States.Common.LorraRel{
    public class LorraRel_EnterNumber : BaseEnterNumberPageType<Pages.CommonPages.LorraRel.EnterNumber>, IAutoRefresh
    {
        bool IsPayment;
        bool NeedToSaveAccountNumber = true;

        public LorraRel_EnterNumber(App app, bool isPayment)
            : base(app)
        {
            IsPayment = isPayment;
            Page.IsPayment = isPayment;
            Page.onBackButtonClick += Page_onBackButtonClick;
            Page.onNextButtonClick += Page_onNextButtonClick;
            Page.onCenterButtonClick += new Action(Page_onCenterButtonClick);
        }

        void SetNumber()
        {
            // Copies the stored account number into the page only when it is non-empty and the
            // page implements IEnterNumberIndividualPage.
            if (!String.IsNullOrEmpty(Application.CurrentAccountNumber) && Page is IEnterNumberIndividualPage)
            {
                (Page as IEnterNumberIndividualPage).SetNumber(Application.CurrentAccountNumber);
            }
        }

        void Page_onNextButtonClick()
        {
            if (IsPayment)
            {
                Application.CurrentPageType = new LorraRel_EnterSumm(Application);
            }
            else
            {
                Application.CurrentPageType = new LorraRel_WalletOperation(Application, LorraRelOperation.RegisterWallet);
            }
        }

        void Page_onBackButtonClick()
        {
            NeedToSaveAccountNumber = false;
            Handle();
        }

        void Page_onCenterButtonClick()
        {
            // The center button acts only in payment mode, where it starts the RemindPassword
            // operation; in registration mode it does nothing.
            if (IsPayment)
            {
                Application.CurrentPageType = new LorraRel_WalletOperation(Application, LorraRelOperation.RemindPassword);
            }
        }

        public override void Handle()
        {
            Application.CurrentAccountNumber = String.Empty;
            Application.CurrentPageType = new LorraRel_Promo(Application);
        }
    }
}
