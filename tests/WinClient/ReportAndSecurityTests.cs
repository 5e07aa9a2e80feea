using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CA;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Periphery;
using WinClient.Core;
using WinClient.Core.Reports;
using WinClient.DataLayer;
using Xunit;

namespace Tests.WinClient
{
    [Collection("WorkDir")]
    public class ReportAndSecurityTests
    {
        [Fact]
        public void ReportListsPaymentsAndTotalsOfTheSucceededOnes()
        {
            WinClientDir.Enter();
            var ok = new PaymentDto(11, "100", "cashier", "9161234567", 500, 490, 21, new DateTime(2020, 2, 1, 10, 0, 0), 1234567, PaymentStatus.Sended)
            {
                State = new PaymentState { Code = 1000, Name = "Проведен", ResultCode = "0", ResultCodeName = "OK" }
            };
            var failed = new PaymentDto(12, "999", "cashier", "123", 100, 98, 22, new DateTime(2020, 2, 1, 11, 0, 0), 1234567, PaymentStatus.Sended)
            {
                State = new PaymentState { Code = 1010, Name = "Не проведен", ResultCode = "7", ResultCodeName = "Неверный счет" }
            };
            var cancelled = new PaymentDto(13, "101", "cashier", "9031234567", 50, 47.5m, 23, new DateTime(2020, 2, 2, 9, 0, 0), 1234567, PaymentStatus.Canceled);

            byte[] xls = new ReportGenerator().GetReport(new List<PaymentDto> { ok, failed, cancelled }, new DateTime(2020, 2, 1), new DateTime(2020, 2, 3));

            ISheet sheet = new HSSFWorkbook(new MemoryStream(xls)).GetSheetAt(0);
            Assert.Equal("Платежи терминала 1234567 с 01.02.2020 по 03.02.2020", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("Транзакция", sheet.GetRow(2).GetCell(1).StringCellValue);
            IRow first = sheet.GetRow(3), second = sheet.GetRow(4), third = sheet.GetRow(5);
            Assert.Equal(new object[] { 11.0, "Отправлен", "МТС", 490.0, "Проведен", "" },
                new object[] { first.GetCell(1).NumericCellValue, first.GetCell(2).StringCellValue, first.GetCell(6).StringCellValue, first.GetCell(8).NumericCellValue, first.GetCell(11).StringCellValue, first.GetCell(12).StringCellValue });
            Assert.Equal(new object[] { "999", "Неверный счет" }, new object[] { second.GetCell(6).StringCellValue, second.GetCell(12).StringCellValue });
            Assert.Equal(new object[] { "Отменен", "Билайн" }, new object[] { third.GetCell(2).StringCellValue, third.GetCell(6).StringCellValue });
            IRow total = sheet.GetRow(7);
            Assert.Equal(new object[] { 1.0, 500.0, 490.0 }, new object[] { total.GetCell(1).NumericCellValue, total.GetCell(7).NumericCellValue, total.GetCell(8).NumericCellValue });
        }

        [Fact]
        public void EncryptedStringComesBackOnlyWithItsKey()
        {
            string secret = "логин-кассира 42";
            string a = Encryptor.EncryptString(secret, "key-1"), b = Encryptor.EncryptString(secret, "key-1");
            Assert.NotEqual(a, b);
            Assert.Equal(secret, Encryptor.DecryptString(a, "key-1"));
            Assert.Equal(secret, Encryptor.DecryptString(b, "key-1"));
            string other;
            try { other = Encryptor.DecryptString(a, "key-2"); }
            catch (CryptographicException) { other = null; }
            Assert.NotEqual(secret, other);
        }

        /// <summary>Самоподписанный сертификат от openssl: с ключом - в PKCS#12, как его отдаёт сервер</summary>
        static X509Certificate2 NewCertificate(string dir, string subject, bool withKey)
        {
            string name = Path.Combine(dir, Guid.NewGuid().ToString("N"));
            Openssl("req -x509 -newkey rsa:2048 -nodes -days 30 -subj \"/" + subject + "\" -keyout " + name + ".key -out " + name + ".pem");
            if (!withKey)
                return new X509Certificate2(name + ".pem");
            Openssl("pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:pin -inkey " + name + ".key -in " + name + ".pem -out " + name + ".pfx");
            return new X509Certificate2(File.ReadAllBytes(name + ".pfx"), "pin", X509KeyStorageFlags.PersistKeySet);
        }

        static void Openssl(string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        static void Remove(StoreName name, X509Certificate2 cert)
        {
            var store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(cert);
            store.Close();
        }

        [Fact]
        public void TerminalAndRootCertificatesAreInstalledIntoTheStores()
        {
            string dir = WinClientDir.Enter();
            long terminal = new Random().Next(1000000, 9999999);
            var manager = new CertificateManager(terminal, "secret", ClientServer.Country.RU);
            X509Certificate2 cert = NewCertificate(dir, "CN=" + terminal, true);
            X509Certificate2 root = NewCertificate(dir, "CN=Root " + terminal, false);
            File.WriteAllBytes(Path.Combine(dir, "config", "root.cer"), root.RawData);
            try
            {
                Assert.False(manager.IsExistsCertificate || manager.IsExistsRootCertificate);
                string message;
                Assert.True(manager.TryInstallCertificate(cert, out message), message);
                // сертификат лёг в хранилище My; под Mono хранилище не сохраняет закрытый ключ,
                // поэтому IsExistsCertificate там ложно и касса держит сертификат в памяти (SetFirstCert)
                var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                Assert.Single(store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false));
                store.Close();

                Assert.True(manager.InstallRoot());
                Assert.True(manager.IsExistsRootCertificate);
            }
            finally
            {
                Remove(StoreName.My, cert);
                Remove(StoreName.Root, root);
                File.Delete(Path.Combine(dir, "config", "root.cer"));
            }
        }
    }
}
