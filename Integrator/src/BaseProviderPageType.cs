/*
 * Base for provider and group menus. Selecting an item stores it in Application.LastItem, updates
 * the usage rating and picks the next page type. Subclasses supply those next pages through the
 * abstract properties and the NotEnable factory, so this class only chooses between them.
 */
#region

using System;
using System.Windows;
using Pages;
using pelranix;


#endregion

namespace Integrator
{
    public abstract class BaseProviderPageType<T> : BasePageType<T>
        , IAutoRefresh
        where T : System.Windows.Controls.Page, IProviderPage, new()
    {

        /// <summary>
        /// Page shown for an ordinary group; BasePages2PageType uses Pages2 and Validate instead.
        /// </summary>
        protected abstract IBasePageType Pages { get; }
        protected abstract IBasePageType Pages2 { get; }
        protected abstract IBasePageType EnterNumber { get; }
        protected abstract IBasePageType MobileEnterNumber { get; }
        protected abstract IBasePageType NotEnable(string label);
        protected abstract IBasePageType Validate { get; }

        #region methods

        public abstract void Handle();
        #endregion

        protected BaseProviderPageType(App app)
            : base(app)
        {
            Page = new T();
        }



        public override void Inicialize()
        {
            IProviderPage page = (IProviderPage)Page;
            var cachePage = Page as ICachePage;

            // A cached page may be shown again through another page-type instance, so ItsCache
            // makes sure the selection handler is attached only once and a tap never runs twice.
            if (cachePage != null)
            {
                if (!cachePage.ItsCache)
                {
                    page.onSelectItem += pPage_onSelectItem;
                    cachePage.ItsCache = true;
                }
            }
            else
                page.onSelectItem += pPage_onSelectItem;

        }



        /// <summary>
        /// A blocked provider, or one that ProviderTroublesManager reports as disabled, leads to
        /// the NotEnable page; any other provider leads to EnterNumber. Sub and root groups go to
        /// MobileEnterNumber when the data layer marks them as mobile, else to Pages. Any other
        /// item type leaves the current page unchanged.
        /// </summary>
        protected virtual void pPage_onSelectItem(MenuItem obj)
        {
            Application.LastItem = obj;
            SortMenuItems(obj);
            
            if (obj is ProviderItem)
            {
                ProviderItem pItem = obj as ProviderItem;

                if (pItem.IsBlocked || ProviderTroublesManager.Instance.IsDisableService(pItem.Service_Id))
                {
                    Application.CurrentPageType = this.NotEnable("Извините, данный провайдер временно не доступен!");
                    return;
                }
                else
                    Application.CurrentPageType = EnterNumber;
                    
                
            }

            if (obj is SubGroupItem || obj is RootGroupItem)
            {
                if (Application.UIDataLayerManager.IsMobile(obj))
                {
                    Application.CurrentPageType = MobileEnterNumber;
                }
                else
                {
                    Application.CurrentPageType = this.Pages;
                }
            }
        }

        /// <summary>
        /// Root groups are not counted. For any other item its rating goes up by one, and the
        /// provider order is rebuilt only when the SortProviders setting is on. Errors are logged
        /// so a selection still goes through.
        /// </summary>
        protected virtual void SortMenuItems(MenuItem obj)
        {
            try
            {
                    if (!(obj is RootGroupItem))
                    {
                        MenuRatingService.IncrementCount(obj.VisualizationID);
                        if (Application.clientsettings.SortProviders)
                        {
                            Application.UIDataLayerManager.SetCustomSort(MenuRatingService.GetItems());
                        }
                    }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("BaseProviderPageType<T>.SortMenuItems",ex);
            }
        }




        public int TimeOnPage
        {
            get
            {
                return 60;
            }
        }



        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
