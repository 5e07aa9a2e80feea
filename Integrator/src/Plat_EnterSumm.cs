/*
 * Decides where a Plat payment goes once its entered sum is confirmed, either through Handle or
 * through a Pay button. Both share one zero-sum rule. A sum of 0 is logged as a failed payment,
 * increments Application.ZeroCountPayments and returns to the main page. Any other sum clears
 * terminal status 22 and resets the counter to 0. The Pay path then chooses between the online
 * fiscal check, the fiscal preview and payment acceptance, using the country and the pressed
 * button. Inicialize turns away black-listed account numbers before the base setup runs.
 */
using Integrator.States;
namespace Integrator
{
    using pelranix;
    using UI;
    using ClientServer;


    /// <summary>
    /// Класс страницы ввода суммы для пл-ты рапида.
    /// </summary>
    public class Plat_EnterSumm : BaseEnterSummPage<Pages.Plat.EnterSumm>
    {
        public Plat_EnterSumm(App app)
            : base(app)
        {
        }

        /// <summary>
        /// The body is empty, so the commission button on this page has no effect.
        /// </summary>
        protected override void esPage_onCommissionButtonClick() {}

        /// <summary>
        /// Функция обработки нажатий на программу перехода далее.
        /// </summary>
        public override void Handle()
        {
            // Example: confirming with nothing entered three times in a row raises
            // ZeroCountPayments to 3. The first nonzero sum sets it back to 0.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                return;
            }
            // Status 22 is cleared only if it is set, and only on the way to paying a nonzero sum.
            if (TerminalStatus.InStatus(22))
            {
                TerminalStatus.ClearStatus(22);
            }
            Application.ZeroCountPayments = 0;
            Application.CurrentPageType = new Plat_PaymentAccept(Application);
        }

        /// <summary>
        /// Обработка нажатия на навигационную кнопку страницы для провайдера.
        /// </summary>
        /// <param name="obj">Кнопка на которую нажал пользователь.</param>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                // The base class handles every button first. For the Pay buttons, the page chosen
                // below replaces any page the base handler set.
                base.nPage_onNavigationButtonClick(obj);
                if (obj is PlatNavigationButton)
                {
                    if (obj is PlatNavigationButton_Pay ||
                        obj is PlatNavigationButton_LegalSupportPay)
                    {
                        if (Application.CurrentPaymentSum == 0)
                        {
                            Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments++;
                            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        }
                        else
                            {
                                if (TerminalStatus.InStatus(22))
                                {
                                    TerminalStatus.ClearStatus(22);
                                }
                                Application.ZeroCountPayments = 0;
                                try
                                    {
                                    // Kazakh terminals skip both fiscal check pages and go
                                    // straight to payment acceptance.
                                    if (Application.GetCurrentCountry == Country.Kazakh)
                                    {
                                        Application.CurrentPageType = new Plat_PaymentAccept(Application);
                                    }
                                    else
                                    {
                                        bool skipFiscalizeMark = false;
                                        PlatNavigationButton_LegalSupportPay legalSupportButton = obj as PlatNavigationButton_LegalSupportPay;

                                        // Only the legal support button can skip fiscal marking,
                                        // and only when its NeedFiscalCheck is false. The plain
                                        // Pay button always goes through the fiscal checks below.
                                        if (legalSupportButton != null)
                                        {
                                                skipFiscalizeMark = !legalSupportButton.NeedFiscalCheck;
                                        }

                                        if (skipFiscalizeMark)
                                        {
                                                Application.CurrentPageType = new Plat_PaymentAccept(Application);
                                                return;
                                        }

                                        // The online fiscal check is tested before the preview.
                                        // When neither is required, the payment is accepted
                                        // directly.
                                        if (IsFiscalOnlineRequired())
                                        {
                                                Application.CurrentPageType = new Plat_FiscalCheckOnline(Application);
                                        }
                                        else if (IsFiscalPreviewRequired())
                                        {
                                                Application.CurrentPageType = new Plat_FiscalCheckPreview(Application);
                                        }
                                        else
                                        {
                                                Application.CurrentPageType = new Plat_PaymentAccept(Application);
                                        }
                                    }
                                }
                                catch
                                    {
                                        // Any exception while choosing a fiscal page falls back to
                                        // payment acceptance, so the user still moves on with the
                                        // entered sum.
                                        Application.CurrentPageType = new Plat_PaymentAccept(Application); 
                                    }

                            }

                        // Pay buttons end here. Other Plat buttons get only the base handling done
                        // above.
                        return;
                    }
                }
            }
            catch
            {
            }
        }

        public override void Inicialize()
        {

            // A black-listed account never reaches base initialization or the operation panel, and
            // the main page opens instead.
            if (BlackAndWhiteLists.ExistsInBlackList(Application.CurrentAccountNumber))
            {
                Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                return;
            }

            base.Inicialize();
            // Only pages that implement ICurrentOperationInformation get the provider and account
            // number. Other pages skip this step.
            var page = Page as Pages.ICurrentOperationInformation;
            if (page != null)
            {
                page.SetProvider(Application.LastItem);
                page.SetNumber(Application.CurrentAccountNumber);
            }
        }

        public override void Dispose()
        {
            // Disposes the page this class holds before the base class cleans up.
            Page.Dispose();
            base.Dispose();
        }
    }
}
