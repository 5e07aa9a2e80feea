/*
 * Index page for the lottery theme. Pay opens the VELRELIN main page from its factory, the slot
 * button opens the slot server connection page, and IndexOffer, the only control button it
 * handles, opens the offer page.
 */
using System;
using UI;

namespace Integrator.States.LotoTheme
{
  /// <summary>
  /// Индексная страница для темы "лотерея". Предполагается наличие одной кнопки оплаты (по типу ОСМП) и одной кнопки игры.
  /// </summary>
  public class LotoTheme_Index : BaseIndexPageType<Pages.LotoTheme.Index>
  {
    public LotoTheme_Index(App app)
      : base(app)
    {
      Page.onPayButtonClick += Page_onPayButtonClick;
      Page.onSlotButtonClick += Page_onSlotButtonClick;
    }

    protected virtual void Page_onSlotButtonClick()
    {
      Application.CurrentPageType = new States.VELRELIN.SlotLoto.VELRELIN_ConnectToServerPage(Application);
    }

    protected virtual void Page_onPayButtonClick()
    {
      Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
    }

   
    /// <summary>
    /// The page rebuilds itself only while it is still the current page type; once navigation has
    /// moved on, Handle leaves the new page alone.
    /// </summary>
    public override void Handle()
    {
      if (Application.CurrentPageType is LotoTheme_Index) {
        this.Application.CurrentPageType = new LotoTheme_Index(Application);
      }
    }

    protected override void iiPage_onControlButtonClick(ControlButton obj)
    {
      if (obj is VELRELINControlButton) {
        if ((obj is VELRELINControlButton_IndexOffer)) {
          this.Application.CurrentPageType = new VELRELIN_OfferPage(Application);
        }
      }
    }
  }
}
