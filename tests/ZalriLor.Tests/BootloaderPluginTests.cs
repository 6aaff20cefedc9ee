/*
 * Checks that the plugin's Tools bootloader command launches bootloader_host.exe from bin under
 * the app's install location. Each test gets a fresh temporary install folder with an empty bin
 * and the plugin initialized, and Dispose disposes the app and deletes the folder. Click checks
 * that the bootloader command is valid for the plugin and another Tools command is not, then runs
 * it through the framework's handler. With the program copied in, it runs and no error is
 * reported; without it, one error naming the missing path is.
 */
using System;
using System.IO;
using CyDesigner.Common.Base;
using CyDesigner.Common.Tools.CyBootLoaderHost;
using CyDesigner.Framework;
using Xunit;

namespace ZalriLor.Tests
{
    public class BootloaderPluginTests : IDisposable
    {
        readonly string install = Path.Combine(Path.GetTempPath(), "install" + Guid.NewGuid().ToString("N"));
        readonly CyBootLoaderHostApp app = new CyBootLoaderHostApp(new string[0], true);
        readonly CyBootloaderHostPlugin plugin = new CyBootloaderHostPlugin();

        public BootloaderPluginTests()
        {
            Directory.CreateDirectory(Path.Combine(install, "bin"));
            app.InstallLocation = install;
            CyPlugin.InitializePlugins(new ICyPlugin[] { plugin });
        }

        public void Dispose()
        {
            app.Dispose();
            Directory.Delete(install, true);
        }

        void Click()
        {
            CyCommandID command = CyBootloaderHostPlugin.ToolsBootloader;
            Assert.True(plugin.IsValid(command));
            Assert.False(plugin.IsValid(CyCommandID.ObtainID("Tools", "Other")));
            plugin.Execute(app.Framework.CommandHandlers[command], plugin, new CyCommandClickedEventArgs());
        }

        [Fact]
        public void ToolsCommandStartsTheBootloaderHost()
        {
            foreach (string file in new[] { "bootloader_host.exe", "Stubs.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(install, "bin", file));
            }
            Assert.Same(plugin, CyBootloaderHostPlugin.GetAppPlugin());
            Click();
            // Reading the output to its end before waiting keeps a full redirected pipe from
            // stalling the child; the usage message shows that it ran and was given no action.
            string output = CyWinShell.LastStarted.StandardOutput.ReadToEnd();
            Assert.True(CyWinShell.LastStarted.WaitForExit(60000));
            Assert.Contains("Expected exactly one action (-program, -erase, -verify)", output);
            Assert.Empty(app.MessageManager.Errors);
        }

        [Fact]
        public void AMissingProgramIsReported()
        {
            Click();
            string error = Assert.Single(app.MessageManager.Errors);
            Assert.Contains("Error opening application " + Path.Combine(install, "bin", "bootloader_host.exe"), error);
        }
    }
}
