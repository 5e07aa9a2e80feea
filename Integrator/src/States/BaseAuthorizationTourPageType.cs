/*
 * Base for tour-authorization pages. Inicialize shows the selected provider and the current
 * account number. After the page is created, a separate thread queries the web service for the
 * tour and passes either the amount and debt details or a failed result to the page.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using Pages;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Integrator.States
{
    public abstract class BaseAuthorizationTourPageType<T> : BasePageType<T>
      , IAutoRefresh
      where T : Page, ICheckNumberTourPage, new()
    {
        public abstract void Handle();

        protected BaseAuthorizationTourPageType(App app)
            : base(app)
        {
            Page = new T();
        }

        /// <summary>
        /// Событие инициалиации вводного окна
        /// </summary>
        public override void Inicialize()
        {
            var page = (ICheckNumberTourPage)Page;
            // Only a ProviderItem is shown as the provider; the number is set in every case.
            var accountNumber = Application.CurrentAccountNumber;
            if (Application.LastItem is ProviderItem)
            {
                ((ICurrentOperationInformation) page).SetProvider((MenuItem)(ProviderItem)Application.LastItem);
            }
            ((ICurrentOperationInformation) page).SetNumber(accountNumber);
        }

        public override void AfterCreate()
        {
            base.AfterCreate();
            // The online check runs on its own thread so creating the page does not wait for the
            // web service.
            var thr = new Thread(SetResult);
            thr.Start();
        }

        private void SetResult()
        {
            var page = (ICheckNumberTourPage)Page;

            try
            {
                decimal dolg;
                Dictionary<string, string> otherDolgFields;
                string message;
                var amount = Application.WebService.OnlineCheckNumberTour(((ProviderItem)Application.LastItem).Service_Id, Application.CurrentAccountNumber, out dolg, out otherDolgFields, out message);
                // On success the page receives the returned amount, the debt, the extra debt
                // fields and the message.
                page.SetResultAuthorization(true, true, amount, dolg, otherDolgFields, message);

            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Ошибка онлайн-проверки тура", ex);
                // On any exception the failure is logged and the page is told the check failed,
                // with zero amount and debt, no extra fields and an empty message.
                page.SetResultAuthorization(true, false, 0, 0, null, string.Empty);
            }



        }



        /// <summary>
        /// 180, three times the 60 used by most page types here.
        /// </summary>
        public int TimeOnPage
        {
            get
            {
                return 180;
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
