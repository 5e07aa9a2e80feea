/*
 * Handles choosing a mobile provider from the mobile subtree for kiosk clients. The base
 * subscribes to item selection and fills the page. A selection of a ProviderItem records its
 * service id and moves to the Validate page. Any other item moves to the Pages2 list. The Plat
 * subclass maps these targets to its own pages, so picking a provider leads straight to sum entry.
 */
using System;
using Pages.VELRELIN;
using System.Windows;
using UI;
using ClientServer;
using Pages.Regional;
using Pages;
using pelranix;
using Pages.Plat;
using System.ServiceModel;
using DataTransferObjects;
using Integrator.States;

namespace Integrator
{
    public abstract class BaseHandleMobileProviderChoise<T> : BasePagesPageType<T>
        where T : System.Windows.Controls.Page, IProviderPage, new()
    {
        protected BaseHandleMobileProviderChoise(App app)
            : base(app)
        {
        }

        protected override void pPage_onSelectItem(MenuItem obj)
        {
            // LastItem is set before either target page is built, so those pages can read the
            // selection.
            Application.LastItem = obj;
            SortMenuItems(obj);

            if (obj is ProviderItem)
            {
                Application.CurrentServiceId = ((ProviderItem)obj).Service_Id;
                // Validate and Pages2 build a new page object each time they are read.
                Application.CurrentPageType = this.Validate;
                return;
            }
            Application.CurrentPageType = this.Pages2;
        }

        public override void Inicialize()
        {
            IProviderPage page = (IProviderPage) this.Page;
            // Inicialize subscribes each time it runs; running it twice on the same page would
            // handle a selection twice.
            page.onSelectItem += new Action<MenuItem>(this.pPage_onSelectItem);
            page.SetProviders(this.Application.UIDataLayerManager.GetSubTree(this.Application.UIDataLayerManager.GetMobile(), PaymentClientType.Kiosk));
        }
    }

    public class Plat_HandleMobileProviderChoise : BaseHandleMobileProviderChoise<Pages.Plat.Pages>
    {
        public Plat_HandleMobileProviderChoise(App app)
            : base(app)
        {
        }

        protected override IBasePageType Pages
        {
            get
            {
                return new Plat_Pages(Application);
            }
        }

        /// <summary>
        /// Выбранный получатель ведет сразу к проверке (см. pPage_onSelectItem базы), так что
        /// общей страницы ввода номера здесь нет.
        /// </summary>
        protected override IBasePageType EnterNumber
        {
            get { return null; }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get
            {
                return new Plat_MobileEnterNumber(Application);
            }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Plat_InformationPage(Application, label);
        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Only the Menu button navigates; other Plat buttons and all other buttons are
            // ignored.
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu)
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                return;
            }
        }

        protected override IBasePageType Pages2
        {
            get { return new Plat_Pages2(Application); }
        }

        protected override IBasePageType Validate
        {
            get { return new Plat_EnterSumm(Application); }
        }
    }
}
