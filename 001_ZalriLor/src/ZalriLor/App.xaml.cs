using System.Windows;
using ZalriLor.Properties;

namespace ZalriLor
{
    /// <summary>
    /// The program's entry: hands the settings to the update service client, then starts
    /// MainWindow as the first window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            bdu.bdu.RecordFile = Settings.Default.UpdateRecordFile;
            bdu.bdu.User = Settings.Default.UpdateUser;
            bdu.bdu.Password = Settings.Default.UpdatePassword;
            base.OnStartup(e);
        }
    }
}
