/*
 * Enter-sum state for the VELRELIN screens, on top of BaseEnterSummPage, which creates the page
 * and the payment record and shows inserted money. The constructor stores the two sums in static
 * helper fields after the base constructor has run. A pay click that passes the base debounce
 * sends a zero sum to the VELRELIN index as a failed payment. A non-zero sum goes to payment
 * accept, best tariff or a fiscal check page. Handle splits on zero the same way but never runs
 * the best tariff or fiscal checks.
 */
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using ClientServer;
using Pages;
using Pages.VELRELIN;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// VELRELIN twin of Regional_EnterSummEx. Only the target pages differ, so keep both in step.
    /// </summary>
    public class VELRELIN_EnterSummEx : BaseEnterSummPage<Pages.VELRELIN.EnterSummEx>
    {
        /// <summary>
        /// These are static helper fields, so a newer instance replaces the sums of an older one.
        /// </summary>
        public VELRELIN_EnterSummEx(App app, decimal totalSum, decimal sumWithComission)
            : base(app)
        {
            Pages.VELRELIN.EnterSummExHelper.ServiceSumm = totalSum;
            Pages.VELRELIN.EnterSummExHelper.SummWithComission = sumWithComission;
        }

        /// <summary>
        /// Commission button clicks are ignored here.
        /// </summary>
        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
            // On a zero sum the failure is logged, ZeroCountPayments grows by one and the customer
            // returns to the VELRELIN index.
            if (Application.CurrentPaymentSum == 0)
            {
                pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                return;
            }
            else
            {
                // A successful sum clears SadKit if it is set and restarts the zero-payment count.
                if (pelranix.TerminalStatus.InStatus(pelranix.Params.SadKit))
                {
                    pelranix.TerminalStatus.ClearStatus(pelranix.Params.SadKit);
                }
                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
            }
        }

        /// <summary>
        /// An early click throws in the base class and is swallowed by the catch, so the click is
        /// ignored.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {

            // Every exception in the click handling is swallowed, so a failed navigation leaves
            // the current state in place.
            try
            {
                #region MMenu
                // Checks PayButtonClick and the 1 s debounce, and records the click time for any
                // button type before the checks below.
                base.nPage_onNavigationButtonClick(obj);
                if (obj is VELRELINNavigationButton)
                {
                    
                    // Other VELRELIN buttons are not handled on this screen.
                    if (obj is VELRELINNavigationButton_Pay || obj is VELRELINNavigationButton_LegalSupportPay)
                    {
                        // Same zero-sum branch as Handle.
                        if (Application.CurrentPaymentSum == 0)
                        {
                            pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments++;
                            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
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
                            // Russia skips best tariff and fiscal checks.
                            if (Application.GetCurrentCountry == Country.Rossiya)
                            {
                                Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                            }
                            else
                            {
                                #region hren
                                try
                                {
                                    // Best tariff comes first when it is enabled and IsAction
                                    // matches the service, region and inserted sum.
                                    if (Application.clientsettings.BestTariffIsOn && BestTariffFacade.IsAction(Application.CurrentServiceId, Application.clientsettings.Region, Application.CurrentPaymentSum))
                                    {
                                        Application.CurrentPageType = new Integrator.States.TempFiles.BestTariffPage(Application);
                                    }
                                    else
                                    {
                                        var needFCheck = true;
                                        // A legal-support button with NeedFiscalCheck false goes
                                        // straight to payment accept. The plain pay button always
                                        // keeps the check.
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
                                            // The online check is tried before preview. In rule
                                            // mode IsFiscalOnlineRequired also depends on the item
                                            // group and the sum.
                                            if (IsFiscalOnlineRequired())
                                            {
                                                Application.CurrentPageType = new VELRELIN_FiscalCheckOnline(Application);
                                            }
                                            else if (IsFiscalPreviewRequired())
                                            {
                                                Application.CurrentPageType = new VELRELIN_FiscalCheckPreview(Application);
                                            }
                                            else
                                            {
                                                // No fiscal mode applies, so the payment goes to
                                                // confirmation.
                                                Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                                            }
                                        }
                                        else
                                        {
                                            Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any failure in the tariff or fiscal checks falls back to
                                    // payment accept.
                                    Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                                }
                                #endregion
                            }
                            #endregion
                            #endregion
                        }
                        // The pay branch ends here in every case.
                        return;
                    }
                }
                #endregion
            }
            catch { }
        }
    }
}
