/*
 * Page state for the LorraRel favourites screen. The constructor creates the Service page and
 * subscribes to its back, next, provider and group events. DownloadComplete fills the page with
 * the current user's top providers and all groups. Choosing a provider or a group records it on
 * Application and opens the matching LorraRel page. Back and Handle both lead to LorraRel_Home.
 */
using System;
using System.Collections.Generic;
using Pages;
using Pages.CommonPages.LorraRel;


namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// На данной странице "избранное"
    /// </summary>
    public class LorraRel_Service : BasePageType<Service>, IAutoRefresh
    {
        public LorraRel_Service(App app)
            : base(app)
        {
            Page = new Service();

            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            Page.onNextButtonClick += new Action(Page_onNextButtonClick);

            Page.onSelectProvider += new Action<pelranix.LorraRel.Provider>(Page_onSelectProvider);
            Page.onSelectGroup += new Action<pelranix.LorraRel.LorraRelGroup>(Page_onSelectGroup);
        }



        /// <summary>
        /// The base hook runs first. Pages that do not implement IValnoRenServicePage receive no
        /// data.
        /// </summary>
        public override void DownloadComplete()
        {
            base.DownloadComplete();

            

            IValnoRenServicePage page = this.Page as IValnoRenServicePage;
            if (page != null)
            {
                 // The provider list comes from the ProvidersManager singleton, filtered by the
                 // current LorraRel user's Top8Providers.
                 List<pelranix.LorraRel.Provider> providers = pelranix.LorraRel.ProvidersManager.Instance.GetTop8Providers(this.Application.CurrentLorraRelUser.Top8Providers);
                 List<pelranix.LorraRel.LorraRelGroup> groups = pelranix.LorraRel.ProvidersManager.Instance.LorraRelGroups;

                 page.SetProviders(providers);
                 page.SetGroups(groups);
            }
        }

        /// <summary>
        /// Событие: выбран провайдер
        /// </summary>
        /// <param name="provider">выбранный провайдер</param>
        private void Page_onSelectProvider(pelranix.LorraRel.Provider provider)
        {
            // Provider and group selections exclude each other. Setting one clears the other, so
            // the next page sees exactly one choice.
            this.Application.LastLorraRelProvider = provider;
            this.Application.LastLorraRelGroup = null;
            this.Application.CurrentPageType = new LorraRel_MultiForm(Application);           
        }

        /// <summary>
        /// Событие: выбрана группа услуг
        /// </summary>
        /// <param name="group">выбранная группа</param>
        private void Page_onSelectGroup(pelranix.LorraRel.LorraRelGroup group)
        {
            // Mirrors the provider case, with the roles swapped.
            this.Application.LastLorraRelGroup = group;        
            this.Application.LastLorraRelProvider = null;
            this.Application.CurrentPageType = new LorraRel_Pages(Application); 
        }

         
        /// <summary>
        /// Событие: нажата кнопка "Назад"
        /// </summary>
        private void Page_onBackButtonClick()
        {
            // Back reuses Handle, so back and timeout share the same destination.
            this.Handle();
        }

        /// <summary>
        /// Событие: нажата кнопка "Поиск"
        /// </summary>
        private void Page_onNextButtonClick()
        {
            this.Application.CurrentPageType = new LorraRel_FindPages(this.Application);
        }


        /// <summary>
        /// Nothing to prepare; the data arrives in DownloadComplete.
        /// </summary>
        public override void Inicialize()
        {
           
        }

        public int TimeOnPage
        {
            // Seconds on the page, by the pattern of the other states' TimeOnPage values.
            get { return 120; }
        }

        public void Handle()
        {
            this.Application.CurrentPageType = new LorraRel_Home(Application);
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }
    }       
}
