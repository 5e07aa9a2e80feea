/*
 * TM-theme screens for choosing a payment type, entering a user sum and showing messages. The two
 * generic bases create the page in their constructor and feed it data in Inicialize. The pay-type
 * page gets the account number and the user-sum page gets the last chosen provider. The pay-type
 * choice picks the standard or the user-sum page, and every navigation click or Handle call
 * returns to the TM index through its factory.
 */
using System;
using Pages;
using pelranix;
using pelranix.TM;
using UI;
using Integrator.States.TM.Factories;

namespace Integrator
{
    public abstract class BasePayTypeChoisePageTM<T> : BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, IPayTypeChoisePage, new()
    {
        public abstract void Handle();

        protected BasePayTypeChoisePageTM(App app) : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            IPayTypeChoisePage payTypePage = Page;
            if (payTypePage != null)
            {
                payTypePage.SetAccount(Application.CurrentAccountNumber);
            }
        }

        /// <summary>
        /// Auto-refresh value of 30 for this page, against 5 in the information base and 45 on the
        /// user-sum page.
        /// </summary>
        public int TimeOnPage
        {
            get { return 30; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }

    public class TM_PayTypeChoise : BasePayTypeChoisePageTM<Pages.TM.PayTypeChoise>
    {
        public TM_PayTypeChoise(App app) : base(app) { }

        /// <summary>
        /// The base step sets the account first, then the choice handler is attached. Each call to
        /// Inicialize attaches it once more.
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();

            IPayTypeChoisePage payTypePage = Page;
            if (payTypePage != null)
            {
                payTypePage.onPayTypeChoise += new Action<PayTypeTM>(iPage_onPayTypeChoise);
            }
        }

        private void iPage_onPayTypeChoise(PayTypeTM payTypeChoise)
        {
            // The enum's zero value leads to the standard sum page, or to the index when the
            // terminal status is fatal. Any other value opens the user-sum page.
            if (payTypeChoise == default(PayTypeTM))
            {
                if (TerminalStatus.IsFatal())
                {
                    Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
                    return;
                }
                Application.CurrentPageType = new TM_EnterSumm(Application);
                return;
            }
            Application.CurrentPageType = new TM_EnterUserSummPage(Application);
        }

        public override void Handle()
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Every navigation button, of whatever kind, returns to the index through Handle.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            Handle();
        }
    }

    public class TM_InformationPage : BaseInformationPageType<Pages.TM.MessagePage>
    {
        public TM_InformationPage(App app, string label) : base(app, label) { }

        public override void Handle()
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Any navigation button, not only Menu, returns to the TM index.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
        }
    }

    public abstract class BaseEnterUserSummPageTM<T> : BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, IEnterUserSummPage, new()
    {
        public abstract void Handle();

        protected BaseEnterUserSummPageTM(App app) : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            IEnterUserSummPage userSummPage = Page;
            if (userSummPage != null)
            {
                userSummPage.SetProvider(Application.LastItem);
            }
        }

        /// <summary>
        /// Longer auto-refresh value than the pay-type page (45 against 30).
        /// </summary>
        public int TimeOnPage
        {
            get { return 45; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }

    public class TM_EnterUserSummPage : BaseEnterUserSummPageTM<Pages.TM.UserSumm>
    {
        public TM_EnterUserSummPage(App app) : base(app) { }

        public override void Handle()
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            Handle();
        }
    }
}
