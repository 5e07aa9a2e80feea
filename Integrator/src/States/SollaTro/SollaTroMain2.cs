/*
 * Main menu state for the SollaTro theme. Category buttons set Application.LastItem to a group
 * taken from the data layer and then open the group/provider list. Navigation buttons go to the
 * index, provider search, check duplicate or about, or straight to number entry for one fixed
 * provider. The MainPageType overrides supply the follow-on pages the base class asks for: the
 * groups list, number entry built from LastItem, and an information page for disabled items.
 */
using System;

using Pages;
using Pages.SollaTro;
using pelranix;
using UI;
using Integrator.States.SollaTro.Factories;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// SollaTro main page. It offers only the group/provider list and number entry; the other base
    /// pages throw.
    /// </summary>
    public class SollaTroMain2 : BaseMainPageType<Main2Page>
    {
        public SollaTroMain2(App app) : base(app)
        {
            // Page is dereferenced here, so the base constructor must already have created it.
            Page.onControlButtonClick += iPage_onControlButtonClick;
        }

        #region IBasePageType

        /// <summary>
        /// Обработка непричастности страницы к группе
        /// </summary>
        public override void Handle()
        {
            // Returns to the index with false, unlike the other SollaTro pages, which pass true.
            Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, false);
        }

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();
        }

        #endregion

        #region MainPageType

        /// <summary>
        /// Звук на главной странице
        /// </summary>
        protected override void PlaySoundOnMain()
        {
        }

        /// <summary>
        /// Страница сетей заведений
        /// </summary>
        protected override IBasePageType Pages
        {
            // Each read builds a new SollaTroGroupsAndProviders, so the base class gets a fresh
            // state object every time.
            get { return new SollaTroGroupsAndProviders(Application); }
        }

        /// <summary>
        /// Страница ошибки
        /// </summary>
        /// <returns>Страница</returns>
        protected override IBasePageType Pages2
        {
            // Reading this property throws InvalidOperationException, so any base path that asks
            // for this page fails at that point.
            get { throw new InvalidOperationException("Такой страницы нет!"); }
        }

        /// <summary>
        /// Страница ввода номера
        /// </summary>
        protected override IBasePageType EnterNumber
        {
            // Delegates to the theme's number-entry factory with LastItem, so the resulting page
            // depends on whichever item was selected last.
            get { return SollaTroEnterNumberFactory.GetPage(Application.LastItem, Application); }
        }

        /// <summary>
        /// Страница ввода мобильного номера
        /// </summary>
        /// <returns>Страница</returns>
        protected override IBasePageType MobileEnterNumber
        {
            // MobileEnterNumber and Validate throw like Pages2; in this class, number entry is
            // reached only through SollaTroEnterNumberFactory.
            get { throw new InvalidOperationException("Такой страницы нет!"); }
        }

        /// <summary>
        /// Страница проверки номера
        /// </summary>
        /// <returns>Страница</returns>
        protected override IBasePageType Validate
        {
            get { throw new InvalidOperationException("Такой страницы нет!"); }
        }

        /// <summary>
        /// Страница картины, при отключении
        /// </summary>
        /// <returns>Страница</returns>
        protected override IBasePageType NotEnable(string label)
        {
            // Wraps the given label text in a SollaTroInformation page.
            return new SollaTroInformation(Application, label);
        }

        #endregion

        /// <summary>
        /// Настройка щелачка по навигационным кнопкам
        /// </summary>
        /// <param name="obj">Навигационная кнопка</param>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Any exception from building the next page is caught and dropped, leaving the current
            // page in place.
            try
            {
                if (obj != null && obj is SollaTroNavigationButton)
                {
                    if (obj is SollaTroNavigationButton_Menu)
                    {
                        Handle();
                        return;
                    }

                    if (obj is SollaTroNavigationButton_FindProvider)
                    {
                        // Search, check duplicate and about each open a new state without changing
                        // LastItem.
                        Application.CurrentPageType = new SollaTroFindProvider(Application);
                        return;
                    }

                    if (obj is SollaTroNavigationButton_PrintCheckDuplicate)
                    {
                        Application.CurrentPageType = new SollaTroCheckDuplicate(Application);
                        return;
                    }

                    if (obj is SollaTroNavigationButton_About)
                    {
                        Application.CurrentPageType = new SollaTroAbout(Application);
                        return;
                    }

                    if (obj is SollaTroNavigationButton_Next)
                    {
                        // Next skips the category lists and selects provider 4205 directly. If
                        // that lookup returns something that is not a ProviderItem, the as cast
                        // yields null and the factory receives null.
                        Application.LastItem = Application.UIDataLayerManager.GetItemById(4205) as ProviderItem; 
                        Application.CurrentPageType = SollaTroEnterNumberFactory.GetPage(Application.LastItem, Application);
                        return;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Нажатие на кнопку на странице - уатворизации
        /// </summary>
        /// <param name="obj"></param>
        private void iPage_onControlButtonClick(ControlButton obj)
        {
            // Each category button stores its group in LastItem before opening the same
            // SollaTroGroupsAndProviders page, so the chosen group is passed on only through
            // LastItem.
            if (obj != null && obj is SollaTroControlButton)
            {
                if (obj is SollaTroControlButton_Mobile)
                {
                    // GetMobile, GetZKX, GetGame, GetBukmeker and GetInternet are data-layer
                    // lookups whose results go into LastItem without a null check.
                    Application.LastItem = Application.UIDataLayerManager.GetMobile();
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                if (obj is SollaTroControlButton_Communal)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetZKX();
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                if (obj is SollaTroControlButton_Television)
                {
                    // Television, Beauty, Coupon and Other look their item up by fixed ID (13, 20,
                    // 3004, 14), while the other categories use dedicated getters.
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(13);
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                if (obj is SollaTroControlButton_Beauty) //  покупки.
                {
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(20);
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                if (obj is SollaTroControlButton_Coupon)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(3004);



                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }


                if (obj is SollaTroControlButton_Game)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetGame();
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                if (obj is SollaTroControlButton_Bookmaker)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetBukmeker();
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                if (obj is SollaTroControlButton_Internet)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetInternet();
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                if (obj is SollaTroControlButton_Other)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(14);
                    Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                    return;
                }

                // About opens the about page without touching LastItem.
                if (obj is SollaTroControlButton_About)
                {
                    Application.CurrentPageType = new SollaTroAbout(Application);
                    return;
                }
            }
        }
    }
}
