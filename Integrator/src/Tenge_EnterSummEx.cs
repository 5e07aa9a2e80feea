/*
 * Handles the Tenge sum entry step and defines PaymentSurrender. Each money event refreshes the
 * entered sum and the amount to be credited on the UI thread. Completing the payment, by Handle or
 * the pay button, either returns to the main page on a zero sum or trims the account's service
 * list to the creditable amount and moves to payment acceptance. The totals passed to the
 * constructor are kept in static EnterSummExHelper.
 */
using System;
using System.Linq;
using Pages;
using Pages.Tenge;
using UI;
using ClientServer;
using pelranix;
using System.Threading;
using System.Windows.Threading;
using System.Xml;
using System.Globalization;

namespace Integrator
{
    /// <summary>
    /// Describes a change amount for one service and provider. The commission is derived from the
    /// two sums.
    /// </summary>
    public class PaymentSurrender
    {
        public decimal SurrenderFrom { get; private set; }
        public decimal SurrenderTo { get; private set; }
        public string ServiceId { get; private set; }
        public string ProviderName { get; private set; }
        /// <summary>
        /// SurrenderFrom 1000 and SurrenderTo 950 give a Comission of 50.
        /// </summary>
        public decimal Comission { get { return SurrenderFrom - SurrenderTo; } }

        public PaymentSurrender(decimal from, decimal to, string service_id, string prov_name)
        {
            SurrenderFrom = from;
            SurrenderTo = to;
            ServiceId = service_id;
            ProviderName = prov_name;
        }
    }

    public class Tenge_EnterSummEx : BaseEnterSummPage<EnterSummEx>
    {
        /// <summary>
        /// Terminal status code that is cleared whenever a non-zero payment completes.
        /// </summary>
        private const long ExistsEncashmentProblemsStatus = 22;

        public Tenge_EnterSummEx(App app, decimal totalSum, decimal sumWithComission)
            : base(app)
        {
            // Both totals go into static EnterSummExHelper, so they outlive this page and are
            // shared with anything else that reads that helper.
            EnterSummExHelper.ServiceSumm = totalSum;
            EnterSummExHelper.SummWithComission = sumWithComission; 
        }

