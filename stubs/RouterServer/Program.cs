// Заменитель процессингового сервера (router server), к которому терминал шлёт все запросы через
// RouterService.WebServiceWrapper: WCF-сервис контракта pelranix.IRouterService на 127.0.0.1 (basicHttp, SOAP 1.1).
// Запуск: RouterServer.exe [порт] [папка данных]; по умолчанию порт 8083 и папка data рядом с программой.
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using pelranix;

namespace RouterServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8083;
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            string adress = "http://127.0.0.1:" + port + "/service.svc";

            BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            binding.HostNameComparisonMode = HostNameComparisonMode.Exact;
            binding.MaxReceivedMessageSize = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 16 * 1024 * 1024;

            ServiceHost host = new ServiceHost(new RouterService(ServerData.Load(folder)));
            host.AddServiceEndpoint(typeof(IRouterService), binding, adress);
            host.Open();
            Console.WriteLine("RouterServer слушает " + adress + ", данные " + Path.GetFullPath(folder));
            new ManualResetEvent(false).WaitOne();
            return 0;
        }
    }
}
