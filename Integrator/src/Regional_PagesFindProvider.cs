/*
 * Provider search page. The generic base connects the page's item selection and filter text
 * events, starts with an empty list, and on each filter change asks UIDataLayerManager for
 * matching providers and shows them. Selection goes to pPage_onSelectItem, inherited from
 * BasePagesPageType, which uses the navigation properties that derived classes override.
 * Regional_PagesFindProvider fills them with Regional pages and returns null for Pages2 and
 * Validate; its Menu button opens Regional_Main, while Handle opens the Regional index page.
 */
using System;
using System.Collections.Generic;
using pelranix;
using Pages;
using UI;
using System.Windows.Controls;
using MenuItem = pelranix.MenuItem;
using Integrator.States;

namespace Integrator
{
    public abstract class BaseFindProviderPageType<T> : BasePagesPageType<T> where T : Page ,IFindProviderPage, new()
    {
        protected BaseFindProviderPageType(App app) : base(app) 
        {
        }

        public override void Inicialize()
        {
            IFindProviderPage itemPage = (IFindProviderPage) Page;
            // The handlers are subscribed in Inicialize, so they take effect only after the page
            // has been initialized.
            itemPage.onSelectItem += new Action<MenuItem>(pPage_onSelectItem);
            itemPage.onFilterChanged += new Action<string>(fpPage_onFilterChanged);
            // The list starts empty, so providers appear only after the first change of the filter
            // text.
            itemPage.SetProviders(new List<MenuItem>());
        }

        protected virtual void fpPage_onFilterChanged(string filter)
        {
            // Each filter change replaces the whole list with the result for that filter string.
            var list = Application.UIDataLayerManager.GetProvidersByFilter(filter);
            IFindProviderPage fpPage = (IFindProviderPage)Page;
            fpPage.SetProviders(list);
        }
    }

    /// <summary>
    /// Страница регионального терминала с кнопками
    /// </summary>
    public class Regional_PagesFindProvider : BaseFindProviderPageType<Pages.Regional.PagesFindProvider>
    {
        public Regional_PagesFindProvider(App app)
            : base(app)
        {}

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }



        protected override IBasePageType Pages
        {
            get { return new Regional_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            // The factory chooses the number entry page from the currently selected item.
            get { return Regional_EnterNumberFactory.getPage(Application.LastItem, Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Regional_InformationPage(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                // Menu opens Regional_Main, not the factory index page that Handle uses; other
                // buttons do nothing here.
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = new Regional_Main(Application);
                }
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Regional_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return null; }
        }

        protected override IBasePageType Validate
        {
            get { return null; }
        }
    }
}
