/*
 * Main menu of the VELRELIN theme. It supplies the theme's pages for list, entry, validation and
 * information targets. It handles the Menu, search and receipt-duplicate buttons. Promo buttons
 * open a promo page on one screen size. Banner buttons, wired only in Ukraine, open a provider
 * group. Download completion recreates the refresh timer when it is missing, and Dispose clears
 * it.
 */
using System;
using System.Windows;
using UI;
using pelranix;
using Pages.VELRELIN;
using Pages.Banner;
using Integrator.States.Banner.Promotion;
using ClientServer;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Main menu of the VELRELIN theme.
    /// </summary>
    public class VELRELIN_Main : BaseMainPageType<Pages.VELRELIN.Main>
    {
        public VELRELIN_Main(App app)
            : base(app)
        {
            // The promo handler is always attached; the banner handler is attached only when the
            // country is Ukraine.
            Page.onPromoButtonPresses += new Action<int>(Page_onPromoButtonPressed);

            try
            {
                if (app.GetCurrentCountry == Country.Ukraine)
                    Page.onBannerButtonPresses += new Action<global::Pages.Banner.BannerType>(Page_onBannerButtonPressed);
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToExceptionLog("ОСМП: Рекламные баннеры2", ex);
            }
        }

        public override void Handle()
        {
            // Handle navigates only while the current page is still a VELRELIN_Main, so a late
            // timeout after the user has moved on does nothing.
            if (Application.CurrentPageType is VELRELIN_Main)
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }



        public override void DownloadComplete()
        {
            base.DownloadComplete();

            // ReCreateTimer runs only when RTimer is null, so repeated completions do not create a
            // second timer.
            if (RTimer == null)
                ReCreateTimer();
        }
        public override void Dispose()
        {
            base.Dispose();
            // Clearing RTimer after base.Dispose lets a later DownloadComplete create a fresh one.
            RTimer = null;
        }

        protected override IBasePageType Pages
        {
            get { return new VELRELIN_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            // The entry page is chosen by the factory from LastItem at the moment this is read.
            get { return VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new VELRELIN_InformationPage(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            #region Клик по кнопке на панели ОСМП
            if (obj is VELRELINNavigationButton)
            {
                // Other buttons are ignored.
                if (obj is VELRELINNavigationButton_Menu)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                else if (obj is VELRELINNavigationButton_FindProvider)
                    Application.CurrentPageType = new VELRELIN_PagesFindProvider(Application);
                else if (obj is VELRELINNavigationButton_PrintCheckDuplicate)
                    Application.CurrentPageType = new VELRELIN_PrintCheckDuplicate(Application);
            }
            #endregion
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new VELRELIN_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            get
            {
                return new VELRELIN_Pages2(Application);
            }
        }

        protected override IBasePageType Validate
        {
            get
            {
                return new VELRELIN_Validate(Application);
            }
        }

        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                // Promo pages open only when the screen is 1280 by 1024; otherwise the press does
                // nothing, and any exception is dropped.
                if (pelranix.MonitorSizeHelper.Is1280on1024)
                    Application.CurrentPageType = new Promo_Page(Application, promoNumber);
            }
            catch
            { return; }
        }

        protected virtual void Page_onBannerButtonPressed(BannerType bannerType)
        {
            try
            {
                // LastItem is set to the banner's group before VELRELIN_Pages is created, because that
                // page lists LastItem. Other banner types are ignored.
                switch (bannerType)
                {

                    case BannerType.MobileSNG:
                        // Example: for MobileSNG, LastItem becomes the group returned by
                        // GetMobileSng, and the new VELRELIN_Pages lists it.
                        Application.LastItem = Application.UIDataLayerManager.GetMobileSng();
                        Application.CurrentPageType = new VELRELIN_Pages(Application);
                        break;

                    case BannerType.FavoritBookmaker:
                        Application.LastItem = Application.UIDataLayerManager.GetBukmeker();
                        Application.CurrentPageType = new VELRELIN_Pages(Application);
                        break;
                }
            }
            catch
            { return; }
        }
    }
}
