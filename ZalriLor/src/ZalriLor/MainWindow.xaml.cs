using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using UserControlEx;
using ZalriLor.Update;

namespace ZalriLor
{
    /// <summary>
    /// The main window: finds the mouse, loads the profiles (slots 0-4 on the mouse, 5 the local
    /// profile from the store), switches between them, saves the local profile while IsNeedSave
    /// is set, and hosts the pages in tbCtrl_Main.
    /// </summary>
    public partial class MainWindow : Window
    {
        public const int LocalSlot = 5;

        public static HIDCommonClass _MouseHid = new HIDCommonClass();
        public static MouseProfileData mCurProfData = new MouseProfileData();
        public static CurProfileStatus mCurProfStatus = CurProfileStatus.Local;
        public static int CurMouseProfileIndex = LocalSlot;
        public static Entity_MouseProfile[] MProfile_Entity = Enumerable.Range(0, LocalSlot + 1).Select(i => new Entity_MouseProfile()).ToArray();
        public static Entity_MouseProfile OnboardPrifle = new Entity_MouseProfile();
        public static ObservableCollection<EmpProfile> FwProfileNames = new ObservableCollection<EmpProfile>();
        /// <summary>The PID of the local profile in the store.</summary>
        public static int LocalPid;
        public static bool IsFinishLoad;
        public static bool IsNeedSave;
        public static bool IsSwitching;
        public static bool IsSwitchDone = true;
        public static bool isSendEnable = true;
        public static bool IsReportFristSwitch;
        public static bool IsFristLightSwitch = true;
        public static string strMessage = "";

        public delegate void CloseUseDefined();
        /// <summary>Raised when the mouse goes away; an open button editor closes.</summary>
        public event CloseUseDefined CloseUseDefined_Event;
        public delegate void SwitchProfile();
        public event SwitchProfile SwitchProfile_Event;

        private int onboardIndex;
        private UpdateMain updateMain;

