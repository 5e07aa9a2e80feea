/*
 * Instruction screen of the dating service that returns the user to the step they came from, read
 * from DatingGlobalValues.LastPage. On the first entry the previous page is remembered as the
 * payment system's index page. The read-text button opens the text page instead.
 */
using System;
using Pages.Banner.Dating;
using Pages.Banner.Dating.Helpers;

namespace Integrator.States.Dating
{
    /// <summary>
    /// Инструкция
    /// </summary>
    public class Dating_Instruction : BasePageType<Pages.Banner.Dating.InstructionPage> , IAutoRefresh
    {
        public Dating_Instruction(App app)
            : base(app)
        {
            this.Page = new Pages.Banner.Dating.InstructionPage();
            this.Page.onControlButtonClick += new Action<Pages.Banner.Dating.Helpers.ControlButton>(Page_onControlButtonClick);           
        }

        void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
        {
            switch (obj)
            {
                case Pages.Banner.Dating.Helpers.ControlButton.GoOn:

                    this.Handle();

                    break;

                case Pages.Banner.Dating.Helpers.ControlButton.ReadText:

                    this.Application.CurrentPageType = new Dating.Dating_Text(this.Application);
                    
                    break;

            }
        }

        public override void Inicialize()
        {
            // Only the first visit stores the previous page; later visits keep the original, so a
            // dating page does not replace it.
            if(DatingGlobalValues.PaymentSystemIndexPage == null)
                DatingGlobalValues.PaymentSystemIndexPage = this.Application.PreviewPageType;
        }

        public int TimeOnPage
        {
            get 
            { 
                // 3 * 30 gives 90.
                return 3 * 30;
            }
        }

        public void Handle()
        {
            // Used by both the go-on button and the timeout; each known step gets a fresh state
            // object.
            switch (DatingGlobalValues.LastPage)
            {
                case DatingPage.MainPage: this.Application.CurrentPageType = new Dating_Main(this.Application); break;
                case DatingPage.EnterDataAboutMeState: this.Application.CurrentPageType = new Dating_MyData(this.Application); break;
                case DatingPage.EnterNameAboutMeState: this.Application.CurrentPageType = new Dating_MyName(this.Application); break;
                case DatingPage.EnterDataAboutFriendState: this.Application.CurrentPageType = new Dating_EnemyData(this.Application); break;
                case DatingPage.EnterPhoneNumber: this.Application.CurrentPageType = new Dating_Phone(this.Application); break;
                case DatingPage.ConfirmPage: this.Application.CurrentPageType = new Dating_Confirm(this.Application); break;
                case DatingPage.PayPage: this.Application.CurrentPageType = new Dating_PrePayment(this.Application); break;
                case DatingPage.EnterSummState: this.Application.CurrentPageType = new Dating_EnterSumm(this.Application); break;
                // For the result pages and any unknown value no navigation happens, and the
                // instruction stays on screen.
                case DatingPage.Result1Page:
                case DatingPage.Result2Page:
                default: break;
            }
        }


        public bool MayBeRefresh
        {
            get { return true; }
        }
    }

}
