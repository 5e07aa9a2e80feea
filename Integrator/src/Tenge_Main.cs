/*
 * Main menu of the Tenge skin. Inicialize wires the index page's control buttons and shows the
 * support phone from the agent details. When the page implements ITimerVisualizePage, Inicialize
 * also hands it to tengeTimeHelper. Button clicks either store Application.LastItem and open
 * Tenge_Pages, or open fixed screens and preselected menu items. Tenge_MainFactory caches one
 * instance so Handle can return to the existing main page.
 */
using System;

using UI;
using pelranix;

using Pages;
using Pages.Tenge;
using Pages.Regional.RegionalSber;

namespace Integrator
{
    public class Tenge_Main : BaseMainPageType<Main>
    {
        public Tenge_Main(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, false);
        }

        public override void Inicialize()
        {
            base.Inicialize();
            IIndexPage iPage = Page;
            if (null != iPage)
            {
                iPage.onControlButtonClick += new Action<ControlButton>(iPage_onControlButtonClick);
                // SetCallCenterPhone is called only when the SupportPhone key exists and its value
                // is non-empty.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                    iPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }
            ITimerVisualizePage tPage = Page;
            if (null != tPage)
            {
                // The cast requires the Main page to be a System.Windows.Controls.Page.
                Application.tengeTimeHelper.CurrentPage = (System.Windows.Controls.Page)Page;
            }
        }

        /// <summary>
        /// Overridden with an empty body, so this main page plays no sound here.
        /// </summary>
        protected override void PlaySoundOnMain()
        {
        }
        private void iPage_onControlButtonClick(ControlButton obj)
        {
            // Each branch is a separate if, checked in order against the button's runtime type.
            // Mobile, Internet and Zkx all open Tenge_Pages and differ only in the LastItem they
            // store first.
            if (obj is TengeControlButton_Mobile)
            {
                Application.LastItem = Application.UIDataLayerManager.GetMobile();
                Application.CurrentPageType = new Tenge_Pages(Application);
            }
            if (obj is TengeControlButton_Internet)
            {
                Application.LastItem = Application.UIDataLayerManager.GetInternet();
                Application.CurrentPageType = new Tenge_Pages(Application);
            }
            if (obj is TengeControlButton_Zkx)
            {
                Application.LastItem = Application.UIDataLayerManager.GetZKX();
                Application.CurrentPageType = new Tenge_Pages(Application);
            }
            if (obj is TengeControlButton_Offer)
            {
                Application.CurrentPageType = new Tenge_OfferPage(Application);
            }
            if (obj is TengeControlButton_CheckDuplicate)
            {
                Application.CurrentPageType = new Tenge_PrintCheckDuplicate(Application);
            }
            if (obj is TengeControlButton_FindProvider)
            {
                Application.CurrentPageType = new Tenge_FindProvider(Application);
            }
            // The new service and coupon buttons open an information page saying this screen is
            // not implemented.
            if (obj is TengeControlButton_NewService || obj is TengeControlButton_Kupon)
            {
                Application.CurrentPageType = new Tenge_InformationPage(Application, "Извините! В данной версии страница не реализована");
            }
            if (obj is TengeControlButton_AdvertismentLeft)
            {
                MenuItem mi = Application.UIDataLayerManager.GetItemById(21L);
                ClientSettings cs = new ClientSettings();
                switch (cs.City)
                {
                    // City names are matched exactly, so each city is listed twice, once with a
                    // trailing space and once with a space after the dot. Any other city keeps
                    // item 21.
                    case "г.Астана ":
                    case "г. Астана": mi = Application.UIDataLayerManager.GetItemById(4199L); break;
                    case "г.Алма-Ата ":
                    case "г. Алма-Ата": mi = Application.UIDataLayerManager.GetItemById(718L); break;
                }
                // If no item is found, the click does nothing.
                if (mi != null)
                    pPage_onSelectItem(mi);
            }
            if (obj is TengeControlButton_AdvertismentRight)
            {
                MenuItem mi = Application.UIDataLayerManager.GetItemById(8200L);
                if (mi != null)
                    pPage_onSelectItem(mi);
            }
        }

        protected override IBasePageType Pages { get { return new Tenge_Pages(Application); } }
        protected override IBasePageType EnterNumber { get { return Tenge_EnterNumberFactory.getPage(Application.LastItem, Application); } }
        protected override IBasePageType NotEnable(string label) { return new Tenge_InformationPage(Application, label); }
        /// <summary>
        /// Navigation buttons are ignored on this main page.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {

        }
        /// <summary>
        /// Slots the Tenge skin has no screen for throw InvalidOperationException whenever they are
        /// requested.
        /// </summary>
        protected override IBasePageType MobileEnterNumber { get { throw new InvalidOperationException("Такой страницы в Tenge нет!"); } }
        protected override IBasePageType Pages2 { get { throw new InvalidOperationException("Такой страницы в Tenge нет!"); } }
        protected override IBasePageType Validate { get { throw new InvalidOperationException("Такой страницы в Tenge нет!"); } }
    }
    public static class Tenge_MainFactory
    {
        private static Tenge_Main Page { get; set; }
        /// <summary>
        /// newObject defaults to true, so a plain call replaces the cached page with a fresh one.
        /// GetInstance(app, false) reuses the cached page and builds one only on first use.
        /// </summary>
        public static Tenge_Main GetInstance(App app, bool newObject = true)
        {
            if (Page == null || newObject) Page = new Tenge_Main(app);
            return Page;
        }

    }
}
