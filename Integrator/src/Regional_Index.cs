/*
 * Runs the Regional skin's home screen. The constructor stores the main-form printer, sets the
 * print-cooldown baseline, applies client settings to the page and subscribes to promo and banner
 * presses. The button and banner handlers each map a pressed item to the next screen by replacing
 * Application.CurrentPageType. Most branches first assign Application.LastItem, which is how the
 * chosen category or provider reaches the next page. One banner prints an advert text instead of
 * navigating, guarded by lastPrintTime.
 */
using System;

using UI;
using pelranix;
using pelranix.ThirdButtonTemplate;

using Pages.Banner;
using Pages.Regional;
using Integrator.States.Banner.Church;

namespace Integrator
{
    /// <summary>
    /// Regional home screen. Category and promo buttons are wired here, and one banner prints an
    /// advert receipt with a cooldown.
    /// </summary>
    public class Regional_Index : BaseIndexPageType<Pages.Regional.Index>
    {
        /// <summary>
        /// Taken from the app once in the constructor; it may be null, and the Kasbi banner then
        /// does nothing.
        /// </summary>
        private devices.IPrinter printr;
        /// <summary>
        /// Written only after a successful print, so it always holds the time of the last completed
        /// printout.
        /// </summary>
        private DateTime lastPrintTime;
        /// <summary>
        /// Cooldown in milliseconds between advert printouts.
        /// </summary>
        private readonly double printWait = 60000;
        /// <summary>
        /// Sent to the printer unchanged on each Kasbi banner print; the CRLF pairs at the start
        /// and end add blank lines around the list.
        /// </summary>
        private readonly string kasbiText = "\r\n> Аренда онлайн-касс\r\n> Продажа онлайн касс\r\n> Выгодная цена\r\n> Удалённая регистрация\r\n> Доставка в место применения\r\n> Товароучетная система\r\n> Расширенная гарантия\r\n> Поддержка 24/7\r\n\r\nПродажа ККТ: 8-800-000-00-01\r\nАренда ККТ:  8-800-000-00-02\r\n\r\n";

        public Regional_Index(App app)
            : base(app)
        {
            printr = app.PrinterForMainForm;
            // Backdating by the full wait lets the first press print right away.
            lastPrintTime = DateTime.Now.AddSeconds(-1 * printWait);
            // When the app bans LorraRel, the page's IsLorraRel flag is switched off before any
            // button can be pressed.
            if (app.LorraRelIsBan)
                Page.IsLorraRel = false;
            if (app.clientsettings.ShowWeather)
                VisualizeWeather(true);
            // Zero means no action label; any other value is handed to the page as is.
            if (app.clientsettings.NPaymentAction != 0)
                Page.OnActionLabel(app.clientsettings.NPaymentAction);
            // Promo presses are subscribed for every country, unlike the banner subscription
            // below.
            Page.onPromoButtonPresses += new Action<int>(Page_onPromoButtonPressed);
            try
            {
                // Banners are wired only for Russia; if the country lookup fails, this is logged
                // and the banners stay unwired.
                if (app.GetCurrentCountry == ClientServer.Country.Russia)
                    Page.onBannerButtonPresses += new Action<BannerType>(Page_onBannerButtonPressed);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("ОСМП: Рекламные баннеры КМГ", ex);
            }
        }

