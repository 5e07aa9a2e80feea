/*
 * Base for account-number entry pages that open with a number already filled in. The constructor
 * stores the number, and Inicialize puts it on the page before attaching the provider and the
 * number-entered handler.
 */
using System.Windows.Controls;
using Pages;
using pelranix;

namespace Integrator
{
    public abstract class BaseEnterNumberIndividualPageType<T> : BaseEnterNumberPageType<T>
        , IAutoRefresh
        where T : Page, IEnterNumberIndividualPage, new()
    {
        private string AccountNumber = string.Empty;
        protected BaseEnterNumberIndividualPageType(App app, string accountnumber)
            : base(app)
        {
            AccountNumber = accountnumber;
        }

        /// <summary>
        /// This replaces the base Inicialize without calling it, so the multiform model, the
        /// autocomplete handler and the client settings from BaseEnterNumberPageType are not set up
        /// on these pages.
        /// </summary>
        public override void Inicialize()
        {
            var page = (IEnterNumberIndividualPage)Page;
            page.SetNumber(AccountNumber);
            page.SetProvider(Application.LastItem);
            page.onNumberEntered += page_onNumberEntered;

            if (Application.LastItem is ProviderItem)
            {
                Application.CurrentServiceId = ((ProviderItem)Application.LastItem).Service_Id;
            }
            else
            {
                Application.CurrentServiceId = "MobileGroup";
            }
        }
    }
}
