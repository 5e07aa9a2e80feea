/*
 * Provider list page types. BasePagesPageType fills the list either from template items or from
 * the data-layer subtree of Application.LastItem. It can drop blocked providers and groups with
 * nothing but blocked providers, and under the obmeno and mtsregional themes it puts chosen items
 * at the top. BasePages2PageType changes what a selection does: a provider goes straight to
 * Validate with its service id set, and any other item goes to Pages2.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Integrator.States
{
    /// <summary>
    /// Provider list page. It filters blocked providers and, under the obmeno themes, pins certain
    /// items to the top.
    /// </summary>
    public abstract class BasePagesPageType<T> : BaseProviderPageType<T>
        where T : Page, Pages.IProviderPage, new()
    {
        #region Constructors

        protected BasePagesPageType(App app)
            : base(app)
        {
        }

        #endregion



        #region Inicialize

        public override void Inicialize()
        {
            // base.Inicialize attaches the selection handler before the list is filled.
            PlaySound("Pages.wav");
            base.Inicialize();
            var page = (global::Pages.IProviderPage)Page;

            if (TemplateItems != null)//если в шаблоне страницы определены провайдеры,то загружаем их, а не данные из таблицы
            {
                // Template items keep only unblocked providers; groups in a template are dropped.
                page.SetProviders(TemplateItems.Where(ti => ti is ProviderItem && !((ProviderItem)ti).IsBlocked).ToList());
            }
            else
            {
                // The first filter removes only blocked providers and keeps every group.
                var items = Application.UIDataLayerManager.GetSubTree(Application.LastItem, PaymentClientType.VELRELIN);
                if (Application.clientsettings.HideBlockedProviders)
                {
                    //в items могут быть пустые группы после фильтрации, поэтому фильтруем так:
                    items =
                        items.Where(x => !(x is ProviderItem) || (x is ProviderItem && !((ProviderItem)x).IsBlocked))
                             .ToList();
                    // A subgroup is dropped when the count of its whole subtree equals the count
                    // of blocked providers in it. With 3 providers, all blocked, 3 == 3 removes
                    // it; an empty subgroup gives 0 == 0 and is removed too.
                    items = items.Where(x =>
                                        !(x is SubGroupItem) ||
                                        (Application.UIDataLayerManager.GetSubTree(x, PaymentClientType.VELRELIN).Count() !=
                                         Application.UIDataLayerManager.GetSubTree(x, PaymentClientType.VELRELIN).Count(y =>
                                                                                                                    y is
                                                                                                                    ProviderItem &&
                                                                                                                    ((ProviderItem)
                                                                                                                     y).
                                                                                                                        IsBlocked)))
                         .ToList();
                }


                #region no obmeno, obmeno

                // Each ObmenoHelp call inserts at index 0, so the last call ends up first. For
                // item 1 the list starts 923, 925, 1071; for item 6 it starts 6207, 6206.
                if (Application.UIDataLayerManager.CurrentTheme == Theme.obmeno || Application.UIDataLayerManager.CurrentTheme == Theme.mtsregional)
                {
                    if (Application.LastItem.VisualizationID == 6)
                    {
                        // With remove = false, any existing entry stays, so the item can appear
                        // twice.
                        ObmenoHelp(items, 6206L, false);
                        ObmenoHelp(items, 6207L, false);
                    }

                    if (Application.LastItem.VisualizationID == 1)
                    {
                        ObmenoHelp(items, 1071L, true);
                        ObmenoHelp(items, 925L, true);
                        ObmenoHelp(items, 923L, true);
                    }

                    if (Application.LastItem.VisualizationID == 2 || Application.LastItem.VisualizationID == 9)
                    {
                        ObmenoHelp(items, 2843L, true);
                    }
                }
                #endregion
                page.SetProviders(items);
            }


        }

        #endregion

        /// <summary>
        /// Лист провайдеров из шаблона страницы. 
        /// Если этот лист пустой, то провайдеры загружаются из таблицы
        /// </summary>
        public List<MenuItem> TemplateItems { get; set; }

        /// <summary>
        /// Метод для помощи в сортировках
        /// </summary>
        /// <param name="items"></param>
        /// <param name="v_id"></param>
        /// <param name="remove"></param>
        private void ObmenoHelp(List<MenuItem> items, long v_id, bool remove = false)
        {
            // When remove is true, the first item with that VisualizationID is taken out. The item
            // is then fetched again from the data layer and inserted at the front in every case.
            MenuItem tmp = null;
            if (remove)
            {
                tmp = items.FirstOrDefault(x => x.VisualizationID == v_id);
                if (tmp != null)
                    items.Remove(tmp);
            }
            tmp = Application.UIDataLayerManager.GetItemById(v_id);
            items.Insert(0,tmp);
        }

    }

    public abstract class BasePages2PageType<T> : BasePagesPageType<T>
        where T : Page, Pages.IProviderPage, new()
    {
        #region Constructors

        protected BasePages2PageType(App app)
            : base(app)
        {
        }

        #endregion

        
        /// <summary>
        /// Unlike the base handler, this does not check blocked or disabled providers; a provider
        /// goes straight to Validate.
        /// </summary>
        protected override void pPage_onSelectItem(MenuItem obj)
        {
            Application.LastItem = obj;
            SortMenuItems(obj);
            if (obj is ProviderItem)
            {
                Application.CurrentServiceId = ((ProviderItem)obj).Service_Id;
                Application.CurrentPageType = Validate;
            }
            else
                Application.CurrentPageType = Pages2;
        }
    }
}
