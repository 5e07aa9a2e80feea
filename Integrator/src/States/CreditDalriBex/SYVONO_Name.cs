/*
 * Runs the client-name step of a credit flow. Back returns to the main screen and the center
 * button goes on to the age step. Inicialize records the state that led into the flow in
 * GlobalValues.PaymentSystemIndexPage, unless a value is already stored. Handle, run after 90
 * seconds idle, uses that stored state to choose which theme's index page to return to.
 */
using Pages.Banner.DalriBex;
using Pages.Banner.DalriBex.Helpers;

namespace Integrator.States.CreditDalriBex
{
	/// <summary>
	/// ФИО клиента
	/// </summary>
	public class SYVONO_Name : BasePageType<NamePage>, IAutoRefresh 
	{
		public SYVONO_Name(App app)
			: base(app)
		{
			Page = new NamePage();
			Page.onControlButtonClick += Page_onControlButtonClick;
		}

		private void Page_onControlButtonClick(ControlButton obj)
		{
			if (obj == ControlButton.Back)
			{
				Application.CurrentPageType = new SYVONO_Main(Application);
			}
			if (obj == ControlButton.Center)
			{
				Application.CurrentPageType = new SYVONO_Age(Application);
			}
		}

		public override void Inicialize()
		{
			// The value is set only while it is empty, so coming back to this step from a later
			// one keeps the first recorded state.
			if (GlobalValues.PaymentSystemIndexPage == null)
				GlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
		}

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            // If nothing is stored, or the stored state is neither index type, Handle leaves the
            // current page in place.
            if (GlobalValues.PaymentSystemIndexPage != null)
            {
                if (GlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (GlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
	}
}
