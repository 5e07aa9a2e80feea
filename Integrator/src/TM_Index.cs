/*
 * Main page for the TM theme. Inicialize adds a control button handler to the base setup. Each
 * recognised button looks up a provider by a fixed service id and stores it in
 * Application.LastItem. It then fetches the item by its VisualizationID and, if that is a
 * ProviderItem that is not blocked, opens the mobile number entry page, the general number entry
 * page or TM_AdvancedEnterNumber; otherwise it shows an information page saying the provider is
 * unavailable. Navigation targets that the TM theme does not have throw InvalidOperationException.
 */
using System;
using Integrator.States;
using Integrator.States.TM;
using Pages;
using pelranix;
using Integrator.States.TM.Factories;

namespace Integrator
{
    public class TM_Index<T> : BaseMainPageType<T>
        where T : System.Windows.Controls.Page, IProviderPage, new()
    {
        public TM_Index(App app) : base(app) { }

        /// <summary>
        /// Переход на страницу
        /// </summary>
        public override void Handle()
        {
            // The factory is called with false each time Handle runs.
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, false);
        }

        /// <summary>
        /// Инициализация кнопок меню
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();

            // Only pages that also implement IIndexPage get the control button handler.
            var itemPage = Page as IIndexPage;
            if (itemPage != null)
            {
                itemPage.onControlButtonClick += new Action<UI.ControlButton>(iPage_onControlButtonClick);
            }
        }

        void iPage_onControlButtonClick(UI.ControlButton obj)
        {
            // Service ids used by the buttons: TMCell "1", OBMENO "2a", TV "3", Internet "4",
            // Phone "5", CDMA "6", TMInternet "8". For example, TMCell sets LastItem to the
            // provider with id "1", and if GetItemById on its VisualizationID returns an unblocked
            // ProviderItem, the mobile number page opens.
            if (obj is UI.TMControlButton_TMCell)
            {
                // If GetProviderByServiceId returns null, provider stays null and the
                // information page is shown.
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("1");
                // Availability is judged by the item returned from GetItemById, not by LastItem
                // itself; an item that is not a ProviderItem counts as unavailable.
                var provider = Application.LastItem == null ? null : Application.UIDataLayerManager.GetItemById(Application.LastItem.VisualizationID) as ProviderItem;
                if (provider != null && !provider.IsBlocked)
                {
                    Application.CurrentPageType = MobileEnterNumber;
                }
                else
                {
                    // LastItem keeps the looked-up value, possibly null, even when the information
                    // page is shown.
                    Application.CurrentPageType = new TM_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                }
            }
            // The branches are separate if statements, so a button that passed more than one type
            // test would run each matching branch in turn.
            if (obj is UI.TMControlButton_OBMENO)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("2a");
                var provider = Application.LastItem == null ? null : Application.UIDataLayerManager.GetItemById(Application.LastItem.VisualizationID) as ProviderItem;
                if (provider != null && !provider.IsBlocked)
                {
                    Application.CurrentPageType = MobileEnterNumber;
                }
                else
                {
                    Application.CurrentPageType = new TM_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                }
            }
            if (obj is UI.TMControlButton_TV)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("3");
                var provider = Application.LastItem == null ? null : Application.UIDataLayerManager.GetItemById(Application.LastItem.VisualizationID) as ProviderItem;
                if (provider != null && !provider.IsBlocked)
                {
                    // TV, Internet, Phone and CDMA go through EnterNumber, which creates a new
                    // TM_EnterNumber.
                    Application.CurrentPageType = EnterNumber;
                }
                else
                {
                    Application.CurrentPageType = new TM_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                }
            }
            if (obj is UI.TMControlButton_Internet)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("4");
                var provider = Application.LastItem == null ? null : Application.UIDataLayerManager.GetItemById(Application.LastItem.VisualizationID) as ProviderItem;
                if (provider != null && !provider.IsBlocked)
                {
                    Application.CurrentPageType = EnterNumber;
                }
                else
                {
                    Application.CurrentPageType = new TM_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                }
            }
            if (obj is UI.TMControlButton_Phone)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("5");
                var provider = Application.LastItem == null ? null : Application.UIDataLayerManager.GetItemById(Application.LastItem.VisualizationID) as ProviderItem;
                if (provider != null && !provider.IsBlocked)
                {
                    Application.CurrentPageType = EnterNumber;
                }
                else
                {
                    Application.CurrentPageType = new TM_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                }
            }
            if (obj is UI.TMControlButton_CDMA)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("6");
                var provider = Application.LastItem == null ? null : Application.UIDataLayerManager.GetItemById(Application.LastItem.VisualizationID) as ProviderItem;
                if (provider != null && !provider.IsBlocked)
                {
                    Application.CurrentPageType = EnterNumber;
                }
                else
                {
                    Application.CurrentPageType = new TM_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                }
            }
            if (obj is UI.TMControlButton_TMInternet)
            {
                Application.LastItem = Application.UIDataLayerManager.GetProviderByServiceId("8");

                var provider = Application.LastItem == null ? null : Application.UIDataLayerManager.GetItemById(Application.LastItem.VisualizationID) as ProviderItem;
                if (provider != null && !provider.IsBlocked)
                {
                    // Only this branch returns early; the others go on through the remaining type
                    // tests, which do not match.
                    Application.CurrentPageType = new TM_AdvancedEnterNumber(Application);
                    return;
                }
                else
                {
                    Application.CurrentPageType = new TM_InformationPage(Application, "Извините! Данный провайдер временно не доступен!");
                }
            }
        }

        /// <summary>
        /// Empty override, so nothing is played on the TM main page through this hook.
        /// </summary>
        protected override void PlaySoundOnMain()
        {
        }

        protected override IBasePageType Pages
        {
            // Pages, NotEnable, Pages2 and Validate throw; any base class path that reaches them
            // on the TM theme ends with an InvalidOperationException.
            get { throw new InvalidOperationException("Такой страницы в TM нет!"); }
        }

        protected override IBasePageType EnterNumber
        {
            get { return new TM_EnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            throw new InvalidOperationException("Такой страницы в TM нет!");
        }

        /// <summary>
        /// Navigation buttons have no effect on this page.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            ///Для всякого случая
        }



        protected override IBasePageType MobileEnterNumber
        {
            // A new mobile entry page is created on every access.
            get { return new TM_EnterMobileNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { throw new InvalidOperationException("Такой страницы в TM нет!"); }
        }


        protected override IBasePageType Validate
        {
            get { throw new InvalidOperationException("Такой страницы в TM нет!"); }
        }
    }
}
