using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;

namespace WinClient.WebServices
{
    /// <summary>
    /// Конечная точка сервера из app.config: привязка (с её настройкой) и путь - из точки system.serviceModel/client,
    /// хост и порт - из настроек appSettings ServerAddress и ServerPort (пустая настройка оставляет то, что записано
    /// в точке). Настройки читаются из файла при каждом вызове: правка app.config действует без перезапуска. Привязка собирается здесь, а не по имени контракта: Mono ищет контракт точки перебором всех типов
    /// сборок и не может загрузить типы WPF этой программы.
    /// </summary>
    public static class ServerEndpoint
    {
        private static ChannelEndpointElement Endpoint(string endpointName)
        {
            ClientSection client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            return client.Endpoints.Cast<ChannelEndpointElement>().First(e => e.Name == endpointName);
        }

        public static Binding BindingOf(string endpointName)
        {
            ChannelEndpointElement endpoint = Endpoint(endpointName);
            BindingsSection bindings = (BindingsSection)ConfigurationManager.GetSection("system.serviceModel/bindings");
            BindingCollectionElement collection = bindings[endpoint.Binding];
            Binding binding = (Binding)Activator.CreateInstance(collection.BindingType);
            IBindingConfigurationElement configured = collection.ConfiguredBindings.FirstOrDefault(b => b.Name == endpoint.BindingConfiguration);
            if (configured != null)
                configured.ApplyConfiguration(binding);
            return binding;
        }

        /// <summary>Настройка appSettings из файла конфигурации программы; null, если её нет</summary>
        public static string Setting(string key)
        {
            KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        public static EndpointAddress AddressOf(string endpointName)
        {
            UriBuilder uri = new UriBuilder(Endpoint(endpointName).Address);
            string host = Setting("ServerAddress");
            string port = Setting("ServerPort");
            if (!string.IsNullOrEmpty(host))
                uri.Host = host;
            if (!string.IsNullOrEmpty(port))
                uri.Port = int.Parse(port);
            return new EndpointAddress(uri.Uri);
        }
    }
}
