/*
 * Extended authorization step of the VELRELIN flow. Menu goes to the VELRELIN index. Back rebuilds
 * the preceding page by matching PreviewPageType against a fixed list of entry pages. Next checks
 * terminal status, reads the total sum and extra account value, appends them to
 * CurrentAccountNumber, and opens VELRELIN_EnterSumm if the provider is usable or an information
 * page if it is not. No exception handling wraps the click handler here.
 */
using UI;
using Integrator.States;

namespace Integrator
{
    public class VELRELIN_AuthorizationEx : BaseAuthorizationPageType<Pages.VELRELIN.AuthorizationEx>
    {
        public VELRELIN_AuthorizationEx(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    return;
                }
                else if (obj is VELRELINNavigationButton_Back)
                {
                    // The checks run in order and the first match wins. The four bank entry pages
                    // and the free-requisite and phone-and-document pages get the current account
                    // number back. A LastItem with the BankOnline keyboard uses the factory page
                    // and takes priority over the advanced and plain entry pages checked after it.
                    // If nothing matches, the current page stays.
                    if (Application.PreviewPageType is VELRELIN_BankEnterNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_BankEnterNumber2)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_BankEnterNumber3)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_BankEnterNumber4)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber4(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_FreeRequisitNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_FreeRequisitNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_PhoneAndDocumentNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.LastItem.Keyboard == pelranix.KeyBoardType.BankOnline)
                    {
                        Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                    }
                    else if (Application.PreviewPageType is VELRELIN_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_AdvancedEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is VELRELIN_EnterNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_EnterNumber(Application);
                    }
                }
                else if (obj is VELRELINNavigationButton_Next)
                {

                    // A fatal terminal status goes straight to the index before the page is read.
                    if (pelranix.TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                        return;
                    }

                    pelranix.ProviderItem p = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                    decimal cardsum_ = Page.TotalUserSum;
                    string xml_ = Page.ExtAccountNumber;

                    // A zero sum or an empty value returns to the index and leaves
                    // CurrentAccountNumber unchanged.
                    if (cardsum_ == 0 || string.IsNullOrEmpty(xml_))
                    {
                        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    }
                    else
                    {
                        // The values are appended as key=value; pairs, so value ABC with sum 150
                        // gives "xml=ABC;sum=150;". They are appended before the provider check
                        // and stay on the account string even when the information page is shown.
                        Application.CurrentAccountNumber += string.Format("xml={0};", xml_);
                        Application.CurrentAccountNumber += string.Format("sum={0};", cardsum_);

                        // The provider must exist, be unblocked and not be disabled; there is no
                        // white-list or commission step, and the sum page follows directly.
                        if (p != null && !p.IsBlocked && !pelranix.ProviderTroublesManager.Instance.IsDisableService(p.Service_Id))
                        {
                            Application.CurrentPageType = new VELRELIN_EnterSumm(Application);
                            return;
                        }

                        Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }
            }
        }
    }
}
