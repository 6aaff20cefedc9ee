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
    }
}
