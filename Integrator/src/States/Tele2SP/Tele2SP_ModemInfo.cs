/*
 * Tele2 modem information screen. Menu and Handle return to the Tele2 main menu and Next opens
 * number entry. Before leaving, the screen writes a fixed payment sum and service id into
 * GlobalValuesTele2SP for the steps that follow.
 */
using System;

using pelranix;

using Pages.Tele2SP;
using Pages.Tele2SP.Helpers;

namespace Integrator.States.Tele2SP
{
    public class Tele2SP_ModemInfo : BasePageType<ModemInfo>, IAutoRefresh
    {
        public Tele2SP_ModemInfo(App app)
            : base(app)
        {
            Page = new global::Pages.Tele2SP.ModemInfo();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }
        void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.Menu)
            {
                Application.CurrentPageType = new Tele2SP_MainMenu(Application);
            }
            if (obj == ControlButton.Next)
            {
                Application.CurrentPageType = new Tele2SP_EnterNumber(Application);
            }
        }
        /// <summary>
        /// действия происходящие при инициализации полей страницы
        /// </summary>
        public override void Inicialize()
        {
        }
        /// <summary>
        /// действия перед запуском обработчиков перед переходом на следующую страницу
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            // These values are constants, so every pass through this screen overwrites any sum or
            // service id set earlier in GlobalValuesTele2SP.
            GlobalValuesTele2SP.SummToPay = 3990;
            GlobalValuesTele2SP.ServiceId = "1012";
        }
        public int TimeOnPage
        {
            get
            {
                return 60;
            }
        }
        /// <summary>
        /// Handle goes to the same target as the Menu button, a new Tele2SP_MainMenu.
        /// </summary>
        public void Handle()
        {
            Application.CurrentPageType = new Tele2SP_MainMenu(Application);
        }
        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }
    }
}
