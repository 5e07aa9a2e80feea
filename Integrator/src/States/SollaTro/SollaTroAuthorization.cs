/*
 * Handles the navigation buttons of the SollaTro authorization page. Back rebuilds number entry
 * for the current item, while Menu and Handle both go to the index through its factory. Next reads
 * the last item as a provider item and may extend the current account number with the page's
 * total. It then picks fixed-sum entry, free amount entry or a notice, based on the item's blocked
 * state, the provider-troubles check and the account string. The whole handler sits inside a
 * catch-all, so any exception ends it silently with nothing logged.
 */
using System;
using System.Linq;
using pelranix;
using UI;
using Pages.SollaTro;
using Integrator.States.SollaTro;
using ClientServer;
using Integrator.States.SollaTro.Factories;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// SollaTro authorization. Next may append the total to the account number, then chooses between
    /// fixed-sum entry, free entry and a notice.
    /// </summary>
    public class SollaTroAuthorization : BaseAuthorizationPageType<AuthorizationPage>
    {
        public SollaTroAuthorization(App app) : base(app) {}

        /// <summary>
        /// Menu calls this same method, so any change here also changes what the Menu button does.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                // An is test is false for null, so a null button and buttons of other types both
                // fall through with no navigation.
                if (obj != null && obj is SollaTroNavigationButton)
                {
                    if (obj is SollaTroNavigationButton_Back)
                    {
                        // The factory takes LastItem, so the number page rebuilt on Back matches
                        // the item that led here. The return keeps the later checks from running.
                        Application.CurrentPageType = SollaTroEnterNumberFactory.GetPage(
                            Application.LastItem, Application);
                        return;
                    }

                    if (obj is SollaTroNavigationButton_Menu)
                    {
                        Handle();
                        return;
                    }

                    // The three button checks return early, so at most one of them acts on a
                    // single press.
                    if (obj is SollaTroNavigationButton_Next)
                    {
                        // A LastItem that isn't a ProviderItem throws on this cast, and the outer
                        // catch swallows it, so Next does nothing. A null LastItem casts to null
                        // and then fails on the first Service_Id read.
                        var lastItem = (ProviderItem)Application.LastItem;
                        // For the listed ids, and for change or invoice providers, a positive
                        // total is appended as "sum=X;". For example, 1500 gives "...sum=1500;".
                        if (lastItem.Service_Id == "477" ||
                            lastItem.Service_Id == "478" ||
                            lastItem.Service_Id == "479" ||
                            lastItem.Service_Id == "514" ||
                            lastItem.Service_Id == "418b" ||
                            lastItem.Service_Id == "417b" ||
                            lastItem.Service_Id == "520" ||
                            lastItem.Service_Id == "401" ||
                            lastItem.Service_Id == "407" ||
                            lastItem.Service_Id == "400" ||
                            lastItem.Service_Id == "909" ||
                            lastItem.Service_Id == "914" ||
                            lastItem.Service_Id == "408" ||
                            lastItem.Service_Id == "983" ||
                            lastItem.Service_Id == "985" ||
                            lastItem.Service_Id == "1001" ||
                            lastItem.Service_Id == "1076" ||
                            lastItem.Service_Id == "1129" ||
                            lastItem.Service_Id == "1169" ||
                            lastItem.Service_Id == "1172" ||
                            lastItem.Service_Id == "1176" ||
                            lastItem.Service_Id == "1183" ||
                            lastItem.Service_Id == "1197" ||
                            lastItem.Service_Id == "1199" ||
                            lastItem.Service_Id == "1200" ||
                            lastItem.Service_Id == "1204" ||
                            lastItem.Service_Id == "1211" ||
                            lastItem.Service_Id == "1221" ||
                            lastItem.Service_Id == "1224" ||
                            lastItem.Service_Id == "1372" ||
                            lastItem.Service_Id == "1388" ||
                            lastItem.Service_Id == "1390" ||
                            lastItem.Service_Id == "1391" ||
                            lastItem.Service_Id == "1394" ||
                            lastItem.Service_Id == "1400" ||
                            lastItem.Service_Id == "1403" ||
                            lastItem.Service_Id == "1410" ||
                            lastItem.Service_Id == "1488" ||
                            lastItem.Service_Id == "1490" ||
                            lastItem.Service_Id == "1530" ||
                            ClientServer.Change.IsChangeProvider(lastItem.Service_Id) ||
                            ClientServer.Invoice.IsInvoiceProvider(lastItem.Service_Id)
)
                        {
                            if (Page.TotalSumWithComission > 0)
                            {
                                // The append happens on every Next, so pressing it twice adds two
                                // "sum=" segments.
                                Application.CurrentAccountNumber += string.Format("sum={0};",
                                    Page.TotalSumWithComission);
                            }
                        }
                        // lastItem was already dereferenced above, so a null item throws before
                        // this check and is swallowed by the catch.
                        if (lastItem != null && !lastItem.IsBlocked && !pelranix.ProviderTroublesManager.Instance.IsDisableService(lastItem.Service_Id))
                        {
                            // This flag stays false unless the account string is found in the
                            // whitelist.
                            bool flag = false;
                            try
                            {
                                // A whitelist failure is ignored, and flag stays false.
                                flag = BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber);
                            }
                            catch
                            {
                            }

                            // The commission is computed from TotalSum, not from the
                            // TotalSumWithComission used for the "sum=" segment, and it uses the
                            // current time. Both the append above and this step read the page's
                            // totals at the moment Next is pressed.
                            decimal commission = Application.Commission.Get_Amount_From(
                                Page.TotalSum, lastItem.Service_Id, DateTime.Now);
                            // For a whitelisted account, the commission is replaced by the whole
                            // total.
                            if (flag)
                            {
                                commission = Page.TotalSum;
                            }
                            // Fixed-sum entry needs both "sum=" and "phonenumber=" in the account
                            // string. Otherwise the customer types the amount.
                            if (Application.CurrentAccountNumber.Contains("sum=")
                                && Application.CurrentAccountNumber.Contains("phonenumber="))
                            {
                                // The total and the commission go to the fixed-sum page. For
                                // example, with TotalSum 1000 on a whitelisted account, the
                                // commission passed is also 1000.
                                Application.CurrentPageType = new SollaTroEnterFixedSum(
                                    Application, (decimal)Page.TotalSum,
                                    (decimal)commission);
                            }
                            else
                            {
                                // Free amount entry runs its own zero-sum check before moving on
                                // to payment acceptance.
                                Application.CurrentPageType = new SollaTroEnterSum(Application);
                            }
                        }
                        else
                        {
                            // This notice is shown when the item is blocked or the
                            // provider-troubles manager reports its service as disabled.
                            Application.CurrentPageType = new SollaTroInformation(Application, "Провайдер временно не доступен");
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
