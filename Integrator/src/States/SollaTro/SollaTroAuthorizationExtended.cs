/*
 * Extended authorization step of the SollaTro flow that reads a total sum and an extra account
 * value from the page and chooses the next screen. Back returns to the number-entry page for
 * LastItem, and Menu and Handle go to the SollaTro index. Next checks the terminal, the input and
 * the provider before moving on to fixed-sum entry, free-sum entry or an information page. Any
 * exception in the click handler is swallowed.
 */
using System;
using System.Linq;

using UI;
using pelranix;

namespace Integrator.States.SollaTro
{
    public class SollaTroAuthorizationExtended : BaseAuthorizationPageType<Pages.SollaTro.AuthorizationExtendedPage>
    {
        public SollaTroAuthorizationExtended(App app)
            : base(app)
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        public override void Handle()
        {
            Application.CurrentPageType = Factories.SollaTroIndexFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                if (obj != null && obj is SollaTroNavigationButton)
                {
                    if (obj is SollaTroNavigationButton_Back)
                    {
                        Application.CurrentPageType = Factories.SollaTroEnterNumberFactory.GetPage(Application.LastItem, Application);
                        return;
                    }

                    else if (obj is SollaTroNavigationButton_Menu)
                    {
                        Handle();
                        return;
                    }

                    else if (obj is SollaTroNavigationButton_Next)
                    {
                        // A fatal terminal status sends the user back to the index before anything
                        // is read from the page.
                        if (TerminalStatus.IsFatal())
                        {
                            Handle();
                            return;
                        }

                        ProviderItem p = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                        decimal cardsum_ = Page.TotalUserSum;
                        string xml_ = Page.ExtAccountNumber;

                        // A zero sum or an empty value returns to the index without touching
                        // CurrentAccountNumber.
                        if (cardsum_ == 0 || string.IsNullOrEmpty(xml_))
                        {
                            Handle();
                            return;
                        }
                        else
                        {
                            // Both values are appended as key=value; pairs, so value ABC with sum
                            // 150 appends "xml=ABC;sum=150;". This happens before the provider
                            // check, so the pairs stay on the account string even when the
                            // provider is unavailable.
                            Application.CurrentAccountNumber += string.Format("xml={0};", xml_);
                            Application.CurrentAccountNumber += string.Format("sum={0};", cardsum_);

                            // The provider must exist, not be blocked and not be disabled by
                            // ProviderTroublesManager; otherwise the information page says the
                            // provider is unavailable.
                            if (p != null && !p.IsBlocked && !pelranix.ProviderTroublesManager.Instance.IsDisableService(p.Service_Id))
                            {
                                bool inWhiteList = false;
                                // A failing white-list lookup counts as not listed.
                                try
                                {
                                    inWhiteList = BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber);
                                }
                                catch
                                {
                                }

                                // A second amount is computed from the entered sum, the service id
                                // and the current time. A white-listed account skips that and
                                // keeps the entered sum unchanged.
                                decimal cardsum1_ = Application.Commission.Get_Amount_From(cardsum_, p.Service_Id, DateTime.Now);
                                if (inWhiteList)
                                {
                                    cardsum1_ = cardsum_;
                                }

                                // "sum=" is always present here because it was just appended, so
                                // the choice rests only on whether the account string already
                                // holds "phonenumber=".
                                if ((Application.CurrentAccountNumber.Contains("sum=") && Application.CurrentAccountNumber.Contains("phonenumber=")))
                                {
                                    Application.CurrentPageType = new SollaTroEnterFixedSum(Application, cardsum_, cardsum1_);
                                }
                                else
                                {
                                    Application.CurrentPageType = new SollaTroEnterSum(Application);
                                }
                                return;
                            }

                            Application.CurrentPageType = new SollaTroInformation(Application, "Провайдер временно не доступен");
                            return;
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
