using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using ClientServer;
using Ionic.Zip;
using Periphery;
using pelranix;
using Tests.WinClient;
using WinClient.Core;
using WinClient.Core.Workers;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.WebServices;
using WinClient.WinService;
using Xunit;

namespace Tests.WinServer
{
    /// <summary>
    /// Обмен кассы с сервером через её собственные классы (WebServiceWrapper, ServiceSendWorker, воркеры) против
    /// заменителя сервера: кассир 1234567/cashier/secret из WinClientDir, его же знает WinServerData/server.xml.
    /// </summary>
    [Collection("WorkDir")]
    public class ExchangeTests
    {
        static PaymentDto Create(string account, decimal from, decimal to)
        {
            var worker = new CreatePaymentWorker { AccountNumber = account, AmountFrom = from, AmountTo = to, ServiceID = "100" };
            worker.Execute();
            Assert.True(worker.ActionResult.IsSucceed, worker.ActionResult.Message);
            return worker.Payment;
        }

        [Fact]
        public void BackgroundPassSendsTheQueueAndReadsBackStatesBalanceAndServerData()
        {
            string dir = WinClientDir.Enter();
            // скрытая настройка ShowLimit: баланс вместе с дневным лимитом
            File.WriteAllText(Path.Combine(dir, "config", "secret.xml"), "<Settings><ShowLimit>true</ShowLimit></Settings>");
            var settings = new global::WinClient.Helpers.ClientSettings();
            settings.IsEnableTimeoutPayment = false;
            settings.IsUsdCurrencyDownload = true;
            settings.LoadBanProviders = true;
            string commissions = File.ReadAllText(Path.Combine(dir, "config", "commission.xml"));
            using (var server = new WinServerStandIn())
            {
                PaymentDto good = Create("9161234567", 1000, 970), bad = Create("12345", 500, 485);
                var sent = new List<PaymentDto>();
                var worker = new ServiceSendWorker();
                worker.onSendPayment += sent.Add;
                try
                {
                    worker.Execute(null);
                    // комиссии идут сжатыми байтами в строке кодировки по умолчанию (CompressWrapper): доходят целыми
                    // при однобайтовой кодировке (Windows), под Mono с UTF-8 разжать их нельзя
                    if (Encoding.Default.IsSingleByte)
                        Assert.Equal(File.ReadAllText(Path.Combine(server.Data, "commissions.xml")).Trim(),
                            File.ReadAllText(Path.Combine(dir, "config", "commission.xml")).Trim());
                }
                finally
                {
                    CommissionFactory.CreateInstance(commissions);
                }

                Assert.Contains(sent, p => p.TransactionNumber == good.TransactionNumber);
                Assert.Contains(sent, p => p.TransactionNumber == bad.TransactionNumber);
                PaymentDto[] stored = PaymentBaseFactory.GetInstance().Payments.Where(p => p.TransactionNumber == good.TransactionNumber || p.TransactionNumber == bad.TransactionNumber)
                    .OrderBy(p => p.TransactionNumber).ToArray();
                Assert.Equal(new[] { PaymentStatus.Sended, PaymentStatus.Sended }, stored.Select(p => p.Status).ToArray());
                // состояния, прочитанные обратно: номер по правилу провайдера проведён, неверный не проведён - оба окончательные
                Assert.Equal(new[] { 1000, 1010 }, stored.Select(p => p.State.Code).ToArray());
                Assert.All(stored, p => Assert.True(PaymentHelper.IsFinalState(p.State.Code)));
                decimal spent = sent.Sum(p => p.AmountTo);
                Assert.Equal(new[] { 50000 - spent, 20000 }, new[] { GlobalApp.Balance, GlobalApp.DayLimit });
                Assert.Equal(92.35m, GlobalApp.UsdCourse);
                Assert.Equal("7701234567", AgentDetailsHelper.PerformerTynName);
                Assert.Equal(new[] { "777" }, BanProvidersManager.Load());
                Assert.Contains("GetServerDateTime", server.Lines);

                // терминал CreditPay: пинг и баланс с овердрафтом
                TerminalData.Data.IsCreditPayTerminal = true;
                try
                {
                    new ServiceSendWorker().Execute(null);
                }
                finally
                {
                    TerminalData.Data.IsCreditPayTerminal = false;
                }
                Assert.Contains("EasyPing 1234567", server.Lines);
                Assert.Equal(new[] { 50000 - spent, 5000m }, new[] { GlobalApp.Balance, GlobalApp.Overdraft });
            }
        }

