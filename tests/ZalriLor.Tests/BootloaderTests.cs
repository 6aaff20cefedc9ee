/*
 * Runs the bootloader host end to end against a simulated target that keeps its flash rows in a
 * text file. CyacdFolder gives each test instance its own temporary folder with a three-row .cyacd
 * file and a flash-file path, and deletes the folder on Dispose. The command-line tests start
 * bootloader_host.exe under mono in that folder and check what it prints and what ends up in the
 * flash file. BootloaderClassTests drive BootloaderClass in this process over a simulated mouse
 * list and record the event types and progress values it raises.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BootLoader;
using CyDesigner.Common.Tools.CyBootLoaderHost;
using Stubs;
using Xunit;

namespace ZalriLor.Tests
{
    /// <summary>A folder with a .cyacd file of three 16-byte rows and a flash file for the target.</summary>
    public class CyacdFolder : IDisposable
    {
        /// <summary>
        /// The Guid keeps each instance's folder apart, so tests running at the same time never
        /// share files.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "btl" + Guid.NewGuid().ToString("N"));
        public readonly string Cyacd, Flash;

        public CyacdFolder()
        {
            Directory.CreateDirectory(Folder);
            Cyacd = Path.Combine(Folder, "fw.cyacd");
            Flash = Path.Combine(Folder, "flash.txt");
            WriteCyacd(Cyacd, 0);
        }

        /// <summary>
        /// Each data line holds array 0, the row number (high byte first), a length of 0x0010 and
        /// 16 bytes of seed + row * 7 + i; for seed 0, row 2 holds 0x0E to 0x1D, the line the
        /// program test looks for.
        /// </summary>
        public static void WriteCyacd(string path, int seed)
        {
            // Twelve hex digits, the only header length ReadRows accepts.
            List<string> lines = new List<string> { "1E9602AA0000" };
            for (int row = 0; row < 3; row++)
            {
                List<byte> bytes = new List<byte> { 0, 0, (byte)row, 0, 16 };
                bytes.AddRange(Enumerable.Range(0, 16).Select(i => (byte)(seed + row * 7 + i)));
                // The checksum makes the line's bytes sum to 0 modulo 256: row 0 with seed 0 sums
                // to 16 + 120 = 136, so the checksum is 120.
                bytes.Add((byte)(-bytes.Sum(b => b) & 0xFF));
                lines.Add(":" + BitConverter.ToString(bytes.ToArray()).Replace("-", ""));
            }
            File.WriteAllLines(path, lines);
        }

        public virtual void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    public class BootloaderHostCommandLineTests : CyacdFolder
    {
        /// <summary>Runs bootloader_host.exe as the program runs and returns what it printed.</summary>
        string Run(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bootloader_host.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder
            };
            // SimulatedBootloaderTarget.Attached adds a target for the file this variable names,
            // so the child's target reads and writes this test's flash file.
            start.EnvironmentVariables["ZALRILOR_BOOTLOADER_FLASH"] = Flash;
            using (Process p = Process.Start(start))
            {
                // The output is read asynchronously during the wait so a full pipe cannot stall
                // the child; on timeout the child is killed before the assertion fails.
                System.Threading.Tasks.Task<string> output = p.StandardOutput.ReadToEndAsync();
                bool exited = p.WaitForExit(60000);
                if (!exited) p.Kill();
                Assert.True(exited);
                return output.Result;
            }
        }

        string[] Target(string action, string protocol = "CY_BTLDR_HOST_USB")
        {
            return new[] { "-cyacd", "fw.cyacd", "-setPort", "usb bootloader", "-setProtocol", protocol, action };
        }

        [Fact]
        public void ProgramVerifyAndErase()
        {
            // With three rows, progress after the first is 1/3, printed as 33%.
            string ports = Run(Target("-program").Concat(new[] { "-getPorts" }).ToArray());
            Assert.Contains("List of found ports :" + Environment.NewLine + "USB Bootloader", ports);
            Assert.Contains("33% complete", ports);
            Assert.Contains("100% complete", ports);
            Assert.Equal(3, File.ReadAllLines(Flash).Length);
            Assert.Contains("0:2 0E0F101112131415161718191A1B1C1D", File.ReadAllLines(Flash));

            Assert.Contains("100% complete", Run(Target("-verify")));
            // Seed 1 raises every data byte by one, so the first row already fails to verify: no
            // progress is printed and the run stops with an error.
            WriteCyacd(Cyacd, 1);
            string changed = Run(Target("-verify"));
            Assert.DoesNotContain("33% complete", changed);
            Assert.Contains("verify failed: error 0x", changed);

            Assert.Contains("100% complete", Run(Target("-erase")));
            Assert.Empty(File.ReadAllLines(Flash));
        }

        [Fact]
        public void I2cGoesThroughTheAcknowledgingWrapper()
        {
            // For I2C the target hands out a CyI2cTransportHandler around itself rather than
            // itself, so the rows pass through that handler.
            Assert.Contains("100% complete", Run(Target("-program", "CY_BTLDR_HOST_I2C")));
            Assert.Equal(3, File.ReadAllLines(Flash).Length);
        }

        [Fact]
        public void ArgumentErrors()
        {
            Assert.Contains("Expected exactly one action (-program, -erase, -verify)", Run());
            Assert.Contains("Expected exactly one action", Run(Target("-program").Concat(new[] { "-verify" }).ToArray()));
            Assert.Contains("No command line argument to set cyacd file", Run("-setPort", "x", "-program"));
            File.Copy(Cyacd, Path.Combine(Folder, "fw.CYACD"));
            // The same content under an upper-case extension is refused, so the check goes by the
            // file name.
            Assert.Contains("Invalid cyacd File", Run("-cyacd", "fw.CYACD", "-setPort", "usb bootloader", "-setProtocol", "CY_BTLDR_HOST_USB", "-program"));
            Assert.Contains("none.cyacd", Run("-cyacd", "none.cyacd", "-setPort", "usb bootloader", "-setProtocol", "CY_BTLDR_HOST_USB", "-program"));
            Assert.Contains("Channel: COM9 not found", Run("-cyacd", "fw.cyacd", "-setPort", "COM9", "-setProtocol", "CY_BTLDR_HOST_USB", "-program"));
            Assert.Contains("FOO is not a valid protocol", Run(Target("-program", "FOO")));
            Assert.Contains("Invalid app number: 3. Value must be either 1 or 2.", Run(Target("-program").Concat(new[] { "-setActiveApp", "3" }).ToArray()));
            Assert.Contains("Invalid security key", Run(Target("-program").Concat(new[] { "-setSecurityKey", "0x1122334455667788" }).ToArray()));
            Assert.Contains("Invalid security key", Run(Target("-program").Concat(new[] { "-setSecurityKey", "key" }).ToArray()));
            Assert.Contains("100% complete", Run(Target("-program").Concat(new[] { "-setSecurityKey", "0x112233445566", "-setActiveApp", "2" }).ToArray()));
            Assert.False(File.Exists(Path.Combine(Folder, "never")));
        }
    }

    public class BootloaderClassTests : CyacdFolder
    {
        readonly CyBootLoaderHostApp app = new CyBootLoaderHostApp(new string[0], true);
        readonly SimulatedMouseList list = new SimulatedMouseList();
        readonly List<int> messages = new List<int>();
        readonly List<int> progress = new List<int>();
        readonly System.Threading.ManualResetEventSlim done = new System.Threading.ManualResetEventSlim();

        public BootloaderClassTests()
        {
            // Targets sit in a static list shared by all tests, so it is emptied before and after
            // each test.
            SimulatedBootloaderTarget.DetachAll();
            HIDCommonClass.DeviceSource = list;
        }

        public override void Dispose()
        {
            app.Dispose();
            SimulatedBootloaderTarget.DetachAll();
            HIDCommonClass.DeviceSource = null;
            base.Dispose();
        }

        BootloaderClass Bootloader()
        {
            BootloaderClass bootloader = new BootloaderClass();
            bootloader.DelegateFormEvent += (type, title, name, path) =>
            {
                lock (messages) messages.Add(type);
                // The program test waits on done for type 2; both lists are locked because the
                // events can come from another thread while the test reads them.
                if (type == 2) done.Set();
            };
            bootloader.UpdateBarEvent += value => { lock (progress) progress.Add(value); };
            return bootloader;
        }

        [Fact]
        public void NoTargetIsReported()
        {
            BootloaderClass bootloader = Bootloader();
            bootloader.InitCyBootloaderTabel();
            Assert.Equal(new[] { 1 }, messages);
            Assert.False(bootloader.IsBootLoaderMode);
        }

        [Fact]
        public void FailuresAreReported()
        {
            BootloaderClass bootloader = Bootloader();
            bootloader.PathFile = Cyacd;
            bootloader.ExecuteOperation(CyBootloadAction.PROGRAM);
            Assert.Equal(new[] { 4 }, messages);
            bootloader.PathFile = Path.Combine(Folder, "none.cyacd");
            bootloader.ExecuteOperation(CyBootloadAction.PROGRAM);
            Assert.Equal(new[] { 4, 4 }, messages);
        }

        [Fact]
        public void MouseEntersTheBootloaderAndIsProgrammed()
        {
            SimulatedMouse mouse = new SimulatedMouse(list) { FlashFile = Flash };
            BootloaderClass bootloader = Bootloader();
            bootloader.FindDevice(IntPtr.Zero);
            Assert.True(bootloader.m_MyHID.myDeviceDetectedMouse);
            bootloader.InitCyBootloaderTabel();
            bootloader.ExecuteUpdate();
            Assert.Equal(0x11, mouse.Reports.Last()[1]);
            Assert.Equal(BootloaderClass.CyBootloaderUpdateMode.AT, bootloader.m_CurrentMode);
            Assert.Empty(list.GetAllDevices());

            bootloader.TableApplyFilter();
            // The 1 comes from the table set up before the switch, when no target was present, as
            // in NoTargetIsReported; the filter then adds 0 and bootloader mode is on.
            Assert.Equal(new[] { 1, 0 }, messages);
            Assert.True(bootloader.IsBootLoaderMode);

            bootloader.PathFile = Cyacd;
            bootloader.ExecuteOperation(CyBootloadAction.PROGRAM);
            Assert.True(done.Wait(10000));
            // Progress is rounded, not truncated: rows 1, 2 and 3 of 3 give 33.3, 66.7 and 100,
            // reported as 33, 67 and 100.
            Assert.Equal(new[] { 33, 67, 100 }, progress);
            Assert.Equal(new[] { 1, 0, 2 }, messages);
            Assert.Equal(3, File.ReadAllLines(Flash).Length);
        }
    }
}
