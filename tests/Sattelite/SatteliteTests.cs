extern alias sattelite;
using System;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.CSharp;
using Sattelite;
using UpdateSystem;
using Xunit;
using File = System.IO.File;
using NetNamedPipeServiceSattelite = sattelite::Sattelite.NetNamedPipeServiceSattelite;
using RestartQuery = sattelite::Sattelite.RestartQuery;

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

        // Перезапуск после обновления кодом спутника: экземпляр службы поднимает onRestart(true) в обработчик спутника
        // (подписан так же, как в Main). Именованные каналы WCF под Mono не передают вызовы, поэтому фабрика канала
        // к киоску заменена той же по контракту на net.tcp 127.0.0.1; киоск — маленькая программа Integrator.exe
        // в папке Update\, которую спутник копирует в рабочую папку, запускает и ждет ответа YouLive.
        [Fact]
        public void RestartAfterUpdateCopiesUpdateStartsKioskAndRecordsSuccess()
        {
            string old = Environment.CurrentDirectory;
            string work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sat-" + Guid.NewGuid().ToString("N"))).FullName;
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/ClientService";
            var binding = new NetTcpBinding(SecurityMode.None);
            Type program = typeof(NetNamedPipeServiceSattelite).Assembly.GetType("Sattelite.Program");
            var oldKiosk = new ServiceHost(new GoingDownKiosk());
            try
            {
                Directory.CreateDirectory(Path.Combine(work, "Logs"));
                Directory.CreateDirectory(Path.Combine(work, "Update"));
                Directory.CreateDirectory(Path.Combine(work, "Reserv"));
                File.WriteAllText(Path.Combine(work, "Reserv", "Integrator.exe"), "old");
                CompileKiosk(Path.Combine(work, "Update", "Integrator.exe"), address);
                Environment.CurrentDirectory = work;
                UpdateReporter.Add(new UpdateReport { StartUpdateTime = DateTime.Now });

                oldKiosk.AddServiceEndpoint(typeof(INetNamedPipeServiceClient), binding, address);
                oldKiosk.Open();
                program.GetField("factory", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, new ChannelFactory<INetNamedPipeServiceClient>(binding, new EndpointAddress(address)));
                var instance = (NetNamedPipeServiceSattelite)program.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                instance.onRestart += (RestartQuery)Delegate.CreateDelegate(typeof(RestartQuery), program.GetMethod("instance_onRestart", BindingFlags.NonPublic | BindingFlags.Static));

                ((INetNamedPipeServiceSattelite)instance).RestartMe(true);

                string started = Path.Combine(work, "started.txt");
                Assert.True(File.Exists(started));
                Assert.Contains("nowaitform", File.ReadAllText(started));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(work, "Update")));
                Assert.Equal("old", File.ReadAllText(Path.Combine(work, "Reserv", "Integrator.exe")));
                using (var fs = File.OpenRead(Path.Combine(work, "UpdateReport.xml")))
                {
                    var saved = (UpdateReport)new XmlSerializer(typeof(UpdateReport)).Deserialize(fs);
                    Assert.True(saved.UpdateResult);
                    Assert.NotEqual(default(DateTime), saved.EndUpdateTime);
                }
                Assert.Contains("Фиксируем в логах окончание обновления", File.ReadAllText(Path.Combine(work, "Logs", "Sattelite.txt")));
            }
            finally
            {
                Environment.CurrentDirectory = old;
                oldKiosk.Abort();
                string started = Path.Combine(work, "started.txt");
                if (File.Exists(started))
                    try { Process.GetProcessById(int.Parse(File.ReadAllText(started).Split(' ')[0])).Kill(); } catch (ArgumentException) { }
                Directory.Delete(work, true);
            }
        }

        // Прежний киоск: разрешает перезапуск и по DisposeResource закрывает свою службу.
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
        public class GoingDownKiosk : INetNamedPipeServiceClient
        {
            public long[] GetStates() { return new long[0]; }
            public bool MayBeReebot() { return true; }
            public bool YouLive() { return false; }
            public void DisposeResource()
            {
                ServiceHost host = (ServiceHost)OperationContext.Current.Host;
                ThreadPool.QueueUserWorkItem(_ => host.Abort());
            }
        }

        // Новый киоск из Update\ (контракт объявлен в нем самом): отмечает запуск с аргументами и отвечает, что жив.
        private static void CompileKiosk(string exe, string address)
        {
            string source = @"
using System; using System.IO; using System.ServiceModel; using System.Threading;
namespace Sattelite
{
    [ServiceContract]
    public interface INetNamedPipeServiceClient
    {
        [OperationContract] long[] GetStates();
        [OperationContract] bool MayBeReebot();
        [OperationContract] bool YouLive();
        [OperationContract(IsOneWay = true)] void DisposeResource();
    }
}
[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
public class Kiosk : Sattelite.INetNamedPipeServiceClient
{
    public long[] GetStates() { return new long[0]; }
    public bool MayBeReebot() { return false; }
    public bool YouLive() { return true; }
    public void DisposeResource() { }
    public static void Main(string[] args)
    {
        var host = new ServiceHost(new Kiosk());
        host.AddServiceEndpoint(typeof(Sattelite.INetNamedPipeServiceClient), new NetTcpBinding(SecurityMode.None), """ + address + @""");
        File.WriteAllText(""started.txt"", System.Diagnostics.Process.GetCurrentProcess().Id + "" "" + string.Join("" "", args));
        host.Open();
        Thread.Sleep(TimeSpan.FromMinutes(2));
    }
}";
            var options = new CompilerParameters(new[] { "System.dll", "System.ServiceModel.dll" })
            { GenerateExecutable = true, OutputAssembly = exe };
            CompilerResults result = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Errors.Cast<CompilerError>()));
        }

        // Запуск командой из README: в рабочей папке с Logs\, под xvfb-run, аргумент Hello.
        [Fact]
        public void StartsUnderXvfbAndLogsStart()
        {
            string work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sat-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(work, "Logs"));
            File.Copy(typeof(NetNamedPipeServiceSattelite).Assembly.Location, Path.Combine(work, "Sattelite.exe"));
            // Контракты канала спутник берет из pelranix.dll (как в папке киоска).
            File.Copy(typeof(INetNamedPipeServiceSattelite).Assembly.Location, Path.Combine(work, "pelranix.dll"));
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
