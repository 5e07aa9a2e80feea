/*
 * Utinet banner main screen. On first initialization it records the page the user came from in
 * UtinetGlobalValues. Next and auto-refresh go back to that origin's index, and Pin opens the
 * phone-entry screen.
 */
using System;

using Pages.Banner.Utinet;
using Pages.Banner.Utinet.Helpers;
using Integrator.States.Utinet;
using pelranix;

namespace Integrator.States.Utinet
{
    /// <summary>
    /// Класс главной страницы Utinet
    /// </summary>
    public class Utinet_Main : BasePageType<MainPage>, IAutoRefresh
    {
        public Utinet_Main(App app)
            : base(app)
        {
            Page = new MainPage();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick); 
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            // Next goes through Handle, the same path as auto-refresh.
            if (obj == ControlButton.Next)
            {
                Handle();
            }

            if (obj == ControlButton.Pin)
            {
                Application.CurrentPageType = new Utinet_Phone(Application);
            }
        }

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        public override void Inicialize()
        {
            // The origin is recorded only once, so returning from later Utinet screens keeps the
            // first page as the origin.
            if (UtinetGlobalValues.PaymentSystemIndexPage == null)
            {
                UtinetGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            // This screen refreshes after only 15 seconds.
            get { return 15; }
        }

        public void Handle()
        {
            // With no recorded origin, Handle does nothing.
            if (UtinetGlobalValues.PaymentSystemIndexPage != null)
            {
                // Only an VELRELIN or Regional index as the origin leads anywhere. Any other origin
                // leaves the screen in place.
                if (UtinetGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (UtinetGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            // Auto-refresh is always allowed here.
            get { return true; }
        }

        #endregion
    }

}
