#region

using System.Windows;
using System.Windows.Controls;
using ClientServer;
using Pages;
using pelranix;
using UI;

#endregion

namespace Integrator.States.Banner.Promotion
{
    /// <summary>
    /// Shared validation page for the promo flow.
    /// </summary>
    public abstract class Promo_BaseValidate<T> : BasePageType<T>, IAutoRefresh
        where T : Page, IValidatePage, new()
    {

        #region конструктор

        protected Promo_BaseValidate(App app) : base(app)
        {
            Page = new T();
        }

        #endregion

        #region Обработка событий страницы

        public override void Inicialize()
        {
            var page = (IValidatePage)Page;

            page.SetProvider(Application.LastItem);


            page.SetNumber(Application.CurrentAccountNumber);



            //Определяем последний вариант валидации, если валидор последний, то не запускаем асинхронное выполнения запроса
            var lastValidationType = Application.Validator.GetNextValidationResult();
            page.SetResultValidation(lastValidationType.GetMessage(),
                                     lastValidationType != ValidationResult.Yes && lastValidationType != ValidationResult.YesWithoutCommission);

            PlaySound("CheckNumbers.wav");


        }

        /// <summary>
        /// Validation starts only after the page has loaded and is not awaited.
        /// </summary>
        public override void DownloadComplete()
        {
            Application.ValidationAsyn();
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
        }

        public override void AfterCreate()
        {
            // The promotion amount is read even though this method does not use it.
            var paymentAmount = Application.GetPaymentAmountPromotion();
            var page = (IValidatePage)Page;
            // The ticket message tells the user to press Done to continue and Back to change the
            // details.
            Application.Ticket.View.Message = StringHelper.Fix("Проверьте корректность реквизитов. Для продолжения нажмите [Г\\отово], для изменения реквизита [Н\\азад]", StringFixType2.Constant);
            page.SetNumber(Application.CurrentAccountNumber);
        }

        #endregion

        #region IAutoRefresh Members

        /// <summary>
        /// Seconds on the validation page before Handle runs, as on the other validation pages.
        /// </summary>
        public int TimeOnPage
        {
            get { return 60; }
        }

        /// <summary>
        /// A timeout sends the collection event to the state machine, as on the promo number page.
        /// </summary>
        public virtual void Handle()
        {
            App.SM.SendExternalEvent(this, new ExternalEventArgs((int)SMExternalEventType.ExtInkass));
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}
