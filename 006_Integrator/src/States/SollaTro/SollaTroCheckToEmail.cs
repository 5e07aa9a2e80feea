using System;

namespace Integrator.States.SollaTro
{
    public class SollaTroCheckToEmail : BaseEnterNumberPageType<Pages.SollaTro.CheckToEmailPage>
    {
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
            Application.CurrentPageType = Factories.SollaTroIndexFactory.GetIntstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                if (obj != null && obj is UI.SollaTroNavigationButton)
                {
                    if (obj is UI.SollaTroNavigationButton_Back)
                    {
                        Handle();
                        return;
                    }

                    if (obj is UI.SollaTroNavigationButton_Next)
                    {
                        try
                        {
                            // Sending runs on a separate thread so the UI does not wait on the web
                            // service; exceptions inside the thread are not caught here.
                            System.Threading.ThreadStart sendToEmailInThread = new System.Threading.ThreadStart(() =>
                            {
                                    Application.WebService.SendCheckToEmail(Page.AccountNumber, CheckText);
                            });

                            new System.Threading.Thread(sendToEmailInThread).Start();
                        }
                        catch (Exception e)
                        {
                            pelranix.Logs.AddToProgrammerLog("sendChecktoemail exc: " + e.Message);
                        }

                        // Shown right after the thread starts, so success is reported before the
                        // send has completed.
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
