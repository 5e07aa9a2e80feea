/*
 * Provider-list state that fills its page with five menu items looked up by fixed id and sends the
 * customer on to Regional or OBMENO states. Inicialize first hooks the selection event,
 * subscribing only once for a cached page, then plays a sound and loads the list. The overridden
 * properties and NotEnable build Regional states on demand, while Pages2 and Validate return null.
 * Navigation clicks handle only the VELRELIN menu and find-provider buttons.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MenuItem = pelranix.MenuItem;
using UI;
using pelranix;
using Pages;
using Pages.Regional;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Provider list that shows a fixed set of menu items and reuses Regional screens for
    /// navigation.
    /// </summary>
    public class OBMENO_Pages : BasePagesPageType<Pages.Regional.Pages>
    {
        public OBMENO_Pages(App app) : base(app) { }
        /// <summary>
        /// Each read builds a new Regional_Pages state; none is kept on this object.
        /// </summary>
        protected override IBasePageType Pages
        {
            get
            {
                return new Regional_Pages(Application);
            }
        }

        protected override IBasePageType EnterNumber
        {
            get
            {
                // The number-entry state is picked by the factory from LastItem, so it follows
                // whichever item was selected last.
                return Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
            }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Regional_InformationPage(Application, label);
        }

        public override void Handle()
        {
            // Handle goes to the Regional index, while the menu button below goes to the OBMENO
            // index.
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        public override void Inicialize()
        {
            IProviderPage page = Page;
            var page2 = Page as ICachePage;
            // A cached page keeps its handlers, so subscribing only on first use avoids duplicate
            // selection events.
            if (page2 != null)
            {
                if (!page2.ItsCache)
                {
                    page.onSelectItem += pPage_onSelectItem;
                    page2.ItsCache = true;
                }
            }
            else
            {
                page.onSelectItem += pPage_onSelectItem;
            }
            PlaySound("Pages.wav");

            //Временное решение, по коду в табличке webagent.menus
            List<MenuItem> pages = new List<MenuItem>();
            // Items are added in this order, each exactly as GetItemById returns it, and the list
            // is passed whole to SetProviders.
            pages.Add(Application.UIDataLayerManager.GetItemById(923));
            pages.Add(Application.UIDataLayerManager.GetItemById(925));
            pages.Add(Application.UIDataLayerManager.GetItemById(2841));
            pages.Add(Application.UIDataLayerManager.GetItemById(6207));
            pages.Add(Application.UIDataLayerManager.GetItemById(6206));
            page.SetProviders(pages);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Only the VELRELIN menu and find-provider buttons do anything here; every other
            // button is ignored, and the base click handling is never called.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = OBMENO_IndexFactory.GetInstance(Application);
                    return;
                }
                if (obj is VELRELINNavigationButton_FindProvider)
                {
                    Application.CurrentPageType = new Regional_PagesFindProvider(Application);
                    return;
                }
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get
            {
                return new Regional_MobileEnterNumber(Application);
            }
        }

        protected override IBasePageType Pages2
        {
            get
            {
                // Pages2 and Validate have no target state on this screen and return null.
                return null;
            }
        }

        protected override IBasePageType Validate
        {
            get
            {
                return null;
            }
        }
    }
}
