/*
 * Shows the account number it was created with and routes the buttons: Back and Menu return to the
 * index page, and Next goes to authorization or validation depending on the selected provider. The
 * page is disposed when leaving for the next page.
 */
using System;
using Pages.VELRELIN;
using UI;
using pelranix;
using Integrator.States;
namespace Integrator
{
  /// <summary>
  /// Travel-operator number entry for the VELRELIN theme.
  /// </summary>
  public class VELRELIN_TravelEnterNumber : BaseEnterNumberIndividualPageType<TravelOperation>
  {
    public VELRELIN_TravelEnterNumber(App app, String accountnumber)
      : base(app, accountnumber)
    {
      Page.SetNumber(accountnumber);
    }
    public override void Handle()
    {
      Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
    }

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
          // LastItem must be a ProviderItem or the cast throws InvalidCastException.
          if (((ProviderItem)Application.LastItem).NeedAuthorization)
          {
            string serviceId = ((ProviderItem)Application.LastItem).Service_Id;
            // Providers with service ids 4068, 4071 and 4076 use the travel authorization page;
            // any other provider needing authorization gets the general one.
            if (serviceId == "4068" ||
                serviceId == "4071" ||
                serviceId == "4076")
            {
              Application.CurrentPageType = new VELRELIN_TravelAuthorization(Application);
            }
            else
            {
              Application.CurrentPageType = new VELRELIN_Authorization(Application);
            }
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
      Page.Dispose();
    }
  }
}
