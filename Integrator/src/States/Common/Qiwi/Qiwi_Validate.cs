/*
 * Serves as the validation step between number entry and amount entry. Next opens a new amount
 * page and Back reopens number entry. Handle, reached on timeout, goes to the index page of the
 * current theme.
 */
using Pages.CommonPages.Qiwi;
using pelranix;

namespace Integrator.States.Common.Qiwi
{
    public class Qiwi_Validate: BaseValidatePageType<Validate>, IAutoRefresh
    {
        /// <summary>
        /// The handlers are attached to the Page the base constructor created; each click replaces
        /// the state with a new object.
        /// </summary>
        public Qiwi_Validate(App app) : base(app)
        {
            Page.onBackButtonClick += Page_onBackButtonClick;
            Page.onNextButtonClick += Page_onNextButtonClick;
        }

        void Page_onNextButtonClick()
        {
            Application.CurrentPageType = new Qiwi_EnterSumm(Application);
        }

        void Page_onBackButtonClick()
        {
            Application.CurrentPageType = new Qiwi_EnterNumber(Application);
        }

        /// <summary>
        /// The timeout target depends on the theme; a theme other than VELRELIN or Regional leaves
        /// the current page in place.
        /// </summary>
        public override void Handle()
        {
            if (Application.UIDataLayerManager.CurrentTheme == Theme.VELRELIN)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }

            if (Application.UIDataLayerManager.CurrentTheme == Theme.Regional)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }

        }
    }
}
