/*
 * Logs a user into the LorraRel service by phone and password. The constructor stores the phone
 * and wires the page's Back and Next buttons. Next copies the typed password and calls the base
 * SendRequest, and RequestToLorraRel is the override that performs the web-service login. On
 * success the result is shown, a LorraRelUser is stored on the Application and the page moves to
 * LorraRel_Home; Back and Handle clear that user and return to LorraRel_Promo.
 */
using System;
using System.Threading;

namespace Integrator.States.Common.LorraRel
{
  public class LorraRel_Login : BaseValnoRenRequestPageType<Pages.CommonPages.LorraRel.Login>, IAutoRefresh
  {
    #region Constructors

    public LorraRel_Login(App app, string phone)
      : base(app)
    {
      Page.onBackButtonClick += this.Page_onBackButtonClick;
      Page.onNextButtonClick += this.Page_onNextButtonClick;
      PhoneNumber = phone;
    }

    #endregion

    #region Public and protected members

    /// <summary>
    /// Back goes through Handle, so it also clears CurrentLorraRelUser.
    /// </summary>
    private void Page_onBackButtonClick()
    {
      this.Handle();
    }

    /// <summary>
    /// The typed password is captured before the request starts, because RequestToLorraRel reads
    /// the field.
    /// </summary>
    private void Page_onNextButtonClick()
    {
      Pages.IValnoRenLoginPage loginPage = this.Page;
      if (loginPage != null) {
        Password = loginPage.Password;
        this.SendRequest();
      }
    }

    /// <summary>
    /// isSuccess stays false unless LoginLorraRel returns true, so an exception reaches ShowResult
    /// as a failure with the connection-error text, while a rejected login keeps the text returned
    /// by the service and is logged with the phone number.
    /// </summary>
    public override void RequestToLorraRel()
    {
      Pages.IValnoRenRequestPage loginPage = this.Page;
      string resultText = string.Empty;

      bool isSuccess = false;
      decimal balance = decimal.Zero;
      string[] roles = new string[] { };
      try {
        isSuccess = this.Application.WebService.LoginLorraRel(PhoneNumber, Password, out resultText, out balance, out roles);
        if (isSuccess) {
          resultText = "Вход в систему выполнен успешно";
        }
        else {
          string msg = string.Format("LorraRel_Login: {0}; {1}", PhoneNumber, resultText);
          pelranix.Logs.AddToProgrammerLog(msg);
        }
      }
      catch {
        resultText = "Ошибка связи с процессинговым центром" +
            Environment.NewLine +
            "Повоторите операцию позднее";
      }
      // The user object is created only after ShowResult and only on success, from the phone, the
      // password and the balance and roles returned by the call.
      loginPage.ShowResult(isSuccess, resultText);
      if (isSuccess) {
        this.Application.CurrentLorraRelUser = new pelranix.LorraRel.LorraRelUser(PhoneNumber, Password, balance, roles);
        SuccessResult();
      }
    }

    private void SuccessResult()
    {
      // CheckAccess decides whether the page change has to be marshalled onto the page's
      // dispatcher thread with Invoke or can run directly on the calling thread.
      if (!Page.Dispatcher.CheckAccess()) {
        Page.Dispatcher.Invoke(new ThreadStart(() =>
            {
              Application.CurrentPageType = new LorraRel_Home(Application);
            }));
      }
      else {
        Application.CurrentPageType = new LorraRel_Home(Application);
      }
    }
    #endregion

    #region Private members

    private string PhoneNumber;
    private string Password;

    #endregion

    public override void Dispose()
    {
      base.Dispose();
      // The page is disposed after the base, and skipped when Page is null.
      IDisposable Disposable = Page;
      if (Disposable != null)
        Disposable.Dispose();
    }

    #region IAutoRefresh Members

    public int TimeOnPage
    {
      get { return 150; }
    }

    /// <summary>
    /// Clearing CurrentLorraRelUser before leaving means no logged-in user remains after this
    /// handler runs, whichever way it is reached.
    /// </summary>
    public void Handle()
    {
      Application.CurrentLorraRelUser = null;
      Application.CurrentPageType = new LorraRel_Promo(Application);
    }

    public bool MayBeRefresh
    {
      get { return true; }
    }

    #endregion
  }

}