        [Fact]
        public void FirstSignInGetsTheCertificateAndTheLastNumbers()
        {
            WinClientDir.Enter();
            TerminalData.TerminalDataInfo before = TerminalData.Data;
            using (var server = new WinServerStandIn(1234567))
            {
                // как AuthorizationWindow: сертификат под одноразовым ключом
                string signMessage = Security.GetRandomBigPassword(), serialNumber = Security.GetRandomBigPassword(), returnedSerialNumber;
                int errorCode;
                byte[] certificate = new WebServiceWrapper().GetX509(out errorCode, 1234567, "cashier", "secret", signMessage, serialNumber, out returnedSerialNumber);
                Assert.Equal(0, errorCode);
                string text = Encryptor.DecryptString(Encoding.Default.GetString(certificate), serialNumber);
                // байты PKCS#12 проходят через строку только в однобайтовой кодировке по умолчанию (Windows);
                // под Mono с UTF-8 проверяется лишь расшифровка
                if (Encoding.Default.IsSingleByte)
                {
                    var cert = new X509Certificate2(Encoding.Default.GetBytes(text), Security.PasswordForPrivateKey(returnedSerialNumber, "secret"), X509KeyStorageFlags.PersistKeySet);
                    Assert.True(cert.HasPrivateKey);
                    Assert.Equal(server.Thumbprint, cert.Thumbprint);
                }

                // последние номера - тем же вызовом и в том же порядке, что AuthorizationWindow
                long lastTransactionNumber, lastReceiptNumber;
                string salt = Security.GetRandomBigPassword();
                var data = new AuthDataAdvanced
                {
                    TerminalID = 1234567, Login = "cashier", Salt = salt, Sign = Security.GetAuthDataSign("cashier", "secret", salt),
                    UniqueKey = Security.Get_MD5(MachineSigner.GetUniqueMachineKey() + "<UNIQUE_KEY_SALT>")
                };
                int res;
                using (var service = new WinService2Client())
                    res = service.GetLastTransactionAndReceiptNumberWithUniqueKey(out lastReceiptNumber, out lastTransactionNumber, data);
                Assert.Equal(0, res);
                try
                {
                    TerminalData.SaveData(1234567, lastReceiptNumber, lastTransactionNumber, 0, 0, "", "", true, "cashier", false);
                    Assert.True(TerminalData.LoadData());
                    Assert.Equal(new[] { 5000L, 4000L }, new[] { TerminalData.Data.Last_transaction, TerminalData.Data.Last_receipt });
                }
                finally
                {
                    TerminalData.SaveData(before.Terminal_id, before.Last_transaction, before.Last_receipt, before.Account, before.Overdraft,
                        before.Secret_phone, before.Secret_password, before.Was_auth, before.Login, before.IsCreditPayTerminal);
                    TerminalData.LoadData();
                }
            }
        }

        [Fact]
        public void PaymentIsCreatedAfterTheOnlineCheckPassesOnly()
        {
            WinClientDir.Enter();
            using (new WinServerStandIn())
            {
                var ws = new WebServiceWrapper();
                string addInfo;
                Assert.True(ws.OnlineCheckNumberWithSum("100", "9161234567", 490, out addInfo));
                PaymentDto payment = Create("9161234567", 500, 490);
                Assert.Contains(payment, PaymentBaseFactory.GetInstance().Payments);

                // неверный номер: проверка отказывает с причиной, окно не даёт провести платёж
                Assert.False(ws.OnlineCheckNumberWithSum("100", "916-12", 490, out addInfo));
                Assert.Contains("916-12", addInfo);
            }
        }

        [Fact]
        public void BanProvidersWorkerLoadsTheListAndReportsAStoppedServer()
        {
            WinClientDir.Enter();
            using (new WinServerStandIn())
            {
                var worker = new BanProvidersWorker();
                worker.Execute();
                Assert.True(worker.ActionResult.IsSucceed);
                Assert.Equal(new[] { "777" }, BanProvidersManager.Load());
            }
            var refused = new BanProvidersWorker();
            refused.Execute();
            // Mono бросает ошибку соединения из Abort в ExecuteSafe: воркер сообщает общую ошибку, а не пустой ответ
            Assert.False(refused.ActionResult.IsSucceed);
            Assert.Equal(new[] { "777" }, BanProvidersManager.Load());
        }

        [Fact]
        public void ConnectionCheckReachesTheServer()
        {
            WinClientDir.Enter();
            using (new WinServerStandIn())
                // те же услуга и номер, что у пункта меню «Проверка связи»
                Assert.True(new WebServiceWrapper().CheckNumber("1", "9001234567"));
        }

        [Fact]
        public void CustomProvidersAreLoadedAndSaved()
        {
            string dir = WinClientDir.Enter();
            using (new WinServerStandIn())
            {
                IList<CustomProviderMF> providers = new WebServiceWrapper().GetCustomProviders();
                CustomProviderClientManager.SaveCustomProviders(providers);
            }
            try
            {
                CustomProviderMF2 saved = Assert.Single(CustomProviderClientManager.LoadCustomProviders());
                Assert.Equal(new object[] { "c100", 2L, 2 }, new object[] { saved.ServiceID, saved.MainGroupID, saved.ListField.Count });
            }
            finally
            {
                File.Delete(Path.Combine(dir, "config", "customProviders.xml"));
            }
        }

        [Fact]
        public void PortedNumbersAreDownloadedOverFtp()
        {
            string dir = WinClientDir.Enter();
            string served = Path.Combine(Path.GetTempPath(), "bdpn-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(served, "BDPN"));
            using (var zip = new ZipFile())
            {
                zip.AddEntry("bdpn.txt", "9169998877;101\n");
                zip.Save(Path.Combine(served, "BDPN", "bdpn.zip"));
            }
            int port = WinServerStandIn.FreePort();
            WinServerStandIn.SetSetting("BdpnFtpPort", port.ToString());
            using (Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d \"" + served + "\" -u \"<FTP_USER>\" -P \"<FTP_PASSWORD>\"")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true }))
            {
                try
                {
                    for (int i = 0; i < 100; i++)
                        try { using (new TcpClient("127.0.0.1", port)) break; } catch (SocketException) { Thread.Sleep(100); }
                    Assert.True(global::WinClient.UI.Helpers.DownloadBdpn.DownloadBdpnFromFTP("BDPN", new List<string> { "bdpn.zip" }));
                    BDPN.Instanse.Load();
                    string serviceId;
                    Assert.True(BDPN.Instanse.TryToGetId("9169998877", out serviceId));
                    Assert.Equal("101", serviceId);
                }
                finally
                {
                    ftp.Kill();
                    ftp.WaitForExit();
                    File.Delete(Path.Combine(dir, "bdpn.txt"));
                    BDPN.Instanse.Load();
                }
            }
        }
    }
}
