/*
 * Identification screen before a wallet deposit, built for a given wallet operation. Next goes to
 * sum entry. Back returns to number entry in password-reminder mode or normal mode, depending on
 * the operation. Handle clears the account and shows the promo page.
 */
using System;
using System.Windows.Controls;

using Pages.CommonPages.LorraRel;
using Integrator.States.VELRELIN;
using pelranix;
using UI;
using ClientServer;
using windows;


namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// Класс отображения идентификации для внесения денег в кошелек
    /// </summary>
    public class LorraRel_WalletOperation : BaseValnoRenProcessOperationPageType<WalletCommunication>
    {
        public LorraRel_WalletOperation(App app, LorraRelOperation operation)
            :
            base(app, operation)
        {
            Page.onNextButtonClick += new Action(Page_onNextButtonClick);
            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
        }

        void Page_onNextButtonClick()
        {
            Application.CurrentPageType = new LorraRel_EnterSumm(Application);
        }

        void Page_onBackButtonClick()
        {
            // The number-entry page gets true only when this screen was opened for RemindPassword.
            if(_Operation == LorraRelOperation.RemindPassword)
                Application.CurrentPageType = new LorraRel_EnterNumber(Application, true);
            else
                Application.CurrentPageType = new LorraRel_EnterNumber(Application, false);
        }
        /// <summary>
        /// Переопределение базового метода
        /// </summary>
        public override void Handle()
        {
            // The account is cleared so the promo page starts without the previous user's number.
            Application.CurrentAccountNumber = string.Empty;
            Application.CurrentPageType = new LorraRel_Promo(Application);
        }

       
    }

}
