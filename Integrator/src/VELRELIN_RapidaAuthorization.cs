/*
 * Authorization step for a VELRELIN tour provider. Menu and Handle go to the index. Back rebuilds
 * the number-entry page for LastItem and, when that is a multiform page, puts this page's fixed
 * account number back into it. Next moves to amount entry only when the terminal is not in a fatal
 * state and the provider is usable, copying FixedAccountNumber into CurrentAccountNumber first.
 */
using pelranix;
using UI;
using Pages;
using Pages.VELRELIN;
using Integrator.States.Common.LorraRel;
using Integrator.States;

namespace Integrator
{
    public class VELRELIN_RapidaAuthorization : BaseAuthorizationTourPageType<RapidaAuthorization>
    {
        public VELRELIN_RapidaAuthorization(App app) : base(app)
        {
        }

        #region IBasePageType

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        #endregion

        #region BaseAuthorizationTourPageType<RapidaAuthorization>

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                #region | Menu Button |

                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    return;
                }

                #endregion

                #region | Back Button |

                if (obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                    // The cast succeeds only when the factory built a BaseEnterNumberPageType over
                    // the VELRELIN MultiForm page; other page kinds are shown without the number
                    // being refilled.
                    BaseEnterNumberPageType<Pages.VELRELIN.MultiForm> p = Application.CurrentPageType as BaseEnterNumberPageType<Pages.VELRELIN.MultiForm>;
                    if (p != null)
                    {
                        // Page still refers to this authorization page here, so the fixed number
                        // comes from it and not from the newly created page.
                        Application.CurrentAccountNumber = Page.FixedAccountNumber;
                        p.Page.SetNumber(Application.CurrentAccountNumber);
                    }
                    return;
                }

                #endregion

                #region | Next Button |

                if (obj is VELRELINNavigationButton_Next)
                {
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                        return;
                    }

                    // The provider is looked up by CurrentServiceId rather than LastItem. A
                    // missing, blocked or service-disabled provider leads to the same information
                    // page.
                    ProviderItem item = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                    if (item != null && !item.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(item.Service_Id))
                    {
                        Application.CurrentAccountNumber = Page.FixedAccountNumber;
                        Application.CurrentPageType = new VELRELIN_EnterSumm(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }

                #endregion
            }
        }

        #endregion
    }
}
