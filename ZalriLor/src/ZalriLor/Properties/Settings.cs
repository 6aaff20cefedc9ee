using System;
using System.Configuration;
using System.IO;

namespace ZalriLor.Properties
{
    /// <summary>
    /// The program's settings; App.config holds the defaults. An empty path means the default
    /// place under the user's application data.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>%APPDATA%\ZalriLor, beside the firmware folder of BootloaderClass.</summary>
        public static string DataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalriLor"); }
        }

        /// <summary>The SQLite database of profiles, macros, hotkeys, colours and presets.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DatabasePath
        {
            get
            {
                string path = (string)this["DatabasePath"];
                return string.IsNullOrEmpty(path) ? Path.Combine(DataFolder, "ZalriLor.db") : path;
            }
            set { this["DatabasePath"] = value; }
        }

        /// <summary>The update service's record file (the bdu stand-in keeps its records there).</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateRecordFile
        {
            get
            {
                string path = (string)this["UpdateRecordFile"];
                return string.IsNullOrEmpty(path) ? Path.Combine(DataFolder, "UpdateInfo.xml") : path;
            }
            set { this["UpdateRecordFile"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateUser
        {
            get { return (string)this["UpdateUser"]; }
            set { this["UpdateUser"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UpdatePassword
        {
            get { return (string)this["UpdatePassword"]; }
            set { this["UpdatePassword"] = value; }
        }

        /// <summary>The firmware and driver SFTP server; the placeholder is set per machine.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("sftp.invalid")]
        public string SftpHost
        {
            get { return (string)this["SftpHost"]; }
            set { this["SftpHost"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("22")]
        public int SftpPort
        {
            get { return (int)this["SftpPort"]; }
            set { this["SftpPort"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SftpUser
        {
            get { return (string)this["SftpUser"]; }
            set { this["SftpUser"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SftpPassword
        {
            get { return (string)this["SftpPassword"]; }
            set { this["SftpPassword"] = value; }
        }
    }
}
