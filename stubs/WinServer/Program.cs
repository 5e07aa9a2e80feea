// Заменитель сервера кассы WinClient (сервис IWinService2 и открытый сервис IOpenService) на 127.0.0.1,
// net.tcp без защиты канала и без сертификатов. Запуск: WinServer.exe [порт] [папка данных];
// по умолчанию порт 8731 и папка WinServerData рядом с программой. Адреса: net.tcp://127.0.0.1:порт/WinService2 и /OpenService.
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using WinClient.OpenServices;
using WinClient.WinService;

namespace WinServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WinServerData");
            string adress = "net.tcp://127.0.0.1:" + port + "/";

            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 16 * 1024 * 1024;

            ServiceHost host = new ServiceHost(new WinServerService(ServerData.Load(folder)));
            host.AddServiceEndpoint(typeof(IWinService2), binding, adress + "WinService2");
            host.AddServiceEndpoint(typeof(IOpenService), binding, adress + "OpenService");
            host.Open();
            Console.WriteLine("WinServer слушает " + adress + ", данные " + Path.GetFullPath(folder));
            new ManualResetEvent(false).WaitOne();
            return 0;
        }
    }
}
