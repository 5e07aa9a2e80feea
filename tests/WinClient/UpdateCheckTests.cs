using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using Ionic.Zip;
using UpdateSystem;
using WinClient.Core.Update;
using Xunit;

namespace Tests.WinClient
{
    [Collection("WorkDir")]
    public class UpdateCheckTests
    {
        [Fact]
        public void NewVersionIsFoundWhenTheServerListsAFileTheClientLacks()
        {
            string dir = WinClientDir.Enter();
            string served = Path.Combine(Path.GetTempPath(), "winclient-ftp-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(served, "WinClient");
            Directory.CreateDirectory(folder);

            // на сервере: манифест с одним файлом программы
            string program = Path.Combine(served, "WinClient.exe");
            System.IO.File.WriteAllText(program, "new version");
            string manifest = Path.Combine(served, "update.xml");
            FileManager.CreateUpdateFile(manifest, FileManager.TreeDirectory(served).FindAll(f => f.Name == "WinClient.exe"));
            using (var zip = new ZipFile())
            {
                zip.AddFile(manifest, "");
                zip.Save(Path.Combine(folder, "update.xml.zip"));
            }

            int port = FreePort();
            // адрес FTP кассы берётся из config\UpdateConfiguration.xml
            using (FileStream fs = System.IO.File.Create(Path.Combine(dir, "config", "UpdateConfiguration.xml")))
                new DataContractSerializer(typeof(ClientServer.SignatureConfiguration)).WriteObject(fs,
                    new ClientServer.SignatureConfiguration { FTP_ADRESS = "127.0.0.1:" + port, FTP_LOGIN = "terminal", FTP_PASSWORD = "secret" });

            using (Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d \"" + served + "\" -u terminal -P secret")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true }))
            {
                try
                {
                    WaitForPort(port);
                    var updater = new Updater(ClientServer.Country.Russia);
                    Assert.True(updater.CheckNewVersion());

                    // прерванное обновление: файл уже в Update\ - его не качают снова (архива файла на сервере нет)
                    Directory.CreateDirectory(Path.Combine(dir, "Update"));
                    System.IO.File.Copy(program, Path.Combine(dir, "Update", "WinClient.exe"));
                    bool restart;
                    Assert.True(updater.Update(out restart));

                    // архив файла на сервере не сходится с манифестом по CRC: после трёх попыток обновление сдаётся
                    Directory.Delete(Path.Combine(dir, "Update"), true);
                    using (var zip = new ZipFile())
                    {
                        zip.AddEntry("WinClient.exe", "broken copy");
                        zip.Save(Path.Combine(folder, "WinClient.exe.zip"));
                    }
                    bool updated = true;
                    var run = new Thread(() => updated = updater.Update(out restart));
                    run.Start();
                    bool finished = run.Join(TimeSpan.FromSeconds(60));
                    if (!finished)
                    {
                        updater.Cancel(null);
                        run.Join();
                    }
                    Assert.True(finished, "обновление качает файл с неверной CRC без конца");
                    Assert.False(updated);

                    System.IO.File.Copy(program, Path.Combine(dir, "WinClient.exe"), true);
                    Assert.False(updater.CheckNewVersion());
                }
                finally
                {
                    server.Kill();
                    server.WaitForExit();
                    System.IO.File.Delete(Path.Combine(dir, "WinClient.exe"));
                    System.IO.File.Delete(Path.Combine(dir, "config", "UpdateConfiguration.xml"));
                    if (Directory.Exists(Path.Combine(dir, "Update")))
                        Directory.Delete(Path.Combine(dir, "Update"), true);
                }
            }
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
