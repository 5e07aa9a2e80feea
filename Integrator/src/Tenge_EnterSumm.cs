/*
 * Runs the amount-entry step of the Tenge flow. Inicialize adds the support phone, hands
 * timer-capable pages to tengeTimeHelper, and shows terminal-fee text when PaymentForTerminal is
 * on for Kazah. Handle and the Pay button route the same way. A zero sum counts a failed payment
 * and opens a new main page. Otherwise the code clears status 22 if set, resets the zero counter
 * and opens the accept page; items with VisualizationID 1002 get a separate accept page.
 */
using System;
using Pages;
using Pages.Tenge;
using pelranix;

namespace Integrator
{
    public class Tenge_EnterSumm : BaseEnterSummPage<EnterSumm>
    {
        public Tenge_EnterSumm(App app)
            : base(app) 
        {
          
        }

        /// <summary>
        /// The commission button does nothing on this page.
        /// </summary>
        protected override void esPage_onCommissionButtonClick()
        {
            
        }
        
        public override void Inicialize()
        {
            base.Inicialize();
            //вставляет в страницу телефон для связи с call-центром
            if (Page is ISupportVisualizePage
                && Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
            {
                (Page as ISupportVisualizePage).SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }

            if (Page is ITimerVisualizePage)
            {
                Application.tengeTimeHelper.CurrentPage = Page;
            }

            
            // The fee text needs all three conditions: a page implementing the interface, the
            // PaymentForTerminal setting, and the current country Kazah.
            if (Page is IPaymentForTerminalPage 
                && Application.clientsettings.PaymentForTerminal 
                && Application.GetCurrentCountry == ClientServer.Country.Kazah)
            {
                (Page as IPaymentForTerminalPage).SetPaymentForTerminalText();
            }
        }

        public override void Handle()
        {
            // ZeroCountPayments grows with each failure and goes back to 0 on the next nonzero
            // payment; for example, three failed attempts then a success leave it at 0.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;

                Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                return;
            }

            if (TerminalStatus.InStatus(22))
            {
                TerminalStatus.ClearStatus(22);
            }
            Application.ZeroCountPayments = 0;

            // VisualizationID 1002 selects the dedicated accept page; every other item uses the
            // general one.
            if (Application.LastItem.VisualizationID == 1002)
            {
                Application.CurrentPageType = new Tenge_PaymentAcceptBeeline(Application);
                return;
            }

            Application.CurrentPageType = new Tenge_PaymentAccept(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                // The base handler runs first, then a Pay press repeats Handle's routing. Any
                // exception, from the base handler or from the routing, is swallowed and the page
                // stays.
                base.nPage_onNavigationButtonClick(obj);

                if (obj is UI.VELRELINNavigationButton && obj is UI.VELRELINNavigationButton_Pay)
                {
                    if (Application.CurrentPaymentSum == 0)
                    {
                        Logs.AddMessageToLog("Платеж завершился неудачей!");
                        Application.ZeroCountPayments++;
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                    }
                    else
                    {
                        if (TerminalStatus.InStatus(22))
                        {
                            TerminalStatus.ClearStatus(22);
                        }
                        
                        Application.ZeroCountPayments = 0;
                        if (Application.LastItem.VisualizationID == 1002)
                        {
                            Application.CurrentPageType = new Tenge_PaymentAcceptBeeline(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new Tenge_PaymentAccept(Application);
                        }
                    }
                }


            }
            catch (Exception)
            { }

        }

        public override void Dispose()
        {
            base.Dispose();
            // The page is disposed after the base cleanup.
            Page.Dispose();
        }
    }
}
