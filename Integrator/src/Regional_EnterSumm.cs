/*
 * Handles the amount-entry step of the regional payment flow and picks the next page once a sum is
 * known. Two paths share the same zero-sum rule: Handle, and the Pay and LegalSupportPay buttons.
 * A zero CurrentPaymentSum is logged as a failed payment, increments ZeroCountPayments and returns
 * to the regional index page. A non-zero sum clears terminal status 22 if it is set and resets the
 * counter. Handle then always goes to payment acceptance. The button path can also route to a
 * best-tariff page or to a fiscal check page, depending on country and settings.
 */
namespace Integrator
{
    public class Regional_EnterSumm : BaseEnterSummPage<Pages.Regional.EnterSumm>
    {
        public Regional_EnterSumm(App app)
            : base(app)
        {
        }

        /// <summary>
        /// The commission button does nothing on this page.
        /// </summary>
        protected override void esPage_onCommissionButtonClick()
        { }

        /// <summary>
        /// Chooses the next page from the entered sum alone; unlike the button path it never checks
        /// country, best tariff or fiscal settings.
        /// </summary>
        public override void Handle()
        {
            if (Application.CurrentPaymentSum == 0)
            {
                pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                // ZeroCountPayments counts consecutive zero-sum attempts; any non-zero sum resets
                // it to 0.
                Application.ZeroCountPayments++;
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
            else
            {
                // Status 22 is checked before clearing, so ClearStatus runs only when that status
                // is actually set.
                if (pelranix.TerminalStatus.InStatus(22L))
                    pelranix.TerminalStatus.ClearStatus(22L);

                Application.ZeroCountPayments = 0;

                Application.CurrentPageType = new Regional_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Exceptions anywhere in this handler, including in the base handler, are swallowed,
            // so the current page is whatever was last assigned before the throw.
            try
            {
                // The base handler runs first, so any page it sets can be replaced by the
                // assignments below.
                base.nPage_onNavigationButtonClick(obj);

                if (obj is UI.VELRELINNavigationButton)
                {
                    // Only the Pay and LegalSupportPay buttons lead to payment; other buttons get
                    // only the base handling.
                    if (obj is UI.VELRELINNavigationButton_Pay || obj is UI.VELRELINNavigationButton_LegalSupportPay)
                    {
                        if ((Application.CurrentPaymentSum == 0))
                        {
                            pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments++;
                            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                        }
                        else
                        {
                            if (pelranix.TerminalStatus.InStatus(22L))
                                pelranix.TerminalStatus.ClearStatus(22L);

                            Application.ZeroCountPayments = 0;
                            // For the United country the best-tariff and fiscal checks are skipped
                            // and the flow goes straight to payment acceptance.
                            if (Application.GetCurrentCountry == ClientServer.Country.United)
                            {
                                Application.CurrentPageType = new Regional_PaymentAccept(Application);
                            }
                            else
                            {
                                try
                                {
                                    // The best-tariff page is shown only when the setting is on
                                    // and the facade reports an action for this service, region
                                    // and sum.
                                    if (Application.clientsettings.BestTariffIsOn &&
                                        pelranix.BestTariffFacade.IsAction(Application.CurrentServiceId,
                                                                         Application.clientsettings.Region,
                                                                         Application.CurrentPaymentSum))
                                    {
										Application.CurrentPageType = new Integrator.States.TempFiles.BestTariffPage(Application);
                                    }
                                    else
                                    {
                                        bool needPrintFiscalCheck = false;

                                        // The flag is true only for a LegalSupportPay button whose
                                        // NeedFiscalCheck is false. Such a button goes straight to
                                        // acceptance, while a LegalSupportPay button with
                                        // NeedFiscalCheck true falls through to the fiscal checks
                                        // below, like a plain Pay button.
                                        if ((obj as UI.VELRELINNavigationButton_LegalSupportPay) != null && !((obj as UI.VELRELINNavigationButton_LegalSupportPay).NeedFiscalCheck))
                                        {
                                            needPrintFiscalCheck = true;
                                        }

                                        if (needPrintFiscalCheck)
                                        {
                                            Application.CurrentPageType = new Regional_PaymentAccept(Application);
                                        }
                                        else if (IsFiscalOnlineRequired())
                                        {
                                            // The online fiscal check is tested before the preview
                                            // check, so when both are required the online page
                                            // wins.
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
                                }
                                catch
                                {
                                    // Any exception from the best-tariff or fiscal checks falls
                                    // back to payment acceptance, so a non-zero sum still reaches
                                    // that page.
                                    Application.CurrentPageType = new Regional_PaymentAccept(Application);
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }

        }
    }
}
