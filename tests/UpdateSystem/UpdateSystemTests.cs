using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ionic.Zip;
using UpdateSystem;
using Xunit;

namespace Tests.UpdateSystemTests
{
    public class UpdateSystemTests
    {
        private static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "upd" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ManifestOfFolderCarriesCrc32AndLengthAndReadsBack()
        {
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            System.IO.File.WriteAllText(Path.Combine(dir, "sub", "a.txt"), "123456789");
            string xml = Path.Combine(NewFolder(), "update.xml");

            Assert.True(FileManager.CreateUpdateFile(xml, FileManager.TreeDirectory(dir)));
            var read = FileManager.ParseXMLFile(xml);

            var f = Assert.Single(read);
            Assert.Equal("sub/a.txt", f.Name);
            Assert.Equal(9, f.Length);
            Assert.Equal("cbf43926", f.CRC32);
        }

        [Fact]
        public void CopyFilesCopiesTreeAndClearDirectoryEmptiesIt()
        {
            string from = NewFolder(), to = NewFolder();
            Directory.CreateDirectory(Path.Combine(from, "deep"));
            System.IO.File.WriteAllText(Path.Combine(from, "x.dll"), "x");
            System.IO.File.WriteAllText(Path.Combine(from, "deep", "y.png"), "yy");

            Assert.True(FileManager.CopyFiles(from + "\\", to + "\\"));
            Assert.Equal("yy", System.IO.File.ReadAllText(Path.Combine(to, "deep", "y.png")));
            Assert.Equal("x", System.IO.File.ReadAllText(Path.Combine(to, "x.dll")));

            Assert.True(FileManager.ClearDirectory(to));
            Assert.Empty(Directory.GetFileSystemEntries(to));
            Assert.True(Directory.Exists(to));
        }

        [Fact]
        public void LockedFileFailsTreeAndCopy()
        {
            string from = NewFolder(), to = NewFolder();
            System.IO.File.WriteAllText(Path.Combine(from, "a.dll"), "a");
            System.IO.File.WriteAllText(Path.Combine(from, "b.dll"), "b");

            using (new FileStream(Path.Combine(from, "a.dll"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.Throws<IOException>(() => FileManager.TreeDirectory(from));
                Assert.False(FileManager.CopyFiles(from + "\\", to + "\\"));
            }
        }

        [Fact]
        public void DeleteFilesStopsAtNameOutsideRoot()
        {
            string root = NewFolder();
            string outside = Path.Combine(Path.GetDirectoryName(root), Path.GetFileName(root) + "x");
            System.IO.File.WriteAllText(outside, "keep");
            var list = new System.Collections.Generic.List<UpdateSystem.File> { new UpdateSystem.File("..\\" + Path.GetFileName(outside), 4, "0") };

            Assert.False(FileManager.DeleteFiles(root, list));
            Assert.True(System.IO.File.Exists(outside));
        }

        [Fact]
        public void ContentFilterDropsPicturesOfContentFolderOnly()
        {
            var list = new System.Collections.Generic.List<UpdateSystem.File>
            {
                new UpdateSystem.File("Content/ui/a.png", 1, "1"),
                new UpdateSystem.File("Content/ui/click.WAV", 1, "2"),
                new UpdateSystem.File("icon.png", 1, "3"),
            };
            Assert.Equal(new[] { "Content/ui/click.WAV", "icon.png" }, ContentFilter.DeleteContentFiles(list).ConvertAll(f => f.Name));
        }

        [Fact]
        public void ZipWrapperCompressesChecksAndExtractsBesideArchive()
        {
            string dir = NewFolder();
            string logs = Path.Combine(dir, "Logs");
            Directory.CreateDirectory(logs);
            System.IO.File.WriteAllText(Path.Combine(logs, "log.txt"), "line");

            Assert.True(ZipWrapper.DirectoryCompress(logs + "\\"));
            string zip = logs + ".zip";
            Assert.True(ZipWrapper.CheckZip(zip));
            Directory.Delete(logs, true);
            Assert.True(ZipWrapper.Extract(zip));
            Assert.Equal("line", System.IO.File.ReadAllText(Path.Combine(dir, "log.txt")));

            System.IO.File.WriteAllText(zip, "not a zip");
            Assert.False(ZipWrapper.CheckZip(zip));
            Assert.False(ZipWrapper.Extract(zip, dir));
        }

        [Fact]
        public void FileListAndFileDownloadedFromFtpServer()
        {
            string served = NewFolder();
            string update = Path.Combine(served, "Update");
            Directory.CreateDirectory(update);
            string manifest = Path.Combine(NewFolder(), "update.xml");
            FileManager.CreateUpdateFile(manifest, new System.Collections.Generic.List<UpdateSystem.File> { new UpdateSystem.File("Integrator.exe", 3, "abc") });
            using (var zip = new ZipFile())
            {
                zip.AddFile(manifest, "");
                zip.Save(Path.Combine(update, "update.xml.zip"));
            }

            int port = FreePort();
            using (Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d \"" + served + "\" -u terminal -P secret")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true }))
            {
                try
                {
                    WaitForPort(port);
                    string local = NewFolder();
                    using (var ftp = new FTPClientWrapper("127.0.0.1", port, "terminal", "secret"))
                    {
                        ftp.Open();
                        ftp.ChangeDirectory("Update");
                        ftp.GetFile("update.xml.zip", Path.Combine(local, "update.xml.zip"));
                        Assert.Equal(8, Assert.Throws<FTPException>(() => ftp.GetFile("missing.zip", Path.Combine(local, "m.zip"))).Code);
                        Assert.Equal(2, Assert.Throws<FTPException>(() => ftp.ChangeDirectory("NoSuchDir")).Code);
                    }
                    Assert.True(ZipWrapper.CheckZip(Path.Combine(local, "update.xml.zip")));
                    Assert.True(ZipWrapper.Extract(Path.Combine(local, "update.xml.zip")));
                    var list = FileManager.ParseXMLFile(Path.Combine(local, "update.xml"));
                    Assert.Equal("Integrator.exe", Assert.Single(list).Name);

                    using (var bad = new FTPClientWrapper("127.0.0.1", port, "terminal", "wrong"))
                        Assert.Equal(6, Assert.Throws<FTPException>(() => bad.Open()).Code);
                }
                finally
                {
                    server.Kill();
                    server.WaitForExit();
                }
            }
            using (var none = new FTPClientWrapper("127.0.0.1", port, "terminal", "secret"))
            {
                Assert.Equal(1, Assert.Throws<FTPException>(() => none.ChangeDirectory("Update")).Code);
                Assert.Equal(5, Assert.Throws<FTPException>(() => none.Open()).Code);
            }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static void WaitForPort(int port)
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
