/*
 * Base for pay-type choice screens: it creates the page and hands it the current account string on
 * Inicialize.
 */
using Pages;
using UI;

namespace Integrator
{
    public abstract class BasePayTypeChoisePageGarmeBex<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, IPayTypeChoisePage, new()
    {
        public abstract void Handle();

        protected BasePayTypeChoisePageGarmeBex(App app)
            : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            IPayTypeChoisePage page = (IPayTypeChoisePage)Page;
            if (page != null)
            {
                // The account is read once at initialization, so later changes to
                // CurrentAccountNumber are not shown.
                page.SetAccount(Application.CurrentAccountNumber);
            }
        }

        public int TimeOnPage
        {
            get { return 30; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
} 
