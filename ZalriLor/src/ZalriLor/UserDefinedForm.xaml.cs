/*
 * Lets the user choose what one mouse button does: a mouse function, a built-in shortcut, a media
 * key, a launch action, a recorded key combination, or a macro stored on the device. The
 * constructor reads the button's current five-byte setting from the local or onboard profile,
 * opens the matching tab and asks the device for macro names. Names arrive through HID events, and
 * selecting a macro requests its body, which MacroDataListInit parses into the editable list;
 * global keyboard and mouse hooks add timed press, release and delay items while recording. On
 * apply, SetVar encodes the choice into the shared static MouseKeyVar and btn_Apply_Click stores
 * it in the profile. For a macro, SetVar also serializes the items behind a 30-byte name block and
 * uploads them as a header followed by 57-byte data packets, one per device acknowledgement; it
 * then sends the button assignment and the window closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZalriLor
{
    /// <summary>
    /// UserDefinedForm.xaml 的交互逻辑
    /// </summary>
    public partial class UserDefinedForm : Window
    {
        /// <summary>
        /// Holds the tab background, icon and text brushes that DataBingding binds to the six side
        /// tabs; setTabColor recomputes them for the current page.
        /// </summary>
        private ThisDatasource thisDataSource = new ThisDatasource();

        /// <summary>
        /// Set by button_Copy1_Click when a macro-page window with no items is cancelled and
        /// MouseKeyVar is reset to the button's default code, so whoever opened the window can tell
        /// a restore from a plain cancel.
        /// </summary>
        public bool isRestroe;

        /// <summary>
        /// The opening form, passed through to GetKBHotkeyInfo when the current setting is a
        /// recorded keyboard combination.
        /// </summary>
        private MouseUserDefined tempMouseUserDefind;

        /// <summary>
        /// FindVisualParent tests obj itself first, then walks up the visual tree, and returns the
        /// nearest element of type T, or null once the walk passes the root without a match.
        /// </summary>
        internal static class Utils
        {
            public static T FindVisualParent<T>(DependencyObject obj) where T : class
            {
                while (obj != null)
                {
                    if (obj is T)
                        return obj as T;

                    // VisualTreeHelper.GetParent gives null above the root, which ends the loop.
                    obj = VisualTreeHelper.GetParent(obj);
                }
                return null;
            }
        }

        /// <summary>
        /// In this class only MacroID and MacroName are set, by PowerBuffSend; DownForFW writes
        /// MacroID into every data packet.
        /// </summary>
        private struct ListItemStrut
        {
            public string MacroName;
            public int MacroID;
            public int MacroNameNum;
            public int MacroCommonType;
            public int OffsetLast;
            public int PowerOffset;
        }

        /// <summary>
        /// Only ItemNumber is written here, by MacroDataListInit, with the number of entries parsed
        /// from the last device read.
        /// </summary>
        private struct MacroHookStrut
        {
            public int ItemNumber;
            public string ItemName;
            public int ItemKey;
            public int Delay;
            public bool isDelay;
        }

        /// <summary>
        /// Static five-byte function code, shared by every instance and kept after the window
        /// closes. Byte 0 selects the function (0xf2 for a macro, 0xfd for a keyboard combination,
        /// and so on) and bytes 1 to 4 hold its arguments. SetVar and button_Copy1_Click write it;
        /// btn_Apply_Click and setMaorc read it.
        /// </summary>
        public static byte[] MouseKeyVar { get; set; } = new byte[5];

        /// <summary>
        /// Upload bytes for the current macro: first the 30-byte block from MacroNameToBuff, then
        /// the items from MacroItemToBuff. Entries are boxed ints or bytes, and DownForFW turns
        /// each one back into a byte with Convert.ToByte.
        /// </summary>
        private ArrayList ListBoxItemPackList = new ArrayList();

        /// <summary>
        /// Collects every header and data packet sent during the current upload; MacroCreate
        /// empties it before a new upload starts.
        /// </summary>
        private ArrayList MacroCmdSave = new ArrayList();

        /// <summary>
        /// False while the pointer is over a macro control (see bt_Macro_MouseEnter), so
        /// MouseHookProc does not record the click that stops the recording.
        /// </summary>
        private bool isMacroButton = true;

        private int MacroCountSum = 300;

        /// <summary>
        /// Installs and removes the global hooks, and keeps the last message copied out of each
        /// hook callback.
        /// </summary>
        private Common.CommonClass MyComm = new Common.CommonClass();

        /// <summary>
        /// Chooses how CalcDelayTime fills the gap before each recorded event: measured time, the
        /// fixed delay from the box, or nothing. rd_MarkDelay_Checked sets it.
        /// </summary>
        public DelayTimeType CurDelayTimeType;

        /// <summary>
        /// Key codes held down during recording. EnabledASCode adds a code on its first down
        /// message and KeyBoardUp removes it, so auto-repeat produces one press item instead of
        /// many.
        /// </summary>
        private List<int> AscDoublieEnabeld = new List<int>();

        public int DefaultDelay;

        private bool noShow = true;

        /// <summary>
        /// True while recording. The start/stop handler toggles on it, and Grid_MouseLeftButtonDown
        /// ignores tab clicks while it is set.
        /// </summary>
        private bool isActionMarco;


        #region MouseHook常量值

        /// <summary>
        /// Standard Windows mouse message ids, compared with the wParam that the low-level mouse
        /// hook passes to MouseHookProc.
        /// </summary>
        private const int WM_MOUSEMOVE = 0x200;

        private const int WM_LBUTTONDOWN = 0x201;

        private const int WM_RBUTTONDOWN = 0x204;

        private const int WM_MBUTTONDOWN = 0x207;

        private const int WM_LBUTTONUP = 0x202;

        private const int WM_RBUTTONUP = 0x205;

        private const int WM_MBUTTONUP = 0x208;

        private const int WM_LBUTTONDBLCLK = 0x203;

        private const int WM_RBUTTONDBLCLK = 0x206;

        private const int WM_MBUTTONDBLCLK = 0x209;

        #endregion

        private bool IsDoublieUpDelay;

        /// <summary>
        /// 分包偏移量 set to zero
        /// </summary>
        private int PackOffset; //set to zero

        /// <summary>
        /// 分包索引值
        /// </summary>
        private int PackIndex;

        /// <summary>
        /// Id and name of the macro being uploaded; PowerBuffSend sets them before the header goes
        /// out.
        /// </summary>
        private ListItemStrut MacroNameItem;

        private MacroHookStrut MacroboxItem;

        /// <summary>
        /// Result of installing the hooks. MouseHookProc records clicks only while it is true, and
        /// StopMacroHook resets it from the result of removing the mouse hook.
        /// </summary>
        private bool isInsertMacroHook;

        /// <summary>
        /// When true, recorded items and their delays are inserted at InsertIndex, which advances
        /// after each one, instead of being appended.
        /// </summary>
        private bool InsertMacro;

        private int InsertIndex;

        /// <summary>
        /// The macro being edited. cmb_MarcoName_SelectionChanged replaces it with the selected
        /// entry of MarcoNames, so its Litem is the list the user sees and the hooks fill.
        /// </summary>
        public EmpMarco EmpObjec = new EmpMarco();

        public MacroAction macroImageSource = new MacroAction();

        public ObservableCollection<LayerItem> LastLitem = new ObservableCollection<LayerItem>();

        /// <summary>
        /// Source of the macro drop-down. It is filled by one device report per macro and by local
        /// create, copy and import; SelectedValuePath makes SelectedValue the MarcoId.
        /// </summary>
        public ObservableCollection<EmpMarco> MarcoNames = new ObservableCollection<EmpMarco>();

        /// <summary>
        /// Its DelayTime string is bound to txt_delaySec and is read as the fixed delay while
        /// recording.
        /// </summary>
        private UserDefined_Source userSource = new UserDefined_Source();

        /// <summary>
        /// 配置页面
        /// </summary>
        public CurSettingPage mCurSettingPage;

        /// <summary>
        /// The page ShowTabAndSer chose when the window opened; button_Copy1_Click checks it to
        /// decide whether to restore the button's default.
        /// </summary>
        public CurSettingPage loginPage;

        /// <summary>
        /// The button being configured, chosen from the name passed to the constructor;
        /// btn_Apply_Click switches on it to pick the profile slot.
        /// </summary>
        private SetMouseBtn mSetMouseBtn;

        public int mMove_x;

        public int mMove_y;

        /// <summary>
        /// Index of the list item last selected or clicked. It is used to close that item's delay
        /// editor when another item is chosen.
        /// </summary>
        public int lastClickItemIndex;

        /// <summary>
        /// Button index from the constructor, 0 to 7. setMaorc passes it to Gen_ModeSetData, and
        /// button_Copy1_Click uses it to pick the default code.
        /// </summary>
        private byte CurBtnData;

        private bool isLoaded;

        #region
        /// <summary>
        /// ListAddRadio fills these four lists. SetVar, rd_click_PreviewMouseDown and
        /// tabControl_SelectionChanged use them to scan each tab's radios by name.
        /// </summary>
        private List<RadioButton> listRdo_MousePKey = new List<RadioButton>();

        private List<RadioButton> listRdo_HOTKEY = new List<RadioButton>();

        private List<RadioButton> listRdo_MULTIMEDIA = new List<RadioButton>();

        private List<RadioButton> listRdo_QUICKLAUNCH = new List<RadioButton>();

        /// <summary>
        /// Full text of the button's current setting; txtb_lastStr may show it cut short.
        /// </summary>
        private string mLastString = "";
        #endregion

        private Dictionary<int, string> lastPress = new Dictionary<int, string>();

        /// <summary>
        /// A macro id that is not read from the device on selection. bt_true_Click sets it to the
        /// renamed macro so that reselecting it keeps the edited list. It starts at -1, which no
        /// byte id matches, so the first selection reads.
        /// </summary>
        private int lastSelectPID = -1;

        /// <summary>
        /// The id of the macro the button is assigned, selected once its name arrives; 0 for none.
        /// </summary>
        private int assignedMacroId;

        /// <summary>
        /// Sets the window up for one button. buttomName picks the profile slot, btnData returns
        /// that button's index to the caller, and mDefinedForm and lastStr come from the opening
        /// form. The whole body sits in one try, so a failure at any step silently skips every step
        /// after it.
        /// </summary>
        public UserDefinedForm(string buttomName, ref byte btnData, MouseUserDefined mDefinedForm, string lastStr)
        {
            InitializeComponent();

            ((MainWindow)Application.Current.MainWindow).CloseUseDefined_Event += MainWindow_CloseUseDefined_Event;
            try
            {
                this.mLastString = lastStr;
                // When the text measured at size 16 reaches the box width minus 5, character
                // widths are summed one at a time until they reach the width minus 15, and the
                // text is cut there with an ellipsis. For a 200-wide box whose sum first reaches
                // 185 at index 20, the first 19 characters are kept.
                if (Convert.ToInt32(MeasureTextWidth(this.mLastString, 16, "Microsoft YaHei")) >= this.txtb_lastStr.Width - 5)
                {
                    int length = 0;
                    for (int i = 0; i < this.mLastString.Length; i++)
                    {
                        length += Convert.ToInt32(MeasureTextWidth(this.mLastString[i].ToString(), 16, "Microsoft YaHei"));
                        if (length >= this.txtb_lastStr.Width - 15)
                        {
                            lastStr = this.mLastString.Substring(0, i - 1) + "...";
                            break;
                        }
                    }
                }
                this.txtb_lastStr.Text = lastStr;
                // The bindings must exist before setTabColor runs below, or the tab brushes would
                // not reach the controls.
                DataBingding();
                // The radio lists must be filled before anything scans them.
                ListAddRadio();

                // Tab headers are hidden, so pages change only from code: ChangePage and the side
                // grids handled in Grid_MouseLeftButtonDown.
                foreach (TabItem item in this.tabControl.Items)
                {
                    item.Visibility = Visibility.Hidden;
                }

                this.tempMouseUserDefind = mDefinedForm;

                // The drop-down shows Name, and its SelectedValue is the MarcoId. ShowTabAndSer,
                // CreateMacro and the name-report handler use this to pick a macro by id.
                cmb_MarcoList.listbox.Items.Clear();
                cmb_MarcoList.listbox.DisplayMemberPath = "Name";
                cmb_MarcoList.listbox.SelectedValuePath = "MarcoId";
                cmb_MarcoList.listbox.ItemsSource = MarcoNames;

                // Ties txt_delaySec to userSource.DelayTime, the value that rd_MarkDelay_Checked
                // resets and the recording hooks read.
                BindingDataManager.BindMouseLightData_2(userSource, "DelayTime", txt_delaySec, TextBox.TextProperty);

                // If buttomName matches no case below, mData stays all zero; ShowTabAndSer maps
                // that to the mouse-function page.
                byte[] mData = new byte[5];

                // Each case reads the button's current five bytes from the selected local profile
                // or from the onboard profile, and sets the button enum and the index returned
                // through btnData: LeftBtn 0, RightBtn 1, MiddleBtn 2, WhileFront 3, WhileBehind
                // 4, K4Btn 5, K5Btn 6, DPIBtn 7.
                switch (buttomName)
                {
                    case "tb_LeftBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].LeftBtn : MainWindow.OnboardPrifle.LeftBtn;
                        mSetMouseBtn = SetMouseBtn.MouseLeft;
                        btnData = 0;
                        break;
                    case "tb_RightBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].RightBtn : MainWindow.OnboardPrifle.RightBtn;
                        mSetMouseBtn = SetMouseBtn.MouseRight;
                        btnData = 1;
                        break;
                    case "tb_WhlFrontBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].WhileFront : MainWindow.OnboardPrifle.WhileFront;
                        mSetMouseBtn = SetMouseBtn.WhileFront;
                        btnData = 3;
                        break;
                    case "tb_MimdleBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].MiddleBtn : MainWindow.OnboardPrifle.MiddleBtn;
                        mSetMouseBtn = SetMouseBtn.WhileMiddle;
                        btnData = 2;
                        break;
                    case "tb_WhlBehiBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].WhileBehind : MainWindow.OnboardPrifle.WhileBehind;
                        mSetMouseBtn = SetMouseBtn.WhileBehind;
                        btnData = 4;
                        break;
                    case "tb_CFrontBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].K4Btn : MainWindow.OnboardPrifle.K4Btn;
                        mSetMouseBtn = SetMouseBtn.SwitchFront;
                        btnData = 5;
                        break;
                    case "tb_CBehindBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].K5Btn : MainWindow.OnboardPrifle.K5Btn;
                        mSetMouseBtn = SetMouseBtn.SwitchBehind;
                        btnData = 6;
                        break;
                    case "tb_DefindBtn":
                        mData = MainWindow.mCurProfStatus == CurProfileStatus.Local ? MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].DPIBtn : MainWindow.OnboardPrifle.DPIBtn;
                        mSetMouseBtn = SetMouseBtn.DPIBtn;
                        btnData = 7;
                        break;
                }

                // Kept for setMaorc and for the restore in button_Copy1_Click.
                this.CurBtnData = btnData;

                // ShowTabAndSer decides mCurSettingPage, so it must run before ChangePage shows a
                // tab.
                this.ShowTabAndSer(mData);

                ChangePage();

                // The HID events are subscribed before initMacroInfo asks for names, so no name
                // report arrives unhandled.
                EventRegidt();

                this.thisDataSource.setTabColor(mCurSettingPage);

                // 建议使用这种方式
                this.txt_HotkeyName.PreviewMouseDown += this.LIKE_textBox_PreviewMouseDown;
                // Together with PreviewMouseDown, these handlers make the first click in
                // txt_HotkeyName select its whole text, while later clicks place the caret
                // normally.
                this.txt_HotkeyName.GotFocus += this.LIKE_textBox_GotFocus;
                this.txt_HotkeyName.LostFocus += this.LIKE_textBox_LostFocus;
                // The macro selection handler is attached only now, after ShowTabAndSer has
                // recorded the assigned macro; initMacroInfo then asks the device for the names
                // that fill the drop-down.
                this.cmb_MarcoList.listbox.SelectionChanged += this.cmb_MarcoName_SelectionChanged;
                this.initMacroInfo();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Raised by the main window. Dispatcher.Invoke runs Close on this window's thread
        /// whichever thread raises the event, and Window_Closing then does the cleanup.
        /// </summary>
        private void MainWindow_CloseUseDefined_Event()
        {
            this.Dispatcher.Invoke(new Action(() => this.Close()));
        } 


        /// <summary>
        /// Re-arms the focus-on-click handler and restores the macro selection handler. Removing
        /// the handler before adding it keeps it from being attached twice.
        /// </summary>
        private void LIKE_textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.txt_HotkeyName.PreviewMouseDown += this.LIKE_textBox_PreviewMouseDown;
            cmb_MarcoList.listbox.SelectionChanged -= this.cmb_MarcoName_SelectionChanged;
            cmb_MarcoList.listbox.SelectionChanged += this.cmb_MarcoName_SelectionChanged;
        }

        #region textbox代码

        /// <summary>
        /// Taking focus here and marking the click handled stops the click from placing the caret,
        /// so the SelectAll done in GotFocus stays in effect.
        /// </summary>
        private void LIKE_textBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.txt_HotkeyName.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// Once focused, the box stops intercepting clicks so the caret can be placed. Macro
        /// selection changes are ignored while the name is being edited, and LostFocus restores
        /// both handlers.
        /// </summary>
        private void LIKE_textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txt_HotkeyName.SelectAll();
            this.txt_HotkeyName.PreviewMouseDown -= this.LIKE_textBox_PreviewMouseDown;
            cmb_MarcoList.listbox.SelectionChanged -= this.cmb_MarcoName_SelectionChanged;
        }

        #endregion


        /// <summary>
        /// Turns the button's stored five bytes into a page and a checked radio. Byte 0 selects the
        /// function: 0xfd goes to GetKBHotkeyInfo with byte 4 as the hotkey id, 0xf2 takes byte 1
        /// as the macro id, and 0xc7 opens the launch page only when byte 1 is 2. Any code not
        /// listed falls to the mouse-function page with no radio checked.
        /// </summary>
        private void ShowTabAndSer(byte[] mData)
        {
            byte mMode = mData[0];

            switch (mMode)
            {
                case 0xfd://快捷键
                    mCurSettingPage = this.GetKBHotkeyInfo(mData[4], mData, tempMouseUserDefind);
                    break;
                case 0xf2:
                    mCurSettingPage = CurSettingPage.MACRO;
                    // The list is still empty here, so the id is also kept and the macro is
                    // selected, and its body read, when its name arrives from the device.
                    cmb_MarcoList.listbox.SelectedValue = Convert.ToInt32(mData[1]);
                    assignedMacroId = mData[1];
                    break;
                case 0xc7:
                    {
                        int mCData = mData[1];
                        switch (mCData)
                        {
                            // For 0xc7 with byte 1 other than 2, mCurSettingPage keeps its field
                            // value and no tab is picked here.
                            case 1:
                                break;
                            default:
                                {
                                    if (mCData == 2)
                                    {
                                        mCurSettingPage = CurSettingPage.QUICKLAUNCH;
                                        this.tabControl.SelectedItem = this.QUICKLAUNCH;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                // The mouse, shortcut, media and launch codes in the cases below are the values
                // SetVar writes for the same radios, so a saved setting reopens with its radio
                // checked.
                case 0xb0:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_clickLeft.IsChecked = true;
                    break;
                case 0xb1:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_clickright.IsChecked = true;
                    break;
                case 0xb2:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_clickMiddle.IsChecked = true;
                    break;
                case 0xb3:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_front.IsChecked = true;
                    break;
                case 0xb4:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_return.IsChecked = true;
                    break;
                case 0xb5:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_upWhile.IsChecked = true;
                    break;
                case 0xb6:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_downWhile.IsChecked = true;
                    break;
                case 0xb7:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_leftWhile.IsChecked = true;
                    break;
                case 0xb8:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_rightWhile.IsChecked = true;
                    break;
                case 0xb9:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_doubleClick.IsChecked = true;
                    break;
                case 0xc1:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_DpiWhile.IsChecked = true;
                    break;
                case 0xc4:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_upDPI.IsChecked = true;
                    break;
                case 0xc5:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_downDPI.IsChecked = true;
                    break;
                case 0xcd:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    rd_defaultDPI.IsChecked = true;
                    break;
                case 0xce:
                    // 0xce and 0xcf are the only shortcut-page codes with their own byte 0; the
                    // other shortcut radios are stored as 0xfd with hotkey id 0 and are matched in
                    // GetKBHotkeyInfo.
                    mCurSettingPage = CurSettingPage.HOTKEY;
                    rd_Enlarge.IsChecked = true;
                    break;
                case 0xcf:
                    mCurSettingPage = CurSettingPage.HOTKEY;
                    rd_Shrink.IsChecked = true;
                    break;
                case 0x90:
                    mCurSettingPage = CurSettingPage.MULTIMEDIA;
                    rd_AddVolume.IsChecked = true;
                    break;
                case 0x91:
                    mCurSettingPage = CurSettingPage.MULTIMEDIA;
                    rd_SubVolume.IsChecked = true;
                    break;
                case 0x92:
                    mCurSettingPage = CurSettingPage.MULTIMEDIA;
                    rd_Mute.IsChecked = true;
                    break;
                case 0x93:
                    mCurSettingPage = CurSettingPage.MULTIMEDIA;
                    rd_ActionAndStop.IsChecked = true;
                    break;
                case 0x94:
                    mCurSettingPage = CurSettingPage.MULTIMEDIA;
                    rd_Stop.IsChecked = true;
                    break;
                case 0x95:
                    mCurSettingPage = CurSettingPage.MULTIMEDIA;
                    rd_FrontPiece.IsChecked = true;
                    break;
                case 0x96:
                    mCurSettingPage = CurSettingPage.MULTIMEDIA;
                    rd_NextPiece.IsChecked = true;
                    break;
                case 0xa3:
                    mCurSettingPage = CurSettingPage.QUICKLAUNCH;
                    rd_ActionBrowse.IsChecked = true;
                    break;

                case 0xa0:
                    mCurSettingPage = CurSettingPage.QUICKLAUNCH;
                    rd_ActionMedia.IsChecked = true;
                    break;
                case 0xa4:
                    mCurSettingPage = CurSettingPage.QUICKLAUNCH;
                    rd_ActionCalculator.IsChecked = true;
                    break;
                default:
                    mCurSettingPage = CurSettingPage.MousePKey;
                    break;

            }

            // Remembered so cancelling can tell whether the window opened on a macro.
            this.loginPage = this.mCurSettingPage;
        }

        /// <summary>
        /// Shows the tab for mCurSettingPage; NULL and TextPage leave the current tab unchanged.
        /// </summary>
        private void ChangePage()
        {
            switch (this.mCurSettingPage)
            {
                case CurSettingPage.MACRO:
                    this.tabControl.SelectedItem = MACRO;
                    break;
                case CurSettingPage.KBPressHotKey:
                    this.tabControl.SelectedItem = KBPressHotKey;
                    break;
                case CurSettingPage.MousePKey:
                    this.tabControl.SelectedItem = MousePKey;
                    break;
                case CurSettingPage.HOTKEY:
                    this.tabControl.SelectedItem = HOTKEY;
                    break;
                case CurSettingPage.MULTIMEDIA:
                    this.tabControl.SelectedItem = MULTIMEDIA;
                    break;
                case CurSettingPage.QUICKLAUNCH:
                    this.tabControl.SelectedItem = QUICKLAUNCH;
                    break;
                case CurSettingPage.NULL:
                    break;
                case CurSettingPage.TextPage:
                    break;
            }
        }

        /// <summary>
        /// Each subscription here is removed in Window_Closing. The handlers post their UI changes
        /// through the dispatcher.
        /// </summary>
        private void EventRegidt()
        {
            MainWindow._MouseHid.M700AMacroGet_Event += new HIDCommonClass.M700MacroData(this.DownForFW);
            MainWindow._MouseHid.MacroDataGet_Event += new HIDCommonClass.MacroData(this.MacroDataListInit);
            MainWindow._MouseHid.M700GetMacNameInfo += new HIDCommonClass.M700GetMacroNameInfo(_MouseHid_M700GetMacNameInfo);
        }

        /// <summary>
        /// Handles one macro-name report. Byte 3 is the macro id, where 0 means no entry; a
        /// zero-terminated UTF-8 name starts at byte 4; byte 31 is the delay type and bytes 32 and
        /// 33 are the delay. These are the offsets of MacroNameToBuff's 30-byte block shifted by 4.
        /// </summary>
        private void _MouseHid_M700GetMacNameInfo(byte[] inputReportBuffer)
        {
            try
            {
                if (inputReportBuffer[3] != 0)
                {
                    byte[] timeTypeBuffer = new byte[1];
                    byte[] delayBuffer = new byte[2];
                    int nameLength = 0;
                    // The name ends at the first zero byte; if there is none, it runs to the end
                    // of the report.
                    for (int i = 4; i < inputReportBuffer.Length; i++)
                    {
                        if (inputReportBuffer[i] == 0)
                        {
                            break;
                        }
                        nameLength++;
                    }
                    byte[] nameBuffer = new byte[nameLength];
                    Array.Copy(inputReportBuffer, 4, nameBuffer, 0, nameLength);
                    Array.Copy(inputReportBuffer, 31, timeTypeBuffer, 0, 1);
                    Array.Copy(inputReportBuffer, 32, delayBuffer, 0, 2);
                    string mName = Encoding.UTF8.GetString(nameBuffer);
                    // BitConverter reads in machine byte order, low byte first on little-endian
                    // hosts, so bytes 0xF4, 0x01 give 500.
                    int delays = BitConverter.ToUInt16(delayBuffer, 0);
                    int mid = Convert.ToInt32(inputReportBuffer[3]);
                    // The collection is bound to the drop-down, so the add is posted to the UI
                    // thread. The values were copied into locals first so the closure sees this
                    // report's data.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.MarcoNames.Add(new EmpMarco()
                        {
                            Name = mName,
                            MarcoId = mid,
                            TimeType = timeTypeBuffer[0],
                            DelayTime = delays,
                            Litem = new ObservableCollection<LayerItem>()
                        });
                        // Selecting the assigned macro runs cmb_MarcoName_SelectionChanged, which
                        // reads its body; a selection that already exists is left alone.
                        if (mid == this.assignedMacroId && this.cmb_MarcoList.listbox.SelectedItem == null)
                        {
                            this.cmb_MarcoList.listbox.SelectedValue = mid;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds an empty macro with a generated name and a free id, selects it and shows its empty
        /// list. Its body reaches the device only when Apply uploads it.
        /// </summary>
        private void CreateMacro()
        {
            string name = MacroManage.CreateName("", this.MarcoNames);
            // The name is measured in UTF-8 bytes, so a Chinese character counts as three.
            if (Encoding.UTF8.GetBytes(name).Length > 28)
            {
                MessageBoxs2 message = new MessageBoxs2("超出最大名称长度,请重新输入！");
                message.ShowDialog();
            }
            // New macros start on recorded timing. Checking rd_MarkDelay also resets the delay box
            // to 50 through rd_MarkDelay_Checked, when the radio was not already checked.
            this.CurDelayTimeType = DelayTimeType.Define;
            byte id = 0;
            // Names are compared exactly, case included.
            if (this.IsExitsMarco(name))
            {
                MessageBox.Show("宏名称已存在");
                return;
            }
            // Fails once 127 macros are listed.
            if (!this.CreateMarcoId(ref id))
            {
                MessageBox.Show("新建宏失败，达到宏存储上限");
                return;
            }
            // CurDelayTimeType was just set to Define, so only the first case runs here.
            switch (this.CurDelayTimeType)
            {
                case DelayTimeType.Define:
                    this.rd_MarkDelay.IsChecked = true;
                    break;
                case DelayTimeType.UserDefined:
                    this.rd_DefineDelay.IsChecked = true;
                    break;
                case DelayTimeType.Noting:
                    this.rd_NullDelay.IsChecked = true;
                    break;
            }
            this.MarcoNames.Add(new EmpMarco()
            {
                Name = name,
                MarcoId = id,
                TimeType = (int)this.CurDelayTimeType,
                DelayTime = Convert.ToInt32(this.txt_delaySec.Text),
                Litem = new ObservableCollection<LayerItem>()
            });
            // Selecting by id runs cmb_MarcoName_SelectionChanged, which makes the new entry
            // EmpObjec, so the next line binds its empty item list.
            this.cmb_MarcoList.listbox.SelectedValue = (int)id;
            this.listBoxMacroList.ItemsSource = this.EmpObjec.Litem;
        }

        /// <summary>
        /// Sends the next macro data packet each time the device acknowledges one, starting after
        /// the header sent by PowerBuffSend. isFirst restarts the count. PackOffset carries on from
        /// where the previous packet stopped in ListBoxItemPackList, and a call with IsGetPower
        /// false does nothing.
        /// </summary>
        public void DownForFW(bool IsGetPower ,bool isFirst)
        {
            try
            {
                if (isFirst) this.PackIndex = 0;
                if (IsGetPower)
                {
                    this.PackIndex++;
                    int PackBufVal = 0;
                    // PackSum is the packet count at 57 payload bytes each, rounded up. For 130
                    // bytes, 130/57 is 2 and 2*57 = 114 falls short, so there are 3 packets of 57,
                    // 57 and 16 bytes.
                    int temp = this.ListBoxItemPackList.Count / 57;
                    int PackSum = (temp * 57 == ListBoxItemPackList.Count) ? temp : temp + 1;
                    if (this.PackIndex <= PackSum)
                    {
                        // Packet layout: byte 1 is the command, byte 2 the macro id, bytes 3-4
                        // this packet's number and bytes 5-6 the total (both high byte first),
                        // byte 7 the payload length, and bytes 8 to 64 up to 57 payload bytes;
                        // byte 0 stays zero.
                        byte[] PackBuf = new byte[65];
                        PackBuf[1] = CommandManager.CMD_MACRO_DATA;
                        PackBuf[2] = (byte)this.MacroNameItem.MacroID;
                        PackBuf[3] = (byte)(this.PackIndex >> 8);
                        PackBuf[4] = (byte)this.PackIndex;
                        PackBuf[5] = (byte)(PackSum >> 8);
                        PackBuf[6] = (byte)PackSum;
                        // The loop stops at the end of the packet or of the data, so the last
                        // packet can be shorter, with its unused bytes left zero.
                        for (int i = 8; i < PackBuf.Length; i++)
                        {
                            if (this.PackOffset >= this.ListBoxItemPackList.Count)
                                break;
                            PackBuf[i] = Convert.ToByte(this.ListBoxItemPackList[this.PackOffset]);
                            this.PackOffset++;
                            PackBufVal++;
                        }
                        PackBuf[7] = (byte)PackBufVal;
                        MainWindow._MouseHid.SendToDevice64(PackBuf, false, 1);
                        String str = "发送宏数据：";
                        for (int i = 0; i < PackBuf.Length; i++)
                        {
                            str += Convert.ToString(PackBuf[i], 16) + ",";
                        }
                        this.MacroCmdSave.Add(PackBuf);
                    }
                   
                    // curBag captures this call's index for the posted message, since PackIndex
                    // may move on before the message runs.
                    int curBag = this.PackIndex;

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                        string msg = "";
                        if (curBag <= PackSum)
                        {
                            msg += "第" + curBag + ",总包数" + PackSum;
                            mainWindow.sendMessagebox(msg);
                        }
                        if (curBag == PackSum)
                            mainWindow.sendMessagebox("下载完毕！");

                        if (curBag == PackSum + 1)
                            mainWindow.sendMessagebox("收到最后一包确认包！");

                        if (curBag > PackSum + 1)
                            mainWindow.sendMessagebox(" 包数异常！");
                    }));
                    // The acknowledgement after the last data packet pushes PackIndex to PackSum +
                    // 1, and only then is the button assignment sent and the window closed. With 3
                    // packets, the fourth acknowledgement finishes the upload.
                    if (this.PackIndex == PackSum + 1)
                    {
                        setMaorc();
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            this.Close();
                        }));
                    }
                }


            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the packets that assign MouseKeyVar to button CurBtnData in the current profile,
        /// and sends them in order.
        /// </summary>
        private void setMaorc()
        {
            List<byte[]> tempByteList = CommandManager.Gen_ModeSetData(2, (byte)MainWindow.CurMouseProfileIndex, CurBtnData, UserDefinedForm.MouseKeyVar);
            for (int i = 0; i < tempByteList.Count; i++)
            {
                MainWindow._MouseHid.SendToDevice64(tempByteList[i], false, 1);
            }


            String mLogMsg = "发送：";
            for (int i = 0; i < tempByteList.Count; i++)
            {
                mLogMsg = "发送：";
                for (int j = 0; j < tempByteList[i].Length; j++)
                {
                    mLogMsg += Convert.ToString(tempByteList[i][j], 16) + ",";
                }
            }
        }

        /// <summary>
        /// Encodes the chosen function with SetVar, stores it in the button's slot of the active
        /// profile, and refreshes that button's display text.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // A macro is applied only with a macro chosen, items in it and a delay in the box.
            if ((this.cmb_MarcoList.listbox.SelectedValue == null || ((EmpMarco)this.cmb_MarcoList.listbox.SelectedItem).Litem.Count == 0 || this.txt_delaySec.Text.Length == 0) && this.tabControl.SelectedItem == this.MACRO)
            {
                MessageBoxs2 message = new MessageBoxs2("宏名称或宏信息不能为空！");
                message.ShowDialog();
                return;
            }
            byte[] data = new byte[5];

            // Each case passes the local profile's current bytes for the button, whose byte 4
            // SetVar reads as the existing hotkey id, and then writes the result to whichever
            // profile is active.
            switch (this.mSetMouseBtn)
            {
                case SetMouseBtn.MouseLeft:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.MouseLeft, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].LeftBtn);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.MouseLeft, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.MouseLeft, data);
                        MainWindow.mCurProfData.Str_LeftBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.MouseRight:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.MouseRight, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].RightBtn);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.MouseRight, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.MouseRight, data);
                        MainWindow.mCurProfData.Str_RightBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.WhileMiddle:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.WhileMiddle, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].MiddleBtn);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.WhileMiddle, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.WhileMiddle, data);
                        MainWindow.mCurProfData.Str_MimdleBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.WhileFront:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.WhileFront, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].WhileFront);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.WhileFront, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.WhileFront, data);
                        MainWindow.mCurProfData.Str_WhlFrontBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.WhileBehind:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.WhileBehind, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].WhileBehind);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.WhileBehind, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.WhileBehind, data);
                        MainWindow.mCurProfData.Str_WhlBehiBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.SwitchFront:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.SwitchFront, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].K4Btn);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.SwitchFront, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.SwitchFront, data);
                        MainWindow.mCurProfData.Str_CFrontBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.SwitchBehind:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.SwitchBehind, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].K5Btn);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.SwitchBehind, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.SwitchBehind, data);
                        MainWindow.mCurProfData.Str_CBehindBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.DPIBtn:
                    {
                        data = this.SetVar(MainWindow.CurMouseProfileIndex, SetMouseBtn.DPIBtn, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].DPIBtn);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                            MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setBtnData(SetMouseBtn.DPIBtn, data);
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                            MainWindow.OnboardPrifle.setBtnData(SetMouseBtn.DPIBtn, data);
                        MainWindow.mCurProfData.Str_DefindBtn = MouseProfileData.GetbtnStr(data);
                    }
                    break;
                case SetMouseBtn.Profile:
                    break;
            }

            // A macro leaves the window open: its upload runs through DownForFW, which closes the
            // window after the last acknowledgement. Every other function closes here with a true
            // result.
            if (MouseKeyVar[0] != 0xf2)
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Rebuilds EmpObjec.Litem from the macro body the HID layer collected in myMouseMacroData,
        /// the reverse of MacroItemToBuff. Each entry is a code byte followed by its arguments.
        /// </summary>
        public void MacroDataListInit()
        {
            try
            {

                if (MainWindow._MouseHid.myMouseMacroData.Count > 0)
                {
                    int items = 0;
                    int dataLow = 0;
                    int dataHeigh = 0;
                    int delaysHeigh = 0;
                    int delaysLow = 0;
                    int index = 0;
                    int itemKey = 0;
                    string actionStr = String.Empty;

                    bool isModify = false;

                    ConventKeys cvtKeys = new ConventKeys();
                    // UI changes are posted in order: this clear runs before the adds posted
                    // below, and the final binding runs after them.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (EmpObjec.Litem.Count > 0)
                        {
                            EmpObjec.Litem.Clear();
                        }
                    }));
                    String lltest = "";
                    for (int i = 0; i < MainWindow._MouseHid.myMouseMacroData.Count; i++)
                    {
                        lltest += MainWindow._MouseHid.myMouseMacroData[i].ToString() + ",";
                    }
                    // A read past the end of a truncated entry throws, and the catch then ends
                    // parsing, keeping the items already posted.
                    while (index < MainWindow._MouseHid.myMouseMacroData.Count)
                    {
                        LayerItem tempItem = new LayerItem(MacroItemType.MouseDown, "", 0);
                        items++;
                        itemKey = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index]);
                        switch (itemKey)
                        {
                            // A delay has two bytes, high first, and the entry takes 3 bytes in
                            // all: 0x01, 0x01, 0xF4 gives (1 << 8) + 244 = 500 ms.
                            case 0x01://延迟
                                {
                                    dataHeigh = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 1]);
                                    dataLow = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 2]);

                                    tempItem.EventType = 0x01;
                                    tempItem.PressType = MacroItemType.TimeOut;
                                    tempItem.PressNumber = 1;
                                    tempItem.Sec = (dataHeigh << 8) + dataLow;
                                    tempItem.Title = "延迟" + tempItem.Sec + "毫秒";

                                    index += 3;
                                }
                                break;
                            // A key press or release carries one device key code. Dekey turns it
                            // back into a Windows key, which names the item through
                            // System.Windows.Forms.Keys, and ConventCode gives the value uploaded
                            // again. Each entry takes two bytes.
                            case 0x02://按下键

                                dataLow = cvtKeys.Dekey(Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 1]));
                                tempItem.PressType = MacroItemType.KeyDown;
                                tempItem.EventType = 0x02;
                                tempItem.FwValue = ConventKeys.ConventCode((byte)dataLow);
                                tempItem.Title = "按下" + ((System.Windows.Forms.Keys)dataLow).ToString() + "键";
                                index += 0x02;
                                break;
                            case 0x03://抬起键
                                dataLow = cvtKeys.Dekey(Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 1]));
                                tempItem.PressType = MacroItemType.KeyUP;
                                tempItem.EventType = 0x03;
                                tempItem.FwValue = ConventKeys.ConventCode((byte)dataLow);
                                tempItem.Title = "放开" + ((System.Windows.Forms.Keys)dataLow).ToString() + "键";
                                index += 0x02;
                                break;
                            // A mouse press or release carries one button byte: 1 left, 2 right
                            // and 3 middle, matching the FwValue that MouseHookProc records; 4 and
                            // 5 are titled K4 and K5. Each entry takes two bytes.
                            case 0x04://按下字符
                                dataLow = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 1]);

                                switch (dataLow)
                                {
                                    case 0x01:
                                        actionStr = "按下鼠标左键";
                                        tempItem.PressNumber = 1;
                                        break;
                                    case 0x02:
                                        actionStr = "按下鼠标右键";
                                        tempItem.PressNumber = 2;
                                        break;
                                    case 0x03:
                                        actionStr = "按下鼠标中键";
                                        tempItem.PressNumber = 3;
                                        break;
                                    case 0x04:
                                        actionStr = "K4";
                                        break;
                                    case 0x05:
                                        actionStr = "K5";
                                        break;
                                }
                                tempItem.PressType = MacroItemType.MouseDown;
                                tempItem.EventType = 0x04;
                                tempItem.PressNumber = 1;
                                tempItem.FwValue = (byte)dataLow;

                                tempItem.Title = actionStr;
                                index += 0x02;
                                break;
                            case 0x05://抬起字符
                                dataLow = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 1]);


                                switch (dataLow)
                                {
                                    case 0x01:
                                        actionStr = "抬起鼠标左键";
                                        tempItem.PressNumber = 1;
                                        break;
                                    case 0x02:
                                        actionStr = "抬起鼠标右键";
                                        tempItem.PressNumber = 2;
                                        break;
                                    case 0x03:
                                        actionStr = "抬起鼠标中键";
                                        tempItem.PressNumber = 3;
                                        break;
                                    case 0x04:
                                        actionStr = "K4";
                                        break;
                                    case 0x05:
                                        actionStr = "K5";
                                        break;
                                }
                                tempItem.PressType = MacroItemType.MouseDown;
                                tempItem.EventType = 0x05;
                                tempItem.FwValue = (byte)dataLow;
                                tempItem.Title = actionStr;
                                index += 0x02;

                                break;
                            // Wheel entries take four bytes.
                            case 0x08://滚轮上
                                dataHeigh = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 2]);
                                dataLow = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 3]);
                                index += 4;
                                break;
                            case 0x09://滚轮下
                                dataHeigh = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 2]);
                                dataLow = Convert.ToInt16(MainWindow._MouseHid.myMouseMacroData[index + 3]);
                                index += 4;
                                break;
                            default:
                                // Padding or an unknown code ends the body and adds no item.
                                index = MainWindow._MouseHid.myMouseMacroData.Count;
                                continue;
                        }

                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            EmpObjec.Litem.Add(tempItem);
                        }));
                    }

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Binds the rebuilt list and selects its last item.
                        listBoxMacroList.ItemsSource = EmpObjec.Litem;
                        if (listBoxMacroList.Items.Count > 0)
                        {
                            listBoxMacroList.SelectedIndex = listBoxMacroList.Items.Count - 1;
                        }
                    }));

                    MacroboxItem.ItemNumber = items;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Writes the chosen function into the static MouseKeyVar according to mCurSettingPage and
        /// returns that array for the caller to store; for a macro it also starts the upload. Byte
        /// 4 of mProfile_entity supplies the existing hotkey id.
        /// </summary>
        private byte[] SetVar(int mCurMode, SetMouseBtn mCurbtn, byte[] mProfile_entity)
        {
            try
            {
                int aa = 30;
                switch (this.mCurSettingPage)
                {
                    case CurSettingPage.MACRO:
                        // With no macro selected, the array is returned unchanged.
                        if (this.cmb_MarcoList.listbox.SelectedValue == null)
                        {
                            MessageBoxs2 message = new MessageBoxs2("宏名称或宏信息不能为空！");
                            message.ShowDialog();
                            return MouseKeyVar;
                        }
                        // Byte 1 carries the macro id taken from the drop-down's SelectedValue.
                        MouseKeyVar[0] = 0xf2;
                        MouseKeyVar[1] = (byte)(int)this.cmb_MarcoList.listbox.SelectedValue;
                        MouseKeyVar[2] = 0;
                        MouseKeyVar[3] = 0;
                        MouseKeyVar[4] = 0;

                        switch (mCurbtn)
                        {
                            case SetMouseBtn.MouseLeft:
                                aa += 0;
                                break;
                            case SetMouseBtn.MouseRight:
                                aa += 5;
                                break;
                            case SetMouseBtn.WhileMiddle:
                                aa += 10;
                                break;
                            case SetMouseBtn.WhileFront:
                                {
                                    aa += 15;
                                }
                                break;
                            case SetMouseBtn.WhileBehind:
                                {
                                    aa += 20;
                                }
                                break;
                            case SetMouseBtn.SwitchFront:
                                {
                                    aa += 25;
                                }
                                break;
                            case SetMouseBtn.SwitchBehind:
                                {
                                    aa += 30;
                                }
                                break;
                            case SetMouseBtn.Profile:
                                {
                                    aa += 35;
                                }
                                break;
                        }
                        // Only a macro with items is uploaded. The recording hooks are stopped
                        // first so nothing is added mid-upload; then the items are serialized and
                        // MacroCreate sends the header that starts the DownForFW exchange.
                        if (((EmpMarco)this.cmb_MarcoList.listbox.SelectedItem).Litem.Count > 0)
                        {
                            this.StopMacroHook();
                            this.MacroItemToBuff();
                            this.MacroCreate();
                        }
                        else
                        {
                            MessageBoxs2 message = new MessageBoxs2("宏名称或宏信息不能为空！");
                            message.ShowDialog();
                        }

                        break;
                    case CurSettingPage.KBPressHotKey:
                        if (txt_HotkeyName.Text.Length < 1)
                        {
                            MessageBoxs2 message2 = new MessageBoxs2("宏名称或宏信息不能为空！");
                            message2.ShowDialog();
                        }
                        // An empty box, or the placeholder text that txt_Hotkey_PreviewKeyUp sets,
                        // leaves MouseKeyVar as it was.
                        if (txt_Hotkey.Text.Length > 0 && !txt_Hotkey.Text.Contains("无"))
                        {
                            this.hotkeyStr = this.txt_Hotkey.Text;
                            MouseKeyVar[0] = 0xfd;
                            // Byte 1 is the modifier mask from the text and byte 2 the key after
                            // the last '+': for text "X + Y + A" the last part " A" trims to "A".
                            MouseKeyVar[1] = MouseDefinedManage.getModifyData(hotkeyStr);
                            String[] keys = hotkeyStr.Split('+');

                            MouseKeyVar[2] = MouseDefinedManage.getNormalData(keys[keys.Length - 1].Trim());

                            MouseKeyVar[3] = 0;
                            byte mHotkeyId = 0;
                            // If the profile already carries a known hotkey id, that record is
                            // updated and the id reused. Otherwise a new id is created; if that
                            // fails, a new zero array is returned while MouseKeyVar keeps the
                            // bytes written above.
                            if (HotkeyManage.IsExits(mProfile_entity[4]))
                            {
                                HotkeyManage.SaveForDb(mProfile_entity[4], this.txt_HotkeyName.Text, this.txt_Hotkey.Text);
                                if (MouseKeyVar[0] == 0xfd)
                                {
                                    MouseKeyVar[4] = mProfile_entity[4];
                                }
                            }
                            else
                            {
                                if (!HotkeyManage.CreateHotkeyId(ref mHotkeyId, this.txt_HotkeyName.Text, this.txt_Hotkey.Text))
                                {
                                    return new Byte[5];
                                }
                                MouseKeyVar[4] = mHotkeyId;
                            }
                        }
                        break;
                    case CurSettingPage.MousePKey:
                        // Each checked radio writes its code. If none is checked, byte 0 keeps
                        // whatever the shared array held before.
                        for (int i = 0; i < this.listRdo_MousePKey.Count; i++)
                        {
                            RadioButton temp = this.listRdo_MousePKey[i];
                            if (temp.IsChecked == true)
                            {
                                switch (temp.Name)
                                {
                                    case "rd_clickLeft":
                                        MouseKeyVar[0] = 0xb0;
                                        break;
                                    case "rd_clickright":
                                        MouseKeyVar[0] = 0xb1;
                                        break;
                                    case "rd_clickMiddle":
                                        MouseKeyVar[0] = 0xb2;
                                        break;
                                    case "rd_front":
                                        MouseKeyVar[0] = 0xb3;
                                        break;
                                    case "rd_return":
                                        MouseKeyVar[0] = 0xb4;
                                        break;
                                    case "rd_upDPI":
                                        MouseKeyVar[0] = 0xc4;
                                        break;
                                    case "rd_downDPI":
                                        MouseKeyVar[0] = 0xc5;
                                        break;
                                    case "rd_defaultDPI":
                                        MouseKeyVar[0] = 0xcd;
                                        break;
                                    case "rd_DpiWhile":
                                        MouseKeyVar[0] = 0xc1;
                                        break;
                                    case "rd_fn":
                                        MouseKeyVar[0] = 0xb5;
                                        break;
                                    case "rd_upWhile":
                                        MouseKeyVar[0] = 0xb5;
                                        break;
                                    case "rd_downWhile":
                                        MouseKeyVar[0] = 0xb6;
                                        break;
                                    case "rd_leftWhile":
                                        MouseKeyVar[0] = 0xb7;
                                        break;
                                    case "rd_rightWhile":
                                        MouseKeyVar[0] = 0xb8;
                                        break;
                                    case "rd_doubleClick":
                                        MouseKeyVar[0] = 0xb9;
                                        break;
                                }
                            }
                        }
                        MouseKeyVar[1] = 0;
                        MouseKeyVar[2] = 0;
                        MouseKeyVar[3] = 0;
                        MouseKeyVar[4] = 0;
                        break;
                    case CurSettingPage.HOTKEY:
                        // Built-in shortcuts use 0xfd with hotkey id 0, the case that
                        // GetKBHotkeyInfo matches by bytes 1 to 3: byte 1 is a modifier mask and
                        // bytes 2 and 3 are keys.
                        MouseKeyVar[0] = 0xfd;
                        MouseKeyVar[1] = 0;
                        MouseKeyVar[2] = 0;
                        MouseKeyVar[3] = 0;
                        MouseKeyVar[4] = 0;
                        for (int i = 0; i < this.listRdo_HOTKEY.Count; i++)
                        {
                            RadioButton temp = this.listRdo_HOTKEY[i];
                            if (temp.IsChecked == true)
                            {

                                switch (temp.Name)
                                {
                                    case "rd_CloseWin":
                                        MouseKeyVar[1] = 0x04;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("F4");
                                        break;
                                    case "rd_MaxWin":
                                        MouseKeyVar[1] = 0x04;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("Space");
                                        MouseKeyVar[3] = MouseDefinedManage.getNormalData("X");
                                        break;
                                    case "rd_MinWin":
                                        MouseKeyVar[1] = 0x04;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("Space");
                                        MouseKeyVar[3] = MouseDefinedManage.getNormalData("N");
                                        break;
                                    case "rd_ShowDesktop":
                                        MouseKeyVar[1] = 0x08;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("D");
                                        break;
                                    case "rd_browseNext":
                                        MouseKeyVar[1] = 0x01;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("Tab");
                                        break;
                                    case "rd_browseFront":
                                        MouseKeyVar[1] = 0x03;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("Tab");
                                        break;
                                    // Enlarge and Shrink replace 0xfd with their own codes, as
                                    // ShowTabAndSer expects.
                                    case "rd_Enlarge":
                                        MouseKeyVar[0] = 0xce;
                                        break;
                                    case "rd_Shrink":
                                        MouseKeyVar[0] = 0xcf;
                                        break;

                                    case "rd_Recover":
                                        MouseKeyVar[1] = 0x01;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("0");
                                        break;
                                    case "rd_Copy":
                                        MouseKeyVar[1] = 0x01;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("C");
                                        break;
                                    case "rd_Cut":
                                        MouseKeyVar[1] = 0x01;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("X");
                                        break;
                                    case "rd_Paste":
                                        MouseKeyVar[1] = 0x01;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("V");
                                        break;
                                    case "rd_Repeal":
                                        MouseKeyVar[1] = 0x01;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("Z");
                                        break;
                                    case "rd_Reform":
                                        MouseKeyVar[1] = 0x01;
                                        MouseKeyVar[2] = MouseDefinedManage.getNormalData("Y");
                                        break;
                                }
                            }
                        }
                        break;
                    case CurSettingPage.MULTIMEDIA:
                        for (int i = 0; i < this.listRdo_MULTIMEDIA.Count; i++)
                        {
                            RadioButton temp = this.listRdo_MULTIMEDIA[i];
                            if (temp.IsChecked == true)
                            {
                                switch (temp.Name)
                                {
                                    case "rd_ActionAndStop":
                                        MouseKeyVar[0] = 0x93;
                                        break;
                                    case "rd_Stop":
                                        MouseKeyVar[0] = 0x94;
                                        break;
                                    case "rd_FrontPiece":
                                        MouseKeyVar[0] = 0x95;
                                        break;
                                    case "rd_NextPiece":
                                        MouseKeyVar[0] = 0x96;
                                        break;
                                    case "rd_AddVolume":
                                        MouseKeyVar[0] = 0x90;
                                        break;
                                    case "rd_SubVolume":
                                        MouseKeyVar[0] = 0x91;
                                        break;
                                    case "rd_Mute":
                                        MouseKeyVar[0] = 0x92;
                                        break;

                                }
                            }
                        }
                        MouseKeyVar[1] = 0;
                        MouseKeyVar[2] = 0;
                        MouseKeyVar[3] = 0;
                        MouseKeyVar[4] = 0;
                        break;
                    case CurSettingPage.QUICKLAUNCH:
                        // Each launch radio writes its code with zero arguments; if none is
                        // checked, the array keeps its previous bytes.
                        for (int i = 0; i < this.listRdo_QUICKLAUNCH.Count; i++)
                        {
                            RadioButton temp = this.listRdo_QUICKLAUNCH[i];
                            if (temp.IsChecked == true)
                            {
                                switch (temp.Name)
                                {
                                    case "rd_ActionBrowse":
                                        MouseKeyVar[0] = 0xa3;
                                        MouseKeyVar[1] = 0;
                                        MouseKeyVar[2] = 0;
                                        MouseKeyVar[3] = 0;
                                        MouseKeyVar[4] = 0;
                                        break;
                                    case "rd_ActionMedia":
                                        MouseKeyVar[0] = 0xa0;
                                        MouseKeyVar[1] = 0;
                                        MouseKeyVar[2] = 0;
                                        MouseKeyVar[3] = 0;
                                        MouseKeyVar[4] = 0;
                                        break;
                                    case "rd_ActionCalculator":
                                        MouseKeyVar[0] = 0xa4;
                                        MouseKeyVar[1] = 0;
                                        MouseKeyVar[2] = 0;
                                        MouseKeyVar[3] = 0;
                                        MouseKeyVar[4] = 0;
                                        break;
                                    case "rd_Define":
                                        MouseKeyVar[0] = 0xc7;
                                        MouseKeyVar[1] = 2;
                                        MouseKeyVar[3] = 0;
                                        MouseKeyVar[4] = 0;
                                        break;
                                }
                            }
                        }
                        break;
                    case CurSettingPage.NULL:
                        break;
                    case CurSettingPage.DEFAULTFUNCTION:
                        break;
                    default:
                        break;
                }

                mProfile_entity = UserDefinedForm.MouseKeyVar;
            }
            catch (Exception ex)
            {
            }
            // The returned array is the shared static, so a later write by any instance changes
            // what every caller holds.
            return UserDefinedForm.MouseKeyVar;
        }

        #region 动态设置HOOK
        /// <summary>
        /// Appends a plain item of the given type to the edited list.
        /// </summary>
        public bool addItem(MacroItemType it)
        {
            LayerItem item = new LayerItem(it, "Down", 0);

            EmpObjec.Litem.Add(item);

            return true;
        }

        #endregion

        #region MouseContol


        /// <summary>
        /// Hover look: the sender's background becomes the active select-box image.
        /// </summary>
        private void tb_Text1_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid gd = sender as Grid;

            Image mg = new Image();

            ImageBrush ib = new ImageBrush();

            ib.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/SelectBox color-select-active.png", UriKind.Absolute));

            gd.Background = ib;
        }

        /// <summary>
        /// Restores a transparent background and grey text when the pointer leaves.
        /// </summary>
        private void tb_Text1_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            tb.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            tb.Foreground = new SolidColorBrush(Color.FromArgb(255, 97, 97, 97));
        }

        /// <summary>
        /// Pressed look: the press image and lighter text.
        /// </summary>
        private void tb_Text1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;

            ImageBrush ib = new ImageBrush();

            ib.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/SelectBox color-select-press.png", UriKind.Absolute));

            tb.Background = ib;

            tb.Foreground = new SolidColorBrush(Color.FromArgb(255, 180, 174, 174));
        }

        private void tb_Text1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Hover image on a side tab; Grid_MouseLeave restores the colours by recomputing every tab
        /// from mCurSettingPage.
        /// </summary>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid gd = sender as Grid;

            ImageBrush ib = new ImageBrush();

            ib.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/zdy_btn_002_sel.png", UriKind.Absolute));

            gd.Background = ib;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid gd = sender as Grid;

            this.thisDataSource.setTabColor(mCurSettingPage);
        }

        /// <summary>
        /// Switches page from a side tab's Tag, which must be one of the six page names. Clicks are
        /// ignored while recording, so the page stays on the macro being recorded.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.isActionMarco)
            {
                Grid gd = sender as Grid;
                switch (gd.Tag.ToString())
                {
                    case "MACRO":
                        this.tabControl.SelectedItem = MACRO;
                        this.mCurSettingPage = CurSettingPage.MACRO;
                        break;
                    case "KBPressHotKey":
                        this.tabControl.SelectedItem = KBPressHotKey;
                        this.mCurSettingPage = CurSettingPage.KBPressHotKey;
                        break;
                    case "MousePKey":
                        this.tabControl.SelectedItem = MousePKey;
                        this.mCurSettingPage = CurSettingPage.MousePKey;
                        break;
                    case "HOTKEY":
                        this.tabControl.SelectedItem = HOTKEY;
                        this.mCurSettingPage = CurSettingPage.HOTKEY;
                        break;
                    case "MULTIMEDIA":
                        this.tabControl.SelectedItem = MULTIMEDIA;
                        this.mCurSettingPage = CurSettingPage.MULTIMEDIA;
                        break;
                    case "QUICKLAUNCH":
                        this.tabControl.SelectedItem = QUICKLAUNCH;
                        this.mCurSettingPage = CurSettingPage.QUICKLAUNCH;
                        break;
                }
                this.thisDataSource.setTabColor(mCurSettingPage);
            }
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Cancel. If the window opened on a macro page and the list is empty, MouseKeyVar is reset
        /// to the button's own function before closing: index 0 gets 0xb0 like rd_clickLeft, 3 gets
        /// 0xb5 like rd_upWhile, and 7 gets 0xc1 like rd_DpiWhile.
        /// </summary>
        private void button_Copy1_Click(object sender, RoutedEventArgs e)
        {
            if (this.loginPage == CurSettingPage.MACRO && this.listBoxMacroList.Items.Count < 1)
            {
                isRestroe = true;
                for (int i = 0; i < UserDefinedForm.MouseKeyVar.Length; i++)
                {
                    UserDefinedForm.MouseKeyVar[i] = 0;
                }
                // The indices are those the constructor assigns to CurBtnData.
                switch (this.CurBtnData)
                {
                    case 0:
                        UserDefinedForm.MouseKeyVar[0] = 0xb0;
                        break;
                    case 1:
                        UserDefinedForm.MouseKeyVar[0] = 0xb1;
                        break;
                    case 2:
                        UserDefinedForm.MouseKeyVar[0] = 0xb2;
                        break;
                    case 3:
                        UserDefinedForm.MouseKeyVar[0] = 0xb5;
                        break;
                    case 4:
                        UserDefinedForm.MouseKeyVar[0] = 0xb6;
                        break;
                    case 5:
                        UserDefinedForm.MouseKeyVar[0] = 0xb3;
                        break;
                    case 6:
                        UserDefinedForm.MouseKeyVar[0] = 0xb4;
                        break;
                    case 7:
                        UserDefinedForm.MouseKeyVar[0] = 0xc1;
                        break;
                }
            }
            this.Close();
        }

        /// <summary>
        /// Only delay items (event type 0x01) can be edited: their label is hidden and their edit
        /// box shown. TextBox_LostFocus, TextBox_KeyDown and the click handlers swap them back.
        /// </summary>
        private void EditItem()
        {
            LayerItem temp = (LayerItem)this.listBoxMacroList.SelectedItem;
            if (temp != null)
            {
                if (temp.EventType == 0x01)
                {
                    temp.LbIsShow = "Hidden";
                    temp.IsShow = "Visible";
                }
            }
        }

        #endregion

        #region 鼠标键盘监听

        /// <summary>
        /// Low-level keyboard hook callback. The key message is copied out of lParam into
        /// MyComm.mKeyMsg and offered to both the down and the up handler, each of which checks
        /// wParam and ignores the other kind; the list then scrolls to its last item.
        /// </summary>
        private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
        {
            this.MyComm.mKeyMsg = (Common.CommonClass.KeyMSG)System.Runtime.InteropServices.Marshal.PtrToStructure(
                lParam, typeof(Common.CommonClass.KeyMSG));
            KeyBoardDonw(wParam, this.MyComm.mKeyMsg);
            KeyBoardUp(wParam, this.MyComm.mKeyMsg);
            if (this.listBoxMacroList.Items.Count > 0)
            {
                this.listBoxMacroList.ScrollIntoView(this.listBoxMacroList.Items[this.EmpObjec.Litem.Count - 1]);
            }
            return 0;
        }

        /// <summary>
        /// Adds the delay item that goes before each recorded event. CalcTimer.IsCalcing is off for
        /// the first event of a plain recording, so that call only turns it on and no delay
        /// precedes the first item; later calls add one. Define takes CalcTimer.CalcTime,
        /// UserDefined the fixed DefineTime, and Noting adds nothing.
        /// </summary>
        public void CalcDelayTime(DelayTimeType curDelayTimeType, int DefineTime)
        {
            LayerItem tempItem = new LayerItem(MacroItemType.MouseDown, "", 0);
            switch (curDelayTimeType)
            {
                case DelayTimeType.Define:
                    if (CalcTimer.IsCalcing)
                    {
                        tempItem.EventType = 0x01;
                        tempItem.PressType = MacroItemType.TimeOut;
                        tempItem.PressNumber = 1;
                        int tempDelayTime = CalcTimer.CalcTime();
                        tempItem.Sec = tempDelayTime;
                        tempItem.Title = "延迟" + tempDelayTime + "毫秒";
                        if (!this.InsertMacro)
                        {
                            EmpObjec.Litem.Add(tempItem);
                        }
                        else
                        {
                            // In insert mode the delay goes at InsertIndex and the index moves
                            // past it, so the event the caller inserts next lands after it.
                            // Starting at 3, the delay goes to 3, the event to 4, and the next
                            // insert to 5.
                            EmpObjec.Litem.Insert(this.InsertIndex, tempItem);
                            this.InsertIndex++;
                        }
                    }
                    else
                    {
                        CalcTimer.IsCalcing = true;
                    }
                    break;
                case DelayTimeType.UserDefined:
                    {
                        if (CalcTimer.IsCalcing)
                        {
                            tempItem.EventType = 0x01;
                            tempItem.PressType = MacroItemType.TimeOut;
                            tempItem.PressNumber = 1;
                            tempItem.Sec = DefineTime;
                            tempItem.Title = "延迟" + DefineTime + "毫秒";
                            if (!this.InsertMacro)
                            {
                                EmpObjec.Litem.Add(tempItem);
                            }
                            else
                            {
                                EmpObjec.Litem.Insert(this.InsertIndex, tempItem);
                                this.InsertIndex++;
                            }
                        }
                        else
                        {
                            CalcTimer.IsCalcing = true;
                        }
                    }
                    break;
                case DelayTimeType.Noting:
                    break;
            }
        }

        /// <summary>
        /// Low-level mouse hook callback. Messages are recorded only when nCode &gt;= 0, the
        /// pointer is off the macro buttons, and isInsertMacroHook is set. Moves are ignored; left
        /// and right presses and releases become items with button 1 or 2, each after its delay
        /// from CalcDelayTime, and middle-button messages match no case.
        /// </summary>
        private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
        {
            if ((nCode >= 0) && isMacroButton)
            {
                this.MyComm.mMouseMsg = (Common.CommonClass.MouseMSG)System.Runtime.InteropServices.Marshal.PtrToStructure(
                    lParam, typeof(Common.CommonClass.MouseMSG));
                if (isInsertMacroHook)
                {
                    LayerItem tempItem = new LayerItem(MacroItemType.MouseDown, "Down", 0);
                    switch (wParam)
                    {
                        case WM_MOUSEMOVE:
                            break;
                        case WM_LBUTTONDOWN:
                            {
                                this.CalcDelayTime(this.CurDelayTimeType, Convert.ToInt32(this.userSource.DelayTime));
                                tempItem.PressType = MacroItemType.MouseDown;
                                tempItem.EventType = 0x04;
                                tempItem.PressNumber = 1;
                                tempItem.FwValue = 0x01;
                                tempItem.Title = "按下鼠标左键";
                                if (!this.InsertMacro)
                                {
                                    EmpObjec.Litem.Add(tempItem);
                                }
                                else
                                {
                                    EmpObjec.Litem.Insert(InsertIndex, tempItem);
                                    InsertIndex++;
                                }
                            }
                            break;
                        case WM_LBUTTONUP:
                            {
                                this.CalcDelayTime(this.CurDelayTimeType, Convert.ToInt32(this.userSource.DelayTime));
                                tempItem.PressType = MacroItemType.MouseUp;
                                tempItem.EventType = 0x05;
                                tempItem.PressNumber = 1;
                                tempItem.FwValue = 0x01;
                                tempItem.Title = "抬起鼠标左键";
                                if (!this.InsertMacro)
                                {
                                    EmpObjec.Litem.Add(tempItem);
                                }
                                else
                                {
                                    EmpObjec.Litem.Insert(InsertIndex, tempItem);
                                    InsertIndex++;
                                }
                            }
                            break;
                        case WM_RBUTTONDOWN:
                            {
                                this.CalcDelayTime(this.CurDelayTimeType, Convert.ToInt32(this.userSource.DelayTime));
                                tempItem.PressType = MacroItemType.MouseDown;
                                tempItem.EventType = 0x04;
                                tempItem.FwValue = 0x02;
                                tempItem.Title = "按下鼠标右键";
                                if (!this.InsertMacro)
                                {
                                    EmpObjec.Litem.Add(tempItem);
                                }
                                else
                                {
                                    EmpObjec.Litem.Insert(InsertIndex, tempItem);
                                    InsertIndex++;
                                }
                            }
                            break;
                        case WM_RBUTTONUP:
                            {
                                this.CalcDelayTime(this.CurDelayTimeType, Convert.ToInt32(this.userSource.DelayTime));
                                tempItem.PressType = MacroItemType.MouseDown;
                                tempItem.EventType = 0x05;
                                tempItem.FwValue = 0x02;
                                tempItem.Title = "抬起鼠标右键键";
                                if (!this.InsertMacro)
                                {
                                    EmpObjec.Litem.Add(tempItem);
                                }
                                else
                                {
                                    EmpObjec.Litem.Insert(InsertIndex, tempItem);
                                    InsertIndex++;
                                }
                            }
                            break;
                    }
                }
            }
            // Keeps the newest item in view.
            if (this.listBoxMacroList.Items.Count > 0)
            {
                this.listBoxMacroList.ScrollIntoView(this.listBoxMacroList.Items[this.EmpObjec.Litem.Count - 1]);
            }
            return 0;
        }

        /// <summary>
        /// Records key presses. wParam 0x100 and 0x104 are WM_KEYDOWN and WM_SYSKEYDOWN, the latter
        /// sent while Alt is held. EnabledASCode filters out repeats of a held key and three fixed
        /// codes; otherwise the delay is added, followed by the press with the key's device code
        /// from ConventCode.
        /// </summary>
        private void KeyBoardDonw(int wParam, Common.CommonClass.KeyMSG m)
        {
            if ((wParam == 0x100) || (wParam == 0x104))
            {
                if (this.EnabledASCode(this.MyComm.mKeyMsg.vkCode) > 0)
                {
                }
                else
                {
                    LayerItem tempItem = new LayerItem(MacroItemType.MouseDown, "Down", 0);
                    CalcDelayTime(this.CurDelayTimeType, Convert.ToInt32(this.userSource.DelayTime));
                    tempItem.PressType = MacroItemType.KeyDown;
                    tempItem.EventType = 0x02;
                    tempItem.PressNumber = 2;
                    tempItem.FwValue = ConventKeys.ConventCode((byte)m.vkCode);
                    tempItem.Title = "按下" + ((System.Windows.Forms.Keys)m.vkCode).ToString() + "键";
                    if (!this.InsertMacro)
                    {
                        EmpObjec.Litem.Add(tempItem);
                    }
                    else
                    {
                        EmpObjec.Litem.Insert(InsertIndex, tempItem);
                        InsertIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// 0x101 and 0x105 are WM_KEYUP and WM_SYSKEYUP. The key leaves the held set so its next
        /// press is recorded again; releases themselves are not filtered.
        /// </summary>
        private void KeyBoardUp(int wParam, Common.CommonClass.KeyMSG m)
        {
            if ((wParam == 0x101) || (wParam == 0x105))
            {
                this.AscDoublieEnabeld.Remove(this.AscDoublieEnabeld.Find(var => var == m.vkCode));
                LayerItem tempItem = new LayerItem(MacroItemType.MouseDown, "Down", 0);
                this.CalcDelayTime(this.CurDelayTimeType, Convert.ToInt32(this.userSource.DelayTime));
                tempItem.PressType = MacroItemType.KeyUP;
                tempItem.EventType = 0x03;
                tempItem.PressNumber = 1;
                tempItem.FwValue = ConventKeys.ConventCode((byte)m.vkCode);
                tempItem.Title = "放开" + ((System.Windows.Forms.Keys)m.vkCode).ToString() + "键";
                if (!this.InsertMacro)
                {
                    EmpObjec.Litem.Add(tempItem);
                }
                else
                {
                    EmpObjec.Litem.Insert(InsertIndex, tempItem);
                    InsertIndex++;
                }
            }
        }

        #endregion

        /// <summary>
        /// Removes both hooks and stops the delay timer, so a later plain recording starts without
        /// a leading delay. isInsertMacroHook ends as the opposite of the mouse unhook result,
        /// because the keyboard result is overwritten.
        /// </summary>
        public void StopMacroHook()
        {
            this.IsDoublieUpDelay = true;
            this.isInsertMacroHook = MyComm.UnInsertKBHook() ? false : true;
            this.isInsertMacroHook = MyComm.UnInsertMouseHook() ? false : true;
            CalcTimer.IsCalcing = false;
        }

        /// <summary>
        /// Shared by the start/stop button and bt_insertItem; each click toggles recording, and a
        /// macro must be selected. Insert records after the selected item at SelectedIndex + 1, so
        /// with nothing selected it inserts at 0, and it turns the timer on so the first inserted
        /// event gets a delay too.
        /// </summary>
        private void bt_Macro_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.cmb_MarcoList.listbox.Text.Length < 1)
            {
                MessageBoxs2 message = new MessageBoxs2("宏名称或宏信息不能为空！");
                message.ShowDialog();
                return;
            }
            Button bt = (Button)sender;
            if (bt.Name == "bt_insertItem")
            {
                CalcTimer.IsCalcing = true;
                this.InsertMacro = true;
                this.InsertIndex = this.listBoxMacroList.SelectedIndex + 1;
            }
            else
            {
                this.InsertMacro = false;
            }
            if (this.cmb_MarcoList.listbox.Text.Length >= 0)
            {
                // Stopping: the controls come back, the hooks are removed, and the icon returns to
                // its idle image.
                if (this.isActionMarco)
                {
                    setCtrlStatus(true);
                    this.isActionMarco = false;
                    this.StopMacroHook();
                    this.Strat_Stop.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/zdyn_icon_007_nor.png", UriKind.Absolute));
                }
                else
                {
                    // Starting: the editing controls are locked, the list is cleared unless
                    // inserting, and any old hooks are removed before the new ones go in, so
                    // callbacks are not doubled.
                    setCtrlStatus(false);
                    if (!this.InsertMacro && EmpObjec.Litem != null)
                    {
                        EmpObjec.Litem.Clear();
                    }
                    this.listBoxMacroList.ItemsSource = EmpObjec.Litem;
                    this.isActionMarco = true;
                    this.Strat_Stop.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/zdyn_icon_007_pre.png", UriKind.Absolute));
                    MyComm.UnInsertKBHook();
                    this.isInsertMacroHook = MyComm.InsertKBHook(KeyboardHookProc);
                    MyComm.UnInsertMouseHook();
                    this.isInsertMacroHook = MyComm.InsertMouseHook(MouseHookProc);
                }
            }
            else
            {
                MessageBoxs2 message = new MessageBoxs2("请选择宏名称！");
                message.ShowDialog();
            }
        }

        /// <summary>
        /// Returns 1 when a key-down should be skipped: for three fixed codes, and for a code
        /// already held, which is how auto-repeat is ignored. A code seen for the first time is
        /// added to the held set, even one of the three fixed codes.
        /// </summary>
        private int EnabledASCode(int Code)
        {
            int returnItem = 0;
            if (Code == (0xff))
            {
                returnItem = 0x01;
            }
            if (Code == 0xeb)
            {
                returnItem = 0x01;
            }
            if (Code == 0xc1)
            {
                returnItem = 0x01;
            }
            if (this.AscDoublieEnabeld.Exists(var => var == Code))
            {
                returnItem = 0x01;
            }
            else
            {
                this.AscDoublieEnabeld.Add(Code);
            }
            return returnItem;
        }

        /// <summary>
        /// Removes the selected item; if the selection is lost while items remain, the last one is
        /// selected.
        /// </summary>
        private void DeleteSingleItem()
        {
            if (this.listBoxMacroList.SelectedIndex > -1)
            {
                int index = this.listBoxMacroList.SelectedIndex;
                this.EmpObjec.Litem.RemoveAt(this.listBoxMacroList.SelectedIndex);
                if (this.listBoxMacroList.Items.Count > 0 && this.listBoxMacroList.SelectedIndex == -1)
                {
                    this.listBoxMacroList.SelectedIndex = this.listBoxMacroList.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Handles both move buttons by name, removing the item and inserting it one place away.
        /// Moving index 2 down in [a,b,c,d,e]: removing gives [a,b,d,e], and inserting at 3 gives
        /// [a,b,d,c,e]. The first item cannot move up and the last cannot move down.
        /// </summary>
        private void bt_MoveUp_Click(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            if (bt.Name == "bt_moveUp")
            {
                if (this.listBoxMacroList.SelectedIndex > 0)
                {
                    int index = this.listBoxMacroList.SelectedIndex;
                    index--;
                    LayerItem temp = this.EmpObjec.Litem[this.listBoxMacroList.SelectedIndex];
                    this.EmpObjec.Litem.RemoveAt(this.listBoxMacroList.SelectedIndex);
                    this.EmpObjec.Litem.Insert(index, temp);
                    this.listBoxMacroList.SelectedIndex = index;
                    this.listBoxMacroList.ScrollIntoView(this.listBoxMacroList.SelectedItem);
                }
            }
            if (bt.Name == "bt_moveDown")
            {
                if (this.listBoxMacroList.SelectedIndex > -1 && this.listBoxMacroList.SelectedIndex != this.listBoxMacroList.Items.Count - 1)
                {
                    int index = this.listBoxMacroList.SelectedIndex;
                    index++;

                    LayerItem temp = this.EmpObjec.Litem[this.listBoxMacroList.SelectedIndex];
                    this.EmpObjec.Litem.RemoveAt(this.listBoxMacroList.SelectedIndex);
                    this.EmpObjec.Litem.Insert(index, temp);

                    this.listBoxMacroList.SelectedIndex = index;
                    this.listBoxMacroList.ScrollIntoView(this.listBoxMacroList.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Shared Checked handler for the three delay radios. Recorded timing also resets the bound
        /// delay box to 50; the fixed option keeps the box value for CalcDelayTime.
        /// </summary>
        private void rd_MarkDelay_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton temp = (RadioButton)sender;

            switch (temp.Name)
            {
                case "rd_MarkDelay":
                    this.CurDelayTimeType = DelayTimeType.Define;
                    this.userSource.DelayTime = (50).ToString();
                    break;
                case "rd_DefineDelay":
                    this.CurDelayTimeType = DelayTimeType.UserDefined;
                    break;
                case "rd_NullDelay":
                    this.CurDelayTimeType = DelayTimeType.Noting;
                    break;
            }
        }

        /// <summary>
        /// True when any listed macro has exactly this name, case included.
        /// </summary>
        private bool IsExitsMarco(string name)
        {
            bool IsExits = false;
            for (int i = 0; i < this.MarcoNames.Count; i++)
            {
                if (this.MarcoNames[i].Name == name)
                {
                    IsExits = true;
                }
            }
            return IsExits;
        }

        /// <summary>
        /// At 127 listed macros it gives up, setting 128 and returning false; otherwise
        /// MacroManage.AlloId picks an id from those in use.
        /// </summary>
        private bool CreateMarcoId(ref byte marcoID)
        {
            List<int> Id_All = new List<int>();
            for (int i = 0; i < this.MarcoNames.Count; i++)
            {
                Id_All.Add(Convert.ToInt32(this.MarcoNames[i].MarcoId));
            }
            if (this.MarcoNames.Count >= 127)
            {
                marcoID = 128;
                return false;
            }
            else
            {
                int temp = MacroManage.AlloId(Id_All);
                marcoID = (byte)temp;
                return true;
            }
        }

        private void ClearItem()
        {
            if (this.EmpObjec.Litem != null)
            {
                this.EmpObjec.Litem.Clear();
            }
        }

        private bool DelMacro(int ID)
        {
            byte[] PackBuf = new byte[65];
            PackBuf[1] = CommandManager.CMD_DELETE_MACRO;
            PackBuf[2] = (byte)ID;
            return MainWindow._MouseHid.SendToDevice64(PackBuf, false, 1);
        }

        /// <summary>
        /// Id 0 means a built-in shortcut: bytes 1 to 3 are compared with fixed patterns to check
        /// the matching radio, and the HOTKEY page is returned whether or not one matched. Any
        /// other id is looked up in the local hotkey store to fill the name and key text, and the
        /// recorded-key page is returned even when no row exists.
        /// </summary>
        public CurSettingPage GetKBHotkeyInfo(byte mId, byte[] mData, MouseUserDefined thisMouseUserFrom)
        {
            if (mId == 0)
            {
                // For example, byte 1 of 4 with byte 2 equal to the F4 code checks rd_CloseWin.
                if (mData[1] == 4 && mData[2] == MouseDefinedManage.getNormalData("F4"))
                {
                    this.rd_CloseWin.IsChecked = true;
                }
                if (mData[1] == 4 && mData[2] == MouseDefinedManage.getNormalData("Space") && mData[3] == MouseDefinedManage.getNormalData("X"))
                {
                    this.rd_MaxWin.IsChecked = true;
                }
                if (mData[1] == 4 && mData[2] == MouseDefinedManage.getNormalData("Space") && mData[3] == MouseDefinedManage.getNormalData("N"))
                {
                    this.rd_MinWin.IsChecked = true;
                }
                if (mData[1] == 8 && mData[2] == MouseDefinedManage.getNormalData("D"))
                {
                    this.rd_ShowDesktop.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == MouseDefinedManage.getNormalData("Tab"))
                {
                    this.rd_browseNext.IsChecked = true;
                }
                if (mData[1] == 3 && mData[2] == MouseDefinedManage.getNormalData("Tab"))
                {
                    this.rd_browseFront.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == 0xb5)
                {
                    this.rd_Enlarge.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == 0xb6)
                {
                    this.rd_Shrink.IsChecked = true;
                }

                if (mData[1] == 1 && mData[2] == MouseDefinedManage.getNormalData("0"))
                {
                    this.rd_Recover.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == MouseDefinedManage.getNormalData("C"))
                {
                    this.rd_Copy.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == MouseDefinedManage.getNormalData("X"))
                {
                    this.rd_Cut.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == MouseDefinedManage.getNormalData("V"))
                {
                    this.rd_Paste.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == MouseDefinedManage.getNormalData("Z"))
                {
                    this.rd_Repeal.IsChecked = true;
                }
                if (mData[1] == 1 && mData[2] == MouseDefinedManage.getNormalData("Y"))
                {
                    this.rd_Reform.IsChecked = true;
                }
                return CurSettingPage.HOTKEY;
            }
            DataTable dt = HotkeyManage.GetHotkeyIdInfo(mId);
            if (dt.Rows.Count > 0)
            {
                this.txt_HotkeyName.Text = dt.Rows[0]["HotkeyName"].ToString();
                this.txt_Hotkey.Text  = dt.Rows[0]["HotkeyStr"].ToString();
            }
            return CurSettingPage.KBPressHotKey;
        }

        /// <summary>
        /// 获取快捷键字符的修饰键值
        /// </summary>
        public byte getModifyData()
        {
            // Sums the modifier bits found by name in the hotkey text: Ctrl 0x01, Shift 0x02, Alt
            // 0x04. Text holding Ctrl and Alt gives 0x05; matching is by substring, so the order
            // of the names does not matter.
            byte byteTemp = 0;
            if (this.txt_Hotkey.Text.Contains("Shift"))
            {
                byteTemp += 0x02;
            }
            if (this.txt_Hotkey.Text.Contains("Alt"))
            {
                byteTemp += 0x04;
            }
            if (this.txt_Hotkey.Text.Contains("Ctrl"))
            {
                byteTemp += 0x01;
            }
            return byteTemp;
        }

        private void rd_clickLeft_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// 显示确定按钮
        /// </summary>
        private void rd_click_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Makes the radios of all four function tabs act as one group: every radio except the
            // clicked one, matched by name, is unchecked, so only one function stays chosen across
            // tabs.
            RadioButton rd = (RadioButton)sender;
            this.btn_Apply.Visibility = Visibility.Visible;

            for (int i = 0; i < this.listRdo_MousePKey.Count; i++)
            {
                RadioButton temp = this.listRdo_MousePKey[i];
                if (rd.Name != temp.Name)
                {
                    temp.IsChecked = false;
                }
            }
            for (int i = 0; i < this.listRdo_HOTKEY.Count; i++)
            {
                RadioButton temp = this.listRdo_HOTKEY[i];
                if (rd.Name != temp.Name)
                {
                    temp.IsChecked = false;
                }
            }
            for (int i = 0; i < this.listRdo_MULTIMEDIA.Count; i++)
            {
                RadioButton temp = this.listRdo_MULTIMEDIA[i];
                if (rd.Name != temp.Name)
                {
                    temp.IsChecked = false;
                }
            }
            for (int i = 0; i < this.listRdo_QUICKLAUNCH.Count; i++)
            {
                RadioButton temp = this.listRdo_QUICKLAUNCH[i];
                if (rd.Name != temp.Name)
                {
                    temp.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Only radios in these lists are seen by SetVar, by the cross-tab unchecking and by the
        /// Apply visibility check.
        /// </summary>
        public void ListAddRadio()
        {
            this.listRdo_MousePKey.Add(rd_clickLeft);
            this.listRdo_MousePKey.Add(rd_clickright);
            this.listRdo_MousePKey.Add(rd_clickMiddle);
            this.listRdo_MousePKey.Add(rd_return);
            this.listRdo_MousePKey.Add(rd_front);
            this.listRdo_MousePKey.Add(rd_upDPI);
            this.listRdo_MousePKey.Add(rd_downDPI);
            this.listRdo_MousePKey.Add(rd_doubleClick);
            this.listRdo_MousePKey.Add(rd_defaultDPI);
            this.listRdo_MousePKey.Add(rd_DpiWhile);
            this.listRdo_MousePKey.Add(rd_upWhile);
            this.listRdo_MousePKey.Add(rd_downWhile);
            this.listRdo_MousePKey.Add(rd_leftWhile);
            this.listRdo_MousePKey.Add(rd_rightWhile);

            this.listRdo_HOTKEY.Add(rd_CloseWin);
            this.listRdo_HOTKEY.Add(rd_MaxWin);
            this.listRdo_HOTKEY.Add(rd_MinWin);
            this.listRdo_HOTKEY.Add(rd_ShowDesktop);
            this.listRdo_HOTKEY.Add(rd_browseNext);
            this.listRdo_HOTKEY.Add(rd_browseFront);
            this.listRdo_HOTKEY.Add(rd_Enlarge);
            this.listRdo_HOTKEY.Add(rd_Shrink);
            this.listRdo_HOTKEY.Add(rd_Recover);
            this.listRdo_HOTKEY.Add(rd_Copy);
            this.listRdo_HOTKEY.Add(rd_Cut);
            this.listRdo_HOTKEY.Add(rd_Paste);
            this.listRdo_HOTKEY.Add(rd_Repeal);
            this.listRdo_HOTKEY.Add(rd_Reform);

            this.listRdo_MULTIMEDIA.Add(rd_ActionAndStop);
            this.listRdo_MULTIMEDIA.Add(rd_Stop);
            this.listRdo_MULTIMEDIA.Add(rd_FrontPiece);
            this.listRdo_MULTIMEDIA.Add(rd_NextPiece);
            this.listRdo_MULTIMEDIA.Add(rd_AddVolume);
            this.listRdo_MULTIMEDIA.Add(rd_SubVolume);
            this.listRdo_MULTIMEDIA.Add(rd_Mute);

            this.listRdo_QUICKLAUNCH.Add(rd_ActionBrowse);
            this.listRdo_QUICKLAUNCH.Add(rd_ActionMedia);
            this.listRdo_QUICKLAUNCH.Add(rd_ActionCalculator);
        }

        /// <summary>
        /// 宏名发生改变时回传数据
        /// </summary>
        private void cmb_MarcoName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Makes the selected macro the one being edited and shows its items. It asks the
            // device for the macro's body unless the id is lastSelectPID, then shows the stored
            // delay type and delay.
            if (this.cmb_MarcoList.listbox.SelectedItem != null)
            {
                try
                {
                    this.EmpObjec = (EmpMarco)this.cmb_MarcoList.listbox.SelectedItem;
                    this.listBoxMacroList.ItemsSource = this.EmpObjec.Litem;
                    int temp = this.EmpObjec.MarcoId;
                    byte p_id = (byte)temp;
                    byte[] PackBuf = new byte[65];
                    PackBuf[1] = CommandManager.CMD_READ_MACRO;
                    PackBuf[2] = 1;
                    PackBuf[3] = p_id;
                    // The HID buffer is emptied before the request, so MacroDataListInit parses
                    // only this macro's reply.
                    if (temp != this.lastSelectPID)
                    {
                        MainWindow._MouseHid.myMouseMacroData.Clear();

                        MainWindow._MouseHid.SendToDevice64(PackBuf, false, 1);
                    }

                    int TimeType = this.EmpObjec.TimeType;
                    int Delaytime = this.EmpObjec.DelayTime;
                    // Types 0, 1 and 2 are the values getCheckedType gives for the three radios.
                    // Checking rd_MarkDelay resets the box to 50, so the stored delay is written
                    // after the radio.
                    switch (TimeType)
                    {
                        case 0:
                            this.rd_MarkDelay.IsChecked = true;
                            break;
                        case 1:
                            this.rd_DefineDelay.IsChecked = true;
                            break;
                        case 2:
                            this.rd_NullDelay.IsChecked = true;
                            break;
                    }
                    this.txt_delaySec.Text = Delaytime.ToString();
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Returns the smallest positive id not in use: ids 1, 2 and 4 give 3, and 1, 2 and 3 give
        /// 4. With n macros, at most n of the n + 1 candidates are taken, so the loop always finds
        /// a free one.
        /// </summary>
        public int AlloId()
        {
            List<int> Id_All = new List<int>();
            for (int i = 0; i < this.MarcoNames.Count; i++)
            {
                Id_All.Add(Convert.ToInt32(this.MarcoNames[i].MarcoId.ToString()));
            }
            for (int j = 1; j <= (Id_All.Count + 1); j++)
            {
                if (!Id_All.Contains(j))
                {
                    return j;
                }
            }
            return -1;
        }

        /// <summary>
        /// Serializes the selected macro's items for upload in the layout MacroDataListInit reads
        /// back: a delay as 0x01 followed by its milliseconds high byte then low byte, and every
        /// other item as its event type and FwValue. 500 ms becomes 0x01, 0x01, 0xF4; only the low
        /// 16 bits of a delay survive.
        /// </summary>
        private void MacroItemToBuff()
        {
            int heigh = 0;
            int low = 0;
            // The buffer is rebuilt from scratch; PowerBuffSend then puts the name block in front
            // of it.
            this.ListBoxItemPackList.Clear();
            this.EmpObjec = (EmpMarco)this.cmb_MarcoList.listbox.SelectedItem;

            foreach (LayerItem item in this.EmpObjec.Litem)
            {
                int textData = item.Sec;
                heigh = (byte)(textData >> 8);
                low = (byte)textData;

                if (item.EventType == 0x01)
                {
                    this.ListBoxItemPackList.Add(item.EventType);
                    this.ListBoxItemPackList.Add(heigh);
                    this.ListBoxItemPackList.Add(low);
                }
                else
                {
                    this.ListBoxItemPackList.Add(item.EventType);
                    this.ListBoxItemPackList.Add(item.FwValue);
                }
            }
        }

        /// <summary>
        /// Starts a fresh packet record and sends the header that opens the upload.
        /// </summary>
        private void MacroCreate()
        {
            this.MacroCmdSave.Clear();
            this.PowerBuffSend();
        }

        /// <summary>
        /// Starts an upload: it resets the packet counters DownForFW uses, prepends the name block,
        /// and sends a header whose bytes 3 and 4 give the total length, high byte first, name
        /// block included. 20 item bytes plus 30 make 50, sent as 0 and 50; the device's
        /// acknowledgement then drives DownForFW one packet at a time.
        /// </summary>
        public void PowerBuffSend()
        {
            this.MacroNameItem.MacroID = (int)this.cmb_MarcoList.listbox.SelectedValue;
            this.MacroNameItem.MacroName = this.cmb_MarcoList.listbox.Text;
            this.PackIndex = 0;
            this.PackOffset = 0;

            MacroNameToBuff(MacroNameItem.MacroName, getCheckedType(), Convert.ToInt32(this.txt_delaySec.Text));
            byte[] PackBuf = new byte[65];
            PackBuf[1] = CommandManager.CMD_MACRO_HEADER;
            PackBuf[2] = (byte)this.MacroNameItem.MacroID;
            PackBuf[3] = (byte)(this.ListBoxItemPackList.Count >> 8);
            PackBuf[4] = (byte)this.ListBoxItemPackList.Count;
            MainWindow._MouseHid.SendToDevice64(PackBuf, false, 1);

            this.MacroCmdSave.Add(PackBuf);

            // The name, and the delay type by its radio name together with the delay, are also
            // saved locally under the macro id.
            MacroManage.SaveName(this.MacroNameItem.MacroID, this.MacroNameItem.MacroName);
            MacroManage.SaveForDb(this.MacroNameItem.MacroID, getCheckedName(), Convert.ToInt32(this.txt_delaySec.Text));
        }

        /// <summary>
        /// Name of the checked delay radio, saved to the local store; rd_MarkDelay is the fallback
        /// when none is checked.
        /// </summary>
        private string getCheckedName()
        {
            if (this.rd_MarkDelay.IsChecked == true)
            {
                return this.rd_MarkDelay.Name;
            }
            else if (this.rd_DefineDelay.IsChecked == true)
            {
                return this.rd_DefineDelay.Name;
            }
            else if (this.rd_NullDelay.IsChecked == true)
            {
                return this.rd_NullDelay.Name;
            }

            return this.rd_MarkDelay.Name;
        }

        /// <summary>
        /// 0, 1 or 2 for the three delay radios, and 0 when none is checked; the result goes into
        /// byte 27 of the name block.
        /// </summary>
        private int getCheckedType()
        {
            if (this.rd_MarkDelay.IsChecked == true)
            {
                return 0;
            }
            else if (this.rd_DefineDelay.IsChecked == true)
            {
                return 1;
            }
            else if (this.rd_NullDelay.IsChecked == true)
            {
                return 2;
            }

            return 0;
        }

        /// <summary>
        /// Builds the 30-byte name block: bytes 0 to 26 hold the UTF-8 name, zero padded; byte 27
        /// the delay type; bytes 28 and 29 the delay from ConventKeys.intTo2Bytes. A name longer
        /// than 27 bytes is left out entirely, leaving those bytes zero.
        /// </summary>
        public void MacroNameToBuff(string str, int timeType, int delays)
        {
            byte[] MacroNameByte = new byte[30];
            byte[] outBytes = Encoding.UTF8.GetBytes(str);
            if (outBytes.Length <= 27)
            {
                for (int i = 0; i < outBytes.Length; i++)
                {
                    MacroNameByte[i] = outBytes[i];
                }
            }
            MacroNameByte[27] = (byte)timeType;
            byte[] temp = ConventKeys.intTo2Bytes(delays);
            MacroNameByte[28] = temp[0];
            MacroNameByte[29] = temp[1];
            analysis(MacroNameByte);
            // Inserting at positions 0 to 29 places the block, in order, before the items already
            // in ListBoxItemPackList.
            for (int i = 0; i < MacroNameByte.Length; i++)
            {
                this.ListBoxItemPackList.Insert(i, MacroNameByte[i]);
            }
        }

        private void analysis(byte[] Content)
        {
            int address1 = 0;
            for (int i = 0; i < Content.Length; i++)
            {
                if (Content[i] == 0)
                {
                    break;
                }
                address1++;
            }
            byte[] nameBytes = new byte[address1];
            for (int i = 0; i < nameBytes.Length; i++)
            {
                nameBytes[i] = Content[i];
            }
            string name = Encoding.UTF8.GetString(nameBytes);

            byte[] tempBy = new byte[2];

            tempBy[0] = Content[28];

            tempBy[1] = Content[29];

            int delayValue = BitConverter.ToUInt16(tempBy, 0);
        }

        private void bt_Macro_Copy_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Stops MouseHookProc from recording while the pointer is over a macro button, and shows
        /// the button's tip.
        /// </summary>
        private void bt_Macro_MouseEnter(object sender, MouseEventArgs e)
        {
            this.isMacroButton = false;
            this.bt_Opera_MouseEnter(sender, e);
        }

        /// <summary>
        /// Recording of clicks resumes once the pointer leaves the button.
        /// </summary>
        private void bt_Macro_MouseLeave(object sender, MouseEventArgs e)
        {
            this.isMacroButton = true;
            this.bt_Opera_MouseLeave(sender, e);
        }

        /// <summary>
        /// 判断是否是整数的方法
        /// </summary>
        public static bool isNumberic(string _string)
        {
            // Null or empty is not a number. Char.IsDigit accepts any Unicode decimal digit, not
            // only 0 to 9.
            if (string.IsNullOrEmpty(_string)) return false;
            foreach (char c in _string)
            {
                if (!Char.IsDigit(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Lets only digits into the delay box and caps it at 65535, the largest value the two
        /// delay bytes hold. "6553" plus "9" makes 65539, so the box becomes 65535 and the digit is
        /// dropped.
        /// </summary>
        private void txt_delaySec_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                TextBox temp = (TextBox)sender;
                String tip = temp.Text + e.Text;
                if (Convert.ToInt32(temp.Text + e.Text) >= 65535)
                {
                    temp.Text = "65535";
                    e.Handled = true;
                }
            }
        }

        #region 快捷键SendKey
        /// <summary>
        /// Modifier keys held in the hotkey box, keyed by WPF Key value and holding their display
        /// name; at most one key of each pair is kept.
        /// </summary>
        private Dictionary<int, string> mModifyKey = new Dictionary<int, string>();

        /// <summary>
        /// The single non-modifier key of the combination.
        /// </summary>
        private Dictionary<int, string> mNormal = new Dictionary<int, string>();

        /// <summary>
        /// The last composed hotkey text; SetVar splits it on '+'.
        /// </summary>
        public string hotkeyStr = "";

        /// <summary>
        /// Builds the combination text in txt_Hotkey as keys go down. Auto-repeats and presses
        /// while the box lacks focus change nothing, but the text is still recomposed.
        /// </summary>
        private void txt_Hotkey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool handled = false;

            int vKey;

            // When Alt is pressed, SystemKey is used instead

            if (e.SystemKey != Key.None)//如果alt系统按键不为空 
            {
                handled = true;
                vKey = (int)e.SystemKey;
            }

            else
            {
                vKey = (int)e.Key;
            }

            if ((!e.IsRepeat) && this.txt_Hotkey.IsFocused)
            {

                // Key values 116 to 121 are treated as modifiers in three pairs (116/117, 118/119,
                // 120/121), and a pair keeps only the first key pressed. Pressing a modifier also
                // drops the normal key, and a new normal key replaces the old one.
                if (vKey == 116 || vKey == 117 || vKey == 118 || vKey == 119 || vKey == 120 || vKey == 121)
                {
                    mNormal.Clear();
                    if (vKey == 116 || vKey == 117)
                    {
                        if (!mModifyKey.ContainsKey(116) && (!mModifyKey.ContainsKey(117)))
                        {
                            mModifyKey.Add(vKey, MouseDefinedManage.getKeyName(vKey));
                        }
                    }
                    if (vKey == 118 || vKey == 119)
                    {
                        if (!mModifyKey.ContainsKey(118) && (!mModifyKey.ContainsKey(119)))
                        {
                            mModifyKey.Add(vKey, MouseDefinedManage.getKeyName(vKey));
                        }
                    }
                    if (vKey == 120 || vKey == 121)
                    {
                        if (!mModifyKey.ContainsKey(120) && (!mModifyKey.ContainsKey(121)))
                        {
                            mModifyKey.Add(vKey, MouseDefinedManage.getKeyName(vKey));
                        }
                    }
                }
                else
                {
                    mNormal.Clear();
                    mNormal.Add(vKey, MouseDefinedManage.getKeyName(vKey));
                }

                // For Alt combinations, marking the event handled stops it from routing further.
                if (handled)
                {
                    e.Handled = true;
                }
            }

            // Modifiers are joined by " + " and the normal key follows. Two modifiers named A and
            // B with key K give "A + B + K"; the two modifiers alone give "A + B".
            String str = "";

            int num = 1;

            foreach (String temp in mModifyKey.Values)
            {
                if ((mNormal.Values.Count > 0) || (num++ < mModifyKey.Values.Count))
                {
                    str += temp + " + ";
                }
                else
                {
                    str += temp;
                }
            }

            foreach (String temp in mNormal.Values)
            {

                if (mModifyKey.Count > 0)
                {
                    str += temp;
                }
                else
                {
                    str = temp;
                }
            }
            this.txt_Hotkey.Text = str;
            this.hotkeyStr = str;

        }

        /// <summary>
        /// Releasing a modifier removes it, while the normal key stays until replaced. When nothing
        /// is left, for example after pressing and releasing one modifier alone, the placeholder
        /// text is shown, which SetVar treats as no hotkey.
        /// </summary>
        private void txt_Hotkey_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            int vKey;

            if (e.SystemKey != Key.None)//如果alt系统按键不为空 
            {
                vKey = (int)e.SystemKey;
            }
            else
                vKey = (int)e.Key;

            if (this.mModifyKey.ContainsKey(vKey))
            {
                this.mModifyKey.Remove(vKey);

            }
            if ((this.mModifyKey.Count == 0) && (this.mNormal.Count == 0))
            {
                txt_Hotkey.Text = "无";
            }
        }

        private void txt_Hotkey_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed characters never reach the box, so only the composed text is shown.
            e.Handled = true;
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Handled with CanExecute left at its default of false, so the command bound here is
            // disabled for its element.
            e.Handled = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Binds each side tab's background, icon and text colour to thisDataSource, so a single
        /// setTabColor call restyles all six.
        /// </summary>
        private void DataBingding()
        {
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "TabMACRO", tabMACRO, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "TabKBPressHotKey", tabKBPressHotKey, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "TabMousePKey", tabMousePKey, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "TabHOTKEY", tabHOTKEY, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "TabMULTIMEDIA", tabMULTIMEDIA, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "TabQUICKLAUNCH", tabQUICKLAUNCH, Panel.BackgroundProperty);

            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "MACROIcon", MACROIcon, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "KBPressHotKeyIcon", KBPressHotKeyIcon, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "MousePKeyIcon", MousePKeyIcon, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "HOTKEYIcon", HOTKEYIcon, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "MULTIMEDIAIcon", MULTIMEDIAIcon, Panel.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "QUICKLAUNCHIcon", QUICKLAUNCHIcon, Panel.BackgroundProperty);

            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "MACROtxt", MACROtxt, TextBlock.ForegroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "KBPressHotKeytxt", KBPressHotKeytxt, TextBlock.ForegroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "MousePKeytxt", MousePKeytxt, TextBlock.ForegroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "HOTKEYtxt", HOTKEYtxt, TextBlock.ForegroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "MULTIMEDIAtxt", MULTIMEDIAtxt, TextBlock.ForegroundProperty);
            BindingDataManager.BindMouseLightData_2(this.thisDataSource, "QUICKLAUNCHtxt", QUICKLAUNCHtxt, TextBlock.ForegroundProperty);


        }

        /// <summary>
        /// Locks or unlocks every control that edits, applies or closes, the macro drop-down
        /// included, so the list the hooks are filling cannot be switched or changed during
        /// recording.
        /// </summary>
        private void setCtrlStatus(bool isAble)
        {
            this.bt_EditItem.IsEnabled = isAble;
            this.bt_DeleteItem.IsEnabled = isAble;
            this.bt_moveUp.IsEnabled = isAble;
            this.bt_moveDown.IsEnabled = isAble;
            this.bt_add.IsEnabled = isAble;
            this.bt_removeMacro.IsEnabled = isAble;
            this.bt_more.IsEnabled = isAble;
            this.bt_DeleteAll.IsEnabled = isAble;
            this.bt_editName.IsEnabled = isAble;
            this.bt_Close.IsEnabled = isAble;
            this.rd_MarkDelay.IsEnabled = isAble;
            this.rd_DefineDelay.IsEnabled = isAble;
            this.rd_NullDelay.IsEnabled = isAble;
            this.txt_delaySec.IsEnabled = isAble;
            this.btn_Apply.IsEnabled = isAble;
            this.btn_Cancle.IsEnabled = isAble;
            this.bt_insertItem.IsEnabled = isAble;
            this.cmb_MarcoList.listbox.IsEnabled = isAble;
        }

        private void GloGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Undoes EventRegidt and the constructor's subscription. Delegates compare by target and
        /// method, so these new instances remove the ones added, and removing a handler that was
        /// never added does nothing.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            MainWindow._MouseHid.M700AMacroGet_Event -= new HIDCommonClass.M700MacroData(this.DownForFW);
            MainWindow._MouseHid.MacroDataGet_Event -= new HIDCommonClass.MacroData(this.MacroDataListInit);
            MainWindow._MouseHid.M700GetMacNameInfo -= new HIDCommonClass.M700GetMacroNameInfo(_MouseHid_M700GetMacNameInfo);
            ((MainWindow)Application.Current.MainWindow).CloseUseDefined_Event -= MainWindow_CloseUseDefined_Event;
            // Recording may still be on; its hooks go with the window.
            this.StopMacroHook();
        }


        /// <summary>
        /// Names come back as one report per macro through _MouseHid_M700GetMacNameInfo, which adds
        /// them to the emptied list.
        /// </summary>
        private void initMacroInfo()
        {
            this.MarcoNames.Clear();
            CommandManager.GetMacroNames(MainWindow._MouseHid);
        }

        /// <summary>
        /// Removes just-added text when the result no longer parses as a number, and puts the caret
        /// back where the text was inserted. Only the first change is checked, and deletions pass.
        /// </summary>
        private void txt_delaySec_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            TextChange[] cs = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(cs, 0);

            int offset = cs[0].Offset;//TextBox新增字符起始位置  
            if (cs[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(tb.Text, out num))
                {
                    tb.Text = tb.Text.Remove(offset, cs[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }
        }

        #region 快捷键捕抓方式
        private void txt_Hotkey_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        private void txt_Hotkey_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// A mouse-down reaching the window while txt_Hotkey has focus turns its Focusable off;
        /// txt_Hotkey_PreviewMouseDown turns it on again when the box itself is clicked. Any other
        /// mouse-down is marked handled.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.txt_Hotkey.IsFocused)
            {
                this.txt_Hotkey.Focusable = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void txt_Hotkey_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.txt_Hotkey.Focusable = true;
        }

        private void Grid_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void Grid_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// If names have already arrived, the first macro is selected, which reads its body.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.cmb_MarcoList.listbox.Items.Count > 0)
            {
                this.cmb_MarcoList.listbox.SelectedIndex = 0;//默认选择第一项宏
            }
            this.isLoaded = true;
        }

        /// <summary>
        /// Leaving a delay item's edit box shows its label again.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            LayerItem temp = (LayerItem)this.listBoxMacroList.SelectedItem;
            if (temp.EventType == 0x01)
            {
                temp.LbIsShow = "Visible";
                temp.IsShow = "Hidden";
            }
        }

        /// <summary>
        /// Enter closes the delay editor in the same way.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LayerItem temp = (LayerItem)this.listBoxMacroList.SelectedItem;

                temp.LbIsShow = "Visible";
                temp.IsShow = "Hidden";
            }
        }

        /// <summary>
        /// A click anywhere outside the item list closes the selected delay item's edit box. The
        /// list's bounds are taken in window coordinates to compare with the click point.
        /// </summary>
        private void GloGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point currentPosition = e.GetPosition(this);
            Point currentPosition1 = e.GetPosition(this.listBoxMacroList);
            if (this.listBoxMacroList.Items.Count > 0)
            {
                LayerItem lastItem = (LayerItem)this.listBoxMacroList.SelectedItem;
                if (lastItem != null)
                {
                    Point point = this.listBoxMacroList.TranslatePoint(new Point(0, 0), this);//得到边界的值
                    Rect rect = new Rect(point.X, point.Y, this.listBoxMacroList.ActualWidth, this.listBoxMacroList.ActualHeight);

                    if (lastItem.EventType == 0x01 && !rect.Contains(currentPosition))
                    {
                        lastItem.LbIsShow = "Visible";
                        lastItem.IsShow = "Hidden";
                    }
                }
            }
        }

        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key keys = e.Key;
        }

        /// <summary>
        /// Clicking the delay item that is already selected leaves its editor as it is; any other
        /// click shows the selected item's label.
        /// </summary>
        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            LayerItem lastItem = (LayerItem)this.listBoxMacroList.SelectedItem;
            if (lastItem != null)
            {
                if (lastItem.EventType == 0x01 && this.lastClickItemIndex == this.listBoxMacroList.SelectedIndex)
                {

                }
                else
                {
                    lastItem.LbIsShow = "Visible";
                    lastItem.IsShow = "Hidden";
                }
            }
            this.lastClickItemIndex = this.listBoxMacroList.SelectedIndex;
        }

        private void StackPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// When the selection moves, the previously selected item's editor is closed; -1 on either
        /// side means no item, and then nothing changes.
        /// </summary>
        private void listBoxMacroList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lastClickItemIndex != this.listBoxMacroList.SelectedIndex && this.listBoxMacroList.SelectedIndex != -1 && this.lastClickItemIndex != -1)
            {
                LayerItem item = this.EmpObjec.Litem[this.lastClickItemIndex];
                item.IsShow = "Hidden";
                item.LbIsShow = "Visible";
            }
            this.lastClickItemIndex = this.listBoxMacroList.SelectedIndex;
        }

        /// <summary>
        /// Delay editor input: digits and Enter are accepted and other text is blocked. The value
        /// is the current text plus the new input, capped at 9999; "12" plus "3" gives 123 ms,
        /// written to the selected item's Sec and title.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int macroSec = 0;

            if (isNumberic(e.Text) || e.Text == "\r")
            {
                TextBox temp = (TextBox)sender;
                // Enter in an empty box leaves nothing to convert, and the delay becomes 0.
                String tip = (temp.Text + e.Text).Trim();
                if (tip.Length > 0 && Convert.ToInt32(tip) >= 9999)
                {
                    temp.Text = "9999";
                    macroSec = 9999;
                    e.Handled = true;
                }
                else if (tip.Length > 0)
                {
                    macroSec = Convert.ToInt32(tip);
                }
            }
            else if (!isNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }

            if (this.listBoxMacroList.SelectedIndex != -1)
            {
                LayerItem item = this.EmpObjec.Litem[this.listBoxMacroList.SelectedIndex];
                item.Title = "延迟" + macroSec + "毫秒";
                item.Sec = macroSec;
            }
        }

        private void item_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void bt_deleteAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void bt_copy(object sender, RoutedEventArgs e)
        {
        }
        private void bt_output(object sender, RoutedEventArgs e)
        {
        }
        private void bt_input(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Adds a local copy of the edited macro under a new name and id, with its delay settings
        /// and a new collection holding its items, then selects it. The device gets the copy only
        /// when it is applied. Returns false at the macro limit or on any exception.
        /// </summary>
        private bool CopyMacro()
        {
            try
            {
                byte id = 0;
                string name = MacroManage.CreateName("", this.MarcoNames);
                if (!this.CreateMarcoId(ref id))
                {
                    MessageBox.Show("新建宏失败，达到宏存储上限");
                    return false;
                }

                int timeType = this.EmpObjec.TimeType;
                int timeDelay = this.EmpObjec.DelayTime;

                ObservableCollection<LayerItem> Litem = new ObservableCollection<LayerItem>();
                for (int i = 0; i < this.EmpObjec.Litem.Count; i++)
                {
                    Litem.Add(this.EmpObjec.Litem[i]);
                }

                this.MarcoNames.Add(new EmpMarco()
                {
                    Name = name,
                    MarcoId = id,
                    TimeType = timeType,
                    DelayTime = timeDelay,
                    Litem = Litem
                });
                this.cmb_MarcoList.listbox.SelectedValue = (int)id;
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exports the edited macro to a chosen file in JsonHelper's byte form of EmpObjec. Returns
        /// false only on an exception, so a cancelled dialog also returns true.
        /// </summary>
        private bool OutputFile()
        {
            try
            {
                byte[] outPutData = JsonHelper.SerializeObjectToData(EmpObjec);

                Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();
                saveDialog.Filter = "blsmacro files (*.blsmacro) | *.blsmacro | All files(*.*) | *.* ";
                saveDialog.RestoreDirectory = true;
                if (saveDialog.ShowDialog() == true)
                {
                    System.IO.FileStream fs = new System.IO.FileStream(saveDialog.FileName, System.IO.FileMode.Create);
                    fs.Write(outPutData, 0, outPutData.Length);
                    fs.Flush();
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Imports a file written by OutputFile as a new local macro with a generated name and a
        /// new id, taking its delay settings and items from the file.
        /// </summary>
        private bool InputFile()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openDialog = new Microsoft.Win32.OpenFileDialog();
                openDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                openDialog.Filter = "blsmacro files (*.blsmacro)|*.blsmacro|All files (*.*)|*.*";
                openDialog.RestoreDirectory = true;

                if (openDialog.ShowDialog() == true)
                {
                    System.IO.FileStream fs = new System.IO.FileStream(openDialog.FileName, System.IO.FileMode.Open);

                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    fs.Close();

                    // Bytes to string, then string to EmpMarco: the reverse of OutputFile.
                    EmpMarco inputData = JsonHelper.DeserializeJsonToObject<EmpMarco>(JsonHelper.DeSerializeDataToString(buffer));
                    string FileName = System.IO.Path.GetFileNameWithoutExtension(openDialog.FileName);

                    byte id = 0;
                    string name = MacroManage.CreateName("", this.MarcoNames);
                    if (!this.CreateMarcoId(ref id))
                    {
                        MessageBox.Show("新建宏失败，达到宏存储上限");
                        return false;
                    }

                    int timeType = inputData.TimeType;
                    int timeDelay = inputData.DelayTime;

                    this.MarcoNames.Add(new EmpMarco()
                    {
                        Name = name,
                        MarcoId = id,
                        TimeType = timeType,
                        DelayTime = timeDelay,
                        Litem = inputData.Litem
                    });


                    this.cmb_MarcoList.listbox.SelectedValue = (int)id;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        private void button_Click_1(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.MarcoNames.Count; i++)
            {
            }
        }

        /// <summary>
        /// The add button creates and selects a new empty macro.
        /// </summary>
        private void bt_add_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CreateMacro();
        }

        /// <summary>
        /// Swaps the drop-down for the rename box, prefilled with the current name; bt_true_Click
        /// and bt_false_Click swap back.
        /// </summary>
        private void bt_editName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.cmb_MarcoList.listbox.SelectedIndex != -1)
            {
                this.cmb_MarcoList.Visibility = Visibility.Hidden;
                this.grid_ProfileEdit.Visibility = Visibility.Visible;
                this.txt_ProfileEdit.Text = this.EmpObjec.Name;
            }
        }

        /// <summary>
        /// After confirmation, deletes the selected macro on the device by id and from the list,
        /// then selects the first remaining macro or empties the edited list.
        /// </summary>
        private void im_removeMacro_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.cmb_MarcoList.listbox.SelectedIndex != -1 && this.cmb_MarcoList.listbox.Items.Count > 0)
            {
                MessageBoxs messageBoxs = new MessageBoxs("是否确认删除宏\"" + this.cmb_MarcoList.listbox.Text + "\"", "提示");
                messageBoxs.ShowDialog();
                if (messageBoxs.DialogResult == false)
                {
                    return;
                }
            }
            if (this.cmb_MarcoList.listbox.SelectedIndex != -1)
            {
                int id = (int)this.cmb_MarcoList.listbox.SelectedValue;

                CommandManager.DeleteMacro(MainWindow._MouseHid, (byte)id);

                this.MarcoNames.Remove((EmpMarco)this.cmb_MarcoList.listbox.SelectedItem);

                if (this.cmb_MarcoList.listbox.Items.Count > 0)
                {
                    this.cmb_MarcoList.listbox.SelectedIndex = 0;
                }
                else
                {
                    if (this.EmpObjec.Litem.Count > 0)
                    {
                        this.EmpObjec.Litem.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the menu's selection and opens the more menu under its button.
        /// </summary>
        private void bt_more_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PopListbox.SelectedIndex = -1;
            this.showPopup(0, this.bt_more);
        }

        /// <summary>
        /// Type 0 opens the more menu under obj; type 1 opens an info popup sized to the measured
        /// text width plus 10.
        /// </summary>
        private void showPopup(int mType, object obj, string str = "")
        {
            switch (mType)
            {
                case 0:
                    this.MacroMorePop.PlacementTarget = (UIElement)obj;
                    this.MacroMorePop.StaysOpen = false;
                    this.MacroMorePop.IsOpen = true;
                    break;
                case 1:
                    {
                        this.InfoText.Content = str;
                        int le = Convert.ToInt32(MeasureTextWidth(str, 14, "Microsoft YaHei"));
                        this.InfoPop.Width = le + 10;
                        this.InfoText.Width = le + 10;

                        this.InfoPop.PlacementTarget = (UIElement)obj;
                        this.InfoPop.HorizontalOffset = 20;
                        this.InfoPop.StaysOpen = false;
                        this.InfoPop.IsOpen = true;
                    }
                    break;
            }

        }

        /// <summary>
        /// Width of the text in the given font and size, trailing spaces included, measured with
        /// invariant culture and left-to-right flow.
        /// </summary>
        private double MeasureTextWidth(string text, double fontSize, string fontFamily)
        {
            FormattedText ft = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.ToString()), fontSize, Brushes.Black);

            return ft.WidthIncludingTrailingWhitespace;
        }

        private void ListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void ListBoxItem_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// The menu item's Tag picks copy ("0"), export ("1") or import ("2"), and the menu closes
        /// afterwards.
        /// </summary>
        private void PopListbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            switch (((ListBoxItem)sender).Tag.ToString())
            {
                case "0":
                    this.CopyMacro();
                    break;
                case "1":
                    this.OutputFile();
                    break;
                case "2":
                    this.InputFile();
                    break;
            }
            this.MacroMorePop.IsOpen = false;
        }

        private void bt_EditItem_Click(object sender, RoutedEventArgs e)
        {
            this.EditItem();
        }

        private void bt_DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteSingleItem();
        }

        /// <summary>
        /// Clears every item of the edited list after confirmation; the device copy changes only
        /// with the next apply.
        /// </summary>
        private void bt_DeleteAll_Click_1(object sender, RoutedEventArgs e)
        {
            MessageBoxs messageBoxs = new MessageBoxs("是否确认删除所有按键记录");
            messageBoxs.ShowDialog();
            if (messageBoxs.DialogResult == true)
            {
                if (this.EmpObjec.Litem.Count > 0)
                {
                    this.EmpObjec.Litem.Clear();
                }
            }
        }

        /// <summary>
        /// Hides the tip shown for the button the pointer leaves, chosen by button name.
        /// </summary>
        private void bt_Opera_MouseLeave(object sender, MouseEventArgs e)
        {
            Button mMouseBt = (Button)sender;
            switch (mMouseBt.Name)
            {
                case "bt_moveUp":
                    if (this.bt_moveUpInfo.Visibility == Visibility.Visible)
                    {
                        this.bt_moveUpInfo.Visibility = Visibility.Hidden;
                    }
                    break;
                case "bt_moveDown":
                    if (this.bt_moveDownInfo.Visibility == Visibility.Visible)
                    {
                        this.bt_moveDownInfo.Visibility = Visibility.Hidden;
                    }
                    break;
                case "bt_insertItem":
                    if (this.bt_insertItemInfo.Visibility == Visibility.Visible)
                    {
                        this.bt_insertItemInfo.Visibility = Visibility.Hidden;
                    }
                    break;
                case "bt_EditItem":
                    if (this.bt_EditItemInfo.Visibility == Visibility.Visible)
                    {
                        this.bt_EditItemInfo.Visibility = Visibility.Hidden;
                    }
                    break;
                case "bt_DeleteItem":
                    if (this.bt_DeleteItemInfo.Visibility == Visibility.Visible)
                    {
                        this.bt_DeleteItemInfo.Visibility = Visibility.Hidden;
                    }
                    break;
                case "bt_DeleteAll":
                    if (this.bt_DeleteAllInfo.Visibility == Visibility.Visible)
                    {
                        this.bt_DeleteAllInfo.Visibility = Visibility.Hidden;
                    }
                    break;
                case "bt_Strat_Stop":
                    if (this.bt_actioninfo.Visibility == Visibility.Visible)
                    {
                        this.bt_actioninfo.Visibility = Visibility.Hidden;
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the tip for the button under the pointer, chosen by button name.
        /// </summary>
        private void bt_Opera_MouseEnter(object sender, MouseEventArgs e)
        {
            Button mMouseBt = (Button)sender;
            switch (mMouseBt.Name)
            {
                case "bt_moveUp":
                    if (bt_moveUpInfo.Visibility == Visibility.Hidden)
                    {
                        bt_moveUpInfo.Visibility = Visibility.Visible;
                    }
                    break;
                case "bt_moveDown":
                    if (bt_moveDownInfo.Visibility == Visibility.Hidden)
                    {
                        bt_moveDownInfo.Visibility = Visibility.Visible;
                    }
                    break;
                case "bt_insertItem":
                    if (bt_insertItemInfo.Visibility == Visibility.Hidden)
                    {
                        bt_insertItemInfo.Visibility = Visibility.Visible;
                    }
                    break;
                case "bt_EditItem":
                    if (bt_EditItemInfo.Visibility == Visibility.Hidden)
                    {
                        bt_EditItemInfo.Visibility = Visibility.Visible;
                    }
                    break;
                case "bt_DeleteItem":
                    if (bt_DeleteItemInfo.Visibility == Visibility.Hidden)
                    {
                        bt_DeleteItemInfo.Visibility = Visibility.Visible;
                    }
                    break;
                case "bt_DeleteAll":
                    if (bt_DeleteAllInfo.Visibility == Visibility.Hidden)
                    {
                        bt_DeleteAllInfo.Visibility = Visibility.Visible;
                    }
                    break;
                case "bt_Strat_Stop":
                    if (this.bt_actioninfo.Visibility == Visibility.Hidden)
                    {
                        this.bt_actioninfo.Visibility = Visibility.Visible;
                    }
                    break;

            }
        }

        private void txtb_lastStr_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock MouseTml = (TextBlock)sender;
        }

        private void txtb_lastStr_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Closes without applying anything.
        /// </summary>
        private void bt_Close_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Canvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets this area move the window; it runs here while the left button is down,
            // as DragMove requires.
            this.DragMove();
        }

        /// <summary>
        /// Applies the rename to the selected macro. lastSelectPID is set first so reselecting the
        /// macro below does not ask the device for its body and overwrite the edited list;
        /// resetting Text before SelectedValue refreshes the shown name. Nothing here sends the
        /// name; PowerBuffSend puts it into the name block on the next apply.
        /// </summary>
        private void bt_true_Click(object sender, RoutedEventArgs e)
        {
            if (this.cmb_MarcoList.listbox.SelectedItem != null && (int)this.cmb_MarcoList.listbox.SelectedValue != -1)
            {
                int id = this.EmpObjec.MarcoId;
                this.lastSelectPID = id;
                string name = this.txt_ProfileEdit.Text.Trim();
                EmpMarco temp = (EmpMarco)this.cmb_MarcoList.listbox.SelectedItem;
                temp.Name = name;
                EmpObjec.Name = name;
                this.cmb_MarcoList.listbox.Text = " ";
                this.cmb_MarcoList.listbox.SelectedValue = temp.MarcoId;

                this.cmb_MarcoList.Visibility = Visibility.Visible;
                this.txt_ProfileEdit.Text = "";
                this.grid_ProfileEdit.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Cancels the rename and restores the drop-down.
        /// </summary>
        private void bt_false_Click(object sender, RoutedEventArgs e)
        {
            this.cmb_MarcoList.Visibility = Visibility.Visible;
            this.txt_ProfileEdit.Text = "";
            this.grid_ProfileEdit.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Hover images for the two dialog buttons, swapped on enter and leave.
        /// </summary>
        private void btn_Apply_MouseEnter(object sender, MouseEventArgs e)
        {
            this.applyIamge.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/zdy_btn_003_act.png", UriKind.Absolute));
        }

        private void btn_Apply_MouseLeave(object sender, MouseEventArgs e)
        {
            this.applyIamge.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/zdy_btn_003_sel.png", UriKind.Absolute));
        }

        private void btn_Apply_MouseEnter2(object sender, MouseEventArgs e)
        {
            this.applyIamge2.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/zdy_btn_004_act.png", UriKind.Absolute));
        }

        private void btn_Apply_MouseLeave2(object sender, MouseEventArgs e)
        {
            this.applyIamge2.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/zdy_btn_004_sel.png", UriKind.Absolute));
        }

        /// <summary>
        /// Apply is shown at once for tabs 0 and 1, and for tabs 2 to 5 only when a radio in that
        /// tab's list is checked. The index order must match the tab order in the XAML and the
        /// lists MousePKey, HOTKEY, MULTIMEDIA and QUICKLAUNCH.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btn_Apply.Visibility = Visibility.Hidden;
            TabControl tab = (TabControl)sender;
            if (tab != null)
            {
                int selectedIndex = tab.SelectedIndex;
                switch (selectedIndex)
                {
                    case 0:
                        this.btn_Apply.Visibility = Visibility.Visible;
                        break;
                    case 1:
                        this.btn_Apply.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        for (int i = 0; i < this.listRdo_MousePKey.Count; i++)
                        {
                            RadioButton temp = this.listRdo_MousePKey[i];
                            if (temp.IsChecked == true)
                            {
                                this.btn_Apply.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                    case 3:
                        for (int i = 0; i < this.listRdo_HOTKEY.Count; i++)
                        {
                            RadioButton temp = this.listRdo_HOTKEY[i];
                            if (temp.IsChecked == true)
                            {
                                this.btn_Apply.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                    case 4:
                        for (int i = 0; i < this.listRdo_MULTIMEDIA.Count; i++)
                        {
                            RadioButton temp = this.listRdo_MULTIMEDIA[i];
                            if (temp.IsChecked == true)
                            {
                                this.btn_Apply.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                    case 5:
                        for (int i = 0; i < this.listRdo_QUICKLAUNCH.Count; i++)
                        {
                            RadioButton temp = this.listRdo_QUICKLAUNCH[i];
                            if (temp.IsChecked == true)
                            {
                                this.btn_Apply.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                }
            }
        }
    }
}
