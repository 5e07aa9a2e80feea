/*
 * Phone-number step of the credit application flow for the DalriBex banner. Back returns to
 * SYVONO_Age. Next joins the collected personal data with the terminal city into one payment
 * string, submits it through Zero_Payment_Accept and moves to SYVONO_Confirm. The origin index
 * page is stored in GlobalValues so that Handle can return to it.
 */
using System;
using Integrator;
using Pages.Banner.DalriBex.Helpers;

namespace Integrator.States.CreditDalriBex
{
    public class SYVONO_Phone : BasePageType<Pages.Banner.DalriBex.PhonePage>, IAutoRefresh
    {
        private string City;

        public SYVONO_Phone(App app)
            : base(app)
        {
            try
            {
                // If reading the city setting throws, City is left empty, so the payment string
                // still gets a terminalCity field.
                City = app.clientsettings.City;
            }
            catch
            {
                City = String.Empty;
            }

            Page = new Pages.Banner.DalriBex.PhonePage();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            //кнопка назад
            if (obj == ControlButton.Back)
                Application.CurrentPageType = new SYVONO_Age(Application);

            //подтвердили номер
            if (obj == ControlButton.Next)
            {
                try
                {
                    string kiosk_id = "1010";
                    // Fields are key=value pairs joined by semicolons; if Date is a DateTime, 5
                    // March 1990 is written as dateOfBirth=05-03-1990.
                    string payment_info = string.Format("lastName={0};firstName={1};middleName={2};phone={3};dateOfBirth={4:dd-MM-yyyy};terminalCity={5}", GlobalValues.Name, GlobalValues.Surname, GlobalValues.Lastname, GlobalValues.Phone, GlobalValues.Date, City);
                    Application.Zero_Payment_Accept(kiosk_id, payment_info);

                    // Reached only when Zero_Payment_Accept returns without throwing; any
                    // exception instead sends the user back through Handle.
                    Application.CurrentPageType = new SYVONO_Confirm(Application);
                }
                catch (Exception)
                {
                    Handle();
                }
            }
        }

        public override void Inicialize()
        {
            // Records the page that opened this flow only if none is stored yet, so a later step
            // does not overwrite the origin.
            if (GlobalValues.PaymentSystemIndexPage == null)
            {
                GlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        #region IAutoRefreshPage Members

        public int TimeOnPage
        {
            // A fixed 90, in the units IAutoRefresh uses.
            get { return 90; }
        }

        public void Handle()
        {
            // Only VELRELIN and Regional index pages are recognised; for any other origin Handle does
            // not navigate.
            if (GlobalValues.PaymentSystemIndexPage != null)
            {
                if (GlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (GlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }     
        }

        #endregion

        #region IAutoRefresh Members

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