        /// <summary>
        /// Rewrites CurrentAccountNumber when the paid sum exceeds EnterSummExHelper.AmountTo.
        /// Services from the embedded xml are kept in order until AmountTo runs out, and the last
        /// kept service is cut down to the remainder. Example: AmountTo 100, sum 150, services of
        /// 60, 70 and 30. The first is kept at 60, leaving 40. The second is written as 40, leaving
        /// 0. The third is dropped. The account gets sum=100.
        /// </summary>
        private void convertAccountNumber()
        {
            #region do_convert

            try
            {
                var sp = new ClientServer.StringParser(Application.CurrentAccountNumber);

                // A comma is replaced first, so "12,5" and "12.5" both parse as 12.5 under the
                // invariant culture.
                var current_sum = Convert.ToDecimal(sp.GetParamValue("sum").Replace(",", "."), CultureInfo.InvariantCulture);

                // When the sum is within AmountTo, the account string is left as it is.
                if (current_sum > EnterSummExHelper.AmountTo)
                {
                    var currentSumm = EnterSummExHelper.AmountTo;
                    var xmlString = sp.GetParamValue("xml");

                    // Without xml, or without any services/service nodes, nothing is rewritten
                    // even though the sum is too high.
                    if (!String.IsNullOrEmpty(xmlString))
                    {
                        var xmldoc = new XmlDocument();

                        xmldoc.LoadXml(xmlString);

                        /// список сервисов
                        var services = xmldoc.SelectNodes("/services/service");

                        /// если есть сервисы
                        if (services != null && services.Count > 0)
                        {
                            var account = "<services>";

                            foreach (XmlNode service in services)
                            {
                                /// service_id сервиса
                                var id = service.SelectSingleNode("serviceId/text()");
                                /// название сервиса
                                var name = service.SelectSingleNode("serviceName/text()");
                                /// сумма платежа
                                var user_sum = service.SelectSingleNode("userSum/text()");

                                // Services missing an id, name or sum are dropped, and so is every
                                // service after the remainder reaches 0.
                                if (id != null && name != null && user_sum != null && currentSumm > 0)
                                {
                                    var tmpsum = Convert.ToDecimal(user_sum.Value, CultureInfo.InvariantCulture);

                                    // Services with a zero sum are dropped from the rebuilt list.
                                    if (tmpsum != 0)
                                    {
                                        if (tmpsum <= currentSumm)
                                        {
                                            account += String.Format("<service><serviceId>{0}</serviceId><serviceName>{1}</serviceName><userSum>{2}</userSum></service>"
                                                        , id.Value, name.Value, user_sum.Value);

                                            currentSumm -= tmpsum;
                                        }
                                        else
                                        {
                                            // The cut-down amount is formatted with the current
                                            // culture, and any comma is turned into a dot to match
                                            // the other sums.
                                            account += String.Format("<service><serviceId>{0}</serviceId><serviceName>{1}</serviceName><userSum>{2}</userSum></service>"
                                                        , id.Value, name.Value, currentSumm.ToString().Replace(",", "."));

                                            currentSumm = 0;
                                        }
                                    }
                                }
                            }

                            account += "</services>";

                            // The account is rebuilt from only account, phonenumber, xml and sum.
                            // This is the last step, so an exception anywhere earlier leaves the
                            // old account string in place.
                            Application.CurrentAccountNumber = String.Format("account={0};phonenumber={1};xml={2};sum={3};",
                                sp.GetParamValue("account"), sp.GetParamValue("phonenumber"), account, EnterSummExHelper.AmountTo.ToString().Replace(",", "."));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the payment continues with the account string
                // unchanged.
                Logs.AddMessageToLog("Tenge_EnterSummEx convert account exception: " + ex.Message);
            }

            #endregion
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();

            var itemCallCenter = Page as ISupportVisualizePage;
            if (itemCallCenter != null)
            {
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                    && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                {
                    itemCallCenter.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }
            }

            var itemTimer = Page as ITimerVisualizePage;
            if (itemTimer != null)
            {
                Application.tengeTimeHelper.CurrentPage = Page as System.Windows.Controls.Page;
            }

            var tmpPage = Page as IPaymentForTerminalPage;
            if (tmpPage != null)
            {
                // The payment-for-terminal text is shown only when the setting is on and the
                // country is Uzb.
                if (Application.clientsettings.PaymentForTerminal && Application.GetCurrentCountry == Country.Uzb)
                {
                    tmpPage.SetPaymentForTerminalText();
                }
            }
        }

        public override void HandleCall(int value)
        {
            // LastMoney is stamped on the calling thread before the UI update is queued.
            LastMoney = DateTime.Now;

            // Page properties are set through the page's Dispatcher, because this handler may be
            // called off the UI thread.
            Page.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                var page = Page as IEnterSummPage;

                page.CurrenSumm = Application.CurrentPaymentSum;
                page.CurrentSummEPM = Application.CurrentPaymentSum;

                #region whitelist
                bool inWhiteList = false;

                try
                {
                    // If the lookup throws, the account is treated as not whitelisted, so the
                    // commission is applied.
                    inWhiteList = BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber);
                }
                catch { }

                if (inWhiteList)
                {
                    // Whitelisted accounts are credited the full inserted sum with no commission
                    // deducted.
                    page.AmountToSumm = Application.CurrentPaymentSum;
                }
                else
                {
                    // Everyone else is credited what Commission.Get_Amount_To returns for the sum,
                    // the service and the current time.
                    page.AmountToSumm = Application.Commission.Get_Amount_To(Application.CurrentPaymentSum, Application.CurrentServiceId,
                        DateTime.Now, 0);
                }

                #endregion

            }), new object[0]);
        }

        public override void Handle()
        {
            Logs.AddToProgrammerLog("Tenge_EnterSummEx handle " + DateTime.Now);

            // A zero sum counts as a failed payment. ZeroCountPayments grows with each one in a
            // row, and the user goes back to the main page.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");

                Application.ZeroCountPayments++;

                Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
            }
            else
            {
                // A non-zero payment clears the status, and only if it is currently set.
                if (TerminalStatus.InStatus(ExistsEncashmentProblemsStatus))
                {
                    TerminalStatus.ClearStatus(ExistsEncashmentProblemsStatus);
                }

                // The account is trimmed before the accept page is created, so that page is built
                // after CurrentAccountNumber has been rewritten.
                convertAccountNumber();

                // Any successful payment resets the run of failed payments to zero.
                Application.ZeroCountPayments = 0;

                Application.CurrentPageType = new Tenge_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                // The base handler runs first for every button, and the pay check below runs after
                // it.
                base.nPage_onNavigationButtonClick(obj);

                if (obj is VELRELINNavigationButton)
                {
                    // The pay button repeats the completion steps of Handle, in the same order.
                    if (obj is VELRELINNavigationButton_Pay)
                    {
                        if (Application.CurrentPaymentSum == 0)
                        {
                            Logs.AddMessageToLog("Платеж завершился неудачей!");

                            Application.ZeroCountPayments++;

                            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        }
                        else
                        {
                            if (TerminalStatus.InStatus(ExistsEncashmentProblemsStatus))
                            {
                                TerminalStatus.ClearStatus(ExistsEncashmentProblemsStatus);
                            }

                            convertAccountNumber();

                            Application.ZeroCountPayments = 0;

                            Application.CurrentPageType = new Tenge_PaymentAccept(Application);
                        }
                        return;
                    }
                }
            }
            catch { }
        }

        public override void Dispose()
        {
            base.Dispose();

            // The page is disposed after the base cleanup, so the base class still has the page
            // while it runs.
            Page.Dispose();
        }
    }
}
