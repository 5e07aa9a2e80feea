using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using ClientServer;
using ClientServer.LorraRel;
using DataTransferObjects;
using pelranix;
using RouterService;
using Tests.Pelranix;
using Xunit;

namespace Tests.RouterExchange
{
    /// <summary>Заменитель процессингового сервера (stubs/RouterServer) отдельным процессом на 127.0.0.1, на свободном порту</summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process process;
        public readonly string Adress;

        public StandIn()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Adress = "http://127.0.0.1:" + port + "/service.svc";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string args = port + " \"" + Path.Combine(dir, "data") + "\"";
            string exe = Path.Combine(dir, "RouterServer.exe");
            var psi = Type.GetType("Mono.Runtime") != null ? new ProcessStartInfo("mono", "\"" + exe + "\" " + args) : new ProcessStartInfo(exe, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.StandardOutputEncoding = Encoding.UTF8;
            process = Process.Start(psi);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(Adress)) { }
            Assert.NotNull(line);
            new Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }
    }

    [Collection("WorkDir")]
    public class RouterExchangeTests
    {
        // терминал из stubs/RouterServer/data/server.xml
        const long TerminalId = 4711;
        const string Login = "user", Password = "secret";

        static ProxyBuilder Builder(string adresses)
        {
            WorkDir.Fresh();
            new ClientSettings().RouterServices = adresses;
            return new ProxyBuilder();
        }

        // Запрос так, как его шлёт WebServiceWrapper.SendMessage (сам он под Mono не грузится: пишет WPF-приложению App):
        // заголовок и тело подписаны паролем терминала, канал от ProxyBuilder закрывает ProxyDestroyer, ответ проверяется подписями.
        static ResponseHeader Send(ProxyBuilder builder, ITypeDTOMapper mapper)
        {
            string md5 = Security.Get_MD5(Password), salt = Security.GetRandomBigPassword();
            var req = new Request(new RequestHeader(TerminalId, Login, Security.GetSignForRequest(md5, Login, TerminalId.ToString(), salt, "1.0"), salt, "1.0"));
            BaseDTO sub = mapper.getDTO();
            sub.Sign = sub.MakeSign(md5);
            req.AddSubRequest(sub);
            IRouterService proxy = builder.getService(EndPointsType.Local);
            try
            {
                Response resp = MessageFactory<Response>.GetObjectFromMessage("*", proxy.SendMessage(MessageFactory<Request>.SetMessageFromObject("*", req, MessageVersion.Soap11)));
                ResponseHeader h = resp.Header;
                Assert.Equal(0, h.ResultCode);
                Assert.Equal(Security.GetSignForResponse(md5, Login, "0", h.Balance.ToString().Replace(',', '.'), h.Overdraft.ToString().Replace(',', '.'), h.Salt), h.Sign);
                Assert.Equal(resp.SubResponse.MakeSign(md5), resp.SubResponse.Sign);
                Assert.Equal(sub.RequestType, resp.SubResponse.RequestType);
                mapper.Process(resp.SubResponse);
                return h;
            }
            finally
            {
                new ProxyDestroyer().DestroyProxyObject(proxy);
            }
        }

        static SafePayment Payment(long transaction, string service, string account, decimal to, string password)
        {
            var p = new SafePayment(transaction, service, account, to + 2, to, transaction, DateTime.Now, TerminalId, null, "op");
            p.Sign = Security.GetSignForPayment(Login, Security.Get_MD5(password), TerminalId.ToString(), p);
            return p;
        }

        [Fact]
        public void PaymentsAreAcceptedChargedAndTheirStatesReadBack()
        {
            using (var server = new StandIn())
            {
                ProxyBuilder builder = Builder(server.Adress);
                var sent = new ProcessPaymentMapper(new List<SafePayment> { Payment(5, "100", "9161234567", 98m, Password), Payment(6, "200", "123456", 50m, Password), Payment(7, "100", "9160000000", 10m, "other") });
                ResponseHeader h = Send(builder, sent);
                Assert.Equal(new long[] { 5, 6 }, sent.Answer);
                Assert.Equal(10000m - 148m, h.Balance);

                var states = new PaymentStateListMapper(TerminalId, new long[] { 5, 6, 7 });
                Send(builder, states);
                Assert.Equal(new long[] { 5, 6 }, states.RegisteredTransactions);
            }
        }

        [Fact]
        public void PingGetsTheHeldTasksAndTheCommissionsTaskUntilTheCommissionsAreTaken()
        {
            using (var server = new StandIn())
            {
                ProxyBuilder builder = Builder(server.Adress);
                var ping = new Ping21RequestMapper(new long[] { 1, 4 }, 3, 700, 12.5m, -70, "wpf", "Default", TerminalId, 2, 10);
                Send(builder, ping);
                Assert.Equal(new long[] { 1003, 25 }, ping.Tasks);

                // части 5.1 сжаты в строку через Encoding.Default: без потерь только в однобайтовой кодировке Windows, не в UTF-8 Mono
                var commissions = new ComissionRequestMapper(TerminalId);
                Send(builder, commissions);
                Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "commissions.xml")), commissions.XMLComissions);

                var again = new Ping22RequestMapper(new long[] { 1 }, TerminalId);
                Send(builder, again);
                Assert.Empty(again.Tasks);
            }
        }

        [Fact]
        public void OnlineCheckAcceptsANumberByTheProviderRuleAndRefusesAMalformedOne()
        {
            using (var server = new StandIn())
            {
                ProxyBuilder builder = Builder(server.Adress);
                var good = new OnlineCheckRequestMapper("100", "9161234567");
                var bad = new OnlineCheckRequestMapper("100", "91612x");
                Send(builder, good);
                Send(builder, bad);
                Assert.True(good.ResultOfCheck);
                Assert.False(bad.ResultOfCheck);
            }
        }

        [Fact]
        public void WalletUserLogsInAndPaysFromTheBalance()
        {
            using (var server = new StandIn())
            {
                ProxyBuilder builder = Builder(server.Adress);
                var wrong = new LoginLorraRelMapper("9161234567", "0000");
                var login = new LoginLorraRelMapper("9161234567", "1234");
                Send(builder, wrong);
                Send(builder, login);
                Assert.False(wrong.Result);
                Assert.Equal(new object[] { true, 500m, "100;200" }, new object[] { login.Result, login.Balance, string.Join(";", login.TopProviders) });

                var pay = new SendPaymentLorraRelMapper("9161234567", "1234", new KitPayment { ProviderId = "200", AccountNumber = "123456", Summ = 120m });
                var balance = new BalanceLorraRelMapper("9161234567", "1234");
                Send(builder, pay);
                Send(builder, balance);
                Assert.Equal(0, pay.PResult.ErrorCode);
                Assert.Equal(380m, balance.Balance);
            }
        }

        [Fact]
        public void StoppedServerFailsTheCallAndTheExchangeTurnsToTheNextService()
        {
            string stopped;
            using (var gone = new StandIn())
                stopped = gone.Adress;
            using (var server = new StandIn())
            {
                ProxyBuilder builder = Builder(stopped + ";" + server.Adress);
                Assert.ThrowsAny<CommunicationException>(() => Send(builder, new OnlineCheckRequestMapper("100", "9161234567")));

                builder.ServiceExchange();
                Assert.Equal(server.Adress, builder.Adress);
                var check = new OnlineCheckRequestMapper("100", "9161234567");
                Send(builder, check);
                Assert.True(check.ResultOfCheck);
            }
        }
    }
}
