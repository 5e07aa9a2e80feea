using System.Linq;
using pelranix;
using WinClient.Helpers;
using WinClient.WebServices;

namespace WinClient.Core.Workers
{
    /// <summary>
    /// Загружает с сервера список запрещённых провайдеров, сохраняет его (config\banproviders.xml)
    /// и отключает этих провайдеров в каталоге
    /// </summary>
    public class BanProvidersWorker : AbstractWorker
    {
        protected override string ErrorMessage
        {
            get { return "Ошибка при загрузке запрещенных провайдеров"; }
        }

        protected override void ExecuteInternal()
        {
            string[] banProviders = new WebServiceWrapper().GetBanProviders();
            if (banProviders == null)
            {
                ActionResult.IsSucceed = false;
                ActionResult.Message = "Сервер не вернул список запрещенных провайдеров";
                Logs.AddMessageToLog(ActionResult.Message);
                return;
            }

            BanProvidersManager.Save(banProviders.ToList());
            UIDataLayerManagerFactory.GetInstance().UpdateDisableProviderList(banProviders);
            Logs.AddMessageToLog("Запрещенные провайдеры в количестве " + banProviders.Length + " были загружены на клиент");
        }
    }
}
