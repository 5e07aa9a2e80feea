/*
 * Text step of the dating banner flow. The constructor creates the page and hooks its control
 * buttons, and the Next button calls Handle. Inicialize records the entry page once in
 * DatingGlobalValues. Handle then reopens the step stored in DatingGlobalValues.LastPage as a new
 * state. Auto refresh is allowed at any time, with a 180 s page time.
 */
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating;
using Pages.Banner.Dating.Helpers;
using UI;

namespace Integrator.States.Dating
{
    public class Dating_Text : BasePageType<TextPage>, IAutoRefresh
    {
        public Dating_Text(App app)
            : base(app)
        {
            #region - Создаем страницу -
            // The page and its button handler are set once per state instance, in the constructor
            // rather than in Inicialize.
            this.Page = new TextPage();
            this.Page.onControlButtonClick += Page_onControlButtonClick;
            #endregion

        }

        void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
        {
            // Only Next is acted on; any other button value is ignored.
            switch (obj)
            {
                case Pages.Banner.Dating.Helpers.ControlButton.Next:
                    this.Handle();
                    break;
            }
        }

        /// <summary>
        /// Remembers the page the dating flow was entered from only once, so returns from inner
        /// pages do not overwrite it.
        /// </summary>
        public override void Inicialize()
        {
            if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage == null)
            {
                // The previous page state is kept as the flow's return target.
                Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            // Seconds on the page before an auto refresh may happen.
            get { return 180; }
        }

        /// <summary>
        /// Returns to the last recorded dating step. An unlisted value leaves the current page in
        /// place.
        /// </summary>
        public void Handle()
        {
            // Each case builds a fresh state, so nothing from an earlier instance of that step is
            // reused.
            switch (Pages.Banner.Dating.Helpers.DatingGlobalValues.LastPage)
            {
                case DatingPage.Main:
                    Application.CurrentPageType = new Dating_Main(Application);
                    break;
                case DatingPage.MyData:
                    Application.CurrentPageType = new Dating_MyData(Application);
                    break;
                case DatingPage.MyName:
                    Application.CurrentPageType = new Dating_MyName(Application);
                    break;
                case DatingPage.EnemyData:
                    Application.CurrentPageType = new Dating_EnemyData(Application);
                    break;
                case DatingPage.Phone:
                    Application.CurrentPageType = new Dating_Phone(Application);
                    break;
                case DatingPage.Confirm:
                    Application.CurrentPageType = new Dating_Confirm(Application);
                    break;
                case DatingPage.PrePayment:
                    Application.CurrentPageType = new Dating_PrePayment(Application);
                    break;
                case DatingPage.EnterSumm:
                    Application.CurrentPageType = new Dating_EnterSumm(Application);
                    break;
            }
        }

        public bool MayBeRefresh
        {
            // Refresh is always permitted, whatever the dating step.
            get { return true; }
        }
    }
}
