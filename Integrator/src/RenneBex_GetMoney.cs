/*
 * RenneBex cash withdrawal. The constructor keeps the phone, password and balance and subscribes
 * to the page's Back and Next buttons. Next checks the amount against the balance and asks the
 * dispenser for dispense actions. On success it passes the credentials and actions to the accept
 * page.
 */
using System;
using Pages.RenneBex;
using Pages;

namespace Integrator
{
    public class RenneBex_GetMoney : BaseDispensePageType<GetMoney>
    {
        private string PhoneNumber;
        private string Password;
        private decimal Balance;

        public RenneBex_GetMoney(App app, string phone, string password, decimal balance)
            : base(app)
        {
            this.PhoneNumber = phone;
            this.Password = password;
            this.Balance = balance;

            // Handlers are attached in the constructor, after the base has created the page.
            this.Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            this.Page.onNextButtonClick += new Action(Page_onNextButtonClick);
        }

        public override void Inicialize()
        {
            base.Inicialize();
            IDispensePage page = this.Page;
            if (page != null)
                page.SetBalance(this.Balance);
        }

        private void Page_onBackButtonClick()
        {
            Handle();
        }

        private void Page_onNextButtonClick()
        {
            IDispensePage page = this.Page;
            if (page != null)
            {
                // Example: balance 500 and amount 600 gives the warning; amount 500 is allowed
                // because the test is strictly greater.
                if (page.Amount > this.Balance)
                {
                    page.SetWarning("Запрашиваемая сумма больше Вашего баланса");
                    return;
                }
                else if (TryToGetDispenseValues(page.Amount))
                    Application.CurrentPageType = new RenneBex_Accept(Application, PhoneNumber, Password, this._dispenseActions);
            }
        }

        public override void Handle()
        {
            this.Application.CurrentPageType = new RenneBex_Index(this.Application);
        }
    }
}
