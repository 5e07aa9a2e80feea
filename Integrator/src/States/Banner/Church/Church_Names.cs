using System;
using Pages.Banner.Church;
using Pages.Banner.Church.Helpers;
using pelranix;

namespace Integrator.States.Banner.Church
{
    /// <summary>
    /// Класс страницы с просьбой имен приездающего для церквей
    /// </summary>
    public class Church_Names : BasePageType<NamesPage>, IAutoRefresh
    {
        public Church_Names(App app, long pageType)
            : base(app)
        {
            // The page type is passed to the page unchanged.
            Page = new NamesPage(pageType);
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.Pin)
            {
                Application.CurrentPageType = new Church_Phone(Application);
            }
            if (obj == ControlButton.Next)
            {
                Application.CurrentPageType = new Church_EnterSumm(Application);
            }
        }

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        public override void Inicialize()
        {
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            // The screen times out after 180 seconds.
            get { return 180; }
        }

        public void Handle()
        {
            if (ChurchGlobalValues.PaymentSystemIndexPage != null)
            {
                // Returns to the index of the theme the user came from: any listed VELRELIN page leads
                // to the VELRELIN index, and any listed Regional page to the Regional index. Any other
                // origin leaves the screen in place.
                if (ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Index
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Main
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_PagesFindProvider
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (ChurchGlobalValues.PaymentSystemIndexPage is Regional_Index || ChurchGlobalValues.PaymentSystemIndexPage is Regional_Main || ChurchGlobalValues.PaymentSystemIndexPage is Regional_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Pages)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }

}
