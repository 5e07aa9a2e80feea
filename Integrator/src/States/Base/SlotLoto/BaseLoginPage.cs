/*
 * Logs a lottery player in by phone number and PIN, then opens game selection. The PIN request and
 * the login check run on background delegates, and their results reach the page through its
 * dispatcher. While a check runs, WebRequestIsRuning blocks the rules and exit buttons and tells
 * the auto-refresh not to leave the page. A number that is new to the local gambler base triggers
 * a PIN request at once.
 */
using System;
using System.Threading;
using Pages.CommonPages.SlotLoto;

namespace Integrator.States.Base.SlotLoto
{
    /// <summary>
    /// Вход в игру лотереи
    /// </summary>
    public abstract class BaseLoginPage : BasePageType<Pages.CommonPages.SlotLoto.Login>, IAutoRefresh
    {
        /// <summary>
        /// Set and cleared inside CheckUser, on the worker thread.
        /// </summary>
        protected bool WebRequestIsRuning { get; set; }

        protected BaseLoginPage(App app)
            : base(app)
        {
            this.Page = new Pages.CommonPages.SlotLoto.Login();
            this.Page.onExitButtonClick += new Action(Page_onExitButtonClick);
            this.Page.onNextButtonClick += new Action(Page_onNextButtonClick);
            this.Page.onSendSMSButtonClick += new Action(Page_onSendSMSButtonClick);
            this.Page.onRuleButtonClick += new Action(Page_onRuleButtonClick);
            this.Page.onNumberEnteredInFirstTime += new Action(Page_onNumberEnteredInFirstTime);
        }

        protected void Page_onNumberEnteredInFirstTime()
        {
            // A PIN is sent automatically only for numbers missing from the local gambler base.
            if (!pelranix.GamblerBase.ExistsGambler(this.Page.PhoneNumber))
                this.Page.sendPasswordBtn_MouseDown(this.Page, null);
        }

        protected abstract IBaseState RulesPage { get; }

        protected void Page_onRuleButtonClick()
        {
            if (!WebRequestIsRuning)
            {
                UISlotControl.GLobalSlotsSettings.GoneFromSelectGamePage = false;

                this.Application.CurrentPageType = RulesPage;
            }
        }

        protected void Page_onSendSMSButtonClick()
        {
            string phoneNumber = this.Page.PhoneNumber;

            System.Action<string> act = new Action<string>(GetPinCode);

            // Runs GetPinCode asynchronously, so the click returns at once; any web error is
            // dropped inside GetPinCode.
            act.BeginInvoke(phoneNumber, null, null);
        }

        protected abstract IBaseState SelectGamePage { get; }

        protected void Page_onNextButtonClick()
        {
            // The next button stays hidden until the finally block in CheckUser shows it again, so
            // a second check cannot be started from it meanwhile.
            this.Page.SetInfoLabelText("Попытка войти в личный кабиент...Ожидайте");
            this.Page.SetNExtButtunVisibility(System.Windows.Visibility.Hidden);

            System.Action<string, string> act = new Action<string, string>(this.CheckUser);

            act.BeginInvoke(this.Page.PhoneNumber, this.Page.PinCode, null, null);
        }

        protected void CheckUser(string phoneNumber, string pinCode)
        {
            WebRequestIsRuning = true;

            bool isExist = false;



            try
            {

                // The local base is checked first, and the web service is asked only if that
                // fails. A locally known number with a different PIN is therefore still checked
                // remotely.
                isExist = pelranix.GamblerBase.ExistsGambler(phoneNumber)
                          && pelranix.GamblerBase.IsRightPinCode(phoneNumber, pinCode);

                if (!isExist)
                {
                    isExist = this.Application.WebService.SlotLotoCheckUser(phoneNumber, pinCode);
                }

                if (isExist)
                {
                    // Settings, the gambler base write and navigation run on the UI thread. The
                    // number and PIN are stored locally, so the next login can pass without the
                    // web service.
                    this.Page.Dispatcher.BeginInvoke((ThreadStart)delegate
                    {
                        UISlotControl.GLobalSlotsSettings.IsRegistered = true;
                        UISlotControl.GLobalSlotsSettings.PhoneNumber = phoneNumber;
                        UISlotControl.GLobalSlotsSettings.PinCode = pinCode;


                        pelranix.GamblerBase.AddGambler(phoneNumber, pinCode);
                        this.Application.CurrentPageType = SelectGamePage;
                    });
                   
                }
                else
                {
                    this.Page.Dispatcher.BeginInvoke((ThreadStart)delegate
                    {
                        this.Page.SetInfoLabelText("Неверный номер телефона или пароль!");
                    });
                    
                }
            }
            catch
            {
                // Any exception from either base or the web service ends here with a retry
                // message.
                this.Page.Dispatcher.BeginInvoke((ThreadStart)delegate
                {
                    this.Page.SetInfoLabelText("Ошибка при выполнении запроса. Попробуйте снова");
                });
                 
            }
            finally
            {
                // Runs on every outcome, so the flag clears and the next button returns even after
                // errors.
                WebRequestIsRuning = false;
                this.Page.Dispatcher.BeginInvoke((ThreadStart)delegate
                {
                      this.Page.SetNExtButtunVisibility(System.Windows.Visibility.Visible);  
                });
                
            }
            
        }

        protected void GetPinCode(string phoneNumber)
        {
            try
            {
                this.Application.WebService.SlotLotoGetPinCode(phoneNumber);
               
            }
            catch
            { 
                
            }
            
        }

        protected void Page_onExitButtonClick()
        {
            if (!WebRequestIsRuning)
            {
                // Exit leads to game selection, the same target as the timeout.
                this.Application.CurrentPageType = SelectGamePage;
                
            }
        }

        public override void Inicialize()
        {}

        public int TimeOnPage
        {
            // 4 * 30 gives 120, longer than the 30 of the connect page.
            get { return 4 * 30; }
        }

        public void Handle()
        {
            this.Application.CurrentPageType = SelectGamePage;
           
        }

        public bool MayBeRefresh
        {
            // Blocks the refresh while a login check is in progress.
            get { return !WebRequestIsRuning; }
        }
    }
}
