/*
 * Runs the SollaTro provider search page. Each filter change stops the running search thread and
 * starts a new one, which loads matching providers and passes them to the page. Handle stops any
 * search and returns to a new index page. The remaining overrides supply the pages the base class
 * navigates to.
 */
using ClientServer;
using Integrator.States.SollaTro.Factories;
using Pages;
using Pages.SollaTro;
using pelranix;
using System.Threading;
using System.Windows.Threading;

namespace Integrator.States.SollaTro
{
    public class SollaTroFindProvider : BaseFindProviderPageType<FindProviderPage>
    {
        private Thread FilterThread { get; set; }

        private string FilterString { get; set; }

        public SollaTroFindProvider(App app)
            : base(app)
        {
            // The thread is created here but not started. Only fpPage_onFilterChanged starts one.
            FilterThread = new Thread(OnFilter);
        }

        public override void Handle()
        {
            FilterThread.Abort();
            // Clearing the reference lets a later filter change skip the IsAlive check and create
            // a new thread.
            FilterThread = null;
            // Without an argument, the factory builds a new index page rather than reusing the
            // cached one.
            Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application);
        }

        protected override IBasePageType Pages
        {
            get
            {
                // Each access builds a new page object, so every navigation through this property
                // gets its own instance.
                return new SollaTroGroupsAndProviders(Application);
            }
        }

        protected override IBasePageType EnterNumber
        {
            get
            {
                // The factory chooses the number entry page from whichever item was selected last.
                return SollaTroEnterNumberFactory.GetPage(Application.LastItem, Application);
            }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new SollaTroInformation(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                // Only the SollaTro menu button leaves the page. Other buttons, and any exception
                // thrown while leaving, are ignored.
                if (obj != null && obj is UI.SollaTroNavigationButton && obj is UI.SollaTroNavigationButton_Menu)
                {
                    Handle();
                    return;
                }
            }
            catch
            {
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get
            {
                return new SollaTroMobileProvider(Application);
            }
        }

        protected override IBasePageType Pages2
        {
            get
            {
                // Pages2 and Validate return null here. Whether the base class accepts null for
                // them depends on its code.
                return null;
            }
        }

        protected override IBasePageType Validate
        {
            get
            {
                return null;
            }
        }

        private void OnFilter()
        {
            // This runs on the filter thread, not the UI thread, and reads FilterString once when
            // it starts.
            var items = Application.UIDataLayerManager.GetProvidersByFilter(FilterString);
            // передаем провайдеров на страницу для смартпоиска
            ((IProviderPage)Page).SetProviders(items);
        }

        protected override void fpPage_onFilterChanged(string filter)
        {
            // A search still running for an older filter is aborted, so results from an earlier
            // filter are not passed on after a newer one was typed.
            if (FilterThread != null && FilterThread.IsAlive)
            {
                FilterThread.Abort();
            }

            FilterThread = new Thread(OnFilter);
            // FilterString is set before Start, so the new thread reads the filter that triggered
            // it.
            FilterString = filter;
            FilterThread.Start();
        }
    }
}
