/*
 * Sends a fiscal receipt to the email address typed on the page, then shows a result screen. The
 * constructor keeps the receipt text. The navigation handler sends Back to Handle, which returns
 * to the SollaTro index. Next runs a blocking send on a worker thread, and its boolean result
 * chooses between the success and failure information screens. Any exception that escapes the
 * handler is swallowed, and the user stays on this screen.
 */
using System;

namespace Integrator.States.SollaTro
{
    public class SollaTroCheckToEmail : BaseEnterNumberPageType<Pages.SollaTro.CheckToEmailPage>
    {
        /// <summary>
        /// Replaced by the constructor argument and passed to the web service unchanged as the
        /// receipt body.
        /// </summary>
        private string CheckText = string.Empty;

        /// <summary>
        /// The fiscal receipt text is kept so the Next button can send it to the email entered on
        /// the page.
        /// </summary>
        public SollaTroCheckToEmail(App app, string fiscalCheckText) : base(app)
        {
            CheckText = fiscalCheckText;                        
        }

        public override void Handle()
        {
            Application.CurrentPageType = Factories.SollaTroIndexFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                // Null and navigation buttons of any other kind fall through and do nothing.
                if (obj != null && obj is UI.SollaTroNavigationButton)
                {
                    if (obj is UI.SollaTroNavigationButton_Back)
                    {
                        Handle();
                        return;
                    }

                    if (obj is UI.SollaTroNavigationButton_Next)
                    {
                        // Stays false if the web call throws, so a thrown send and a refused send
                        // both end on the failure message.
                        bool sent = false;
                        try
                        {
                            // Sending runs on a separate thread that is awaited; exceptions inside
                            // the thread are caught and logged there.
                            System.Threading.ThreadStart sendToEmailInThread = new System.Threading.ThreadStart(() =>
                            {
                                try
                                {
                                    sent = Application.WebService.SendCheckToEmail(Page.AccountNumber, CheckText);
                                }
                                catch (Exception ex)
                                {
                                    pelranix.Logs.AddToProgrammerLog("sendChecktoemail exc: " + ex.Message);
                                }
                            });

                            System.Threading.Thread sendThread = new System.Threading.Thread(sendToEmailInThread);
                            sendThread.Start();
                            // Join blocks until the worker ends, so sent is read only after the
                            // worker has finished writing it.
                            sendThread.Join();
                        }
                        catch (Exception e)
                        {
                            pelranix.Logs.AddToProgrammerLog("sendChecktoemail exc: " + e.Message);
                        }

                        if (!sent)
                        {
                            Application.CurrentPageType = new SollaTroInformation(Application, "Не удалось отправить чек на вашу почту");
                            return;
                        }

                        // Shown only after the send has completed successfully.
                        Application.CurrentPageType = new SollaTroInformation(Application, "Чек был успешно отправлен на вашу почту");                            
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
