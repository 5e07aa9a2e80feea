using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Sattelite;
using UpdateSystem;
using Xunit;
using File = System.IO.File;

namespace Tests.Sattelite
{
    // Тесты меняют текущую папку процесса: идут отдельно от остальных.
    [CollectionDefinition("Sattelite", DisableParallelization = true)]
    public class SatteliteCollection { }

    [Collection("Sattelite")]
    public class SatteliteTests
    {
        [Fact]
        public void ServiceKeepsArgsAndPassesRestartAndReserv()
        {
            var instance = new NetNamedPipeServiceSattelite();
            string args = null; bool? afterUpdate = null; int reserv = 0;
            instance.onArgs += a => args = a;
            instance.onRestart += u => afterUpdate = u;
            instance.onFromReserv += () => reserv++;
            INetNamedPipeServiceSattelite service = instance;

            Assert.True(service.YouRun());
            service.SendArgs("kz nowaitform");
            service.RestartMe(true);
            service.FromReserv();

            Assert.Equal("kz nowaitform", args);
            Assert.True(afterUpdate);
            Assert.Equal(1, reserv);
        }

        // Шаги перезапуска после обновления, как их делает спутник (пути с "\", MONO_IOMAP=all):
        // Update\ в рабочую папку, затем откат из Reserv\ и отметка неудачи в отчете.
        [Fact]
        public void UpdateCopiesThenRollsBackFromReservAndRecordsReport()
        {
            string old = Environment.CurrentDirectory;
            string work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sat-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                Environment.CurrentDirectory = work;
                Directory.CreateDirectory(Path.Combine(work, "Update", "config"));
                Directory.CreateDirectory(Path.Combine(work, "Reserv"));
                File.WriteAllText(Path.Combine(work, "Integrator.exe"), "v1");
                File.WriteAllText(Path.Combine(work, "Reserv", "Integrator.exe"), "v1");
                File.WriteAllText(Path.Combine(work, "Update", "Integrator.exe"), "v2");
                File.WriteAllText(Path.Combine(work, "Update", "config", "new.xml"), "n");
                UpdateReporter.Add(new UpdateReport { StartUpdateTime = DateTime.Now, UpdateResult = true });

                string cur = Environment.CurrentDirectory + "\\";
                Assert.True(FileManager.CopyFiles(cur + "Update\\", cur));
                Assert.True(FileManager.ClearDirectory(cur + "Update\\"));
                Assert.Equal("v2", File.ReadAllText(Path.Combine(work, "Integrator.exe")));
                Assert.Equal("n", File.ReadAllText(Path.Combine(work, "config", "new.xml")));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(work, "Update")));

                string reserv = cur + "Reserv\\";
                Assert.True(Directory.Exists(reserv));
                Assert.True(FileManager.CopyFiles(reserv, cur));
                Assert.True(FileManager.ClearDirectory(reserv));
                UpdateReport report = UpdateReporter.CurrentReport;
                report.EndUpdateTime = DateTime.Now;
                report.UpdateResult = false;
                report.ErrorExtensionData = "Программа не запустилась и была восстановлена из резерва!";
                UpdateReporter.Serialize();

                Assert.Equal("v1", File.ReadAllText(Path.Combine(work, "Integrator.exe")));
                using (var fs = File.OpenRead(Path.Combine(work, "UpdateReport.xml")))
                {
                    var saved = (UpdateReport)new XmlSerializer(typeof(UpdateReport)).Deserialize(fs);
                    Assert.False(saved.UpdateResult);
                    Assert.Equal(report.ErrorExtensionData, saved.ErrorExtensionData);
                    Assert.NotEqual(default(DateTime), saved.EndUpdateTime);
                }
            }
            finally
            {
                Environment.CurrentDirectory = old;
                Directory.Delete(work, true);
            }
        }

        // Запуск командой из README: в рабочей папке с Logs\, под xvfb-run, аргумент Hello.
        [Fact]
        public void StartsUnderXvfbAndLogsStart()
        {
            string work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sat-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(work, "Logs"));
            File.Copy(typeof(NetNamedPipeServiceSattelite).Assembly.Location, Path.Combine(work, "Sattelite.exe"));
            string log = Path.Combine(work, "Logs", "Sattelite.txt");
            var psi = new ProcessStartInfo("xvfb-run", "-a mono Sattelite.exe Hello") { WorkingDirectory = work, UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process run = Process.Start(psi);
            try
            {
                for (int i = 0; i < 120 && !(File.Exists(log) && File.ReadAllText(log).Contains("Запуск спутника")); i++)
                    Thread.Sleep(500);
                Assert.Contains("Запуск спутника v.3.6.2.0", File.ReadAllText(log));
                Assert.False(run.HasExited);
            }
            finally
            {
                // Останавливаем только запущенный нами mono (потомок xvfb-run); xvfb-run сам закроет Xvfb.
                string children = "/proc/" + run.Id + "/task/" + run.Id + "/children";
                if (File.Exists(children))
                    foreach (string child in File.ReadAllText(children).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        if (File.ReadAllText("/proc/" + child + "/cmdline").Contains("Sattelite.exe"))
                            Process.GetProcessById(int.Parse(child)).Kill();
                run.WaitForExit(20000);
                Directory.Delete(work, true);
            }
        }
    }
}
