/*
 * Phone entry state for the Home Credit Bank banner. On Inicialize it records the previous page
 * type in HCBGlobalValues.PaymentSystemIndexPage; this state's Handle and HCB_Confirm read that
 * value to go back. Debt opens the debt state. OK starts a pin code request for
 * HCBGlobalValues.Phone without waiting for it and moves to the pre-payment state.
 */
using System;
using pelranix;
using Pages.Banner.HomeCreditBank;
using Pages.Banner.HomeCreditBank.Helpers;
using Integrator.States.HomeCreditBank;
using ClientServer;
using System.Windows;
using System.Windows.Media.Animation;
using devices;
using System.ServiceModel;
using Integrator.States.SollaTro;

namespace Integrator.States.HomeCreditBank
{
    public class HCB_Phone : BasePageType<PhonePage>, IAutoRefresh
    {
        public HCB_Phone(App app)
            : base(app)
        {
            Page = new PhonePage();
            Page.onControlButtonClick+=new Action<ControlButton>(Page_onControlButtonClick);
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.Debt)
            {
                Application.CurrentPageType = new HCB_Debt(Application);
            }
            if (obj == ControlButton.OK)
            {
                try
                {
                    // Delegate BeginInvoke runs BannerGetPinCode on a thread pool thread with no
                    // callback, and EndInvoke is never called. The catch below only covers
                    // starting the call, not failures inside the web call.
                    Action<String> asyncCall = new Action<string>(Application.WebService.BannerGetPinCode);
                    asyncCall.BeginInvoke(HCBGlobalValues.Phone, null, null);
                }
                catch (Exception exception)
                {
                    Logs.AddMessageToLog("HCBBannerGetPinCode EXception " + exception.Message);
                }
                // The move to pre-payment happens even when starting the request threw.
                Application.CurrentPageType = new HCB_PrePayment(Application);
            }
        }

        public override void Inicialize()
        {
            // Set only while null, so coming back to this page keeps the first recorded origin
            // instead of replacing it with the previous HCB page.
            if (HCBGlobalValues.PaymentSystemIndexPage == null)
                HCBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }


        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            if (HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (HCBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                if (HCBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}
