/*
 * Base for cash-dispense screens. It creates the page and shows the dispenser information on
 * Inicialize. TryToGetDispenseValues asks the dispenser layer to split a sum into dispense actions
 * and stores them in _dispenseActions for subclasses to use when the call returns true.
 */
using Pages;
using pelranix;
using UI;

namespace Integrator
{
    public abstract class BaseDispensePageType<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, IDispensePage, new()
    {
        /// <summary>
        /// Filled only by a successful TryToGetDispenseValues call; until then it keeps its earlier
        /// value.
        /// </summary>
        protected DispenseAction[] _dispenseActions;
        public abstract void Handle();

        protected BaseDispensePageType(App app)
            : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            IDispensePage page = (IDispensePage)this.Page;
            if (page != null)
            {
                if (this.Application.MoneyDispenseDAL != null)
                    page.SetInfo(this.Application.MoneyDispenseDAL.Information);
            }
        }

        /// <summary>
        /// Returns false when there is no dispenser layer. A MoneyFillUpException also returns
        /// false, after its message is shown as a page warning. Other exceptions propagate to the
        /// caller.
        /// </summary>
        protected bool TryToGetDispenseValues(decimal summ)
        {
            try
            {
                if (this.Application.MoneyDispenseDAL != null)
                    return this.Application.MoneyDispenseDAL.TryToGetValues(summ, out _dispenseActions);
            }
            catch (MoneyFillUpException ex)
            {
                IDispensePage page = (IDispensePage)this.Page;
                if (page != null)
                    page.SetWarning(ex.Message);
            }
            return false;
        }

        public int TimeOnPage
        {
            get { return 60; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
