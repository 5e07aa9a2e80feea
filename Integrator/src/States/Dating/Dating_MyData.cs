/*
 * Routes MyDataPage's control buttons to other pages of the banner flow and keeps the page that
 * opened the flow for Handle to return to. Inicialize stores Application.PreviewPageType in
 * DatingGlobalValues only when nothing is stored yet. Handle compares that stored page against the
 * two index types.
 */
namespace Integrator.States.Dating
{
    using System;
    using Pages.Banner.Dating;


    /// <summary>
    /// Dating banner "my data" page. After 90 seconds it returns to the VELRELIN or Regional index it
    /// came from.
    /// </summary>
    public class Dating_MyData : BasePageType<MyDataPage>, IAutoRefresh
    {
        public Dating_MyData(App app)
            : base(app)
        {
            Page = new MyDataPage();
            Page.onControlButtonClick += new Action<Pages.Banner.Dating.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        private void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
        {
            // Cancel opens Dating_Main, Add opens the name page and Reprint opens the instruction
            // page. Any button without a case leaves the page unchanged.
            switch (obj)
            {
                case Pages.Banner.Dating.Helpers.ControlButton.Cancel:
                    Application.CurrentPageType = new Dating_Main(Application);
                    break;
                case Pages.Banner.Dating.Helpers.ControlButton.Add:
                    Application.CurrentPageType = new Dating_MyName(Application);
                    break;
                case Pages.Banner.Dating.Helpers.ControlButton.Reprint:
                    Application.CurrentPageType = new Dating_Instruction(Application);
                    break;
            }
        }

        public override void Inicialize()
        {
            // Because the saved page lives in a shared global, later pages of this flow can read
            // the same return target.
            if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage == null)
                Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            // Only VELRELIN and Regional are handled. With any other saved page, or none, the screen
            // does not change.
            if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage != null)
            {
                if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        #endregion

        #region IAutoRefresh Members


        public bool MayBeRefresh
        {
            // Returns true in every case, so refresh never depends on the page's state.
            get { return true; }
        }

        #endregion
    }
}
