using pelranix;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Группа, выбранная в списке тарифов VELRELIN: показывает ее тарифы на той же странице.
    /// Вложенная группа открывает этот же список, тариф - ввод номера.
    /// </summary>
    public class VELRELIN_Tariffs_Btn : BaseProviderPageType<Pages.VelrelinTariffs.Tariffs>
    {
        public VELRELIN_Tariffs_Btn(App app)
            : base(app)
        {
        }

        protected override IBasePageType Pages
        {
            get { return new VELRELIN_Tariffs_Btn(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return new VELRELIN_Tariffs_Btn(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get { return new VELRELIN_EnterNumber(Application); }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new VELRELIN_MobileEnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new VELRELIN_InformationPage(Application, label);
        }

        protected override IBasePageType Validate
        {
            get { return new VELRELIN_Validate(Application); }
        }

        /// <summary>
        /// Тарифы выбранной группы (LastItem); заблокированный тариф при выборе открывает сообщение.
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();
            Page.SetProviders(Application.UIDataLayerManager.GetSubTree(Application.LastItem, PaymentClientType.VELRELIN));
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }
    }
}
