/*
 * SlotLoto rules page shared by the themes. It creates the Rules page, and both its exit button
 * and Handle return to game selection if the user came from there, or to the agreement page
 * otherwise. Derived themes supply both target pages, and the page may auto-refresh after 30
 * seconds.
 */
using Pages.CommonPages.SlotLoto;
using UI;

namespace Integrator.States.Base.SlotLoto
{
    public abstract class BaseRulesPage : BasePageType<Rules>,IAutoRefresh
    {
        protected abstract IBaseState AgreePage { get;}
        protected abstract IBaseState SelectGamePage { get; }

        public int TimeOnPage
        {
            get { return 30; }
        }

        protected void Page_onExitButtonClick()
        {
            Handle();
        }

        public void Handle()
        {
            // The global GoneFromSelectGamePage setting picks the return target; when it is false
            // the agreement page is used.
            if (UISlotControl.GLobalSlotsSettings.GoneFromSelectGamePage)
            {
                Application.CurrentPageType = SelectGamePage;
                return;
            }
            Application.CurrentPageType = AgreePage;
        }

        public bool MayBeRefresh
        {
            get { return true;}
        }

        protected BaseRulesPage(App app) : base(app)
        {
            Page = new Rules();
            // The exit button is connected in the constructor, so it works even though Inicialize
            // does nothing.
            Page.onExitButtonClick += new System.Action(Page_onExitButtonClick);
        }

        public override void Inicialize()
        {
        }
    }
}
