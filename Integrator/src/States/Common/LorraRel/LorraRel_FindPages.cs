/*
 * LorraRel provider search. The constructor creates the page and subscribes to its menu, selection
 * and filter events. Inicialize shows the current user's wallet. Each filter change recomputes the
 * provider list. A selection records the provider, clears the group and opens the multi-form page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pages.CommonPages.LorraRel;
using Pages;

namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_FindPages : BasePageType<FindPages>, IAutoRefresh
    {
        public LorraRel_FindPages(App app)
            : base(app)
        {
            Page = new FindPages();

            Page.onMenuButtonClick += new Action(Page_onMenuButtonClick);
            Page.onSelectProvider += new Action<pelranix.LorraRel.Provider>(Page_onSelectProvider);
            Page.onFilterChanged += new Action<string>(Page_onFilterChanged);
        }

        private void Page_onMenuButtonClick()
        {
            Handle();
        }

        private void Page_onSelectProvider(pelranix.LorraRel.Provider prov)
        {
            Application.LastLorraRelProvider = prov;
            // The group is cleared so the next page works from the provider alone.
            Application.LastLorraRelGroup = null;
            this.Application.CurrentPageType = new LorraRel_MultiForm(Application);
        }

        public void Page_onFilterChanged(string filter)
        {
			// Starts empty, so a missing provider list or any exception in the filter leaves the
			// page with an empty list.
			System.Collections.Generic.List<pelranix.LorraRel.Provider> providers = new System.Collections.Generic.List<pelranix.LorraRel.Provider>();
			try
        	{
				string filter_lower = filter.ToLower();       
                if (pelranix.LorraRel.ProvidersManager.Instance.LorraRelProviders != null)
                    providers = pelranix.LorraRel.ProvidersManager.Instance.LorraRelProviders.Items.Where(p => p.ProviderName.ToLower().Contains(filter_lower)).ToList();
            }
        	catch
        	{
        	}
            
			IValnoRenServicePage page = this.Page;
            if (page != null)
                page.SetProviders(providers);
            
        }

        public override void Inicialize()
        {
            IValnoRenHomePage page = this.Page;
            if (page != null)
                page.SetWalletInfo(this.Application.CurrentLorraRelUser.Balance, this.Application.CurrentLorraRelUser.PhoneNumber);
        }

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new LorraRel_Home(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
