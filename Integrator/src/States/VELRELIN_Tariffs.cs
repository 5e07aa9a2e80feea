using System.Collections.Generic;
using System.Linq;
using pelranix;
using Pages.VelrelinTariffs;

namespace Integrator.States
{
    /// <summary>
    /// VELRELIN tariff list. It removes the VTB service from terminals that are flagged for VTB.
    /// </summary>
    public class VELRELIN_Tariffs : BaseProviderPageType<Pages.VelrelinTariffs.Tariffs>, IAutoRefresh
    {
        public VELRELIN_Tariffs(App app)
            : base(app)
        {
            Page = new global::Pages.VelrelinTariffs.Tariffs();
        }

        /// <summary>
        /// Лист провайдеров из шаблона страницы. 
        /// Если этот лист пустой, то провайдеры загружаются из таблицы
        /// </summary>
        public List<MenuItem> TemplateItems { get; set; }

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
        /// Событие инициалиации вводного окна
        /// </summary>
        public override void Inicialize()
        {
            // The sound plays before base.Inicialize attaches the selection handler.
            PlaySound("Tariffs.wav");


            base.Inicialize();
            var page = (global::Pages.VelrelinTariffs.Tariffs) Page;

            if (TemplateItems != null) //если в шаблоне страницы определены провайдеры,то загружаем их, а не данные из таблицы
            {
                // Template items keep only providers that are not blocked.
                page.SetProviders(TemplateItems.Where(ti => ti is ProviderItem && !((ProviderItem)ti).IsBlocked).ToList());
            }
            else
            {
                var items = Application.UIDataLayerManager.GetSubTree(Application.LastItem, PaymentClientType.VELRELIN);
                // A provider is removed only on a VTB terminal, and only when its service id
                // equals the VELRELINServiceForVtb setting. On any other terminal nothing is removed.
                var bannedProviders = items.Where(x => x is ProviderItem && (
                    Application.UIDataLayerManager.IsVtbTerminal() &&
                    ((ProviderItem)x).Service_Id == Application.clientsettings.VELRELINServiceForVtb)).ToList();
                foreach (var bp in bannedProviders)
                {
                    items.Remove(bp);
                }

                page.SetProviders(items);
            }
        }
        public override void Handle()
        {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }
        /// <summary>
        /// Sixty seconds of inactivity pass before Handle runs.
        /// </summary>
        public int TimeOnPage
        {
            get
            {
                return 60;
            }
        }



        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
