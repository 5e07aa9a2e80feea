using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;

namespace WinClient.WebServices
{
    /// <summary>
    /// Адрес конечной точки сервера: привязка и путь - из system.serviceModel/client в app.config, хост и порт -
    /// из настроек appSettings ServerAddress и ServerPort (пустая настройка оставляет то, что записано в точке).
    /// </summary>
    public static class ServerEndpoint
    {
        public static EndpointAddress Of(string endpointName)
        {
            ClientSection client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            ChannelEndpointElement endpoint = client.Endpoints.Cast<ChannelEndpointElement>().First(e => e.Name == endpointName);
            UriBuilder uri = new UriBuilder(endpoint.Address);
            string host = ConfigurationManager.AppSettings["ServerAddress"];
            string port = ConfigurationManager.AppSettings["ServerPort"];
            if (!string.IsNullOrEmpty(host))
                uri.Host = host;
            if (!string.IsNullOrEmpty(port))
                uri.Port = int.Parse(port);
            return new EndpointAddress(uri.Uri);
        }
    }
}
