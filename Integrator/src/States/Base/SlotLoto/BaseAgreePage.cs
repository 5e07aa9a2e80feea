/*
 * Base state for a SlotLoto agreement page. It builds the Agree page, wires its Agree, Rules and
 * Exit buttons, and leaves the target states to subclasses through abstract properties. Agree
 * opens LoginPage and Rules opens RulesPage. Exit and the IAutoRefresh Handle both open
 * SelectGamePage.
 */
using System;

using Pages.CommonPages.SlotLoto;
using UI;
using Pages;

namespace Integrator.States.Base.SlotLoto
{
    public abstract class BaseAgreePage: BasePageType<Agree>, IAutoRefresh
    {
        protected BaseAgreePage(App app) : base(app)
        {
            // The page is created and its events wired here in the constructor, which is why
            // Inicialize below has nothing left to do.
            Page = new Agree();

            Page.onExitButtonClick += new Action(Page_onExitButtonClick);            
            Page.onRulesButtonClick += new Action(Page_onRulesButtonClick);
            Page.onAgreeButtonClick += new Action(Page_onAgreeButtonClick);
        }

        #region Event

        protected virtual void Page_onAgreeButtonClick()
        {
            Application.CurrentPageType = LoginPage;
        }

        protected virtual void Page_onRulesButtonClick()
        {
            Application.CurrentPageType = RulesPage;
        }
        
        protected virtual void Page_onExitButtonClick()
        {
            Handle();
        }

        #endregion

        #region Virtual / Abstract

        /// <summary>
        /// These properties are read only when the matching button is clicked or Handle runs, not
        /// while the page is being built.
        /// </summary>
        protected abstract IBaseState LoginPage { get; }

        protected abstract IBaseState SelectGamePage { get; }
        protected abstract IBaseState RulesPage { get; }

        #endregion

        #region IAutoRefresh

        public int TimeOnPage
        {
            get { return 30; }
        }

        public void Handle()
        {
            Application.CurrentPageType = SelectGamePage;
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion        

        #region IBasePageType

        public override void Inicialize() { }

        #endregion
    }
}