        public MainWindow()
        {
            InitializeComponent();
            myDpiForm.DPITabUpdate_event += () =>
            {
                IsSwitching = true;
                mCurProfData.Load(MProfile_Entity[CurMouseProfileIndex]);
                IsSwitching = false;
                if (mCurProfStatus == CurProfileStatus.Local)
                {
                    IsNeedSave = true;
                }
            };
            mCurProfData.PropertyChanged += MCurProfData_PropertyChanged;
            myMouseLight_1.SaveProfile_event += () =>
            {
                StoreSentLight();
                if (mCurProfStatus == CurProfileStatus.Local)
                {
                    IsNeedSave = true;
                }
            };
            myMouseLight_2.BackMouselightEvent += num => tbCtrl_Main.SelectedItem = M_SingleLight;
            _MouseHid.isReadEvent = true;
            _MouseHid.PacketAck_Event += MouseHid_PacketAck;
            _MouseHid.DeviceRemoved_Event += () => Dispatcher.BeginInvoke(new Action(MouseRemoved));
            FindMouse();
            HIDCommonClass.DeviceSource.Changed += (s, e) => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!_MouseHid.myDeviceDetectedMouse && FindMouse())
                {
                    SwitchTo(CurMouseProfileIndex);
                    updateMain?.ShowFirmwareVersion();
                }
            }));

            LoadProfiles();
            cmb_Profiles.ItemsSource = FwProfileNames;
            IsFinishLoad = true;

            DispatcherTimer saveTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            saveTimer.Tick += (s, e) =>
            {
                if (IsNeedSave && mCurProfStatus == CurProfileStatus.Local)
                {
                    StoreSentLight();
                    SynProfile_Manage.SaveProfileThread(LocalPid, MProfile_Entity[LocalSlot]);
                }
            };
            saveTimer.Start();
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            _MouseHid.frmMouseHandle = new WindowInteropHelper(this).Handle;
        }

        /// <summary>The profile being edited: the local one, or the on-board slot.</summary>
        public static Entity_MouseProfile CurrentEntity
        {
            get { return mCurProfStatus == CurProfileStatus.Local ? MProfile_Entity[CurMouseProfileIndex] : OnboardPrifle; }
        }

        /// <summary>
        /// Keeps the profile's Y-enable flags, level count, active level and pointer speed in step
        /// with the performance page, and its brightness with the lighting page.
        /// </summary>
        private void MCurProfData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("IsEnableY_"))
            {
                int level = e.PropertyName[e.PropertyName.Length - 1] - '0';
                CurrentEntity.dpi_Enable_Y[level] = (byte)(mCurProfData.IsEnableY(level) ? 1 : 0);
            }
            else if (e.PropertyName == "Dpi_max")
            {
                CurrentEntity.dpi_max[0] = (byte)Math.Max(0, mCurProfData.Dpi_max - 1);
            }
            else if (e.PropertyName == "Dpi_num")
            {
                CurrentEntity.Cur_gears[0] = (byte)mCurProfData.Dpi_num;
            }
            else if (e.PropertyName == "PreSpeed")
            {
                CurrentEntity.moreSpeed[0] = (byte)mCurProfData.PreSpeed;
            }
            else if (e.PropertyName == "LightValue")
            {
                CurrentEntity.lightValue[0] = (byte)mCurProfData.LightValue;
            }
        }

        /// <summary>
        /// The update window is made once the main window is shown (it is its Owner), and the
        /// start-up update check begins.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            updateMain = new UpdateMain { Owner = this };
            updateMain.StartUpCheck();
        }

        private void btn_Update_Click(object sender, RoutedEventArgs e)
        {
            updateMain.Show();
            updateMain.Activate();
        }

        private bool FindMouse()
        {
            bool found = _MouseHid.ExitfindMyDevice(0x1A81, 0x2803, HIDCommonClass.Devices.Mouse)
                || _MouseHid.ExitfindMyDevice(0x1A81, 0x2801, HIDCommonClass.Devices.Mouse);
            txt_MouseState.Text = found ? "鼠标已连接" : "未检测到鼠标";
            sendMessagebox(txt_MouseState.Text);
            return found;
        }

        private void MouseRemoved()
        {
            txt_MouseState.Text = "未检测到鼠标";
            sendMessagebox(txt_MouseState.Text);
            CloseUseDefined_Event?.Invoke();
        }

        /// <summary>
        /// Each acknowledged packet of a transfer sends the next one of that transfer.
        /// </summary>
        private void MouseHid_PacketAck(byte command)
        {
            if (command == CommandManager.CMD_PROFILE_DATA)
            {
                SynProfile_Manage.SendMouseProfileData();
            }
            else if (command == CommandManager.CMD_LIGHT_DATA)
            {
                MouseLight_1.SendMouseLightData();
            }
        }

        /// <summary>
        /// The lighting pages send their light data (the single effect in every zone, or the
        /// PolyChrome zones) through MouseLight_1.sendLightData: the last data sent becomes the
        /// current profile's.
        /// </summary>
        private static void StoreSentLight()
        {
            byte[] light = MouseLight_1.sendLightData.SelectMany(p => p.Skip(5).Take(p[4])).ToArray();
            if (light.Length == CurrentEntity.LightData.Length)
            {
                CurrentEntity.LightData = light;
            }
        }

        /// <summary>
        /// The mouse's slots keep the factory profile; the local profile comes from the store, and
        /// a first start stores the default profile as the local one.
        /// </summary>
        private void LoadProfiles()
        {
            for (int i = 0; i < LocalSlot; i++)
            {
                Encoding.UTF8.GetBytes("板载配置" + (i + 1)).CopyTo(MProfile_Entity[i].ProfileName, 0);
            }
            int lastType = (int)CurProfileStatus.Local;
            DataTable last = SynProfile_Manage.SelectLastValue();
            if (last.Rows.Count > 0)
            {
                lastType = Convert.ToInt32(last.Rows[0]["LastProfileType"]);
                onboardIndex = Convert.ToInt32(last.Rows[0]["OnboardIndex"]);
                LocalPid = Convert.ToInt32(last.Rows[0]["LocalPid"]);
            }
            Entity_MouseProfile local = SynProfile_Manage.GetEntity_Profile(LocalPid);
            if (local.mPid == 0)
            {
                local = SynProfile_Manage.GetDefaultEntity_Profile(1);
                SynProfile_Manage.InsertProfile(SynProfile_Manage.CreateProfileName("配置文件"), JsonHelper.SerializeObjectToData(local), ref LocalPid);
                SynProfile_Manage.UpdateOnboardIndex(1, 1, LocalPid);
                local.mPid = LocalPid;
            }
            MProfile_Entity[LocalSlot] = local;
            OnboardPrifle = MProfile_Entity[onboardIndex];

            SynProfile_Manage.SynFwName();
            ObservableCollection<EmpProfile> localNames = new ObservableCollection<EmpProfile>();
            SynProfile_Manage.GetProfileNames(ref localNames);
            FwProfileNames.Add(new EmpProfile() { EmpID = LocalSlot, Name = localNames.First(p => p.EmpID == LocalPid).Name });

            SwitchTo(lastType == (int)CurProfileStatus.Onboard ? onboardIndex : LocalSlot);
        }

        private void cmb_Profiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsSwitching && cmb_Profiles.SelectedValue != null && (int)cmb_Profiles.SelectedValue != CurMouseProfileIndex)
            {
                SwitchTo((int)cmb_Profiles.SelectedValue);
            }
        }

        /// <summary>
        /// Makes a slot the current profile: an on-board slot is switched to on the mouse; the
        /// local profile is uploaded to slot 5, and the mouse switches to it once the last packet
        /// is acknowledged (SynProfile_Manage.SendMouseProfileData).
        /// </summary>
        public void SwitchTo(int slot)
        {
            IsSwitching = true;
            CurMouseProfileIndex = slot;
            MouseLight_1.sendLightData.Clear();
            if (slot == LocalSlot)
            {
                mCurProfStatus = CurProfileStatus.Local;
                if (_MouseHid.myDeviceDetectedMouse)
                {
                    IsSwitchDone = false;
                    isSendEnable = false;
                    CommandManager.SetLocalProfile(_MouseHid, MProfile_Entity[LocalSlot].getData());
                }
            }
            else
            {
                mCurProfStatus = CurProfileStatus.Onboard;
                onboardIndex = slot;
                OnboardPrifle = MProfile_Entity[slot];
                CommandManager.switchProfile(_MouseHid, slot);
            }
            mCurProfData.Load(MProfile_Entity[slot]);
            cmb_Profiles.SelectedValue = slot;
            SwitchProfile_Event?.Invoke();
            SynProfile_Manage.UpdateLastValue(1, (int)mCurProfStatus, onboardIndex, LocalPid);
            IsSwitching = false;
        }

        /// <summary>
        /// Adds a line to the log box; safe from any thread.
        /// </summary>
        public void sendMessagebox(string msg)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                txt_Log.AppendText(msg + "\n");
                txt_Log.ScrollToEnd();
            }));
        }
    }
}
