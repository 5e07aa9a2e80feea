/*
 * Base for pages that only show a message. The constructor creates the page and stores the label,
 * Inicialize copies the label into the page's not-enabled text, and the auto-refresh values
 * default to 5 and true.
 */
using Pages;
using pelranix;
using UI;

namespace Integrator
{
    public abstract class BaseInformationPageType<T> : BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, INotEnable, new()
    {
        public abstract void Handle();

        protected string Label { get; set; }

        protected BaseInformationPageType(App app, string label) : base(app)
        {
            Page = new T();
            Label = label;
        }

        public override void Inicialize()
        {
            Page.TextOnNotEnablePage = Label;
        }

        public virtual int TimeOnPage
        {
            get { return 5; }
        }

        public virtual bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
