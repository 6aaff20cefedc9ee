/*
 * Accepting disables both buttons, sets the bar to indeterminate and downloads on a background
 * thread. The result is then queued back to the UI thread for the hash check. The user can't click
 * again while a download runs; after a failed check the buttons come back for another try.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using dorriRio;

namespace ZalriLor.Update
{
    /// <summary>
    /// The software update: shows the new version; on accept downloads the installer to a
    /// temporary folder, checks its MD5 and starts it. ShowDialog returns false when declined.
    /// </summary>
    public partial class AutoUpdate : Window
    {
        private readonly bdu.UpdateInfo info;

        public AutoUpdate(bdu.UpdateInfo info)
        {
            InitializeComponent();
            this.info = info;
            txtTitle.Text = "检测到新版软件 V" + info.FileVer + "，是否更新？";
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            btnOk.IsEnabled = false;
            btnCancel.IsEnabled = false;
            progress.IsIndeterminate = true;
            // Only the file-name part of FileName is kept, so each download of the same name
            // replaces the last one in the temp folder.
            string local = Path.Combine(Path.GetTempPath(), Path.GetFileName(info.FileName));
            new Thread(() =>
            {
                string md5 = "";
                new SFtpClass().DownloadUpdateFile(info.FilePath, local, ref md5);
                // Installer changes controls, so it has to run on the UI thread rather than on
                // this worker.
                Dispatcher.BeginInvoke(new Action(() => Installer(local, md5)));
            }) { IsBackground = true }.Start();
        }

        private void Installer(string local, string md5)
        {
            progress.IsIndeterminate = false;
            // The comparison is case-sensitive and DownloadUpdateFile gives lowercase hex. The
            // Length test stops an empty hash from a failed download matching an empty FileMD5.
            if (md5.Length > 0 && md5 == info.FileMD5)
            {
                Process.Start(local);
                DialogResult = true;
                return;
            }
            // The failed or mismatching download is removed so it is never started later.
            if (File.Exists(local))
            {
                File.Delete(local);
            }
            txtTitle.Text = "下载失败，请确保网络畅通后重试。";
            btnOk.IsEnabled = true;
            btnCancel.IsEnabled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
