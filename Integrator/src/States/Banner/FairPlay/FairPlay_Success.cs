/*
 * Success screen for the FairPlay banner, which shows the given account on a SuccessPage and
 * reacts to its control buttons. Finish, like the IAutoRefresh Handle, returns to the Tenge main
 * page. Antivirus looks up a fixed item and opens number entry for it. Inicialize is overridden
 * with an empty body, so base initialization does not run for this state.
 */
using System;
using pelranix;
using UI;
using Pages.Banner.FairPlay;
using Pages.Banner.FairPlay.Helpers;
using Integrator.States.Banner.FairPlay;
using Integrator.States;

namespace Integrator.States.Banner.FairPlay
{
    public class FairPlay_Success : BasePageType<SuccessPage>, IAutoRefresh
    {
        public FairPlay_Success(App app, string account)
            : base(app)
        {
            Page = new SuccessPage(account);
            Page.onControlButtonClick += new Action<FPControlButton>(Page_onControlButtonClick);
        }

        private void Page_onControlButtonClick(FPControlButton obj)
        {
            if (obj == FPControlButton.Finish)
                Handle();
            if (obj == FPControlButton.Antivirus)
            {
                // If no item with this id is found, the click does nothing and the success page
                // stays.
                var item = Application.UIDataLayerManager.GetItemById(4063);
                if (item != null)
                {
                    Application.LastItem = item;
                    Application.CurrentPageType = new Tenge_EnterNumber(Application);
                }
            }
        }

        public override void Inicialize()
        {
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 30; }
        }

        /// <summary>
        /// Called both by the IAutoRefresh contract and directly by the Finish button.
        /// </summary>
        public void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}
