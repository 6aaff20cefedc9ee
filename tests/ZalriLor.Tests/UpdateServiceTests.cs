/*
 * Tests update-record storage, SFTP download with MD5 checking, and the firmware fetch that checks
 * a hash before flashing. UpdateAPITests stores records in its own temp folder. SftpServer runs a
 * shell script that starts an SSH server on a free loopback port, holding a known file. xUnit
 * builds one SftpServer for the whole SFtpClassTests class through IClassFixture. Each
 * SFtpClassTests instance writes the connection settings into Settings.Default, and Dispose
 * reloads them so changed values do not leak into later tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using dorriRio;
using ZalriLor.Properties;
using Xunit;

namespace ZalriLor.Tests
{
    public class UpdateAPITests : TempDatabase
    {
        public UpdateAPITests()
        {
            // The base constructor only sets paths, so the folder must be created here before
            // records are written.
            bdu.bdu.RecordFile = Path.Combine(Folder, "records.xml");
            Directory.CreateDirectory(Folder);
        }

        static bdu.UpdateInfo Record(int type, string upVer, string fileVer, int daysAgo)
        {
            // FileName is derived from upVer, and the date lies daysAgo days before today.
            return new bdu.UpdateInfo { FileType = type, FileUpVer = upVer, FileVer = fileVer, FileDate = DateTime.Today.AddDays(-daysAgo), FileName = "f" + upVer };
        }

        [Fact]
        public void RecordsAreStoredQueriedAndDeleted()
        {
            UpdateAPI api = new UpdateAPI();
            Assert.True(api.InsertEntity(Record(2, "291", "", 5)));
            Assert.True(api.InsertEntity(Record(2, "300", "", 3)));
            Assert.True(api.InsertEntity(Record(2, "295", "", 1)));
            Assert.True(api.InsertEntity(Record(1, "0", "1.2.0.0", 4)));
            Assert.True(api.InsertEntity(Record(1, "0", "1.10.0.0", 2)));
            // This record is 400 days old, outside the 30-day window used below, so 999 never
            // wins.
            Assert.True(api.InsertEntity(Record(2, "999", "", 400)));

            List<bdu.UpdateInfo> all = new List<bdu.UpdateInfo>();
            Assert.True(api.GetAllInfo(ref all));
            Assert.Equal(6, all.Count);
            // The type filter gives the two type-1 records, and the list is refilled rather than
            // appended to.
            Assert.True(api.GetAllInfo(ref all, 1));
            Assert.Equal(2, all.Count);

            string from = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
            // With 3 the answer is 300, the highest in the window. With 1 it is 295, the record
            // dated one day ago.
            Assert.Equal("300", api.GetMaxRecord(from, 2, 3).FileUpVer);
            Assert.Equal("295", api.GetMaxRecord(from, 2, 1).FileUpVer);
            Assert.Equal("1.10.0.0", api.GetDriverMaxRecord(from, 1, 3).FileVer);
            Assert.Null(api.GetMaxRecord(from, 3, 3));

            // all now holds only type-1 records from the filtered query.
            int id = all[0].ID;
            Assert.True(api.DeleteInfo(id));
            // A failed delete sets status to a nonzero value and fills errMsg.
            Assert.False(api.DeleteInfo(id));
            Assert.NotEqual(0, api.status);
            Assert.NotEmpty(api.errMsg);
            Assert.False(api.Login());

            // compareVersion returns true only when the second version is newer, and throws on a
            // non-numeric part.
            Assert.True(api.compareVersion("1.0.0.0", "1.0.0.1"));
            Assert.False(api.compareVersion("1.2.0.0", "1.2.0.0"));
            Assert.ThrowsAny<Exception>(() => api.compareVersion("1.0.0.0", "new"));
        }
    }

    /// <summary>Debian's sshd on 127.0.0.1 at a free port, with a test user and a known file.</summary>
    public class SftpServer : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "sftp" + Guid.NewGuid().ToString("N"));
        public readonly string FilePath;
        public readonly byte[] Content = Encoding.ASCII.GetBytes("firmware row data\n");
        public const string User = "zalrilorsftp", Password = "Test-Pass-1";
        public readonly int Port;

        public SftpServer()
        {
            Directory.CreateDirectory(Folder);
            FilePath = Path.Combine(Folder, "fw.cyacd");
            File.WriteAllBytes(FilePath, Content);
            // Port 0 lets the OS choose a free port, and the listener is stopped so the server can
            // bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sftp-server.sh");
            // The script receives the folder, port, user and password.
            Process p = Process.Start(new ProcessStartInfo("bash", string.Join(" ", script, Folder, Port, User, Password)) { UseShellExecute = false });
            p.WaitForExit();
            // Polls up to 50 times at 100 ms (about 5 s) until the port accepts a connection. If
            // it never does, the constructor returns without error.
            for (int i = 0; i < 50; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            string pid = Path.Combine(Folder, "sshd.pid");
            // The server process is found through the pid file in the test folder.
            if (File.Exists(pid)) Process.Start("kill", File.ReadAllText(pid).Trim()).WaitForExit();
        }
    }

    public class SFtpClassTests : IClassFixture<SftpServer>, IDisposable
    {
        readonly SftpServer server;
        /// <summary>
        /// Each test instance gets its own local download path.
        /// </summary>
        readonly string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public SFtpClassTests(SftpServer server)
        {
            this.server = server;
            Settings.Default.SftpHost = "127.0.0.1";
            Settings.Default.SftpPort = server.Port;
            Settings.Default.SftpUser = SftpServer.User;
            Settings.Default.SftpPassword = SftpServer.Password;
        }

        public void Dispose()
        {
            Settings.Default.Reload();
            File.Delete(local);
        }

        [Fact]
        public void DownloadGivesTheFileAndItsMd5()
        {
            string md5 = "";
            new SFtpClass().DownloadUpdateFile(server.FilePath, local, ref md5);
            Assert.Equal(server.Content, File.ReadAllBytes(local));
            // The expected hash is the lowercase hex form of the content's MD5, without dashes.
            string expected = BitConverter.ToString(MD5.Create().ComputeHash(server.Content)).Replace("-", "").ToLowerInvariant();
            Assert.Equal(expected, md5);
            Assert.Equal(expected, new SFtpClass().GetMD5HashFromFile(local));
            File.Delete(local);
        }

        [Fact]
        public void FirmwareIsDownloadedAndCheckedBeforeFlashing()
        {
            BootLoader.BootloaderClass bootloader = new BootLoader.BootloaderClass();
            List<string> messages = new List<string>();
            bootloader.DelegateFormEvent += (type, title, device, path) => messages.Add(type + " " + path);
            string name = "\\fw" + Guid.NewGuid().ToString("N") + ".cyacd";
            string md5 = BitConverter.ToString(MD5.Create().ComputeHash(server.Content)).Replace("-", "").ToLowerInvariant();
            // With a matching hash, one type-3 event reports PathFile, and the file holds the
            // server content.
            bootloader.m_GetUpdateThread(server.FilePath, name, md5);
            Assert.Equal(new[] { "3 " + bootloader.PathFile }, messages);
            Assert.Equal(server.Content, File.ReadAllBytes(bootloader.PathFile));
            // With a mismatched hash, no event is raised and the downloaded file is removed.
            bootloader.m_GetUpdateThread(server.FilePath, name, "other");
            Assert.Single(messages);
            Assert.False(File.Exists(bootloader.PathFile));
        }

        [Fact]
        public void AWrongPathOrARefusedLoginLeavesMd5Empty()
        {
            string md5 = "old";
            // A missing remote file and, below, a refused login both reset md5 to "" and leave no
            // local file.
            new SFtpClass().DownloadUpdateFile(server.FilePath + ".missing", local, ref md5);
            Assert.Equal("", md5);
            Assert.False(File.Exists(local));
            Settings.Default.SftpPassword = "wrong";
            md5 = "old";
            new SFtpClass().DownloadUpdateFile(server.FilePath, local, ref md5);
            Assert.Equal("", md5);
            Assert.False(File.Exists(local));
        }
    }
}
