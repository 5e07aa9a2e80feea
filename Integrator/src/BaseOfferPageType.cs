/*
 * Offer screens that show terminal details and let the user refuse SMS messages. The base creates
 * the page, fills it from the agent dictionary in Inicialize, and wires the SMS-deny event to
 * UserSmsDeny followed by Handle. Plat_OfferPage sends text printed from the page to the printer.
 * It starts a CCNET cycle after download and kills it before leaving, and it returns to a new
 * Plat_Main on Handle or Back.
 */
using System;
using pelranix;

   namespace Integrator
   {
    public abstract class BaseOfferPageType<T>: BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, Pages.IOfferPage, new()
   {
       protected BaseOfferPageType(App app)
           : base(app)
       {
           Page = new T();
       }

       public override void Inicialize()
       {
           var page = (Pages.IOfferPage)Page;
           SerializableDictionary<string, string> terminalDictionary = Application.AgentDetailsDictionary;
           // Theme 6 blanks the performer fields; this writes into the shared agent dictionary
           // itself, when one is loaded.
           if (terminalDictionary != null && this.Application.clientsettings.CurrentInterfaceTheme == 6)
           {
               terminalDictionary["Performer"] = "-";
               terminalDictionary["Performer_TYN"] = "-";
           }
           // Terminal info is passed to the page only when the dictionary is non-null and has at
           // least one entry.
           if (terminalDictionary != null && terminalDictionary.Count > 0)
               Page.setTerminalInfo(terminalDictionary);
           // The handler attaches to whichever Page exists when Inicialize runs.
           page.onSmsDenyClick += SmsDeny;
       }

       protected virtual void SmsDeny(string PhoneNumber)
       {
           Application.UserSmsDeny(PhoneNumber);
           Handle();
       }

       public int TimeOnPage { get { return 60; } }
       public bool MayBeRefresh { get { return true; } }

       public abstract void Handle();
   }

   public class Plat_OfferPage : BaseOfferPageType<Pages.Plat.Offer>
   {
       private devices.IPrinter printr;

       public Plat_OfferPage(App app)
           : base(app)
       {
           printr = app.PrinterForMainForm;
           // This replaces the page built by the base constructor, and the print handler below
           // attaches to this new instance.
           Page = new Pages.Plat.Offer();
           Page.onArendaPrintText += Page_onArendaPrintText;
       }
       private void Page_onArendaPrintText(string text)
       {
           // With no printer the text is dropped; a print failure is only logged.
           if (printr != null)
               try
               {
                   printr.Print(text);
               }
               catch (Exception ex)
               {
                   Logs.AddToExceptionLog(ex);
               }
       }
       public override void Handle()
       {
           Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
       }

       public override void DownloadComplete()
       {
           base.DownloadComplete();
           // The cycle starts after the base DownloadComplete. BeforeNavigateOnNextPage mirrors
           // this by killing the cycle after the base step.
           Application.StartCCNETEmtyCycle(false);
       }

       public override void BeforeNavigateOnNextPage()
       {
           base.BeforeNavigateOnNextPage();
           Application.KillCCNETCycle(false);
       }
       protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
       {
           if (obj is UI.PlatNavigationButton)
           {
               if (obj is UI.PlatNavigationButton_Back)
               {
                   Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
               }
           }
       }
   }
}
