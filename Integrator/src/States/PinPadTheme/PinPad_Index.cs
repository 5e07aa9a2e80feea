/*
 * Main page of the PinPad theme. After the base initialization it hooks the offer button and fills
 * in the support phone and dealer line from the agent details. It also tells the base main page
 * which PinPad pages to use: the provider list for both list pages, keyboards chosen by
 * PinPad_EnterNumberFactory, and an information page for disabled items.
 */
using System;
using Pages;
using UI;
using pelranix;
namespace Integrator.States.PinPadTheme
{
  public class PinPad_Index : BaseMainPageType<Pages.PinPadTheme.Index>
  {
    public PinPad_Index(App app)
      : base(app)
    {
    }
    public override void Handle()
    {
      Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
    }

    public override void Inicialize()
    {
      base.Inicialize();
      // Page is used through IIndexPage; if it is null, nothing is hooked or filled in.
      IIndexPage v = Page;
      if (v != null)
      {
        v.onControlButtonClick += iPage_onControlButtonClick;
        if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") &&
            !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
        {
          v.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
        }
        if (Application.AgentDetailsDictionary.ContainsKey("Performer") &&
            !string.IsNullOrEmpty(Application.AgentDetailsDictionary["Performer"]) &&
            Application.AgentDetailsDictionary.ContainsKey("Performer_TYN") &&
            !string.IsNullOrEmpty(Application.AgentDetailsDictionary["Performer_TYN"]))
        {
          // Shown only when both values are non-empty, e.g. Performer "Alpha" and Performer_TYN
          // "123" give "Alpha(ИНН: 123)".
          v.SetDealerName(Application.AgentDetailsDictionary["Performer"] + "(ИНН: " +
                          Application.AgentDetailsDictionary["Performer_TYN"] + ")");
        }
      }
    }

    /// <summary>
    /// Empty override: the main page plays no sound in this theme.
    /// </summary>
    protected override void PlaySoundOnMain()
    {
    }

    protected void iPage_onControlButtonClick(ControlButton obj)
    {
      var button = obj as PinPadControlButton;
      if (button != null)
      {
        if (button is PinPadControlButton_IndexOffer)
        {
          Application.CurrentPageType = new PinPad_Offer(Application);
        }
      }
    }
    protected override IBasePageType Pages
    {
      get { return new PinPad_Providers(Application); }
    }
    protected override IBasePageType Pages2
    {
      get { return new PinPad_Providers(Application); }
    }
    protected override IBasePageType EnterNumber
    {
      get { return Factories.PinPad_EnterNumberFactory.getPage(Application.LastItem, Application); }
    }
    protected override IBasePageType MobileEnterNumber
    {
      get { return new PinPad_MobileKeyboard(Application); }
    }
    protected override IBasePageType NotEnable(string label)
    {
      return new PinPad_Info(Application, label);
    }
    protected override IBasePageType Validate
    {
      // This theme has no validation page, so asking for one throws InvalidOperationException.
      get { throw new InvalidOperationException("Такой страницы тут нет!"); }
    }
  }
}
