/*
 * Runs the KarTel phone screen as a page state: it builds a PhonePage for the given tariff and
 * reacts to its control buttons. Back switches the application to the KarTel main state with the
 * two stored tariffs. OK sends the stored phone and current tariff to the web service on a
 * background thread, then moves straight to the confirmation state. As an auto-refresh page it
 * always allows refresh, reports 90 seconds and its handler switches to the Tenge main state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Timer = System.Threading.Timer;
using System.Threading;

namespace Integrator.States.KarTel
{
    public class KarTel_Phone : BasePageType<Pages.Banner.KarTel.PhonePage>, IAutoRefresh
    {
        public KarTel_Phone(App app, string tariff)
            : base(app)
        {
            Page = new Pages.Banner.KarTel.PhonePage(tariff);
            Page.onControlButtonClick += new Action<Pages.Banner.KarTel.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        /// <summary>
        /// The two checks are independent, so a button matching neither leaves the state unchanged.
        /// </summary>
        void Page_onControlButtonClick(Pages.Banner.KarTel.Helpers.ControlButton obj)
        {
            if (obj == Pages.Banner.KarTel.Helpers.ControlButton.Back)
            {
                Application.CurrentPageType = new KarTel_Main(Application,
                    Pages.Banner.KarTel.Helpers.KarTelGlobalValues.Tariff1,
                    Pages.Banner.KarTel.Helpers.KarTelGlobalValues.Tariff2);
            }
            if (obj == Pages.Banner.KarTel.Helpers.ControlButton.OK)
            {
                try
                {
                    // The operator call runs on a background thread so the confirmation screen
                    // appears without waiting for it; this catch only covers starting the thread,
                    // failures inside ChangeKarTelTariff are logged within the thread.
                    new Thread(() =>
                    {
                        string newTariff = Pages.Banner.KarTel.Helpers.KarTelGlobalValues.CurrentTariff;

                        // Two tariff codes are rewritten before sending, e.g. 4ALL_2 becomes
                        // 4ALL_2N and 3ALL_KLP becomes 4ALL_KLP; any other code is sent as is.
                        switch (newTariff)
                        {
                            case "4ALL_2":
                                newTariff = "4ALL_2N"; break;
                            case "3ALL_KLP":
                                newTariff = "4ALL_KLP"; break;
                        }

                        try
                        {
                            Application.WebService.ChangeKarTelTariff(Pages.Banner.KarTel.Helpers.KarTelGlobalValues.Phone,
                                newTariff);
                        }
                        catch (Exception ThreadExc)
                        {
                            pelranix.Logs.AddToProgrammerLog("KarTel_Tariff_Exc: " + ThreadExc.Message);
                        }
                    }).Start();
                }
                catch (Exception Exc)
                {
                    pelranix.Logs.AddToProgrammerLog("KarTel_Tariff_Exc: " + Exc.Message);
                }

                // Runs right after the thread starts, so the confirmation screen appears whether
                // or not the tariff change later succeeds.
                Application.CurrentPageType = new KarTel_Confirm(Application);

            }
        }

        /// <summary>
        /// Empty, because the page and its button handler are set up in the constructor.
        /// </summary>
        public override void Inicialize()
        {
        }


        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            // Setting CurrentPageType replaces this state with the one the Tenge main factory
            // builds.
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }


        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
