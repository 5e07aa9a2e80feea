namespace Integrator
{
    using States.TM.Factories;
    using UI;
    using pelranix;
    using pelranix.TM;
    using ClientServer;


    /// <summary>
    /// Mobile number entry for TMCELL and OBMENO. Only numbers whose prefix matches the chosen
    /// operator can move on to authorization.
    /// </summary>
    public class TM_EnterMobileNumber : BaseEnterNumberPageType<Pages.TM.EnterMobileNumber>
    {
        public TM_EnterMobileNumber(App app)
            : base(app)
        {

        }

        public override void Handle()
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Функция, вызываемая при переходе на страницу для установки текущего значения
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();
        }

        /// <summary>
        /// Обработка нажатия на навигационную кнопку страницы для провайдера.
        /// </summary>
        /// <param name="obj">Кнопка на которую нажал пользователь.</param>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton_Menu ||
                obj is VELRELINNavigationButton_Back)
            {
                Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
            }
            else if (obj is VELRELINNavigationButton_Next)
            {
                /*Запрещаем ввод мобильного номера, который не является мобильным
                из нашего списка*/

                ProviderItem provider = Application.LastItem as ProviderItem;

                // Service id "1" means the number is checked against the TMCELL prefixes. Any
                // other service is checked against OBMENO.
                bool isTmObmeno = provider.Service_Id == "1" ? PrefixFacade.IsTMCELL(Page.AccountNumber) : PrefixFacade.IsOBMENO(Page.AccountNumber);

                if (isTmObmeno)
                {
                    Application.CurrentPageType = new TM_Autorize(Application);
                    return;
                }
                // The Russian text is the default. English and Turkmen replace it when that
                // interface language is active.
                var strTMorOBMENO = string.Format("Введенный номер не является номером {0}. Пожалуйста, проверьте номер и введите заново.", provider.Service_Id == "1" ? "ТМСЕЛЛ" : "МТС");
                if (Pages.GlobalApp.Language == Country.English)
                {
                    strTMorOBMENO = string.Format("Entered number does not belong to {0}. Please check the number and re-enter.", provider.Service_Id == "1" ? "TMCELL" : "OBMENO");
                }
                if (Pages.GlobalApp.Language == Country.Turkmen)
                {
                    strTMorOBMENO = string.Format("Girizilen belgi {0} belgisi däl! Belgiňizi barlap täzeden ýazmagyňyzy Sizden haýyş edýaris.", provider.Service_Id == "1" ? "TMCELL" : "OBMENO");
                }
                Application.CurrentPageType = new TM_InformationPage(Application, strTMorOBMENO);
            }
        }
    }
}
