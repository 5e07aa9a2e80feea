/*
 * Builds the main provider screen: after the main-screen sound and the base initialization, it
 * fills the page's groups and its top provider list, both chosen by the current theme. The last
 * slot of that list is replaced by a provider picked by FixProvider. FixProvider uses the
 * configured fixed service id, or else falls back to the first suitable entry of the top-36 list.
 * A page that implements ICachePage is filled only once: ItsCache3 is set after filling, and later
 * calls to Inicialize skip the whole block.
 */
using System;
using System.Collections.Generic;
using pelranix;
using Pages;

namespace Integrator
{
    /// <summary>
    /// Главная страница с провайдерами
    /// </summary>
    public abstract class BaseMainPageType<T> : BaseProviderPageType<T> where T : System.Windows.Controls.Page, IProviderPage, new()
    {

        /// <summary>
        /// Only wires the page type to the application; all the work happens in Inicialize.
        /// </summary>
        protected BaseMainPageType(App app)
            : base(app)
        { }

        public override void Inicialize()
        {
            //вывод на главному экран звука перезвони 
            PlaySoundOnMain();

            //вызываем ицициилизацию из базового класса
            base.Inicialize();

            IProviderPage p = (IProviderPage)this.Page;
            ICachePage cachePage = this.Page as ICachePage;
            


            // Runs every time on pages without ICachePage, and on cache pages only until ItsCache3
            // has been set at the end of this block.
            if (cachePage == null
                || (cachePage != null && !cachePage.ItsCache3))
            {
                //группировка
                if (Application.UIDataLayerManager.CurrentTheme == Theme.E_Tengebank ||
                    Application.UIDataLayerManager.CurrentTheme == Theme.Tenge ||
                    Application.UIDataLayerManager.CurrentTheme == Theme.Skala ||
                    Application.UIDataLayerManager.CurrentTheme == Theme.OBMENO ||
                    Application.UIDataLayerManager.CurrentTheme == Theme.OBMENO_DC ||
                    Application.UIDataLayerManager.CurrentTheme == Theme.all_in_one

                    )
                    p.SetGroups(Application.UIDataLayerManager.GetRoot(Application.UIDataLayerManager.CurrentTheme));
                else
                    p.SetGroups(Application.UIDataLayerManager.GetRoot(Theme.Megafon));


                List<pelranix.MenuItem> list = null;
                // Each theme picks its own top list. The default label sits in the middle of the
                // switch, but Theme.all_in_one is still matched by its own case, so only themes
                // not listed anywhere reach GetTop6.
                switch (Application.UIDataLayerManager.CurrentTheme)
                {
                    case Theme.Optima:
                    case Theme.Skala:
                        {
                            list = Application.GetTop12();
                            break;
                        }
                    case Theme.Magnit:
                        {
                            list = Application.GetTop5();
                            break;
                        }
                    case Theme.Tenge:
                        {
                            list = Application.GetTop8();
                            break;
                        }
                    case Theme.E_Tengebank:
                        {
                            list = Application.GetTengeTop10();
                            break;
                        }
                    case Theme.OBMENO:
                    case Theme.OBMENO_DC:
                        {
                            list = Application.GetTop8_OBMENO();
                            break;
                        }
                    case Theme.Megafon_Zk:
                        {
                            list = Application.GetZkTop3();
                            break;
                        }
                    case Theme.Megafon:
                    case Theme.Megafon_Kz:
                    case Theme.Beeline:
                    case Theme.Corbina:
                    case Theme.ObmenoTest:
                    default:
                        {
                            list = Application.GetTop6();
                            break;
                        }
                    case Theme.all_in_one:
                        {
                            list = Application.GetSollatroTop();
                            break;
                        }
                }


                //фиксированный провайдер на главной страницы для конкретнпй купюроприемки
                //она всегда последняя
                try
                {
                    // The fixed provider replaces the last item, so the list keeps its length. For
                    // an empty list RemoveAt(-1) throws, and the catch leaves the list unchanged;
                    // for a null list nothing is replaced.
                    pelranix.MenuItem fixProvider = this.FixProvider(list);

                    if (list != null && fixProvider != null)
                    {
                        list.RemoveAt(list.Count - 1);
                        list.Add(fixProvider);
                    }
                }
                catch (Exception)
                { }

                //вывод котелков
                p.SetProviders(list);

                if (cachePage != null)
                    cachePage.ItsCache3 = true;

            }
        }

        /// <summary>
        /// Фиксированнный провайдер на главном экране для купюроприемника,
        /// валидатора, бнр
        /// </summary>
        /// <param name="providers"></param>
        /// <returns></returns>
        protected virtual pelranix.MenuItem FixProvider(List<pelranix.MenuItem> providers)
        {
            // Any exception is swallowed and null is returned, including when a null providers
            // list reaches IndexOf.
            try
            {
                bool fixProviderIsNotMaximize = false;

                //фиксированный провайдер
                string fix = this.Application.GetFixedProvider();

                // An empty id or "0" means no fixed provider is configured, so the fallback search
                // below is used.
                if (string.IsNullOrEmpty(fix) || fix == "0")
                {
                    fixProviderIsNotMaximize = true;
                }
                else
                {

                    pelranix.ProviderItem fixProvider = this.Application.UIDataLayerManager.GetProviderByServiceId(fix);

                    if (fixProvider == null)
                        fixProviderIsNotMaximize = true;
                    else
                    {
                        // The configured provider is returned only when it is not already in the
                        // top list. If it is already shown, for example as the third item, the
                        // fallback search runs instead so the provider is not shown twice.
                        if (providers.IndexOf(fixProvider) == -1)
                        {
                            return fixProvider;
                        }
                        else
                            fixProviderIsNotMaximize = true;
                    }
                }

                //для нефиксированного провйдера
                if (fixProviderIsNotMaximize)
                {
                    // The fallback is the first top-36 item that is not in the list, does not
                    // belong to OBMENO or OBMENO_DC, and has a VisualizationID other than 1001.
                    foreach (MenuItem mi in this.Application.GetTop36())
                    {
                        if (providers.IndexOf(mi) == -1)
                        {
                            if ((mi.CurrentTheme != Theme.OBMENO && mi.CurrentTheme != Theme.OBMENO_DC)
                                 && mi.VisualizationID != 1001)
                                return mi;
                        }
                    }
                }
            }
            catch
            { }

            // Reached when no candidate qualifies or an exception occurred; Inicialize then leaves
            // the list as it is.
            return null;

        }

        /// <summary>
        /// Virtual so a derived main page can change the sound played at the start of Inicialize.
        /// </summary>
        protected virtual void PlaySoundOnMain()
        {
            PlaySound("Main.wav");
        }
    }
}
