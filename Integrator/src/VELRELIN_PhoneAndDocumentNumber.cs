/*
 * Handles the buttons of the VELRELIN phone and document entry screen. Menu and Back return to the
 * index. Next stores the entered number and then opens the authorization or the validation page,
 * depending on the provider. Leaving the screen runs the base clean-up and then disposes the page.
 */
using System;
using ClientServer;
using pelranix;
using UI;
using UISlotControl;
using System.Windows.Controls;
using System.Drawing.Printing;
using devices;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Entry of phone and document number; Handle does nothing so timeouts leave the screen in
    /// place.
    /// </summary>
    public class VELRELIN_PhoneAndDocumentNumber : BaseEnterNumberIndividualPageType<Pages.VELRELIN.PhoneAndDocument>
    {
        public VELRELIN_PhoneAndDocumentNumber(App app, string accountnumber) : base(app, accountnumber) { }

        public override void Handle()
        {
        }

        /// <summary>
        /// Other button types and other VELRELIN buttons are ignored.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    try
                    {
                        // Each entered number is stored before routing; storage errors are
                        // ignored.
                        var accNumber = Page;
                        // Page already has the page's own type here, so no cast is needed, and the
                        // null check guards only an unset page.
                        if (accNumber != null)
                        {
                            PassportPaymentsRepository.Instance.AddToDBase(accNumber.AccountNumber);
                        }
                    }
                    catch (Exception)
                    {
                    
                    }

                    // The last item must be a provider, otherwise the cast throws.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        // Every provider that needs authorization gets the generic authorization
                        // page here, with no rules based on service id.
                        Application.CurrentPageType = new VELRELIN_Authorization(Application);
                    }
                    else
                    {
                        
                        Application.CurrentPageType = new VELRELIN_Validate(Application);
                    }
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed directly after the base clean-up, with no IDisposable check.
            Page.Dispose();
        }
    }
}
