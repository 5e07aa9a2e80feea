using System;
using pelranix;
using Pages.CommonPages.Qiwi;

namespace Integrator.States.Common.Qiwi
{
    /// <summary>
    /// Базовый класс страницы авторизации на терминале с кнопками 
    /// </summary>
    public class Qiwi_Authorization : BaseAuthorizationPageType<Authorization>, IAutoRefresh
    {
        public Qiwi_Authorization(App app) : base(app)
        {
            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            Page.onNextButtonClick +=new Action(Page_onNextButtonClick);
        }

        void Page_onNextButtonClick()
        {
            //обновим значение в текущем аккаунте на кошелек QIWI для отправке на сервер
            try
            {
                // The account number becomes "QWPhone=<phone>;PCardNumber=<card>;" for the server.
                // If this fails, the old number is kept.
                Application.CurrentAccountNumber = string.Format("QWPhone={0};PCardNumber={1};", Application.CurrentAccountNumber, Page.PCardNumber);
            }
            catch
            {
                //В случае неудачного формирования по шаблону, ничего не добавляем и переходим к вводу суммы
            }
            Application.CurrentPageType = new Qiwi_EnterSumm(Application); 
        }

        void Page_onBackButtonClick()
        {
            Handle();
        }

        /// <summary>
        /// Обработчик завершения ожидания (нажата кнопка назад)
        /// </summary>
        public override void Handle()
        {
            // Only the VELRELIN and Regional themes have a return target. Under any other theme, Back
            // and timeout do nothing.
            if(Application.UIDataLayerManager.CurrentTheme==pelranix.Theme.VELRELIN)
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            if (Application.UIDataLayerManager.CurrentTheme == pelranix.Theme.Regional)
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

    }
}
