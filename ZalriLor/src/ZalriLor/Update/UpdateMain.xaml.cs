using System.ComponentModel;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using ZalriLor.UpdateTab;

namespace ZalriLor.Update
{
    /// <summary>
    /// The update and settings window: general settings, the software and the firmware version
    /// with their update checks. It lives for the whole run (closing hides it) and owns nothing
    /// itself: its Owner, the main window, owns the update dialogs.
    /// </summary>
    public partial class UpdateMain : Window
    {
        public UpdateMain()
        {
            InitializeComponent();
            driverSetting.OwnGet(this);
            deviceSetting.OwnGet(this);
            driverSetting.InitVer(DriverSetting.GetEdition());
            ShowFirmwareVersion();
            using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(@"Software\ZalriLor\ZalriLor Driver\Settings"))
            {
                normalSetting.Start(settings != null && (string)settings.GetValue("Start") == true.ToString());
            }
        }

        /// <summary>Shows the mouse's firmware version; called again when the mouse arrives.</summary>
        public void ShowFirmwareVersion()
        {
            if (MainWindow._MouseHid.myDeviceDetectedMouse)
            {
                deviceSetting.InitVer(MainWindow._MouseHid.MyHid.DeviceAttributes.VersionNumber.ToString());
            }
        }

        /// <summary>The start-up check: the software first, then (through UpdateFW) the firmware.</summary>
        public void StartUpCheck()
        {
            new Thread(driverSetting.AutoUpdateDriver) { IsBackground = true }.Start(this);
        }

        /// <summary>The automatic firmware check.</summary>
        public void UpdateFW()
        {
            new Thread(deviceSetting.AutoUpdateFW) { IsBackground = true }.Start(this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
