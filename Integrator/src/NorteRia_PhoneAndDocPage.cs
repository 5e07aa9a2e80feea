/*
 * Page state for the NorteRia phone-and-document step, built on the individual enter-number base
 * with the account number passed through to it. Next goes to NorteRia_Authorization when the last
 * chosen item needs authorization and to NorteRia_Validate otherwise, and the page is disposed
 * before the move to the next page.
 */
namespace Integrator
{
    /// <summary>
    /// Phone and document entry for the NorteRia theme; Menu, Back and timeout all return to the
    /// main page.
    /// </summary>
    public class NorteRia_PhoneAndDocPage : BaseEnterNumberIndividualPageType<Pages.Theme1.PhoneAndDocument>
    {
        public NorteRia_PhoneAndDocPage(App app, string accountnumber)
            : base(app, accountnumber) 
        { }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // A null button is ignored, so no page change happens.
            if (obj != null)
            {
                if (obj is UI.NorteRiaNavigationButton_Menu)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                    return;
                }
                if (obj is UI.NorteRiaNavigationButton_Back)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                    return;
                }
                if (obj is UI.NorteRiaNavigationButton_Next)
                {
                    // LastItem must already be set by an earlier step, because it is read here
                    // without a null check.
                    if (Application.LastItem.NeedAuthorization)
                    {
                        Application.CurrentPageType = new NorteRia_Authorization(Application);
                        return;
                    }

                    Application.CurrentPageType = new NorteRia_Validate(Application);
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed only after the base preparation for the next page has run.
            Page.Dispose();
        }
    }
}
