/*
 * Holds a language list with one fixed entry and a start checkbox whose state is saved under the
 * current user's registry hive. Start sets the checkbox. The Checked and Unchecked handlers pass
 * the new state to WirtRegedit, which creates the settings key if needed and writes the state as
 * text.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using dorriRio;
using bdu;
using ZalriLor;
using BootLoader;
using System.Security.Policy;
using ZalriLor.Update;
using Microsoft.Win32;

namespace ZalriLor.UpdateTab
{
    /// <summary>
    /// NormalSetting.xaml 的交互逻辑
    /// </summary>
    public partial class NormalSetting : UserControl
    {
        public NormalSetting()
        {
            InitializeComponent();
            Bind();
        }

        /// <summary>
        /// Setting IsChecked raises Checked or Unchecked only when the state changes, and the
        /// handlers then write the registry. The argument is returned unchanged.
        /// </summary>
        public bool Start(bool Checked)
        {
            this.checkBox.IsChecked = Checked;
            return Checked;
        }

        /// <summary>
        /// Static and shared by every NormalSetting; Bind clears and refills it.
        /// </summary>
        public static ObservableCollection<Len> LocalLenNames = new ObservableCollection<Len>();

        public void Bind()
        {
            LocalLenNames.Clear();
            LocalLenNames.Add(new Len { Name = "简体中文", Value = "Chinese" });
            
            #region Len_List

            // Cleared before ItemsSource is set, since WPF does not allow ItemsSource while Items
            // holds directly added entries.
            this.Len_ListEx.listbox.Items.Clear();
            this.Len_ListEx.listbox.DisplayMemberPath = "Name";
            this.Len_ListEx.listbox.SelectedValuePath = "Value";
            this.Len_ListEx.listbox.ItemsSource = LocalLenNames;
            this.Len_ListEx.listbox.SelectedValue = "Chinese";

            #endregion
        }

        public void WirtRegedit(bool Checked)
        {
            RegistryKey WritReg = Registry.CurrentUser;
            // Opened read-only just to test whether the key exists. It is created when missing and
            // closed either way before being reopened.
            RegistryKey settingsKey = WritReg.OpenSubKey(@"Software\ZalriLor\ZalriLor Driver\Settings");
            if (settingsKey == null)
            {
                settingsKey = WritReg.CreateSubKey(@"Software\ZalriLor\ZalriLor Driver\Settings");
            }
            settingsKey.Close();

            // Reopened with write access, which SetValue requires.
            WritReg = Registry.CurrentUser.OpenSubKey(@"Software\ZalriLor\ZalriLor Driver\Settings", true);
            // Stored as the string "True" or "False", not as a number.
            WritReg.SetValue("Start", Checked.ToString());
            WritReg.Close();
        }

        public class Len : INotifyPropertyChanged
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

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // Both handlers save the current state; IsChecked is true or false when these events
            // fire.
            WirtRegedit(this.checkBox.IsChecked.Value);
        }

        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            WirtRegedit(this.checkBox.IsChecked.Value);
        }
    }
}
