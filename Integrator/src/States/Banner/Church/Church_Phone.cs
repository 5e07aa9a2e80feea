/*
 * Drives the church-donation phone screen: it creates the phone page, listens for its control
 * buttons and moves the application to the next state by setting Application.CurrentPageType. Back
 * returns to service selection. Next reads the service id stored in ChurchGlobalValues. It either
 * opens the names screen for a matching region or, for any other id, falls back to the payment
 * system's index page through Handle. As an IAutoRefresh state it reports a 90-second page time
 * and allows refresh.
 */
using System.Windows;
using System.Windows.Controls;
using pelranix;
using System.Windows.Threading;
using Pages.Banner.Church.Helpers;
using Pages.Banner.Church;


namespace Integrator.States.Banner.Church
{
    public class Church_Phone : BasePageType<Pages.Banner.Church.PhonePage>, IAutoRefresh
    {
        public Church_Phone(App app)
            : base(app)
        {
            Page = new Pages.Banner.Church.PhonePage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        void Page_onControlButtonClick(Pages.Banner.Church.Helpers.ControlButton obj)
        {
            if (obj == ControlButton.Back)
                Application.CurrentPageType = new Church_ServiceSelect(Application);
            if (obj == ControlButton.Next)
            {
                // Each of the four listed service ids maps to one Helper.Regions value, which is
                // passed as a long to Church_Names; for example "223g" opens Church_Names with
                // Regions.Stavropol. Any other id, including null, goes to the default branch.
                switch (ChurchGlobalValues.ServiceID)
                {
                    case "222g":
                        Application.CurrentPageType = new Church_Names(Application, (long)Helper.Regions.Krasnodar);
                        break;
                    case "223g":
                        Application.CurrentPageType = new Church_Names(Application, (long)Helper.Regions.Stavropol);
                        break;
                    case "224g":
                        Application.CurrentPageType = new Church_Names(Application, (long)Helper.Regions.ChechenRepublic);
                        break;
                    case "225g":
                        Application.CurrentPageType = new Church_Names(Application, (long)Helper.Regions.Adygeya);
                        break;
                    default:
                        Handle();
                        break;
                }
            }
        }

        public override void Inicialize()
        {
        }

        public int TimeOnPage
        {
            get { return 90; }
        }


        /// <summary>
        /// Returns to the index family that the remembered page belongs to: VELRELIN pages get the
        /// VELRELIN factory instance and Regional pages get the Regional one. The check also
        /// matches the PagesFindProvider types. If the remembered page is null or belongs to
        /// neither family, no navigation happens and the current page stays.
        /// </summary>
        public void Handle()
        {
            if (ChurchGlobalValues.PaymentSystemIndexPage != null)
            {
                if (ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Index ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Main ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (ChurchGlobalValues.PaymentSystemIndexPage is Regional_Index ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Main ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Pages)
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
