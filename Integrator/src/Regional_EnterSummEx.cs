/*
 * Enter-sum state for the Regional screens, built on BaseEnterSummPage, which creates the page,
 * opens the payment record and feeds inserted money into the display. A pay click first passes the
 * base debounce. A zero sum is then logged, counted in ZeroCountPayments and sends the customer to
 * the Regional index. A non-zero sum clears SadKit, resets the counter and picks the next state:
 * payment accept in Russia, otherwise best tariff, online fiscal check, fiscal preview or payment
 * accept. Handle makes the same zero or non-zero split but always goes straight to payment accept.
 */
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using ClientServer;

namespace Integrator
{
    /// <summary>
    /// Regional enter-sum screen. Totals for the helper are set statically before the page
    /// initializes.
    /// </summary>
    public class Regional_EnterSummEx : BaseEnterSummPage<Pages.Regional.EnterSummEx>
    {
        /// <summary>
        /// The base constructor runs first, so the page and the payment record exist before the
        /// helper values are set. The helper fields are static, so each new instance overwrites the
        /// values of the one before.
        /// </summary>
        public Regional_EnterSummEx(App app, decimal totalSum, decimal sumWithComission)
            : base(app)
        {
            Pages.Regional.EnterSummExHelper.ServiceSumm = totalSum;
            Pages.Regional.EnterSummExHelper.SummWithComission = sumWithComission;
        }

        /// <summary>
        /// The commission button has no action on this screen.
        /// </summary>
        protected override void esPage_onCommissionButtonClick()
        {
        }

        /// <summary>
        /// Zero sum counts as a failed payment and returns to the index. Otherwise the failure
        /// counter and the SadKit status are reset.
        /// </summary>
        public override void Handle()
        {
            if (Application.CurrentPaymentSum == 0)
            {
                pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                return;
            }
            else
            {
                // SadKit is cleared only when it is set. Any non-zero payment also resets the run
                // of zero payments to 0.
                if (pelranix.TerminalStatus.InStatus(pelranix.Params.SadKit))
                {
                    pelranix.TerminalStatus.ClearStatus(pelranix.Params.SadKit);
                }
                Application.ZeroCountPayments = 0;
                // Handle never checks best tariff or fiscal mode.
                Application.CurrentPageType = new Regional_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {

            // Anything thrown inside, including by a target state's constructor, is swallowed, and
            // the current page stays.
            try
            {
                #region MMenu
                // Throws when the click is too early. The outer catch swallows it, so nothing
                // below runs.
                base.nPage_onNavigationButtonClick(obj);
                // The base call has already called PayButtonClick and recorded the click time. A
                // non-pay button therefore still starts the 1 s debounce, even though nothing
                // below acts on it.
                if (obj is VELRELINNavigationButton)
                {
                    if (obj is VELRELINNavigationButton_Pay || obj is VELRELINNavigationButton_LegalSupportPay)
                    {
                        // A pay click with nothing inserted is handled like a failed payment, as
                        // in Handle.
                        if (Application.CurrentPaymentSum == 0)
                        {
                            pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments++;
                            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                        }
                        else
                        {
                            #region MMenu
                            if (pelranix.TerminalStatus.InStatus(pelranix.Params.SadKit))
                            {
                                pelranix.TerminalStatus.ClearStatus(pelranix.Params.SadKit);
                            }
                            Application.ZeroCountPayments = 0;
                            #region
                            // In Russia the sum goes straight to confirmation, skipping best
                            // tariff and fiscal checks.
                            if (Application.GetCurrentCountry == Country.Rossiya)
                            {
                                Application.CurrentPageType = new Regional_PaymentAccept(Application);
                            }
                            else
                            {
                                #region hren
                                try
                                {
                                    // Best tariff takes priority over the fiscal checks when it is
                                    // switched on and IsAction matches this service, region and
                                    // sum.
                                    if (Application.clientsettings.BestTariffIsOn && BestTariffFacade.IsAction(Application.CurrentServiceId, Application.clientsettings.Region, Application.CurrentPaymentSum))
                                    {
                                        Application.CurrentPageType = new Integrator.States.TempFiles.BestTariffPage(Application);
                                    }
                                    else
                                    {
                                        // The plain pay button always goes through the fiscal
                                        // checks.
                                        var needFCheck = true;
                                        // A legal-support pay button can opt out of the fiscal
                                        // check.
                                        if (obj is VELRELINNavigationButton_LegalSupportPay)
                                        {
                                            var tmp = (VELRELINNavigationButton_LegalSupportPay)obj;
                                            if (!tmp.NeedFiscalCheck)
                                            {
                                                needFCheck = false;
                                            }
                                        }
                                        if (needFCheck)
                                        {
                                            // The online and preview checks test different
                                            // FiscalTerminalMode values, so at most one of them is
                                            // true.
                                            if (IsFiscalOnlineRequired())
                                            {
                                                Application.CurrentPageType = new Regional_FiscalCheckOnline(Application);
                                            }
                                            else if (IsFiscalPreviewRequired())
                                            {
                                                Application.CurrentPageType = new Regional_FiscalCheckPreview(Application);
                                            }
                                            else
                                            {
                                                Application.CurrentPageType = new Regional_PaymentAccept(Application);
                                            }
                                        }
                                        else
                                        {
                                            Application.CurrentPageType = new Regional_PaymentAccept(Application);
                                        }
                                    }
                                }
                                catch
                                {
                                    // If the best tariff lookup or a fiscal check throws, the
                                    // payment still goes to confirmation.
                                    Application.CurrentPageType = new Regional_PaymentAccept(Application);
                                }
                                #endregion
                            }
                            #endregion
                            #endregion
                        }
                        // Pay handling ends here, whichever branch ran.
                        return;
                    }
                }
                #endregion
            }
            catch { }
        }
    }
}
