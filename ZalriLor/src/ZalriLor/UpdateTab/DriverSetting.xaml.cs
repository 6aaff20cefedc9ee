/*
 * Shows a driver version string set by InitVer and checks a remote service for a newer driver
 * record, opening an AutoUpdate dialog when that record is newer. The update button starts
 * UpdateDriver on a worker thread, which retries GetDriverMaxRecord and applies results through
 * Dispatcher.Invoke. AutoUpdateDriver makes a single query and then hands over to
 * UpdateMain.UpdateFW for the firmware check. InitVer must run before any check, because
 * compareVersion parses DriverVer with System.Version. The hyperlink handlers open pages through
 * Process.Start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Documents;
using dorriRio;
using bdu;
using ZalriLor;
using BootLoader;
using System.Security.Policy;
using System.Threading;
using ZalriLor.Update;
using System.Security.Cryptography;

namespace ZalriLor.UpdateTab
{
    /// <summary>
    /// DriverSetting.xaml 的交互逻辑
    /// </summary>
    public partial class DriverSetting : UserControl
    {
        /// <summary>
        /// Set by OwnGet or AutoUpdateDriver. Its Owner owns the AutoUpdate dialog, and its
        /// UpdateFW continues with the firmware check.
        /// </summary>
        public UpdateMain myMain;
        /// <summary>
        /// Computed once in the constructor; the click handler here does not read it.
        /// </summary>
        public bool IsCon;
        public string DriverVer;

        string titleNotFind = "请检查设备是否连接到本机，在次点击升级。";
        string titleNotUrl = "请确保，你的网络畅通后在点击升级。";
        string titleNew = "你正在使用的软件为最新版本。";

        public string CopyTitle = " ";
        /// <summary>
        /// This, filedatestr and Top are passed unchanged as the arguments of every
        /// GetDriverMaxRecord call here.
        /// </summary>
        int dldfiletype = 1;
        string filedatestr = "2017-08-01";

        dorriRio.UpdateAPI myUp;
        int Top = 3;

        public DriverSetting()
        {
            InitializeComponent();
            myUp = new UpdateAPI();
            IsCon = BootLoader.BootloaderClass.IsConnectInternet();
            // Lets bindings declared on the button resolve against this control's public members.
            btnUpdateDri.DataContext = this;
        }

        public void OwnGet(UpdateMain _myMain)
        {
            this.myMain = _myMain;
        }

        public void InitVer(string Ver)
        {
            // Must be text that System.Version can parse, such as "1.2.3", since compareVersion
            // parses it.
            DriverVer = Ver;
            TxtDriverVer.Text = "软件版本 " + DriverVer;
        }

        private void btnUpdateDri_click(object sender, EventArgs e)
        {
            // Hides any earlier result message before the new check starts.
            this.txtDriverVerNew.Visibility = Visibility.Hidden;
            this.btnUpdateDri.IsEnabled = false; this.btnUpdateDri.Content = "";
            Thread makeDri = new Thread(new ParameterizedThreadStart(UpdateDriver));
            // UpdateDriver sleeps this many milliseconds before each query.
            object Delay = 1000;
            makeDri.Start(Delay);
        }

        /// <summary>
        /// A null result counts Time down from 10, so up to 11 queries run one second apart before
        /// titleNotUrl is shown. A record ends the loop after one UI update.
        /// </summary>
        public void UpdateDriver(object Delay)
        {
            UpdateInfo info = null;
            bool isSleep = true;
            int Time = 10;
            while (isSleep || Time > 0)
            {
                Thread.Sleep(Convert.ToInt16(Delay));
                try
                {
                    info = myUp.GetDriverMaxRecord(filedatestr, dldfiletype, Top);
                }
                catch (Exception)
                {
                    // A failed query ends the loop, and the else branch below shows titleNotUrl.
                    Time = 0;
                }
                if (info != null) { isSleep = false; Time = 0; }

                if (info != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (compareVersion(DriverVer, info.FileVer))
                        {
                            txtDriverVerNew.Visibility = Visibility.Hidden;
                            bool? isopenNew = new AutoUpdate(info) { Owner = myMain.Owner }.ShowDialog();
                            if (isopenNew == false) { this.btnUpdateDri.IsEnabled = true; this.btnUpdateDri.Content = "检查更新"; }
                        }
                        else
                        {
                            txtDriverVerNew.Text = titleNew;
                            txtDriverVerNew.Visibility = Visibility.Visible;
                        }

                        // Reached after a true or null dialog result or the up-to-date message; a
                        // false result has already re-enabled the button.
                        if (!this.btnUpdateDri.IsEnabled) { this.btnUpdateDri.IsEnabled = true; this.btnUpdateDri.Content = CopyTitle; }

                        // Time is already 0 here, so this only sets isSleep, which is already
                        // false.
                        if (Time > 0) { Time--; } else { Time = 0; isSleep = false; }

                    }));
                }
                else
                {
                    if (Time > 0) { Time--; }
                    else
                    {
                        Time = 0;
                        isSleep = false;

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.btnUpdateDri.IsEnabled = true; this.btnUpdateDri.Content = "检查更新"; this.txtDriverVerNew.Text = titleNotUrl; this.txtDriverVerNew.Visibility = Visibility.Visible;
                        }));

                    }
                }
            }
        }

        /// <summary>
        /// Checks the driver first, then the firmware. myMain.UpdateFW runs when the driver dialog
        /// returns false or no newer driver exists. When no record is found, or the query fails,
        /// the firmware check never starts.
        /// </summary>
        public void AutoUpdateDriver(object myup)
        {
            this.myMain = (UpdateMain)myup;
            Thread.Sleep(Convert.ToInt16(3000)); //延时3秒钟执行
            UpdateInfo info = null;
            try
            {
                info = myUp.GetDriverMaxRecord(filedatestr, dldfiletype, Top);
            }
            catch (Exception)
            {
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (info != null)
                {
                    // DriverVer must already be set by InitVer; a null string makes compareVersion
                    // throw inside Invoke.
                    if (compareVersion(DriverVer, info.FileVer))
                    {
                        txtDriverVerNew.Visibility = Visibility.Hidden;
                        bool? isopenNew = new AutoUpdate(info) { Owner = myMain.Owner }.ShowDialog();
                        if (isopenNew == false) { myMain.UpdateFW(); }
                    }
                    else
                    {
                        myMain.UpdateFW();
                    }
                }
            }));
        }

        public static string GetEdition()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Returns true only when Up is strictly newer. "1.0.3" against "1.0.2" is true and equal
        /// strings are false. "1.0.0" counts as newer than "1.0" because a missing part compares
        /// lower. Null or malformed text makes the Version constructor throw.
        /// </summary>
        public bool compareVersion(string Driver, string Up)
        {
            System.Version DriverVer = new System.Version(Driver);
            System.Version UpVer = new System.Version(Up);
            int result = UpVer.CompareTo(DriverVer);
            if (result > 0) { return true; }
            if (result < 0) { return false; }
            return false;
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the preview event handled stops this mouse-down from reaching later handlers
            // on the route that do not ask for handled events.
            e.Handled = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Opens whatever NavigateUri the hyperlink carries.
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }

        /// <summary>
        /// Replaces the hyperlink's NavigateUri with a fixed page before opening it, so a URI set
        /// in markup is overwritten.
        /// </summary>
        private void Hyperlink_Click_1(object sender, RoutedEventArgs e)
        {
            (sender as Hyperlink).NavigateUri = new Uri("http://www.raldanor.example/index.php?m=content&c=index&a=lists&catid=167");
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }

        /// <summary>
        /// Works like Hyperlink_Click_1 with a different fixed page.
        /// </summary>
        private void Hyperlink_Click_2(object sender, RoutedEventArgs e)
        {
            (sender as Hyperlink).NavigateUri = new Uri("http://www.raldanor.example/index.php?m=content&c=index&a=lists&catid=154");
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }

        /// <summary>
        /// Works like Hyperlink_Click_1 with a different fixed page.
        /// </summary>
        private void Hyperlink_Click_3(object sender, RoutedEventArgs e)
        {
            (sender as Hyperlink).NavigateUri = new Uri("http://www.raldanor.example/index.php?m=content&c=index&a=lists&catid=168");
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }
    }
}
