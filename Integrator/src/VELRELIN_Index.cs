/*
 * Main index page of the VELRELIN theme, from which the user picks a group of operations. The
 * constructor wires page events and, depending on client settings, weather and an action label.
 * Each button handler sets Application.LastItem where the next page needs a group or provider,
 * then assigns Application.CurrentPageType. Banner clicks open other flows or print a rate-limited
 * text on the main printer, and promo clicks open a promo page only on 1280×1024 screens.
 * DownloadComplete makes sure a refresh timer exists and clears any unfinished payment.
 */
using System;
using Integrator.States;

namespace Integrator
{
  /// <summary>
  /// Страница выбора группы операций.
  /// </summary>
  public class VELRELIN_Index : BaseIndexPageType<Pages.VELRELIN.Index>
  {

    #region Constructors

    public VELRELIN_Index(App app)
      : base(app)
    {

      // printr and lastPrintTime serve only the banner print limit. lastPrintTime starts printWait
      // seconds in the past, so with printWait at 60000 the first banner press is never held back.
      this.printr = app.PrinterForMainForm;
      this.lastPrintTime = DateTime.Now.AddSeconds(printWait * -1.0);

      // When LorraRel is banned IsLorraRel is set false; otherwise the page keeps its own value.
      if (app.LorraRelIsBan) {
        this.Page.IsLorraRel = false;
      }

      this.Page.onAddAdventClick += this.Page_onAddAdventClick;
      if (app.clientsettings.ShowWeather) {
        VisualizeWeather(true);
      }
      // The action label is shown only for a non-zero NPaymentAction, which is passed to the page
      // unchanged.
      if (app.clientsettings.NPaymentAction != 0) {
        this.Page.OnActionLabel(app.clientsettings.NPaymentAction);
      }
      Page.onPromoButtonPresses += Page_onPromoButtonPressed;
      // Banner clicks are wired only when the country is Russia; an exception while reading the
      // country or subscribing is logged, and the page still opens without banner handling.
      try {

        if (app.GetCurrentCountry == ClientServer.Country.Russia) {
          this.Page.onBannerButtonPresses += this.Page_onBannerButtonPressed;
        }
      }
      catch (Exception ex) {
        pelranix.Logs.AddToExceptionLog("ОСМП: Рекламные баннеры КМГ", ex);
      }
    }

    #endregion

    #region Public and protected members
    protected virtual void Page_onVacancyPressButton()
    {
      this.Application.CurrentPageType = new States.TempFiles.SupportVacancy(Application);
    }

    protected virtual void Page_onAddAdventClick()
    {
      Application.CurrentPageType = new VELRELIN_AddAdvent(this.Application);
    }

    public override void Handle()
    {
      // Only while this page is still current is it swapped for a fresh instance from
      // VELRELIN_IndexFactory; a later call after navigation has moved on changes nothing.
      if (Application.CurrentPageType is VELRELIN_Index) {
        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
      }
    }

    public override void DownloadComplete()
    {
      base.DownloadComplete();

      // ReCreateTimer runs only when RTimer is null, a state that Dispose below also produces.
      if (RTimer == null) {
        ReCreateTimer();
      }

      //Ошибка: Иногда проходила оплата без опускания и платеж некорректный. Это гасит платежи, которые начались до того как терминал опустился до главного экрана.
      if (Application.CurrentPaymentSum != 0) {
        Application.ClearCurrentPayment();
      }
    }


    public override void Dispose()
    {
      base.Dispose();
      RTimer = null;
    }
    #endregion
    #region Private members
    private devices.IPrinter printr;
    private DateTime lastPrintTime;
    /// <summary>
    /// The banner handler divides this by 1000, giving a minimum gap of 60 seconds between prints;
    /// the constructor passes it to AddSeconds.
    /// </summary>
    private readonly double printWait = 60000;
    /// <summary>
    /// Text sent to the printer for the KasbiBanner banner.
    /// </summary>
    private readonly string kasbiText = "\r\n" +
        "> Аренда онлайн-касс\r\n" +
        "> Продажа онлайн касс\r\n" +
        "> Выгодная цена\r\n" +
        "> Удалённая регистрация\r\n" +
        "> Доставка в место применения\r\n" +
        "> Товароучетная система\r\n" +
        "> Расширенная гарантия\r\n" +
        "> Поддержка 24/7\r\n\r\n" +
        "Продажа ККТ: 8-800-000-00-01\r\n" +
        "Аренда ККТ:  8-800-000-00-02\r\n\r\n";

