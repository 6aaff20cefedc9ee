using System;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using BootLoader;
using CyDesigner.Common.Tools.CyBootLoaderHost;

namespace ZalriLor.Update
{
    /// <summary>
    /// The firmware update: downloads and checks the firmware of the record, lets the user start,
    /// puts the mouse into its bootloader, waits for the bootloader to appear and flashes it.
    /// ShowDialog returns true once the firmware is written, false when the user declines.
    /// </summary>
    public partial class FWUpdate : Window
    {
        public BootloaderClass myBootloader = new BootloaderClass();
        private readonly bdu.UpdateInfo info;
        private readonly DispatcherTimer scan = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private bool done;

        public FWUpdate(bdu.UpdateInfo info)
        {
            InitializeComponent();
            this.info = info;
            myBootloader.DelegateFormEvent += (type, title, device, path) => Dispatcher.BeginInvoke(new Action(() => OnMessage(type, title)));
            myBootloader.UpdateBarEvent += value => Dispatcher.BeginInvoke(new Action(() => progress.Value = value));
            // Scanned now: the caller reads IsBootLoaderMode right after the constructor.
            myBootloader.InitCyBootloaderTabel();
            scan.Tick += (s, e) => myBootloader.TableApplyFilter();
            Loaded += FWUpdate_Loaded;
        }

        private void FWUpdate_Loaded(object sender, RoutedEventArgs e)
        {
            myBootloader.FindDevice(new WindowInteropHelper(this).Handle);
            if (info == null)
            {
                txtTitle.Text = "没有可用的固件。";
                return;
            }
            new Thread(() => myBootloader.m_GetUpdateThread(info.FilePath, "\\" + info.FileName, info.FileMD5)) { IsBackground = true }.Start();
        }

        /// <summary>0 bootloader found, 1 none, 2 finished, 3 firmware downloaded and checked, 4 failed.</summary>
        private void OnMessage(int type, string title)
        {
            switch (type)
            {
                case 3:
                    txtTitle.Text = title + " V" + UpdateTab.DeviceSetting.ConventVer(Convert.ToInt16(info.FileUpVer).ToString("X2")) + "，点击更新开始。";
                    btnUpdate.IsEnabled = true;
                    break;
                case 0:
                    scan.Stop();
                    txtTitle.Text = title + "，正在更新固件，请勿断开鼠标…";
                    myBootloader.ExecuteOperation(CyBootloadAction.PROGRAM);
                    break;
                case 1:
                    if (scan.IsEnabled)
                    {
                        txtTitle.Text = "正在等待鼠标进入Bootloader…";
                    }
                    break;
                case 2:
                    done = true;
                    txtTitle.Text = title;
                    btnClose.Content = "完成";
                    btnClose.IsEnabled = true;
                    break;
                case 4:
                    txtTitle.Text = title;
                    btnClose.IsEnabled = true;
                    break;
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            btnUpdate.IsEnabled = false;
            btnClose.IsEnabled = false;
            myBootloader.ExecuteUpdate();
            scan.Start();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            scan.Stop();
            DialogResult = done;
        }
    }
}
