using pelranix;
using UI;
using Pages.Theme1;

namespace Integrator
{
    /// <summary>
    /// Ввод свободных реквизитов получателя в теме NorteRia; Menu, Back и таймаут ведут на главную.
    /// </summary>
    public class NorteRia_FreeRequisitNumber : BaseEnterNumberIndividualPageType<FreeRequisites>
    {
        public NorteRia_FreeRequisitNumber(App app, string accountnumber)
            : base(app, accountnumber)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is NorteRiaNavigationButton)
            {
                if (obj is NorteRiaNavigationButton_Menu || obj is NorteRiaNavigationButton_Back)
                    Application.CurrentPageType = new NorteRia_Main(Application);
                else if (obj is NorteRiaNavigationButton_Next)
                {
                    // Получатели с онлайн-проверкой идут на проверку номера, остальные - на подтверждение.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                        Application.CurrentPageType = new NorteRia_Authorization(Application);
                    else
                        Application.CurrentPageType = new NorteRia_Validate(Application);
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
