/*
 * Offers to email a fiscal receipt whose text is passed to the constructor. Inicialize shows the
 * support phone when the agent details hold a non-empty one. It also registers the page with
 * tengeTimeHelper when the page implements ITimerVisualizePage. Next sends the receipt text
 * through the web service to the page's AccountNumber and ends on an information page that reports
 * the outcome. Menu, Back and Handle return to the Tenge main page.
 */
using System;
using UI;
using System.Windows.Controls;
using Pages;
using System.Threading;
using pelranix;

namespace Integrator
{
    public class Tenge_CheckToEmail : BaseEnterNumberPageType<Pages.Tenge.CheckToEmail>
    {
        /// <summary>
        /// Starts empty and is replaced by the constructor argument. A null or empty value makes
        /// Next skip sending.
        /// </summary>
        private string CheckText = string.Empty;

        public Tenge_CheckToEmail(Integrator.App app, string fiscalCheckText) : base(app)
        {
            CheckText = fiscalCheckText;
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();

            // The key is checked before it is read, and an empty phone is not shown.
            if (Page != null && Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
            {
                Page.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }

            if (Page is ITimerVisualizePage)
            {
                Application.tengeTimeHelper.CurrentPage = (System.Windows.Controls.Page)Page;
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            NavigationButton _button = obj as NavigationButton;
            if (_button != null)
            {               
                if (_button is VELRELINNavigationButton)
			    { 
                    if (_button is VELRELINNavigationButton_Menu || _button is VELRELINNavigationButton_Back)
                    {
	                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                    }
                    else if (_button is VELRELINNavigationButton_Next)
                    {
                        // With no receipt text nothing is sent, yet the message still says the
                        // receipt will be emailed soon.
                        if (String.IsNullOrEmpty(CheckText))
                        {
                            Application.CurrentPageType = new Tenge_InformationPage(Application, "Чек будет отправлен на Вашу почту в ближайшее время");
                            return;
                        }
                           
                        // Declared outside the thread so the delegate can set it. Join makes this
                        // method wait for that write before sent is read in finally.
                        bool sent = false;
                        try
                        {

                            // Sending runs on a background thread that is awaited; send failures
                            // are caught and logged there, and only a sent receipt is reported
                            // as sent.
                            Thread sendThread = new Thread(delegate()
                                {
                                    try
                                    {
                                        // The page's AccountNumber is read on the background
                                        // thread and passed as the destination, together with the
                                        // stored receipt text.
                                        sent = Application.WebService.SendCheckToEmail(this.Page.AccountNumber, CheckText);
                                    }
                                    catch (Exception exe)
                                    {
                                        Logs.AddToProgrammerLog("sendChecktoemail exc: " + exe.Message);
                                    }
                                });
                            sendThread.Start();
                            sendThread.Join();
                        }
                        catch (Exception exe)
                        {
                            Logs.AddToProgrammerLog("sendChecktoemail exc: " + exe.Message);
                        }
                        finally
                        {
                            // The finally block always navigates, so even a failure to start the
                            // thread ends on the information page with the failure message.
                            Application.CurrentPageType = new Tenge_InformationPage(Application, sent ? "Чек был успешно отправлен на вашу почту" : "Не удалось отправить чек на вашу почту");
                        }
                  }
			    }				
            }
        }
    }
}
