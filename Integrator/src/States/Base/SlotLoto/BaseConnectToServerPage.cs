/*
 * Checks before a lottery game whether play is possible, then routes the user to game selection or
 * to a no-work message. The constructor resets the shared slot settings, so each visit starts
 * unregistered with zero balance and zero payment. The check runs when the page's progress bar
 * finishes.
 */
using System;
using Pages.CommonPages.SlotLoto;



namespace Integrator.States.Base.SlotLoto
{
    /// <summary>
    /// Проверка возможности игры в лотерее
    /// </summary>
    public abstract class BaseConnectToServerPage : BasePageType<Pages.CommonPages.SlotLoto.ConnectToServer>, IAutoRefresh
    {

        protected BaseConnectToServerPage(App app)
            : base(app)
        {
            
            this.Page = new Pages.CommonPages.SlotLoto.ConnectToServer();

            this.Page.onEndOfProgressBarLoading += new Action(Page_onEndOfProgressBarLoading);
            this.Page.onExitButtonClick += new Action(Page_onExitButtonClick);
            
            // Reset here because these settings are static and outlive earlier game sessions.
            UISlotControl.GLobalSlotsSettings.IsRegistered = false;
            UISlotControl.GLobalSlotsSettings.FromSlotoLotoAlreadyExecuted = false;
            UISlotControl.GLobalSlotsSettings.PaymentSumm = 0;
            UISlotControl.GLobalSlotsSettings.Balance = 0;
            UISlotControl.GLobalSlotsSettings.Game = false;


        }

        protected abstract IBaseState IndexPage { get; }

        protected void Page_onExitButtonClick()
        {
            this.Application.CurrentPageType = IndexPage;
        }
       
        protected abstract IBaseState SelectGamePage { get; }

        protected virtual void Page_onEndOfProgressBarLoading()
        {
            if (IsSuccessCheck)
                this.Application.CurrentPageType = SelectGamePage;
            else
                this.Page.ShowNoWorkMode();
        }

        /// <summary>
        /// False when the network is down; otherwise the value of DynamicRunner.IsReady.
        /// </summary>
        protected virtual bool IsSuccessCheck
         {
                get 
                {
                    if (!devices.ConnectionWrapper.GetIsNetworkAvailable())
                        return false;

                    return ( SLotControl.Algorithms.DynamicRunner.IsReady ); 
                
                }
         }
        

        public override void Inicialize()
        {
           
           
        }

        public int TimeOnPage
        {
            get { return 30; }
        }

        public void Handle()
        {
            // On timeout the user goes to the index page; after a failed check the no-work message
            // stays until then.
            this.Application.CurrentPageType = IndexPage;
        }


        public bool MayBeRefresh
        {
            get { return true; }
        }


    }
}
