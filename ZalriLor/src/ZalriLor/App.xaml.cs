using System.Windows;
using CyDesigner.Common.Tools.CyBootLoaderHost;
using ZalriLor.Properties;

namespace ZalriLor
{
    /// <summary>
    /// The program's entry: hands the settings to the update service client, creates the
    /// bootloader host framework's application that firmware updates use, then starts
    /// MainWindow as the first window.
    /// </summary>
    public partial class App : Application
    {
        private CyBootLoaderHostApp bootloaderApp;

        protected override void OnStartup(StartupEventArgs e)
        {
            bootloaderApp = new CyBootLoaderHostApp(e.Args, true);
            bdu.bdu.RecordFile = Settings.Default.UpdateRecordFile;
            bdu.bdu.User = Settings.Default.UpdateUser;
            bdu.bdu.Password = Settings.Default.UpdatePassword;
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            bootloaderApp.Dispose();
            base.OnExit(e);
        }
    }
}
