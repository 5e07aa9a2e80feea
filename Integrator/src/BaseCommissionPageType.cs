/*
 * Base for commission pages: the constructor builds a page of type T and takes the provider from
 * LastItem, and Inicialize passes that provider's commission string and text descriptions to the
 * page through ICommissionPage. TimeOnPage reports 60 and refresh is allowed.
 */
using Comissions;
using Pages;
using pelranix;
using UI;

namespace Integrator
{
	public abstract class BaseCommissionPageType<T> : BasePageType<T>, IAutoRefresh
		where T : System.Windows.Controls.Page, ICommissionPage, new()
	{
		public abstract void Handle(); 

		protected ProviderItem SelectedProvider { get; set; }
		
		protected BaseCommissionPageType(App app) : base(app)
		{
            Page = new T();
			if (Application.LastItem is ProviderItem)
				SelectedProvider = (ProviderItem) Application.LastItem;
		}

		public override void Inicialize()
		{
		    var pg = (ICommissionPage) Page;
		    // Inicialize reads SelectedProvider.Service_Id, so the constructor must have found a
		    // ProviderItem in LastItem; otherwise SelectedProvider is null here.
		    var commissionStr = Application.GetCommissionString(SelectedProvider.Service_Id);
            var commissList = Application.GetCommissionDescriptions(SelectedProvider.Service_Id);
            pg.setCommissionString(commissionStr);
		    pg.setCommissionTextDescriptions(commissList);
		}

        public int TimeOnPage
        {
            get { return 60; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
