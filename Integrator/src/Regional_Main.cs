/*
 * Regional start screen. The constructor always wires the promo buttons, but wires the banner
 * buttons only when the country is Russia. A promo opens a Promotion page, and a banner picks a
 * provider category and opens Regional_Pages. Navigation buttons lead to the index page, provider
 * search or a check-duplicate reprint. The page properties give the base class fresh Regional
 * pages for each flow, with number entry chosen per item by Regional_EnterNumberFactory.
 */
using System;
using ClientServer;
using pelranix;
using UI;
using UISlotControl;
using System.Windows.Controls;
using System.Drawing.Printing;
using Integrator.States.Common.Qiwi;
using Integrator.States.VELRELIN.SlotLoto;
using System.ServiceModel;
using devices;
using System.Windows.Threading;

namespace Integrator
{
    public class Regional_Main : BaseMainPageType<Pages.Regional.Main>
    {
        public Regional_Main(App app) : base(app)
        {
            Page.onPromoButtonPresses += Page_onPromoButtonPressed;
            // The country lookup sits in a try whose empty catch keeps construction going. If it
            // fails, the banner buttons are simply not wired.
            try
            {
                if (app.GetCurrentCountry == Country.Russia)
                {
                    Page.onBannerButtonPresses += Page_onBannerButtonPressed;
                }  
            }
            catch (Exception)
            {
              
            }
        }

        public override void Handle()
        {
            // Switches to the index only while this main page is still the current page type. If
            // another page has already replaced it, Handle does nothing.
            if (Application.CurrentPageType is Regional_Main) {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application); }
        }

        protected override IBasePageType Pages
        {
            get { return new Regional_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get 
            {   
               // The page is chosen from Application.LastItem as it stands when the property is
               // read.
               return Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
              
            }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Regional_InformationPage(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_FindProvider)
                {
                    Application.CurrentPageType = new Regional_PagesFindProvider(Application);
                }
                else if (obj is VELRELINNavigationButton_PrintCheckDuplicate)
                {
                    Application.CurrentPageType = new Regional_PrintCheckDuplicate(Application);
                } 
            }
          
        }

        public override void Dispose()
        {
            Page.Dispose();
            base.Dispose();
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Regional_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return new Regional_Pages2(Application); }
        }

        protected override IBasePageType Validate
        {
            get
            {
                return new Regional_Validate(Application);
            }
        }

        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            // Any exception while building the promotion page is swallowed, and the assignment
            // does not happen, so the current page stays.
            try
            {
                Application.CurrentPageType = new States.Banner.Promotion.Promo_Page(Application, promoNumber);
            }
            catch
            {
            }
        }

        protected virtual void Page_onBannerButtonPressed(global::Pages.Banner.BannerType bannerType)
        {
            try
            {
                // LastItem is replaced before Regional_Pages is built, so the new page sees the
                // banner's item. Other banner types do nothing, and exceptions are swallowed.
                switch (bannerType)
                {
                    case global::Pages.Banner.BannerType.MobileSNG:
                        Application.LastItem = Application.UIDataLayerManager.GetMobileSng();
                        Application.CurrentPageType = new Regional_Pages(Application);
                        break;
                    case global::Pages.Banner.BannerType.Bukmeker:
                        Application.LastItem = Application.UIDataLayerManager.GetBukmeker();

                        Application.CurrentPageType = new Regional_Pages(Application);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
        }
    }
}
