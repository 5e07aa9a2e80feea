/*
 * Sum-entry step of the VELRELIN flow that decides where a pressed pay button leads. A zero
 * CurrentPaymentSum logs a failure, increments ZeroCountPayments and returns to the VELRELIN
 * index. Otherwise status 22 is cleared and the counter is reset to 0. When the country is Russia
 * the page goes straight to VELRELIN_PaymentAccept; for other countries a best-tariff or fiscal
 * check page may come first.
 */
using pelranix;
using System.Windows;
using UI;
using Integrator.States;

namespace Integrator
{
    public class VELRELIN_EnterSumm : BaseEnterSummPage<Pages.VELRELIN.EnterSumm>
    {
        public VELRELIN_EnterSumm(App app)
            : base(app) { }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        /// <summary>
        /// Makes the same zero check and then goes straight to payment acceptance, without the
        /// country, best-tariff or fiscal checks used by the button handler.
        /// </summary>
        public override void Handle()
        {
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                return;
            }

            if (TerminalStatus.InStatus(22))
            {
                TerminalStatus.ClearStatus(22);
            }

            Application.ZeroCountPayments = 0;

            Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
        }
        /// <summary>
        /// The base handling runs first for every button, and both Pay and LegalSupportPay lead
        /// into the decision below. An exception from the base call or from outside the inner try
        /// is swallowed, leaving the current page unchanged.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                base.nPage_onNavigationButtonClick(obj);
                if (obj is VELRELINNavigationButton)
                {
                    if (obj is VELRELINNavigationButton_Pay || obj is VELRELINNavigationButton_LegalSupportPay)
                    {
                        if (Application.CurrentPaymentSum == 0)
                        {
                            Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments++;
                            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                        }
                        else
                        {
                            if (TerminalStatus.InStatus(22))
                            {
                                TerminalStatus.ClearStatus(22);
                            }

                            Application.ZeroCountPayments = 0;

                            if (Application.GetCurrentCountry == ClientServer.Country.Russia)
                            {
                                Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                            }
                            else
                            {
                                try
                                {
                                    // The best-tariff page wins when it is switched on in client
                                    // settings and BestTariffFacade reports an action for this
                                    // service, region and sum.
                                    if (Application.clientsettings.BestTariffIsOn && BestTariffFacade.IsAction(Application.CurrentServiceId, Application.clientsettings.Region, Application.CurrentPaymentSum))
                                    {
                                        Application.CurrentPageType = new States.TempFiles.BestTariffPage(Application);
                                    }
                                    else
                                    {
                                        // A plain Pay button makes this cast null, so only a
                                        // LegalSupportPay button whose NeedFiscalCheck is false
                                        // skips the fiscal pages.
                                        bool onlyAccept = false;
                                        VELRELINNavigationButton_LegalSupportPay button = obj as VELRELINNavigationButton_LegalSupportPay;
                                        if (button != null && !button.NeedFiscalCheck)
                                        {
                                            onlyAccept = true;
                                        }

                                        // Order sets priority: a legal-support payment without a
                                        // fiscal check goes first, then the online fiscal check,
                                        // then the preview, and plain acceptance last. When both
                                        // fiscal checks are required, the online page wins.
                                        if (onlyAccept)
                                        {
                                            Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                                        }
                                        else if (IsFiscalOnlineRequired())
                                        {
                                            Application.CurrentPageType = new VELRELIN_FiscalCheckOnline(Application);
                                        }
                                        else if (IsFiscalPreviewRequired())
                                        {
                                            Application.CurrentPageType = new VELRELIN_FiscalCheckPreview(Application);
                                        }
                                        else
                                        {
                                            Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                                        }
                                    }
                                }
                                catch
                                {
                                    // A failure in the tariff or fiscal checks falls back to
                                    // payment acceptance here, instead of reaching the outer
                                    // handler, which would leave the page unchanged.
                                    Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                                }
                            }
                        }
                        return;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