    /// <summary>
    /// Each button type is tested by its own if rather than else-if; an exception stops the
    /// remaining checks and is written to both the programmer and the exception log.
    /// </summary>
    protected override void iiPage_onControlButtonClick(UI.ControlButton obj)
    {
      try {
        if (obj is UI.VELRELINControlButton) {
          // In the group branches LastItem is assigned before VELRELIN_Pages is constructed, so
          // the group is already in place when that page is built.
          if (obj is UI.VELRELINControlButton_IndexServices) {
            this.Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
          }

          if (obj is UI.VELRELINControlButton_IndexOffer) {
            this.Application.CurrentPageType = new VELRELIN_OfferPage(Application);
          }

          if (obj is UI.VELRELINControlButton_IndexBank) {
            this.Application.LastItem = this.Application.UIDataLayerManager.GetBank();
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          if (obj is UI.VELRELINControlButton_IndexEntertainment) {
            this.Application.LastItem = this.Application.UIDataLayerManager.GetEntertainment();
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          if (obj is UI.VELRELINControlButton_IndexBukmeker) {
            this.Application.LastItem = this.Application.UIDataLayerManager.GetBukmeker();
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          if (obj is UI.VELRELINControlButton_IndexGame) {
            this.Application.LastItem = this.Application.UIDataLayerManager.GetGame();
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          if (obj is UI.VELRELINControlButton_QiwiWallet) {

            // The provider id is 5103 by default and 5101 when the client setting tested on the
            // next line is on.
            long providerQiwiId = 5103;
            if (Application.clientsettings.QiwiPredprocessing) {
              providerQiwiId = 5101;
            }

            pelranix.ProviderItem item = Application.UIDataLayerManager.GetItemById(providerQiwiId) as pelranix.ProviderItem;
            // A missing item, one that is not a ProviderItem, or a blocked provider shows the
            // unavailable-provider information page instead of number entry, and LastItem keeps
            // its old value.
            if (item != null && !item.IsBlocked) {
              Application.LastItem = item;
              Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
            }
            else {
              Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
            }
          }

          if (obj is UI.VELRELINControlButton_MobileSng) {
            this.Application.LastItem = this.Application.UIDataLayerManager.GetMobileSng();
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          // Template pages take their items from the provider list of the current third-button
          // template; LastItem is not changed here, so it keeps whatever the previous selection
          // left.
          if (obj is UI.VELRELINControlButton_Template) {
            VELRELIN_Pages pages = new VELRELIN_Pages(Application);
            string[] srv = pelranix.ThirdButtonTemplate.ThirdButtonTemplateManager.Instance.Template.Providers;
            pages.TemplateItems = Application.UIDataLayerManager.GetTemplate(srv);
            Application.CurrentPageType = pages;
          }

          if (obj is UI.VELRELINControlButton_OtherServices) {
            // These buttons open VELRELIN_Pages for a group looked up by a fixed id through
            // GetItemById.
            this.Application.LastItem = this.Application.UIDataLayerManager.GetItemById(4);
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          if (obj is UI.VELRELINControlButton_Insurance) {
            this.Application.LastItem = this.Application.UIDataLayerManager.GetItemById(413);
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          if (obj is UI.VELRELINControlButton_ZkhIrkutsk) {
            this.Application.LastItem = this.Application.UIDataLayerManager.GetItemById(766);
            this.Application.CurrentPageType = new VELRELIN_Pages(Application);
          }

          if (obj is UI.VELRELINControlButton_FMS) {
            // The same guarded lookup as for the buttons above, for provider id 4728.
            pelranix.ProviderItem item = Application.UIDataLayerManager.GetItemById(4728) as pelranix.ProviderItem;
            if (item != null && !item.IsBlocked) {
              Application.LastItem = item;
              Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
            }
            else {
              Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
            }
          }

          if (obj is UI.VELRELINControlButton_MusicTerminal) {
            // LastItem is set from service id "1009" before the page is built; if the
            // VELRELIN_MusicTerminal constructor throws, the exception is logged and
            // VELRELIN_MusicTerminalError is shown.
            Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("1009");
            try {
              Application.CurrentPageType = new VELRELIN_MusicTerminal(Application);
            }
            catch (Exception e) {
              pelranix.Logs.AddToExceptionLog(e);
              Application.CurrentPageType = new VELRELIN_MusicTerminalError(Application);
            }
          }

          if (obj is UI.VELRELINControlButton_LorraRel) {
            bool isthrow1280 = true;
            isthrow1280 = false;
            // The route depends on Is1280on1024: at that screen size item 5999 opens through
            // VELRELIN_EnterNumberFactory, otherwise LorraRel_PromoMini is shown.
            if (pelranix.MonitorSizeHelper.Is1280on1024 || isthrow1280) {
              Application.LastItem = Application.UIDataLayerManager.GetItemById(5999);
              Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
            }
            else {
              Application.CurrentPageType = new States.Common.LorraRel.LorraRel_PromoMini(Application);
            }

          }

        }
      }
      catch (Exception ex) {
        pelranix.Logs.AddToProgrammerLog("iiPage_onControlButtonClick");
        pelranix.Logs.AddToExceptionLog(ex);
      }

    }

    protected virtual void Page_onBannerButtonPressed(Pages.Banner.BannerType bannerType)
    {
      // Every banner route runs inside a try whose empty catch discards exceptions, so a failing
      // banner leaves the index page in place and logs nothing.
      try {
        switch (bannerType) {
          case Pages.Banner.BannerType.SyvonoBank:
            this.Application.CurrentPageType = new States.CreditDalriBex.SYVONO_Main(Application);
            break;
          case Pages.Banner.BannerType.ProBuisnessBank:
            this.Application.CurrentPageType = new States.CreditProbuisnessBank.PBB_Main(Application);
            break;
          case Pages.Banner.BannerType.HomeCreditBank:
            this.Application.CurrentPageType = new States.HomeCreditBank.HCB_Main(Application);
            break;
          case Pages.Banner.BannerType.Dating:
            this.Application.CurrentPageType = new States.Dating.Dating_Main(Application);
            break;
          case Pages.Banner.BannerType.Utinet:
            this.Application.CurrentPageType = new States.Utinet.Utinet_Main(Application);
            break;
          case Pages.Banner.BannerType.SpeedTrader:
            // FromGame is set false before SpeedTrader_Main is built.
            Pages.Banner.SpeedTrader.Helpers.SpeedTraderGlobalValues.FromGame = false;
            this.Application.CurrentPageType = new States.SpeedTrader.SpeedTrader_Main(Application);
            break;
          case Pages.Banner.BannerType.InternetVELRELINBankCredits:
            // These two banners reuse group routes: the credits banner opens the GetMobileSng
            // group and the bukmeker banner the GetBukmeker group, just as the matching control
            // buttons do.
            Application.LastItem = Application.UIDataLayerManager.GetMobileSng();
            Application.CurrentPageType = new VELRELIN_Pages(Application);
            break;
          case Pages.Banner.BannerType.InternetVELRELINBankBukmeker:
            Application.LastItem = Application.UIDataLayerManager.GetBukmeker();
            Application.CurrentPageType = new VELRELIN_Pages(Application);
            break;
          case Pages.Banner.BannerType.StoLoto:
            Application.CurrentPageType = new States.Banner.StoLoto.Pages.StoLoto_Main(Application);
            break;
          case Pages.Banner.BannerType.KasbiBanner:
            //PrintKasbiMessage
            try {
              if (printr != null) {
                // Printing needs a printer and more than printWait / 1000 = 60 seconds since the
                // last print; a repeat press within that minute prints nothing and leaves
                // lastPrintTime as it was. If Print throws, the error is logged and lastPrintTime
                // is not updated.
                if (DateTime.Now.Subtract(lastPrintTime) > new TimeSpan(0, 0, (int)((double)printWait / 1000.0))) {
                  printr.Print(kasbiText);
                  this.lastPrintTime = DateTime.Now;
                }
              }
            }
            catch (Exception ex) {
              pelranix.Logs.AddToExceptionLog(ex);
            }
            break;
          case Pages.Banner.BannerType.Church:
            this.Application.CurrentPageType = new States.Banner.Church.Church_ServiceSelect(Application);
            break;
          default:
            break;
        }
      }
      catch {
      }
    }


    protected virtual void Page_onPromoButtonPressed(int promoNumber)
    {
      try {
        // Promo pages open only on 1280×1024 screens; on other sizes the press is ignored, and any
        // exception is discarded.
        if (pelranix.MonitorSizeHelper.Is1280on1024) {
          Application.CurrentPageType = new States.Banner.Promotion.Promo_Page(Application, promoNumber);
        }
      }
      catch {
      }
    }

    #endregion
  }
}
