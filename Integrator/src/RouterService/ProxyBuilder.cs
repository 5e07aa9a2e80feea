using System;
using System.Collections.Generic;
using System.ServiceModel;
using pelranix;

namespace RouterService
{
    /// <summary>
    /// Фабрика прокси процессингового сервера (контракт IRouterService).
    /// Адреса сервисов - настройка терминала RouterServices (config\settings.xml), через ';':
    /// первый - основной, остальные - резервные. ServiceExchange переключает активный сервис на следующий.
    /// Сообщения идут в SOAP 1.1 (как их строит WebServiceWrapper), поэтому привязка - basicHttp.
    /// </summary>
    public class ProxyBuilder
    {
        private readonly string[] services;
        private int current;
        private readonly Dictionary<string, ChannelFactory<IRouterService>> factories = new Dictionary<string, ChannelFactory<IRouterService>>();

        public ProxyBuilder()
        {
            string setting = new ClientSettings().RouterServices;
            services = setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < services.Length; i++)
            {
                services[i] = services[i].Trim();
            }
            if (services.Length == 0)
            {
                throw new InvalidOperationException("В настройках терминала не задан адрес процессингового сервера (RouterServices)");
            }
        }

        /// <summary>Адрес активного сервиса</summary>
        public string Adress
        {
            get
            {
                lock (factories)
                {
                    return services[current];
                }
            }
        }

        /// <summary>Новый канал к сервису, который выбирает тип адресации; закрывает его ProxyDestroyer</summary>
        public IRouterService getService(EndPointsType type)
        {
            string adress = type == EndPointsType.Desc ? services[0] : Adress;
            lock (factories)
            {
                ChannelFactory<IRouterService> factory;
                if (!factories.TryGetValue(adress, out factory) || factory.State == CommunicationState.Faulted)
                {
                    factory = new ChannelFactory<IRouterService>(CreateBinding(adress), new EndpointAddress(adress));
                    factories[adress] = factory;
                }
                return factory.CreateChannel();
            }
        }

        /// <summary>Смена активного сервиса на следующий по списку (после последнего - снова первый)</summary>
        public void ServiceExchange()
        {
            lock (factories)
            {
                current = (current + 1) % services.Length;
            }
        }

        private static BasicHttpBinding CreateBinding(string adress)
        {
            BasicHttpBinding binding = new BasicHttpBinding(adress.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            // комиссии и провайдеры с картинками больше ограничений по умолчанию
            binding.MaxReceivedMessageSize = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 16 * 1024 * 1024;
            return binding;
        }
    }
}