        public override void Handle()
        {
            // Rebuilds the index only when this screen is current, so idle elsewhere does not jump
            // here.
            if (Application.CurrentPageType is Regional_Index) Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
        public override void DownloadComplete()
        {
            // The base download handling runs before the payment check.
            base.DownloadComplete();

            // Leftover payment state is cleared once the download finishes on the home screen.
            if (Application.CurrentPaymentSum != 0)
            {
                // Runs only when a non-zero sum is left over; a zero sum skips the clear.
                Application.ClearCurrentPayment();
            }

        }
        /// <summary>
        /// Only VELRELIN-style buttons are acted on. Each type test is a separate if, not else-if,
        /// so the checks run in sequence and the last matching branch sets the final
        /// CurrentPageType.
        /// </summary>
        protected override void iiPage_onControlButtonClick(ControlButton obj)
        {
            try
            {
                if (obj is VELRELINControlButton)
                {
                    if (obj is VELRELINControlButton_IndexServices)
                    {
                        // Services and offer screens need no LastItem, so it is left unchanged.
                        Application.CurrentPageType = new Regional_Main(Application);
                    }
                    if (obj is VELRELINControlButton_IndexOffer)
                    {
                        Application.CurrentPageType = new Regional_OfferPage(Application);
                    }
                    if (obj is VELRELINControlButton_IndexBank)
                    {
                        // Regional_Pages gets no item in its constructor, so the chosen category
                        // reaches it only through LastItem, assigned on this line before the page
                        // is built.
                        Application.LastItem = Application.UIDataLayerManager.GetBank();
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_IndexEntertainment)
                    {
                        Application.LastItem = Application.UIDataLayerManager.GetEntertainment();
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_IndexBukmeker)
                    {
                        Application.LastItem = Application.UIDataLayerManager.GetBukmeker();
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_IndexGame)
                    {
                        Application.LastItem = Application.UIDataLayerManager.GetGame();
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_QiwiWallet)
                    {
                        // The pre-processing setting chooses which of the two wallet providers is
                        // used.
                        long val = 5103;
                        // Example: with pre-processing on, item 5101 is looked up; with it off,
                        // item 5103.
                        if (Application.clientsettings.QiwiPredprocessing)
                            val = 5101;
                        // The "as" cast turns a non-provider item into null, which then takes the
                        // unavailable branch.
                        ProviderItem pi = Application.UIDataLayerManager.GetItemById(val) as ProviderItem;
                        // A missing provider and a blocked provider show the same unavailable
                        // message.
                        if (pi != null)
                            if (!pi.IsBlocked)
                            {
                                Application.LastItem = pi;
                                // The factory chooses the number-entry screen from the item passed
                                // in, here the provider just stored.
                                Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                            }
                            else
                                Application.CurrentPageType = new Regional_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                        else
                            Application.CurrentPageType = new Regional_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                    }
                    if (obj is VELRELINControlButton_MobileSng)
                    {
                        Application.LastItem = Application.UIDataLayerManager.GetMobileSng();
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_Template)
                    {
                        Regional_Pages rpage = new Regional_Pages(Application);
                        // The template screen is given the configured provider list instead of a
                        // LastItem category.
                        string[] sTI = ThirdButtonTemplateManager.Instance.Template.Providers;
                        // The template list is stored on the page object before it becomes
                        // current.
                        rpage.TemplateItems = Application.UIDataLayerManager.GetTemplate(sTI);
                        Application.CurrentPageType = rpage;
                    }
                    if (obj is VELRELINControlButton_OtherServices)
                    {
                        // Same category pattern as above, but the item is fetched by id instead of
                        // a named getter.
                        Application.LastItem = Application.UIDataLayerManager.GetItemById(4L);
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_FMS)
                    {
                        // Same lookup and block check as the wallet branch, with a fixed id and no
                        // settings choice.
                        ProviderItem pi = Application.UIDataLayerManager.GetItemById(4728L) as ProviderItem;
                        if(pi != null)
                            if (!pi.IsBlocked)
                            {
                                Application.LastItem = pi;
                                Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                            }
                            else
                                Application.CurrentPageType = new Regional_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                        else
                            Application.CurrentPageType = new Regional_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                    }
                    if (obj is VELRELINControlButton_Insurance)
                    {
                        Application.LastItem = Application.UIDataLayerManager.GetItemById(413L);
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_ZkhIrkutsk)
                    {
                        Application.LastItem = Application.UIDataLayerManager.GetItemById(766L);
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_MusicTerminal)
                    {
                        // LastItem is set before construction, which may throw; in that case the
                        // error screen is shown.
                        Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("1009");
                        try
                        {
                            Application.CurrentPageType = new Regional_MusicTerminal(Application);
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog(ex);
                            // The exception is logged before the error screen replaces the failed
                            // page, so the user sees the error screen instead of staying on the
                            // index.
                            Application.CurrentPageType = new Regional_MusicTerminalError(Application);
                        }
                    }
                    if (obj is VELRELINControlButton_LorraRel)
                    {
                        // Only 1280x1024 screens go straight to number entry; other sizes show the
                        // promo screen.
                        if (MonitorSizeHelper.Is1280on1024)
                        {
                            // LastItem is set before the factory call because the factory receives
                            // Application.LastItem.
                            Application.LastItem = Application.UIDataLayerManager.GetItemById(5999L);
                            Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new States.Common.LorraRel.LorraRel_PromoMini(Application);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any navigation failure is logged and the user stays on the index.
                Logs.AddToProgrammerLog("iiPage_onControlButtonClick");
                // Logged after the method-name entry, so the two log lines identify the source
                // together.
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Base disposal runs first, then the RTimer reference is dropped.
        /// </summary>
        public override void Dispose()
        {
            // Clean-up in the base class comes before clearing RTimer.
            base.Dispose();
            RTimer = null;
        }
        /// <summary>
        /// Virtual, so a derived skin can replace the banner routing; a banner type with no case
        /// here is ignored.
        /// </summary>
        protected virtual void Page_onBannerButtonPressed(BannerType bannerType)
        {
            switch (bannerType)
            {
                case BannerType.MainMiniGame:
                    // Each credit or partner banner opens its own flow's main screen without
                    // touching LastItem.
                    Application.CurrentPageType = new States.CreditDalriBex.SYVONO_Main(Application);
                    break;
                case BannerType.Probusiness:
                    Application.CurrentPageType = new States.CreditProbuisnessBank.PBB_Main(Application);
                    break;
                case BannerType.PreQualification:
                    Application.CurrentPageType = new States.HomeCreditBank.HCB_Main(Application);
                    break;
                case BannerType.Dating:
                    Application.CurrentPageType = new States.Dating.Dating_Main(Application);
                    break;
                case BannerType.Utinet:
                    Application.CurrentPageType = new States.Utinet.Utinet_Main(Application);
                    break;
                case BannerType.SpeedTrader:
                    // The flag is reset so SpeedTrader knows it was opened from the banner.
                    Pages.Banner.SpeedTrader.Helpers.SpeedTraderGlobalValues.FromGame = false;
                    Application.CurrentPageType = new States.SpeedTrader.SpeedTrader_Main(Application);
                    break;
                case BannerType.ActivationKupon:
                    // Opens the same mobile CIS category list as the MobileSng control button.
                    Application.LastItem = Application.UIDataLayerManager.GetMobileSng();
                    Application.CurrentPageType = new Regional_Pages(Application);
                    break;
                case BannerType.Bet:
                    // Opens the same bookmaker category as the Bukmeker control button.
                    Application.LastItem = Application.UIDataLayerManager.GetBukmeker();
                    Application.CurrentPageType = new Regional_Pages(Application);
                    break;
                case BannerType.StoLoto:
                    Application.CurrentPageType = new States.Banner.StoLoto.Pages.StoLoto_Main(Application);
                    break;
                case BannerType.Kasbi:
                    try
                    {
                        if (printr != null)
                        {
                            // Prints only if more than 60 s have passed since the last print; the
                            // time is updated only after Print returns.
                            if (DateTime.Now.Subtract(lastPrintTime) > new TimeSpan(0, 0, (int)(printWait / 1000)))
                            {
                                printr.Print(kasbiText);
                                // Now is read after Print returns, so the cooldown starts when
                                // printing ends, not when the press came in.
                                lastPrintTime = DateTime.Now;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Print errors are only logged, so the time is not updated and a retry is
                        // allowed.
                        Logs.AddToExceptionLog(ex);
                    }
                    break;
                case BannerType.Church:
                    // The church flow opens at service selection.
                    Application.CurrentPageType = new Church_ServiceSelect(Application);
                    break;
            }
        }
        /// <summary>
        /// The promo number from the page is passed unchanged to the promo screen, which decides
        /// what to show for it.
        /// </summary>
        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                // If the promo page fails to build, the press is silently ignored.
                Application.CurrentPageType = new Integrator.States.Banner.Promotion.Promo_Page(Application, promoNumber);
            }
            catch { }
        }
    }
}
