/*
 * Shows the connected mouse's firmware version and checks a remote service for a newer firmware
 * record, opening an FWUpdate dialog when the record is newer. The constructor fills the mouse
 * list and checks once whether the internet is reachable. The update button then starts UpdateFW
 * on a worker thread, which retries UpdateAPI.GetMaxRecord and applies each result to the controls
 * through Dispatcher.Invoke. AutoUpdateFW makes a single query instead, and takes the UpdateMain
 * as its thread argument. When no mouse is detected but the bootloader reports bootloader mode,
 * both paths open the dialog in AT mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using dorriRio;
using bdu;
using ZalriLor;
using BootLoader;
using System.Security.Policy;
using System.Threading;
using ZalriLor.Update;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Windows.Media.Animation;

namespace ZalriLor.UpdateTab
{
    /// <summary>
    /// DeviceSetting.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSetting : UserControl
    {
        /// <summary>
        /// Set by OwnGet or by AutoUpdateFW. Its Owner becomes the owner of the update dialogs, so
        /// it must be set before a record arrives.
        /// </summary>
        public UpdateMain MyMain;
        /// <summary>
        /// Computed once in the constructor and not refreshed here. While it is false the update
        /// button does nothing.
        /// </summary>
        public bool IsCon;
        /// <summary>
        /// Holds the decimal version string read from the HID device; InitVer shows it as hex.
        /// </summary>
        public string DeviceVer;

        string titleNew = "你正在使用的固件为最新版本。";
        string titleNotFind = "请检查设备是否连接到本机，在次点击升级。";
        string titleNotUrl = "请确保，你的网络畅通后在点击升级。";

        /// <summary>
        /// Caption the update button gets back after a finished check; a single space leaves the
        /// button blank.
        /// </summary>
        public string CopyTitle = " ";
        /// <summary>
        /// This, filedatestr and Top are passed unchanged as the arguments of every GetMaxRecord
        /// call in this class.
        /// </summary>
        int dldfiletype = 2;
        string filedatestr = "2017-08-01";

        dorriRio.UpdateAPI myUp;
        int Top = 3;

        public DeviceSetting()
        {
            InitializeComponent();
            Bind();
            IsCon = BootLoader.BootloaderClass.IsConnectInternet();
            myUp = new UpdateAPI();
        }

        public void OwnGet(UpdateMain _myMain)
        {
            this.MyMain = _myMain;
        }

        public void Bind()
        {
            // LocalMouseNames is static, so clearing it here also changes the list seen by any
            // other DeviceSetting.
            LocalMouseNames.Clear();
            LocalMouseNames.Add(new Mouse { Name = "燚 Y720 鼠标", Value = "BM600" });

            #region Mouse_List

            // The list must be empty before ItemsSource is assigned, because WPF does not accept
            // ItemsSource while Items holds entries added directly.
            this.Mouse_ListEx.listbox.Items.Clear();
            this.Mouse_ListEx.listbox.DisplayMemberPath = "Name";
            this.Mouse_ListEx.listbox.SelectedValuePath = "Value";
            this.Mouse_ListEx.listbox.ItemsSource = LocalMouseNames;
            // Selects by matching Value through SelectedValuePath, so this string must equal a
            // Value in LocalMouseNames.
            this.Mouse_ListEx.listbox.SelectedValue = "BM600";

            #endregion
        }

        public void InitVer(string Ver)
        {
            // Both branches below store this value, so the Ver argument does not change DeviceVer.
            var currentVer = MainWindow._MouseHid.MyHid.DeviceAttributes.VersionNumber.ToString();
            if (Ver == currentVer)
            {
                DeviceVer = currentVer;
            }
            else
            {
                DeviceVer = currentVer;
            }

            // Invoke runs synchronously on the control's dispatcher thread, so InitVer can be
            // called from worker threads.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The decimal version is parsed as Int16, written as at least two hex digits, then
                // dotted by ConventVer. For example, 258 becomes "102" and then "V1.0.2". Values
                // above 32767 make Convert.ToInt16 throw.
                txtverNum.Text = "固件版本 V" + ConventVer(Convert.ToInt16(DeviceVer).ToString("X2"));

                if (MainWindow._MouseHid.myDeviceDetectedMouse)
                {
                    // Once the mouse is detected, only the "device not found" message is hidden;
                    // any other message stays visible.
                    if (txtNew.Text.Equals(this.titleNotFind))
                    {
                        txtNew.Visibility = Visibility.Hidden;
                    }
                }

            }));
        }

        private void btnUpdateStrut_click(object sender, EventArgs e)
        {
            // When offline the click is ignored and the button stays enabled.
            if (IsCon)
            {
                btnUpdateStrut.IsEnabled = false; btnUpdateStrut.Content = "";
                Thread makeFW = new Thread(new ParameterizedThreadStart(UpdateFW));
                // The delay is boxed because ParameterizedThreadStart takes an object. UpdateFW
                // sleeps this many milliseconds before each query.
                object Delay = 6000;
                makeFW.Start(Delay);
            }
        }

        public static string ConventVer(string OldVer)
        {
            string Ver=string.Empty;
            if (!string.IsNullOrEmpty(OldVer))
            {
                char[] strchars = OldVer.ToCharArray();
                switch (strchars.Length)
                {
                    case 1:
                        {
                            Ver = "0.0" + strchars[0].ToString();
                            break;
                        }
                    case 2:
                        {
                            Ver = "0." + strchars[0].ToString() + "." + strchars[1].ToString();
                            break;
                        }
                    case 3:
                        {
                            Ver = strchars[0].ToString() + "." + strchars[1].ToString() + "." + strchars[2].ToString();
                            break;
                        }
                    default:
                        {
                            string Ver1 = string.Empty;
                            for (int i = 0; i < strchars.Length; i++)
                            {
                                Ver1 += strchars[i].ToString() + ".";
                            }
                            // Drops the dot added after the last character.
                            Ver = Ver1.Substring(0,Ver1.Length-1);
                            break;
                        }
                }
            }
            return Ver.Trim();
        }

        /// <summary>
        /// Each pass sleeps Delay ms and then queries, and a record ends the loop. A null result
        /// counts Time down from 10, so up to 11 queries run (66 s with the click's 6000 ms) before
        /// the network message appears.
        /// </summary>
        public void UpdateFW(object Delay)
        {
            bool isSleep = true;
            int Time = 10;
            UpdateInfo info = null;
            // The lambdas below write isSleep and Time. Dispatcher.Invoke is synchronous, so those
            // writes are seen here at the next check.
            while (isSleep || Time > 0)
            {
                Thread.Sleep(Convert.ToInt16(Delay));

                try
                {
                    info = myUp.GetMaxRecord(filedatestr, dldfiletype, Top);
                }
                catch (Exception)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.btnUpdateStrut.IsEnabled = true; this.btnUpdateStrut.Content = "立即更新";
                    }));
                    // After a failed query info is still null, so the else branch below also runs
                    // and shows titleNotUrl before the loop ends.
                    isSleep = false; Time = 0;
                }

                if (info != null) { isSleep = false; Time = 0; }

                if (info != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (MainWindow._MouseHid.myDeviceDetectedMouse)
                        {
                            if (Convert.ToDouble(info.FileUpVer) > Convert.ToDouble(MainWindow._MouseHid.MyHid.DeviceAttributes.VersionNumber.ToString()))
                            {
                                txtNew.Visibility = Visibility.Hidden;
                                bool? iswinopen = new FWUpdate(info) { Owner = MyMain.Owner }.ShowDialog();
                                // A false result restores the "检查更新" caption and re-enables the
                                // button, so the CopyTitle step below is skipped.
                                if (iswinopen == false) { this.btnUpdateStrut.IsEnabled = true; this.btnUpdateStrut.Content = "检查更新"; }
                            }
                            else
                            {
                                txtNew.Text = this.titleNew;
                                txtNew.Visibility = Visibility.Visible;
                            }

                            // Reached after a true or null dialog result, or after the up-to-date
                            // message, and gives the button the CopyTitle caption.
                            if (!this.btnUpdateStrut.IsEnabled) { this.btnUpdateStrut.IsEnabled = true; this.btnUpdateStrut.Content = CopyTitle; }
                            // Time is already 0 from the check before Invoke, so this takes the
                            // else branch.
                            if (Time > 0) { Time--; }
                            else { Time = 0; isSleep = false; }
                        }
                        else
                        {
                            bool isShow = false;
                            // The window is built to read the bootloader state and is shown only
                            // when the device is in bootloader mode.
                            FWUpdate _FW = new FWUpdate(info);
                            if (_FW.myBootloader.IsBootLoaderMode)
                            {
                                isShow = true;
                                // No mouse is detected but the bootloader is active, so the dialog
                                // is switched to AT mode before it is shown.
                                _FW.myBootloader.m_CurrentMode = BootloaderClass.CyBootloaderUpdateMode.AT;
                                _FW.Owner = MyMain.Owner; _FW.ShowDialog();
                                this.btnUpdateStrut.IsEnabled = true; this.btnUpdateStrut.Content = CopyTitle;
                            }

                            if (!isShow)
                            {
                                txtNew.Text = this.titleNotFind;
                                txtNew.Visibility = Visibility.Visible;
                                this.btnUpdateStrut.IsEnabled = true; this.btnUpdateStrut.Content = "立即更新";
                            }
                            Time = 0; isSleep = false;
                        }

                    }));
                }
                else
                {
                    // isSleep stays true here, so the loop keeps querying until Time reaches 0.
                    if (Time > 0)
                    {
                        Time--;
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.btnUpdateStrut.IsEnabled = true; this.btnUpdateStrut.Content = "立即更新"; this.txtNew.Text = this.titleNotUrl;
                            this.txtNew.Visibility = Visibility.Visible;
                        }));
                        Time = 0;
                        isSleep = false;
                    }
                }
            }
        }

        /// <summary>
        /// Takes UpdateMain as object so it can serve as a ParameterizedThreadStart target. It
        /// waits 2 s and makes a single query with no retry; a failed query counts as no record.
        /// </summary>
        public void AutoUpdateFW(object myUpdateMain)
        {
            this.MyMain = (UpdateMain)myUpdateMain;
            Thread.Sleep(Convert.ToInt16(2000)); //延时2秒钟执行

            UpdateInfo info = null;
            try
            {
                info = myUp.GetMaxRecord(filedatestr, dldfiletype, Top);
            }
            catch (Exception)
            {
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                
                // The else branch also runs when info is null. In that case FWUpdate is built with
                // a null record and is shown only if the bootloader reports bootloader mode.
                if (MainWindow._MouseHid.myDeviceDetectedMouse && info != null)
                {
                    if (Convert.ToDouble(info.FileUpVer) > Convert.ToDouble(MainWindow._MouseHid.MyHid.DeviceAttributes.VersionNumber.ToString()))
                    {
                        txtNew.Visibility = Visibility.Hidden;
                        // The dialog result is ignored and the button state is left as it is.
                        new FWUpdate(info) { Owner = MyMain.Owner }.ShowDialog();
                    }
                }
                else
                {
                    FWUpdate _FW = new FWUpdate(info);
                    if (_FW.myBootloader.IsBootLoaderMode)
                    {
                        _FW.myBootloader.m_CurrentMode = BootloaderClass.CyBootloaderUpdateMode.AT;
                        _FW.Owner = MyMain.Owner; _FW.ShowDialog();
                    }
                }

            }));
        }

        /// <summary>
        /// List item shown in Mouse_ListEx; Bind displays Name and selects by Value.
        /// </summary>
        public class Mouse : INotifyPropertyChanged
        {
            private string name;
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            private string value;
            public string Value
            {
                get { return value; }
                set { this.value = value; }
            }

            private string vid_Pid;
            public string Vid_Pid
            {
                get { return vid_Pid; }
                set { vid_Pid = value; }
            }

            private int Ver;
            public int Ver1
            {
                get { return Ver; }
                set { Ver = value; }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// 通知程序属性有变化
            /// </summary>
            /// <param name="propertyName"></param>
            protected void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Static, so every DeviceSetting shares this one collection, and each Bind replaces its
        /// contents.
        /// </summary>
        public static ObservableCollection<Mouse> LocalMouseNames = new ObservableCollection<Mouse>();

    }
}
