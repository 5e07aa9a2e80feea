using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.WinServer
{
    /// <summary>
    /// Заменитель сервера кассы (stubs/WinServer) отдельным процессом на 127.0.0.1, на свободном порту, с копией
    /// его данных во временной папке; касса (app.config этого хоста тестов - app.config WinClient) смотрит на него
    /// через настройку ServerPort. С certificateFor папка данных получает сертификат клиента этого терминала (openssl).
    /// </summary>
    public sealed class WinServerStandIn : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();
        public readonly string Data;
        public string Thumbprint;

        public WinServerStandIn(long certificateFor = 0)
        {
            int port = FreePort();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Data = Path.Combine(Path.GetTempPath(), "winserver-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Data, "certs"));
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "WinServerData")))
                File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
            if (certificateFor != 0)
                MakeCertificate(certificateFor);
            SetSetting("ServerPort", port.ToString());

            string exe = Path.Combine(bin, "WinServer.exe");
            string args = port + " \"" + Data + "\"";
            var psi = Type.GetType("Mono.Runtime") != null ? new ProcessStartInfo("mono", "\"" + exe + "\" " + args) : new ProcessStartInfo(exe, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.StandardOutputEncoding = Encoding.UTF8;
            process = Process.Start(psi);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("127.0.0.1:" + port)) { }
            Assert.NotNull(line);
            new Thread(() =>
            {
                while ((line = process.StandardOutput.ReadLine()) != null)
                    lock (lines) lines.Add(line);
            }) { IsBackground = true }.Start();
        }

        /// <summary>Что сервер записал о полученных вызовах</summary>
        public string[] Lines
        {
            get { lock (lines) return lines.ToArray(); }
        }

        /// <summary>Настройка appSettings кассы, записанная в её конфигурацию (как её правит администратор)</summary>
        public static void SetSetting(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings[key].Value = value;
            config.Save();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // PKCS#12 с 3DES: другие шифры Mono не читает; пароль - CertificatePassword терминала в server.xml
        private void MakeCertificate(long terminal)
        {
            string key = Path.Combine(Data, "key.pem"), cert = Path.Combine(Data, "cert.pem");
            Run("req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=" + terminal + " -keyout \"" + key + "\" -out \"" + cert + "\"");
            Run("pkcs12 -export -in \"" + cert + "\" -inkey \"" + key + "\" -passout pass:secret -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -out \""
                + Path.Combine(Data, "certs", terminal + ".pfx") + "\"");
            Thumbprint = new System.Security.Cryptography.X509Certificates.X509Certificate2(cert).Thumbprint;
        }

        private static void Run(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }
    }
}
