using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Media.Effects;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Interop;
using System.Runtime.CompilerServices;

namespace ZalriLor
{
    /// <summary>
    /// DpiForm.xaml 的交互逻辑
    /// </summary>
    public partial class DpiForm : UserControl
    {

        /// <summary>
        /// Worker thread handle used by CreateGetAccountThread; a new thread is created only when
        /// this is null or its ThreadState equals Stopped.
        /// </summary>
        private Thread checkPross = null;
        /// <summary>
        /// The five level panels grid_Grade_1..5 in order, so index i is DPI level i (0..4), the
        /// same numbering as Dpi_num. It is static so the static BingdingTextSlider can reach the
        /// grids. Each constructor clears and refills it, so it holds the grids of the most
        /// recently built instance.
        /// </summary>
        public static List<Grid> list_grid=new List<Grid>();
        /// <summary>
        /// Set by SetGrade_N to the separate-Y checkbox, found by name through the first level
        /// grid.
        /// </summary>
        public static CheckBox ActionYzhou=new CheckBox();
        /// <summary>
        /// Set true in UserControl_Loaded and not reset anywhere here; being static, it is shared
        /// by all instances. DpiUpdownNumber_NumberUpDownEvent and rdo_Checked flag the profile for
        /// saving only once it is true.
        /// </summary>
        public static bool IsLoadedForm = false;
        public static bool IsfristMaxDpi = true;
        /// <summary>
        /// Points at this instance's DpiGrid after construction; BingdingTextSlider looks up
        /// trb_DpiX and trb_DpiY through it.
        /// </summary>
        public static Grid dpiGrid = new Grid();
        public delegate void DPITabUpdate();
        /// <summary>
        /// Raised by txtbl_usefault_PreviewMouseLeftButtonDown after the default values are copied
        /// into a local profile and sent to the device.
        /// </summary>
        public event DPITabUpdate DPITabUpdate_event;
        public delegate void SaveProfile();
        public event SaveProfile SaveProfile_event;
        /// <summary>
        /// Report-rate choices for ReportCombobox. Name is the text shown and Reportid is the
        /// SelectedValue that Listbox_SelectionChanged sends to the device.
        /// </summary>
        public ObservableCollection<EmpDPIReport> Reports = new ObservableCollection<EmpDPIReport>();  //回报率
        /// <summary>
        /// Holds the last level radio processed by rdo_Checked.
        /// </summary>
        private RadioButton tempRdo = new RadioButton();
        /// <summary>
        /// Captured when the control is constructed. CheckSendDpi looks up the main tab control
        /// through it, and the constructor casts it to MainWindow to subscribe to profile switches.
        /// </summary>
        private Window mainwin = Application.Current.MainWindow;
        public DpiForm()
        {
            // Must run first, because every named control used below (grids, text boxes, sliders,
            // combo box) is assigned by it.
            InitializeComponent();
            (mainwin as MainWindow).SwitchProfile_Event += Frm_SwitchProfile_Event;

            //控件添加到数组
            list_grid.Clear();
            // Insertion order matters: a grid's position in the list is the level index that
            // initMaxView, MaxView, ReViewMaxDpi and BingdingTextSlider use. The Clear above keeps
            // a second instance from appending its grids after the first one's.
            list_grid.Add(grid_Grade_1);
            list_grid.Add(grid_Grade_2);
            list_grid.Add(grid_Grade_3);
            list_grid.Add(grid_Grade_4);
            list_grid.Add(grid_Grade_5);
            // A change of level count in the number box goes through MaxView, which sends it, and
            // then ReViewMaxDpi.
            this.dpiUpdownNumber.NumberUpDownEvent += DpiUpdownNumber_NumberUpDownEvent;    //增减dpi档位数
            // Bindings are created here only for a local profile. For an onboard profile,
            // UserControl_Loaded creates them when the control loads before MainWindow has
            // finished loading.
            if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                DataBingding();
            }
            // Publishes this instance's grid for the static BingdingTextSlider.
            DpiForm.dpiGrid = this.DpiGrid;
            // Reportid is the value bound to SelectedValue and the byte sent to the device.
            // Listbox_SelectionChanged passes only these three values through unchanged.
            Reports.Add(new EmpDPIReport() { Name = "1000", Reportid = 0 });
            Reports.Add(new EmpDPIReport() { Name = "500", Reportid = 2 });
            Reports.Add(new EmpDPIReport() { Name = "125", Reportid = 8 });
            // WPF will not set ItemsSource while Items still holds entries, so the list is emptied
            // first.
            ReportCombobox.listbox.Items.Clear();
            ReportCombobox.listbox.DisplayMemberPath = "Name";
            ReportCombobox.listbox.SelectedValuePath = "Reportid";
            ReportCombobox.listbox.ItemsSource = Reports;
            ReportCombobox.listbox.SelectionChanged += Listbox_SelectionChanged;
            // These profile-data events drive this view: row layout for one level, default level,
            // report rate, current level and level count.
            MainWindow.mCurProfData.UpdateDpiUIEvent += MCurProfData_UpdateDpiUIEvent;
            MainWindow.mCurProfData.SetDefineDpiEvent += MCurProfData_SetDefineDpiEvent;
            MainWindow.mCurProfData.SetReportEvent += MCurProfData_SetReportEvent;
            MainWindow.mCurProfData.SetGrade_NEvent += MCurProfData_SetGrade_NEvent;    //调节dpi等级
            MainWindow.mCurProfData.SetGradeMax_Event += MCurProfData_SetGradeMax_Event;//调节dpi的最大档位数
            // The level reported by the HID object is stored as the current level in
            // _MouseHid_SetDPI_Event.
            MainWindow._MouseHid.SetDPI_Event += _MouseHid_SetDPI_Event;
            // -1 matches no case in IsShowYTextbox, so this call changes no level's rows.
            IsShowYTextbox(-1, false);
        }


        /// <summary>
        /// Stores the level index raised by the HID object in Dpi_num; nothing is sent back to the
        /// device.
        /// </summary>
        private void _MouseHid_SetDPI_Event(int mIndex)
        {
            MainWindow.mCurProfData.Dpi_num = mIndex;
        }

        /// <summary>
        /// Refreshes only for a local profile once loading has finished. The order is level count
        /// first, then each level's X/Y row layout, then selecting the current level, which rebinds
        /// the checkbox and both sliders.
        /// </summary>
        void Frm_SwitchProfile_Event()
        {
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                initMaxView(MainWindow.mCurProfData.Dpi_max);
                ReView(MainWindow.mCurProfData.Dpi_num);
                SetGrade_N(MainWindow.mCurProfData.Dpi_num);
            }
        }

        /// <summary>
        /// Reapplies which level grids are visible for the new count. Unlike MaxView, it sends
        /// nothing.
        /// </summary>
        private void MCurProfData_SetGradeMax_Event(int num)
        {
            this.initMaxView(num);
        }

        /// <summary>
        /// A level change raised by the profile data redraws every level's rows and then selects
        /// the level.
        /// </summary>
        private void MCurProfData_SetGrade_NEvent(int num)
        {
            // Dispatcher.Invoke runs the refresh on the control's UI thread and blocks the caller
            // until it finishes, so the event can be raised from a thread that does not own the
            // controls.
            this.Dispatcher.Invoke(delegate
            {
                this.ReView(num);
                this.SetGrade_N((byte)num);
            });
        }

        /// <summary>
        /// Runs when the control is loaded into the visual tree; it only sets the loaded flag
        /// unless the onboard branch below applies.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            IsLoadedForm = true;        //窗口加载完成的标志
            // For an onboard profile that loads before MainWindow has finished loading, this binds
            // the data now. For the active level, it also moves the sliders to any stored X/Y
            // value that differs from that level's text box.
            if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard && !MainWindow.IsFinishLoad)//第二次选择端口加载fm配置
            {
                this.DataBingding();
                // Case n compares the text boxes txt_X(n+1)/txt_Y(n+1), parsed with
                // Convert.ToInt32, with Dpi_x_n/Dpi_y_n. Only the sliders are written, and their
                // bindings carry the value on. Levels outside 0..4 do nothing.
                switch (MainWindow.mCurProfData.Dpi_num)
                {
                    case 0:
                        if (Convert.ToInt32(txt_X1.Text) != MainWindow.mCurProfData.Dpi_x_0)
                        {
                            trb_DpiX.Value = MainWindow.mCurProfData.Dpi_x_0;
                        }
                        if (Convert.ToInt32(txt_Y1.Text) != MainWindow.mCurProfData.Dpi_y_0)
                        {
                            trb_DpiY.Value = MainWindow.mCurProfData.Dpi_y_0;
                        }
                        break;
                    case 1:
                        if (Convert.ToInt32(txt_X2.Text) != MainWindow.mCurProfData.Dpi_x_1)
                        {
                            trb_DpiX.Value = MainWindow.mCurProfData.Dpi_x_1;
                        }
                        if (Convert.ToInt32(txt_Y2.Text) != MainWindow.mCurProfData.Dpi_y_1)
                        {
                            trb_DpiY.Value = MainWindow.mCurProfData.Dpi_y_1;
                        }
                        break;
                    case 2:
                        if (Convert.ToInt32(txt_X3.Text) != MainWindow.mCurProfData.Dpi_x_2)
                        {
                            trb_DpiX.Value = MainWindow.mCurProfData.Dpi_x_2;
                        }
                        if (Convert.ToInt32(txt_Y3.Text) != MainWindow.mCurProfData.Dpi_y_2)
                        {
                            trb_DpiY.Value = MainWindow.mCurProfData.Dpi_y_2;
                        }
                        break;
                    case 3:
                        if (Convert.ToInt32(txt_X4.Text) != MainWindow.mCurProfData.Dpi_x_3)
                        {
                            trb_DpiX.Value = MainWindow.mCurProfData.Dpi_x_3;
                        }
                        if (Convert.ToInt32(txt_Y4.Text) != MainWindow.mCurProfData.Dpi_y_3)
                        {
                            trb_DpiY.Value = MainWindow.mCurProfData.Dpi_y_3;
                        }
                        break;
                    case 4:
                        if (Convert.ToInt32(txt_X5.Text) != MainWindow.mCurProfData.Dpi_x_4)
                        {
                            trb_DpiX.Value = MainWindow.mCurProfData.Dpi_x_4;
                        }
                        if (Convert.ToInt32(txt_Y5.Text) != MainWindow.mCurProfData.Dpi_y_4)
                        {
                            trb_DpiY.Value = MainWindow.mCurProfData.Dpi_y_4;
                        }
                        break;

                }
            }
        }

        #region 界面点击操作逻辑
        //左右轴关联所有配置控件
        private void ReView(int num)
        {
            // The flags are collected in level order, so index i matches Grade_(i+1) and lb_X(i+1)
            // in the switch below.
            List<bool> enableYList = new List<bool>();//远行Y轴调节
            enableYList.Add(MainWindow.mCurProfData.IsEnableY_0);
            enableYList.Add(MainWindow.mCurProfData.IsEnableY_1);
            enableYList.Add(MainWindow.mCurProfData.IsEnableY_2);
            enableYList.Add(MainWindow.mCurProfData.IsEnableY_3);
            enableYList.Add(MainWindow.mCurProfData.IsEnableY_4);

            for (int i = 0; i < enableYList.Count; i++)
            {
                // With separate Y on, rows of 18/22/22 give the X and Y boxes a row each and show
                // the level's X label. With it off, row 1 takes 46, row 2 collapses to 0 so only
                // one box shows, and the X label is hidden.
                if (enableYList[i])
                {
                    lb_X.Visibility = Visibility.Visible;
                    switch (i)
                    {
                        case 0:         //DPI模式1
                            Grade_1.RowDefinitions[0].Height = new GridLength(18);
                            Grade_1.RowDefinitions[1].Height = new GridLength(22);
                            Grade_1.RowDefinitions[2].Height = new GridLength(22);
                            lb_X1.Visibility = Visibility.Visible;
                            break;
                        case 1:         //DPI模式2
                            Grade_2.RowDefinitions[0].Height = new GridLength(18);
                            Grade_2.RowDefinitions[1].Height = new GridLength(22);
                            Grade_2.RowDefinitions[2].Height = new GridLength(22);
                            lb_X2.Visibility = Visibility.Visible;
                            break;
                        case 2:         //DPI模式3
                            Grade_3.RowDefinitions[0].Height = new GridLength(18);
                            Grade_3.RowDefinitions[1].Height = new GridLength(22);
                            Grade_3.RowDefinitions[2].Height = new GridLength(22);
                            lb_X3.Visibility = Visibility.Visible;
                            break;
                        case 3:         //DPI模式4
                            Grade_4.RowDefinitions[0].Height = new GridLength(18);
                            Grade_4.RowDefinitions[1].Height = new GridLength(22);
                            Grade_4.RowDefinitions[2].Height = new GridLength(22);
                            lb_X4.Visibility = Visibility.Visible;
                            break;
                        case 4:         //DPI模式5
                            Grade_5.RowDefinitions[0].Height = new GridLength(18);
                            Grade_5.RowDefinitions[1].Height = new GridLength(22);
                            Grade_5.RowDefinitions[2].Height = new GridLength(22);
                            lb_X5.Visibility = Visibility.Visible;
                            break;
                    }
                }
                else
                { 
                    lb_X.Visibility = Visibility.Collapsed;   //X轴不分开的时候，文本不可见
                    switch (i)
                    {
                        case 0:         //DPI模式1
                            Grade_1.RowDefinitions[0].Height = new GridLength(18);
                            Grade_1.RowDefinitions[1].Height = new GridLength(46);
                            Grade_1.RowDefinitions[2].Height = new GridLength(0);
                            lb_X1.Visibility = Visibility.Collapsed;   //X轴 文本不可见
                            break;
                        case 1:         //DPI模式2
                            Grade_2.RowDefinitions[0].Height = new GridLength(18);
                            Grade_2.RowDefinitions[1].Height = new GridLength(46);
                            Grade_2.RowDefinitions[2].Height = new GridLength(0);
                            lb_X2.Visibility = Visibility.Collapsed;   //X轴 文本不可见
                            break;
                        case 2:         //DPI模式3
                            Grade_3.RowDefinitions[0].Height = new GridLength(18);
                            Grade_3.RowDefinitions[1].Height = new GridLength(46);
                            Grade_3.RowDefinitions[2].Height = new GridLength(0);
                            lb_X3.Visibility = Visibility.Collapsed;   //X轴 文本不可见
                            break;
                        case 3:         //DPI模式4
                            Grade_4.RowDefinitions[0].Height = new GridLength(18);
                            Grade_4.RowDefinitions[1].Height = new GridLength(46);
                            Grade_4.RowDefinitions[2].Height = new GridLength(0);
                            lb_X4.Visibility = Visibility.Collapsed;   //X轴 文本不可见
                            break;
                        case 4:         //DPI模式5
                            Grade_5.RowDefinitions[0].Height = new GridLength(18);
                            Grade_5.RowDefinitions[1].Height = new GridLength(46);
                            Grade_5.RowDefinitions[2].Height = new GridLength(0);
                            lb_X5.Visibility = Visibility.Collapsed;   //X轴 文本不可见
                            break;
                    }
                }
            }

            // The shared X and Y labels and the Y slider follow the checkbox, which is bound to
            // the active level only. This comes after the loop, which sets the shared X label for
            // every level in turn.
            IsShowYzhou(chk_enableXY.IsChecked == true);
        }

        /// <summary>
        /// 报告率选择的事件
        /// </summary>
        private void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // A report-rate change is sent only after loading, outside a profile switch, with
            // sending enabled, and not when IsReportFristSwitch is set. That flag is cleared at
            // the end of every call, so exactly one selection change after it is set is skipped.
            if (MainWindow.isSendEnable && MainWindow.IsFinishLoad && !MainWindow.IsSwitching && !MainWindow.IsReportFristSwitch)
            {
                // Buffer layout: byte 0 stays 0, byte 1 is the command, byte 2 = 0x02 selects
                // report rate, byte 3 is the current profile index and byte 4 is the rate value.
                byte[] sendBuffer = new byte[65];
                sendBuffer[1] = CommandManager.CMD_PERFORMANCE;
                sendBuffer[2] = 0x02;
                sendBuffer[3] = (byte)MainWindow.CurMouseProfileIndex;

                byte Arrow = 0;
                // SelectedValue is cast straight to int. The Reportid values 0, 2 and 8 pass
                // through unchanged; any other value sends 0.
                switch ((int)ReportCombobox.listbox.SelectedValue)
                {
                    case 0: Arrow = 0; break;
                    case 2: Arrow = 2; break;
                    case 8: Arrow = 8; break;
                    default: break;
                }

                // The choice is stored in slot 0 of gears_N_Report, either in the onboard copy or
                // in the local MProfile_Entity entry at CurMouseProfileIndex.
                if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard)
                {
                    MainWindow.OnboardPrifle.gears_N_Report[0] = Arrow;
                }
                else
                {
                    MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].gears_N_Report[0] = Arrow;
                }
                byte n = Arrow;
                sendBuffer[4] = n;
                MainWindow._MouseHid.SendToDevice64(sendBuffer, false, 1);
                // Only a local profile is flagged for saving; an onboard change sets no flag here.
                if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
                {
                    MainWindow.IsNeedSave = true;
                }
            }
            MainWindow.IsReportFristSwitch = false;
        }


        /// <summary>
        /// 设置回报率
        /// </summary>
        /// <param name="num"></param>
        private void MCurProfData_SetReportEvent(int num)
        {
            // The data is updated first and then the combo box.
            MainWindow.mCurProfData.Report = num;
            // Assigning SelectedValue raises SelectionChanged when the selection really changes.
            // Listbox_SelectionChanged then decides under its own conditions whether to send the
            // rate.
            ReportCombobox.listbox.SelectedValue = num;
        }

        private void MCurProfData_SetDefineDpiEvent(int num)
        {
            // Checks the default-level radio for level num (0..4); any other value leaves every
            // radio unchanged.
            switch (num)
            {
                case 0: this.rdo_defineDpi_1.IsChecked = true; break;
                case 1: this.rdo_defineDpi_2.IsChecked = true; break;
                case 2: this.rdo_defineDpi_3.IsChecked = true; break;
                case 3: this.rdo_defineDpi_4.IsChecked = true; break;
                case 4: this.rdo_defineDpi_5.IsChecked = true; break;
                default: break;
            }
        }

        // 跟新左右轴
        private void MCurProfData_UpdateDpiUIEvent(int num, bool ishow)
        {
            // Shows or hides only level num's Y row. The shared Y controls are left to
            // IsShowYzhou.
            this.IsShowYTextbox(num, ishow);
        }

        /// <summary>
        /// 设置当前启动档
        /// </summary>
        /// <param name="num"></param>
        public void SetGrade_N(int num)
        {
            // Stores the separate-Y checkbox, looked up by name through the first level grid, in
            // the static ActionYzhou.
            ActionYzhou = (CheckBox)list_grid[0].FindName("chk_enableXY");

            // Removes the checkbox's binding to the previous level's IsEnableY_n before it is
            // bound to the new level. After that, toggling it edits only the selected level.
            BindingOperations.ClearBinding(chk_enableXY, CheckBox.IsCheckedProperty);
            // Checking a radio raises rdo_Checked if the radio was unchecked; when loading is done
            // and no switch is under way, that handler also rebinds and sends the DPI. A num
            // outside 0..4 checks nothing and leaves the checkbox unbound.
            switch (num)
            {
                case 0:
                    ((RadioButton)list_grid[0].FindName("rdo_level_1")).IsChecked = true;
                    //绑定
                    BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_0", chk_enableXY, CheckBox.IsCheckedProperty);
                    break;
                case 1:
                    ((RadioButton)list_grid[0].FindName("rdo_level_2")).IsChecked = true;
                    //绑定
                    BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_1", chk_enableXY, CheckBox.IsCheckedProperty);

                    break;
                case 2:
                    ((RadioButton)list_grid[0].FindName("rdo_level_3")).IsChecked = true;
                    //绑定
                    BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_2", chk_enableXY, CheckBox.IsCheckedProperty);
                    break;
                case 3:
                    ((RadioButton)list_grid[0].FindName("rdo_level_4")).IsChecked = true;
                    //绑定
                    BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_3", chk_enableXY, CheckBox.IsCheckedProperty);
                    break;
                case 4:
                    ((RadioButton)list_grid[0].FindName("rdo_level_5")).IsChecked = true;
                    //绑定
                    BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_4", chk_enableXY, CheckBox.IsCheckedProperty);
                    break;
            }
            // Points both sliders at the selected level's text boxes.
            BingdingTextSlider(num);    //滑动改变绑定

        }


        /// <summary>
        /// The number box raises the new level count. MaxView shows the grids and sends the count,
        /// then ReViewMaxDpi pulls the default level and current level back inside the new range.
        /// </summary>
        public void DpiUpdownNumber_NumberUpDownEvent(int num)
        {
            MaxView(num);
            ReViewMaxDpi(num);
            if (IsLoadedForm && MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
        }

        public void initMaxView(int num){
             // The count is clamped to 1..5, so 0 becomes 1 and 7 becomes 5. With num = 3, grids 3
             // and 4 are collapsed and grids 0..2 are shown.
             if (num >= 5) num = 5;
             if (num <= 1) num = 1;

             if (list_grid.Count > 0)
             {
                 // This loop walks down from index 4 and collapses indexes num..4; the next loop
                 // shows indexes 0..num−1.
                 for (int i = 4; i >= num; i--)
                 {
                     list_grid[i].Visibility = Visibility.Collapsed;
                 }
                 for (int i = 0; i < num; i++)
                 {
                     list_grid[i].Visibility = Visibility.Visible;
                 }
             }
             // Blocks the calling thread for 20 ms.
             Thread.Sleep(20);
        }
       public void MaxView(int num)
        {
            // Same clamp and visibility logic as initMaxView, followed by a send.
            if (num >= 5) num = 5;
            if (num <= 1) num = 1;

            if (list_grid.Count > 0)
            {
                for (int i = 4; i >= num; i--)
                {
                    list_grid[i].Visibility = Visibility.Collapsed;
                }
                for (int i = 0; i < num; i++)
                {
                    list_grid[i].Visibility = Visibility.Visible;
                }
            }
            // Sends the index of the highest level, not the count: num = 3 sends 2.
            SetMaxDpi((byte)(num - 1));
            Thread.Sleep(20);
        }

        public void ReViewMaxDpi(int maxNum)
        {
            if (maxNum >= 5) maxNum = 5;
            if (maxNum <= 1) maxNum = 1;

            if (list_grid.Count > 0)
            {
                for (int i = 4; i >= maxNum; i--)
                {
                    list_grid[i].Visibility = Visibility.Collapsed;
                }
                for (int i = 0; i < maxNum; i++)
                {
                    list_grid[i].Visibility = Visibility.Visible;
                }
            }

            // Both checks are zero-based. With maxNum = 3, a default at index 3 or 4 becomes 2 and
            // is sent through SetDefaultDpi.
            if (maxNum - 1 < MainWindow.mCurProfData.Dpi_Default)
            {
                SetDefaultDpi((byte)(maxNum - 1));
            }

            // The current level is pulled back the same way, but only in the data; no DPI command
            // is sent here.
            if (maxNum - 1 < MainWindow.mCurProfData.Dpi_num)
            {
                MainWindow.mCurProfData.Dpi_num = maxNum - 1;
            }
            Thread.Sleep(20);
        }

        /// <summary>
        /// Applies the same row layout as ReView to a single level num (0..4); any other value
        /// changes nothing. It is called when the checkbox toggles and when the profile data raises
        /// UpdateDpiUIEvent.
        /// </summary>
        public void IsShowYTextbox(int num, bool isshow)
        {
            if (isshow)
            {
                switch (num)
                {
                    case 0:
                        Grade_1.RowDefinitions[0].Height = new GridLength(18);
                        Grade_1.RowDefinitions[1].Height = new GridLength(22);
                        Grade_1.RowDefinitions[2].Height = new GridLength(22);
                        lb_X1.Visibility = Visibility.Visible;

                        break;
                    case 1:
                        Grade_2.RowDefinitions[0].Height = new GridLength(18);
                        Grade_2.RowDefinitions[1].Height = new GridLength(22);
                        Grade_2.RowDefinitions[2].Height = new GridLength(22);
                        lb_X2.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        Grade_3.RowDefinitions[0].Height = new GridLength(18);
                        Grade_3.RowDefinitions[1].Height = new GridLength(22);
                        Grade_3.RowDefinitions[2].Height = new GridLength(22);
                        lb_X3.Visibility = Visibility.Visible;
                        break;
                    case 3:
                        Grade_4.RowDefinitions[0].Height = new GridLength(18);
                        Grade_4.RowDefinitions[1].Height = new GridLength(22);
                        Grade_4.RowDefinitions[2].Height = new GridLength(22);
                        lb_X4.Visibility = Visibility.Visible;
                        break;
                    case 4:
                        Grade_5.RowDefinitions[0].Height = new GridLength(18);
                        Grade_5.RowDefinitions[1].Height = new GridLength(22);
                        Grade_5.RowDefinitions[2].Height = new GridLength(22);
                        lb_X5.Visibility = Visibility.Visible;
                        break;
                }

            }
            else
            {
                switch (num)
                {
                    case 0:
                        Grade_1.RowDefinitions[0].Height = new GridLength(18);
                        Grade_1.RowDefinitions[1].Height = new GridLength(46);
                        Grade_1.RowDefinitions[2].Height = new GridLength(0);
                        lb_X1.Visibility = Visibility.Collapsed;
                        break;
                    case 1:
                        Grade_2.RowDefinitions[0].Height = new GridLength(18);
                        Grade_2.RowDefinitions[1].Height = new GridLength(46);
                        Grade_2.RowDefinitions[2].Height = new GridLength(0);
                        lb_X2.Visibility = Visibility.Collapsed;
                        break;
                    case 2:
                        Grade_3.RowDefinitions[0].Height = new GridLength(18);
                        Grade_3.RowDefinitions[1].Height = new GridLength(46);
                        Grade_3.RowDefinitions[2].Height = new GridLength(0);
                        lb_X3.Visibility = Visibility.Collapsed;
                        break;
                    case 3:
                        Grade_4.RowDefinitions[0].Height = new GridLength(18);
                        Grade_4.RowDefinitions[1].Height = new GridLength(46);
                        Grade_4.RowDefinitions[2].Height = new GridLength(0);
                        lb_X4.Visibility = Visibility.Collapsed;
                        break;
                    case 4:
                        Grade_5.RowDefinitions[0].Height = new GridLength(18);
                        Grade_5.RowDefinitions[1].Height = new GridLength(46);
                        Grade_5.RowDefinitions[2].Height = new GridLength(0);
                        lb_X5.Visibility = Visibility.Collapsed;
                        break;
                }
            }

        }

        /// <summary>
        /// Shows or hides the controls shared by all levels: the axis labels, the Y range labels
        /// and the Y slider.
        /// </summary>
        public void IsShowYzhou(bool isshow)
        {
            if (isshow)
            {
                lb_X.Visibility = Visibility.Visible;
                lb_Y.Visibility = Visibility.Visible;
                lb_Ymax.Visibility = Visibility.Visible;
                lb_Ymin.Visibility = Visibility.Visible;
                trb_DpiY.Visibility = Visibility.Visible;
            }
            else
            {
                lb_X.Visibility = Visibility.Collapsed;
                lb_Y.Visibility = Visibility.Collapsed;
                lb_Ymax.Visibility = Visibility.Collapsed;
                lb_Ymin.Visibility = Visibility.Collapsed;
                trb_DpiY.Visibility = Visibility.Collapsed;
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 从M700模块跟新性能参数数据
        /// </summary>
        /// <param name="curMode">当前模式</param>
        /// <param name="mGrade">当前档位</param>
        /// <param name="dip_x">X轴dpi</param>
        /// <param name="dip_y">Y轴dpi</param>
        /// <param name="reportP">轮询率</param>
        void _MouseHid_M700SetData(byte curMode, byte mGrade, byte dip_x, byte dip_y, byte reportP)
        {
            // Stores level mGrade's raw X/Y bytes and the report rate into a profile. In local
            // mode that is the MProfile_Entity entry indexed by curMode; otherwise it is the
            // onboard copy. No control is updated.
            if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.MProfile_Entity[curMode].setDPI(mGrade, dip_x, dip_y);
                MainWindow.MProfile_Entity[curMode].gears_N_Report[0] = reportP;
            }
            else
            {
                MainWindow.OnboardPrifle.setDPI(mGrade, dip_x, dip_y);
                MainWindow.OnboardPrifle.gears_N_Report[0] = reportP;
            }
        }


        /// <summary>
        /// m700读取板载的值
        /// </summary>
        /// <param name="curMode"></param>
        /// <param name="mGrade"></param>
        /// <param name="dip_x"></param>
        /// <param name="dip_y"></param>
        public void _MouseHid_M700SetData_Event(byte curMode, byte mGrade, byte dip_x, byte dip_y)
        {
            // Stores the bytes like _MouseHid_M700SetData, without the report rate. It also moves
            // both sliders, passing the raw bytes through ConventKeys.dpiConverBignum first.
            if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                MainWindow.MProfile_Entity[curMode].setDPI(mGrade, dip_x, dip_y);
            else
                MainWindow.OnboardPrifle.setDPI(mGrade, dip_x, dip_y);


            trb_DpiX.Value = ConventKeys.dpiConverBignum(dip_x);
            trb_DpiY.Value = ConventKeys.dpiConverBignum(dip_y);
        }




        /// <summary>
        /// 设置默认档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_SetDefaultDpi_Click(object sender, RoutedEventArgs e)
        {

            // Makes the current level the default and sends it. The save flag is set for any local
            // profile, without the IsFinishLoad check used by most other handlers here.
            SetDefaultDpi((byte)(Convert.ToInt32(MainWindow.mCurProfData.Dpi_num)));

            if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
        }

        /// <summary>
        /// Sends one level's X and Y bytes and mirrors them into the profile. It does nothing
        /// during a profile switch, before loading finishes, or before IsSwitchDone; with sending
        /// disabled, neither the device nor the profile changes.
        /// </summary>
        public static void SetDpi(byte mGrade, byte dip_x, byte dip_y)
        {
            if (!MainWindow.IsSwitching && MainWindow.IsFinishLoad && MainWindow.IsSwitchDone)
            {
                // Byte 2 = 0x01 with byte 3 = 0x00 selects the per-level DPI command. Byte 4 is
                // the level, and bytes 5 and 6 are the X and Y bytes.
                byte[] sendBuffer = new byte[65];
                sendBuffer[1] = CommandManager.CMD_PERFORMANCE;
                sendBuffer[2] = 0x01;   //启动档
                sendBuffer[3] = 0x00;
                sendBuffer[4] = mGrade;
                sendBuffer[5] = dip_x; //dpi
                sendBuffer[6] = dip_y; //dpi

                if (MainWindow.isSendEnable)
                {
                    MainWindow._MouseHid.SendToDevice64(sendBuffer, false, 1);
                    // Blocks the caller for 50 ms after the send, before the profile update and
                    // the follow-up Y-flag command.
                    Thread.Sleep(50);

                    // SetEnable_Y receives the current level Dpi_num and the profile's
                    // dpi_Enable_Y array, not mGrade, so the flag command always concerns the
                    // current level.
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setDPI(mGrade, dip_x, dip_y);
                        CommandManager.SetEnable_Y(MainWindow._MouseHid, true, MainWindow.mCurProfData.Dpi_num, MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].dpi_Enable_Y);
                    }
                    else
                    {
                        MainWindow.OnboardPrifle.setDPI(mGrade, dip_x, dip_y);
                        CommandManager.SetEnable_Y(MainWindow._MouseHid, true, MainWindow.mCurProfData.Dpi_num, MainWindow.OnboardPrifle.dpi_Enable_Y);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the highest level index with byte 3 = 0x02. Unlike SetDpi, it checks only
        /// isSendEnable and does not touch the profile.
        /// </summary>
        public static void SetMaxDpi(byte maxGrade)
        {
            byte[] sendBuffer = new byte[65];
            sendBuffer[1] = CommandManager.CMD_PERFORMANCE;
            sendBuffer[2] = 0x01;   //启动档
            sendBuffer[3] = 0x02;
            sendBuffer[4] = maxGrade;

            if (MainWindow.isSendEnable)
            {
                MainWindow._MouseHid.SendToDevice64(sendBuffer, false, 1);
            }
        }

        /// <summary>
        /// The default level is recorded in mCurProfData even with sending disabled. The device
        /// command (byte 3 = 0x01) and setDefaultDPI on the MProfile_Entity entry at
        /// CurMouseProfileIndex happen only when sending is enabled.
        /// </summary>
        private void SetDefaultDpi(byte mGrade)
        {
            MainWindow.mCurProfData.Dpi_Default = mGrade;
            byte[] sendBuffer = new byte[65];
            sendBuffer[1] = CommandManager.CMD_PERFORMANCE;
            sendBuffer[2] = 0x01;   //启动档
            sendBuffer[3] = 0x01;
            sendBuffer[4] = mGrade;


            if (MainWindow.isSendEnable)
            {
                MainWindow._MouseHid.SendToDevice64(sendBuffer, false, 1);
                MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].setDefaultDPI(mGrade);
            }
        }




        //数据绑定
        private void DataBingding()
        {
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_max", this.dpiUpdownNumber, NumberBox.ValueProperty);//dpi档位
            

            // Level n's text boxes txt_X(n+1)/txt_Y(n+1) map to Dpi_x_n/Dpi_y_n, the zero-based
            // names used throughout this class.
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_x_0", this.txt_X1, TextBox.TextProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_y_0", this.txt_Y1, TextBox.TextProperty);

            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_x_1", this.txt_X2, TextBox.TextProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_y_1", this.txt_Y2, TextBox.TextProperty);

            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_x_2", this.txt_X3, TextBox.TextProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_y_2", this.txt_Y3, TextBox.TextProperty);

            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_x_3", this.txt_X4, TextBox.TextProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_y_3", this.txt_Y4, TextBox.TextProperty);

            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_x_4", this.txt_X5, TextBox.TextProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_y_4", this.txt_Y5, TextBox.TextProperty);
            // These initial slider bindings to the current X/Y fields last only until SetGrade_N,
            // BingdingTextSlider or rdo_Checked binds the sliders to a level's text boxes.
            // SetBinding replaces any binding on the same property.
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_Cur_X", this.trb_DpiX, Slider.ValueProperty);//dpix滑块

            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Dpi_Cur_Y", this.trb_DpiY, Slider.ValueProperty);//滑块
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "PreSpeed", this.trb_accSpeed, Slider.ValueProperty);//加速滑块


            // Because SelectedValue is bound, loading a profile also selects an item, which raises
            // Listbox_SelectionChanged.
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Report", this.ReportCombobox.listbox, ComboBox.SelectedValueProperty);   //回报绑定


        }

        /// <summary>
        /// Posts the default level and the current profile and level to the main window through
        /// sendMessagebox.
        /// </summary>
        public static void ShowOnboardInfo()
        {

            String strdpiInfo = "默认Dip为：" + MainWindow.mCurProfData.Dpi_Default + " 档";
            String strProfileInfo = string.Format("profile {0},第{1}档  ", MainWindow.CurMouseProfileIndex, MainWindow.mCurProfData.Dpi_num);
            // The application's main window, taken as MainWindow for the sendMessagebox calls
            // below.
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;

            main.sendMessagebox(strdpiInfo);
            main.sendMessagebox(strProfileInfo);

            for (int i = 0; i < MainWindow.MProfile_Entity[5].dpi_Enable_Y.Length; i++)
            {
                
            }
        }

        /// <summary>
        /// Builds a text dump of every level's X and Y, the current level, acceleration and report
        /// rate, and shows it in textBox. For an onboard profile, ShowOnboardInfo posts its summary
        /// first.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            MainWindow main = System.Windows.Application.Current.MainWindow as MainWindow;
            if (MainWindow.mCurProfStatus != CurProfileStatus.Local)
            {
                ShowOnboardInfo();
            }

            // Text is appended to MainWindow.strMessage, so anything already in it is shown too;
            // the field is emptied after display.
            MainWindow.strMessage += "Dpi_x_0:" + MainWindow.mCurProfData.Dpi_x_0 + "\n";
            MainWindow.strMessage += "Dpi_x_1:" + MainWindow.mCurProfData.Dpi_x_1 + "\n";
            MainWindow.strMessage += "Dpi_x_2:" + MainWindow.mCurProfData.Dpi_x_2 + "\n";
            MainWindow.strMessage += "Dpi_x_3:" + MainWindow.mCurProfData.Dpi_x_3 + "\n";
            MainWindow.strMessage += "Dpi_x_4:" + MainWindow.mCurProfData.Dpi_x_4 + "\n";

            MainWindow.strMessage += "Dpi_y_0:" + MainWindow.mCurProfData.Dpi_y_0 + "\n";
            MainWindow.strMessage += "Dpi_y_1:" + MainWindow.mCurProfData.Dpi_y_1 + "\n";
            MainWindow.strMessage += "Dpi_y_2:" + MainWindow.mCurProfData.Dpi_y_2 + "\n";
            MainWindow.strMessage += "Dpi_y_3:" + MainWindow.mCurProfData.Dpi_y_3 + "\n";
            MainWindow.strMessage += "Dpi_y_4:" + MainWindow.mCurProfData.Dpi_y_4 + "\n";

            MainWindow.strMessage += "Dpi_num:" + MainWindow.mCurProfData.Dpi_num + "\n";
            MainWindow.strMessage += "PreSpeed:" + MainWindow.mCurProfData.PreSpeed + "\n";
            MainWindow.strMessage += "Report:" + MainWindow.mCurProfData.Report + "\n";
            
            this.textBox.Text = MainWindow.strMessage;
            MainWindow.strMessage = "";
        }


        /// <summary>
        /// 远行Y轴开启事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_enableXY_Checked(object sender, RoutedEventArgs e)
        {
            // Also runs when the binding to IsEnableY_n sets the box, not only on a user click, so
            // a level switch can trigger it.
            IsShowYzhou(true);
            // Uses the current level, because the checkbox is bound only to that level's flag.
            IsShowYTextbox(MainWindow.mCurProfData.Dpi_num, true);
            if (MainWindow.IsFinishLoad && !MainWindow.IsSwitching)
            {
                CheckSendDpi();
            }
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }

        }



        /// <summary>
        /// Dpi档位数选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbb_DpiMaxGrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is zero-based, so index 2 shows three levels; -1 (no selection) gives
            // 0 and collapses all five. The null check covers the event firing while
            // InitializeComponent is still creating the controls.
            int temp = Convert.ToInt32(((ComboBox)sender).SelectedIndex + 1);
            if (grid_Grade_1 != null)
            {
                for (int i = 4; i >= temp; i--)
                {
                    list_grid[i].Visibility = Visibility.Collapsed;
                }
                for (int i = 0; i < temp; i++)
                {
                    list_grid[i].Visibility = Visibility.Visible;
                }
            }
        }

        private void trb_DpiX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider curSlider = (Slider)sender;
            
            // Every change flags a loaded local profile for saving. The device send waits for
            // mouse release or the end of a drag.
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
            // Snaps the value to a valid DPI, for example 1650 to 1600 and 50 to 100. Setting
            // Value here raises ValueChanged again, but a snapped value maps to itself, so the
            // second pass changes nothing.
            if (MainWindow.IsFinishLoad)
            {
                curSlider.Value = CheckDPINum((int)curSlider.Value);
            }
           
            // When the active level has no separate Y, the X value is copied into that level's Y
            // field.
            if (curSlider != null && trb_DpiY != null)
            {
                switch (MainWindow.mCurProfData.Dpi_num)
                {
                    case 0:
                        // Case n pairs IsEnableY_n with Dpi_y_n, writing to the data object rather
                        // than to a text box.
                        if (!MainWindow.mCurProfData.IsEnableY_0) { MainWindow.mCurProfData.Dpi_y_0 = (int)curSlider.Value; }
                        break;
                    case 1:
                        if (!MainWindow.mCurProfData.IsEnableY_1) { MainWindow.mCurProfData.Dpi_y_1 = (int)curSlider.Value; }
                        break;
                    case 2:
                        if (!MainWindow.mCurProfData.IsEnableY_2) { MainWindow.mCurProfData.Dpi_y_2 = (int)curSlider.Value; }
                        break;
                    case 3:
                        if (!MainWindow.mCurProfData.IsEnableY_3) { MainWindow.mCurProfData.Dpi_y_3 = (int)curSlider.Value; }
                        break;
                    case 4:
                        if (!MainWindow.mCurProfData.IsEnableY_4) { MainWindow.mCurProfData.Dpi_y_4 = (int)curSlider.Value; }
                        break;

                }
            }
        }

        private void trb_DpiY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same save flag and snapping as the X slider, without copying into the other axis.
            Slider curSlider = (Slider)sender;
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
            if (MainWindow.IsFinishLoad)
            {
                curSlider.Value = CheckDPINum((int)curSlider.Value);
            }
        }

        /// <summary>
        /// 档位启动方式的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton_Click(object sender, RoutedEventArgs e)
        {

        }



        /// <summary>
        /// 预览当前档位 不选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
       private void grid_Grade_1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // One handler serves all five level grids, and the grid's name picks its radio. The
            // preview event tunnels, so this runs before the grid's children see the click;
            // e.Handled stays false, so they still receive it.
            string name = ((Grid)sender).Name;
            switch (name)
            {
                case "grid_Grade_1":
                    // Checking the radio raises rdo_Checked if it was unchecked, which makes this
                    // the current level and sends its DPI.
                    rdo_level_1.IsChecked = true;
                    break;
                case "grid_Grade_2":
                    rdo_level_2.IsChecked = true;
                    break;
                case "grid_Grade_3":
                    rdo_level_3.IsChecked = true;
                    break;
                case "grid_Grade_4":
                    rdo_level_4.IsChecked = true;
                    break;
                case "grid_Grade_5":
                    rdo_level_5.IsChecked = true;
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// 绑定属性
        /// </summary>
        public static void BingdingTextSlider(int num)
        {
            // Binds both sliders' Value two-way to the Text of level num's X and Y boxes, so the
            // sliders show and edit that level. It finds controls through the static list_grid and
            // dpiGrid, so a constructed DpiForm must exist. For num outside 0..4 the bindings get
            // no source or path.
            Binding bindDpiX = new Binding();
            Binding bindDpiY = new Binding();
            switch (num)
            {
                case 0:
                    //绑定滑动响应事件
                    bindDpiX.Source = (TextBox)list_grid[0].FindName("txt_X1");
                    bindDpiX.Path = new PropertyPath("Text");
                    bindDpiX.Mode = BindingMode.TwoWay;

                    bindDpiY.Source = (TextBox)list_grid[0].FindName("txt_Y1");
                    bindDpiY.Path = new PropertyPath("Text");
                    bindDpiY.Mode = BindingMode.TwoWay;
                    break;
                case 1:
                    bindDpiX.Source = (TextBox)list_grid[1].FindName("txt_X2");
                    bindDpiX.Path = new PropertyPath("Text");
                    bindDpiX.Mode = BindingMode.TwoWay;

                    bindDpiY.Source = (TextBox)list_grid[1].FindName("txt_Y2");
                    bindDpiY.Path = new PropertyPath("Text");
                    bindDpiY.Mode = BindingMode.TwoWay;
                    break;
                case 2:
                    bindDpiX.Source = (TextBox)list_grid[2].FindName("txt_X3");
                    bindDpiX.Path = new PropertyPath("Text");
                    bindDpiX.Mode = BindingMode.TwoWay;

                    bindDpiY.Source = (TextBox)list_grid[2].FindName("txt_Y3");
                    bindDpiY.Path = new PropertyPath("Text");
                    bindDpiY.Mode = BindingMode.TwoWay;
                    break;
                case 3:
                    bindDpiX.Source = (TextBox)list_grid[3].FindName("txt_X4");
                    bindDpiX.Path = new PropertyPath("Text");
                    bindDpiX.Mode = BindingMode.TwoWay;

                    bindDpiY.Source = (TextBox)list_grid[3].FindName("txt_Y4");
                    bindDpiY.Path = new PropertyPath("Text");
                    bindDpiY.Mode = BindingMode.TwoWay;
                    break;
                case 4:
                    bindDpiX.Source = (TextBox)list_grid[4].FindName("txt_X5");
                    bindDpiX.Path = new PropertyPath("Text");
                    bindDpiX.Mode = BindingMode.TwoWay;

                    bindDpiY.Source = (TextBox)list_grid[4].FindName("txt_Y5");
                    bindDpiY.Path = new PropertyPath("Text");
                    bindDpiY.Mode = BindingMode.TwoWay;
                    break;
                default: break;
            }
            // A slider that cannot be found is skipped rather than bound.
            Slider trbDpix = (Slider)dpiGrid.FindName("trb_DpiX");
            Slider trbDpiy = (Slider)dpiGrid.FindName("trb_DpiY");
            if (trbDpix != null) trbDpix.SetBinding(Slider.ValueProperty, bindDpiX);
            if (trbDpiy != null) trbDpiy.SetBinding(Slider.ValueProperty, bindDpiY);  //绑定滑动事件
        }
        #endregion

        #region 界面是否能输入数字
        //数字校验
        public bool isNumberic(string _string)
        {
            // Null or empty text does not count as a number.
            if (String.IsNullOrEmpty(_string))
                return false;

            // Every character must satisfy Char.IsDigit, which accepts any Unicode decimal digit;
            // signs, spaces and separators all fail.
            foreach (char c in _string)
            {
                if (!Char.IsDigit(c))
                    return false;
            }

            return true;
        }

        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            // Non-digit input is dropped by marking the event handled, so it never reaches the
            // box.
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }
            else
            {
                //限制在12000
                TextBox mtxt = (TextBox)sender;
                // With no selection, the candidate value is the current text with the typed digit
                // appended at the end, whatever the caret position. For example, "1500" + "0"
                // gives 15000, so the box becomes "12000" and the digit is dropped.
                if (mtxt.SelectedText.Length == 0)
                {
                    if (Convert.ToInt32(mtxt.Text + e.Text) >= 12000)
                    {
                        mtxt.Text = "12000";
                        e.Handled = true;
                    }
                }
                else
                {
                    // With a selection, only the current text is tested, because the typed digit
                    // replaces part of it.
                    if (Convert.ToInt32(mtxt.Text) >= 12000)
                    {
                        mtxt.Text = "12000";
                        e.Handled = true;
                    }
                }
            }
        }

        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {


        }


        #endregion
        private void CreateGetAccountThread()
        {
            // IsBackground lets the process exit without waiting for the worker. Any exception
            // while starting it is swallowed.
            if (checkPross == null || checkPross.ThreadState == ThreadState.Stopped)
            {
                try
                {
                    if (checkPross != null) checkPross.Abort();
                    checkPross = new Thread(new ThreadStart(checkfunction));
                    checkPross.IsBackground = true;
                    checkPross.Start();
                }
                catch (Exception)
                { }
            }
        }

        private void checkfunction()
        {
            try
            {
                // The worker waits 5 s on its own thread and then runs on the UI thread through
                // Dispatcher.Invoke; exceptions are swallowed.
                Thread.Sleep(5000);
                this.Dispatcher.Invoke(() =>
                {
                });
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 远行Y轴关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_enableXY_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors chk_enableXY_Checked by hiding the Y controls and the current level's Y row.
            // It neither checks IsSwitching nor sets the save flag; SetDpi itself returns during a
            // switch, and user clicks are flagged in chk_enableXY_Click.
            IsShowYzhou(false);
            IsShowYTextbox(MainWindow.mCurProfData.Dpi_num, false);

            if (MainWindow.IsFinishLoad)
            {
                CheckSendDpi();
            }
        }

        private void rdo_Checked(object sender, RoutedEventArgs e)
        {
            // Shared by all five level radios, and ignored before loading finishes and during a
            // profile switch.
            if (MainWindow.IsFinishLoad && !MainWindow.IsSwitching)
            {
                string name = ((RadioButton)sender).Name;
                Binding bindDpiX = new Binding();
                Binding bindDpiY = new Binding();

                // Fallback values, used only if the radio's name matches no case.
                int dpiX=1600;
                int dpiY=1600;

                switch (name)
                {
                    case "rdo_level_1":
                        // Each case rebinds the separate-Y checkbox to that level's flag, points
                        // the slider bindings at its text boxes, makes it the current level and
                        // reads its X/Y text.
                        BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_0", chk_enableXY, CheckBox.IsCheckedProperty);
                        tempRdo = rdo_level_1;
                        rdo_level_1.IsChecked = true;
                        bindDpiX.Source = txt_X1;
                        bindDpiX.Path = new PropertyPath("Text");
                        bindDpiX.Mode = BindingMode.TwoWay;

                        bindDpiY.Source = txt_Y1;
                        bindDpiY.Path = new PropertyPath("Text");
                        bindDpiY.Mode = BindingMode.TwoWay;

                        MainWindow.mCurProfData.Dpi_num = 0;

                        // The values to send are parsed from the level's text boxes rather than
                        // read from mCurProfData.
                        dpiX = Convert.ToInt32(txt_X1.Text);
                        dpiY = Convert.ToInt32(txt_Y1.Text);
                        break;
                    case "rdo_level_2":
                        BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_1", chk_enableXY, CheckBox.IsCheckedProperty);
                        tempRdo = rdo_level_2;
                        rdo_level_2.IsChecked = true;
                        bindDpiX.Source = txt_X2;
                        bindDpiX.Path = new PropertyPath("Text");
                        bindDpiX.Mode = BindingMode.TwoWay;

                        bindDpiY.Source = txt_Y2;
                        bindDpiY.Path = new PropertyPath("Text");
                        bindDpiY.Mode = BindingMode.TwoWay;

                        MainWindow.mCurProfData.Dpi_num = 1;
                        dpiX = Convert.ToInt32(txt_X2.Text);
                        dpiY = Convert.ToInt32(txt_Y2.Text);
                        break;
                    case "rdo_level_3":
                        BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_2", chk_enableXY, CheckBox.IsCheckedProperty);
                        tempRdo = rdo_level_3;
                        rdo_level_3.IsChecked = true;
                        bindDpiX.Source = txt_X3;
                        bindDpiX.Path = new PropertyPath("Text");
                        bindDpiX.Mode = BindingMode.TwoWay;

                        bindDpiY.Source = txt_Y3;
                        bindDpiY.Path = new PropertyPath("Text");
                        bindDpiY.Mode = BindingMode.TwoWay;

                        MainWindow.mCurProfData.Dpi_num = 2;
                        dpiX = Convert.ToInt32(txt_X3.Text);
                        dpiY = Convert.ToInt32(txt_Y3.Text);
                        break;
                    case "rdo_level_4":
                        BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_3", chk_enableXY, CheckBox.IsCheckedProperty);
                        tempRdo = rdo_level_4;
                        rdo_level_4.IsChecked = true;
                        bindDpiX.Source = txt_X4;
                        bindDpiX.Path = new PropertyPath("Text");
                        bindDpiX.Mode = BindingMode.TwoWay;

                        bindDpiY.Source = txt_Y4;
                        bindDpiY.Path = new PropertyPath("Text");
                        bindDpiY.Mode = BindingMode.TwoWay;

                        MainWindow.mCurProfData.Dpi_num = 3;
                        dpiX = Convert.ToInt32(txt_X4.Text);
                        dpiY = Convert.ToInt32(txt_Y4.Text);
                        break;
                    case "rdo_level_5":
                        BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsEnableY_4", chk_enableXY, CheckBox.IsCheckedProperty);
                        tempRdo = rdo_level_5;
                        rdo_level_5.IsChecked = true;
                        bindDpiX.Source = txt_X5;
                        bindDpiX.Path = new PropertyPath("Text");
                        bindDpiX.Mode = BindingMode.TwoWay;

                        bindDpiY.Source = txt_Y5;
                        bindDpiY.Path = new PropertyPath("Text");
                        bindDpiY.Mode = BindingMode.TwoWay;

                        MainWindow.mCurProfData.Dpi_num = 4;
                        dpiX = Convert.ToInt32(txt_X5.Text);
                        dpiY = Convert.ToInt32(txt_Y5.Text);
                        break;
                }



                // SetBinding replaces the sliders' previous bindings, so from here on they show
                // and edit this level, just as BingdingTextSlider does for a given index.
                trb_DpiX.SetBinding(Slider.ValueProperty, bindDpiX);
                trb_DpiY.SetBinding(Slider.ValueProperty, bindDpiY);
                // Encoded as value/100 − 1 without clamping: 1600 gives 15 and 12000 gives 119.
                byte byteDpix = (byte)(dpiX / 100 - 1);
                byte byteDpiy = (byte)(dpiY / 100 - 1);

                if (!MainWindow.IsSwitching)
                {
                    // With separate Y off, the X byte is sent for both axes.
                    if (chk_enableXY.IsChecked == false)
                    {
                        SetDpi((byte)MainWindow.mCurProfData.Dpi_num, byteDpix, byteDpix);
                    }
                    else
                    {
                        SetDpi((byte)MainWindow.mCurProfData.Dpi_num, byteDpix, byteDpiy);
                    }
                }
                if (IsLoadedForm && MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
                {
                    MainWindow.IsNeedSave = true;
                }
            }



        }



        private void rdo_Unchecked(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad && !MainWindow.IsSwitching)
            {
                string name = ((RadioButton)sender).Name;
            }
        }

        private void trb_DpiX_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the mouse over the X slider resends the acceleration value PreSpeed; the
            // DPI is sent by the handlers that call CheckSendDpi.
            if (MainWindow.IsFinishLoad)
            {
                SendSpeed(MainWindow.mCurProfData.PreSpeed);
            }
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }

        }

        private void trb_DpiX_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        
        }
        /// <summary>
        /// 远行Y轴save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_enableXY_Click(object sender, RoutedEventArgs e)
        {
            // Click comes from user input, not from a binding setting IsChecked, so only real
            // toggles flag the profile for saving.
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
        }

        /// <summary>
        /// 判断数值框是否聚焦，未聚焦发送dpi命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Commits a focused DPI text box when the user presses the mouse outside it: the text
            // is clamped, that level is sent and the box is made unfocusable.
            bool isfocus = false;
            TextBox curtxt = new TextBox();
            // All ten DPI text boxes, X boxes for levels 1..5 and then Y boxes.
            List<TextBox> listTxt = new List<TextBox>();
            listTxt.Add(txt_X1);
            listTxt.Add(txt_X2);
            listTxt.Add(txt_X3);
            listTxt.Add(txt_X4);
            listTxt.Add(txt_X5);
            listTxt.Add(txt_Y1);
            listTxt.Add(txt_Y2);
            listTxt.Add(txt_Y3);
            listTxt.Add(txt_Y4);
            listTxt.Add(txt_Y5);


            // Boxes made unfocusable by an earlier commit become focusable again on every press.
            for (int i = 0; i < listTxt.Count; i++)
            {
                listTxt[i].Focusable = true;
            }
            // If several boxes report focus, the last one in the list wins. With none, curtxt
            // stays the new box created above, which is not in the tree.
            for (int i = 0; i < listTxt.Count; i++)
            {
                if (listTxt[i].IsFocused)
                {
                    curtxt = listTxt[i];
                    isfocus = true;
                }

            }

            // Click position in this control's coordinates, compared below with the focused box's
            // bounds.
            Point p = e.GetPosition(this);

            Point p1 = e.GetPosition(curtxt);
            Point vLocation = curtxt.TranslatePoint(new Point(0, 0), this);  // 获取textbox的坐标

            // Bounds of the focused box in this control's coordinates. A press inside them leaves
            // the edit open.
            Rect VRect = new Rect(vLocation.X, vLocation.Y, curtxt.ActualWidth, curtxt.ActualHeight);
            if (isfocus && curtxt.Tag != null && !VRect.Contains(p))
            {
                // Tag holds the level number 1..5, so case n sends level n−1.
                int num = Convert.ToInt32(curtxt.Tag);
                if (int.TryParse(curtxt.Text, out int typed))
                {
                    // The text is clamped to a valid DPI before it is sent. Empty or pasted
                    // non-numeric text becomes 100, the lowest value.
                    curtxt.Text = CheckDPINum(typed).ToString();
                }
                else
                {
                    curtxt.Text = "100";
                }
                switch (num)
                {
                    case 1:
                        // Separate X and Y bytes are sent only when the level's Y flag is on and
                        // it is the current level; otherwise the X byte goes to both axes. The
                        // values are read from mCurProfData, not from the text box.
                        if (MainWindow.mCurProfData.IsEnableY_0 && MainWindow.mCurProfData.Dpi_num == 0)
                        {
                            SetDpi(0, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_0));
                        }
                        else
                        {
                            SetDpi(0, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0));
                        }
                        break;
                    case 2:
                        if (MainWindow.mCurProfData.IsEnableY_1 && MainWindow.mCurProfData.Dpi_num == 1)
                        {
                            SetDpi(1, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_1));
                        }
                        else
                        {
                            SetDpi(1, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1));
                        }
                        break;
                    case 3:
                        if (MainWindow.mCurProfData.IsEnableY_2 && MainWindow.mCurProfData.Dpi_num == 2)
                        {
                            SetDpi(2, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_2));
                        }
                        else
                        {
                            SetDpi(2, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2));
                        }
                        break;
                    case 4:
                        if (MainWindow.mCurProfData.IsEnableY_3 && MainWindow.mCurProfData.Dpi_num == 3)
                        {
                            SetDpi(3, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_3));
                        }
                        else
                        {
                            SetDpi(3, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3));
                        }
                        break;
                    case 5:
                        if (MainWindow.mCurProfData.IsEnableY_4 && MainWindow.mCurProfData.Dpi_num == 4)
                        {
                            SetDpi(4, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_4));
                        }
                        else
                        {
                            SetDpi(4, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4));
                        }
                        break;
                }
                // The committed box is made unfocusable; PreviewMouseUp and the next
                // PreviewMouseDown restore Focusable on all ten boxes.
                curtxt.Focusable = false;
            }
        }


        /// <summary>
        /// 性能页为当前页时，校正并发送当前档的dpi
        /// </summary>
        private void CheckSendDpi()
        {
            // Acts only while M_Performance is the selected item of the main window's tbCtrl_Main.
            TabControl tab = (TabControl)mainwin.FindName("tbCtrl_Main");
            TabItem itemCurr = (TabItem)mainwin.FindName("M_Performance");
            if (tab.SelectedItem == itemCurr)
            {
                // Clamps the current level's stored X and Y in place (12345 becomes 12000), then
                // sends with the same X/Y rule as the text-box commit.
                switch (MainWindow.mCurProfData.Dpi_num)
                {
                    case 0:
                        MainWindow.mCurProfData.Dpi_x_0 = CheckDPINum(MainWindow.mCurProfData.Dpi_x_0);
                        MainWindow.mCurProfData.Dpi_y_0 = CheckDPINum(MainWindow.mCurProfData.Dpi_y_0);
                        // Case n reads and writes Dpi_x_n and Dpi_y_n, so only the current level
                        // changes.
                        if (MainWindow.mCurProfData.IsEnableY_0 && MainWindow.mCurProfData.Dpi_num == 0)
                        {
                            SetDpi(0, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_0));
                        }
                        else
                        {
                            SetDpi(0, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0));
                        }
                        break;
                    case 1:
                        MainWindow.mCurProfData.Dpi_x_1 = CheckDPINum(MainWindow.mCurProfData.Dpi_x_1);
                        MainWindow.mCurProfData.Dpi_y_1 = CheckDPINum(MainWindow.mCurProfData.Dpi_y_1);

                        if (MainWindow.mCurProfData.IsEnableY_1 && MainWindow.mCurProfData.Dpi_num == 1)
                        {
                            SetDpi(1, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_1));
                        }
                        else
                        {
                            SetDpi(1, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1));
                        }
                        break;
                    case 2:
                        MainWindow.mCurProfData.Dpi_x_2 = CheckDPINum(MainWindow.mCurProfData.Dpi_x_2);
                        MainWindow.mCurProfData.Dpi_y_2 = CheckDPINum(MainWindow.mCurProfData.Dpi_y_2);


                        if (MainWindow.mCurProfData.IsEnableY_2 && MainWindow.mCurProfData.Dpi_num == 2)
                        {
                            SetDpi(2, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_2));
                        }
                        else
                        {
                            SetDpi(2, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2));
                        }
                        break;
                    case 3:
                        MainWindow.mCurProfData.Dpi_x_3 = CheckDPINum(MainWindow.mCurProfData.Dpi_x_3);
                        MainWindow.mCurProfData.Dpi_y_3 = CheckDPINum(MainWindow.mCurProfData.Dpi_y_3);


                        if (MainWindow.mCurProfData.IsEnableY_3 && MainWindow.mCurProfData.Dpi_num == 3)
                        {
                            SetDpi(3, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_3));
                        }
                        else
                        {
                            SetDpi(3, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3));
                        }
                        break;
                    case 4:
                        MainWindow.mCurProfData.Dpi_x_4 = CheckDPINum(MainWindow.mCurProfData.Dpi_x_4);
                        MainWindow.mCurProfData.Dpi_y_4 = CheckDPINum(MainWindow.mCurProfData.Dpi_y_4);


                        if (MainWindow.mCurProfData.IsEnableY_4 && MainWindow.mCurProfData.Dpi_num == 4)
                        {
                            SetDpi(4, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_4));
                        }
                        else
                        {
                            SetDpi(4, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4));
                        }
                        break;
                }

                // Flags saving after loading whatever the profile status, unlike the handlers here
                // that require a local profile.
                if (MainWindow.IsFinishLoad)
                {
                    MainWindow.IsNeedSave = true;
                }
            }

        }

        /// <summary>
        /// dpi转换字节
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public byte DpiChangeByteValue(int num)
        {
            // For 100..12000, the range CheckDPINum produces, the result is 0..119; for example
            // 1600 gives 15. The byte cast does not clamp other inputs.
            byte data;
            data = (byte)((num / 100) - 1);
            return data;
        }

        /// <summary>
        /// 判断dpi的值的大小
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public int CheckDPINum(int num)
        {
            // Clamps to 100..12000 and rounds down to a multiple of 100: 13000 gives 12000, 50
            // gives 100, 1650 gives 1600, and 12000 stays as it is.
            int temp = 0;
            if (num > 12000)
                temp = 12000;
            else if (num < 100)
                temp = 100;
            else
                temp = (num / 100) * 100;
            return temp;
        }

        private void UserControl_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Restores Focusable on all ten DPI text boxes after any mouse release inside the
            // control.
            List<TextBox> listTxt = new List<TextBox>();
            listTxt.Add(txt_X1);
            listTxt.Add(txt_X2);
            listTxt.Add(txt_X3);
            listTxt.Add(txt_X4);
            listTxt.Add(txt_X5);
            listTxt.Add(txt_Y1);
            listTxt.Add(txt_Y2);
            listTxt.Add(txt_Y3);
            listTxt.Add(txt_Y4);
            listTxt.Add(txt_Y5);

            TextBox curtxt = new TextBox();
            for (int i = 0; i < listTxt.Count; i++)
            {
                listTxt[i].Focusable = true;
            }
        }


        private void trb_DpiX_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse release and drag end on either slider each clamp and send the current level
            // through CheckSendDpi.
            if (MainWindow.IsFinishLoad)
            {
                CheckSendDpi();
            }

        }

        private void trb_DpiY_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {
                CheckSendDpi();
            }
        }

        private void trb_DpiY_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {
                CheckSendDpi();
            }
        }

        private void trb_DpiX_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {
                CheckSendDpi();
            }
        }


        private void trb_accSpeed_DragCompleted(object sender, RoutedEventArgs e)
        {
            // Acceleration is sent only when a drag ends; trb_accSpeed_ValueChanged just sets the
            // save flag.
            if (MainWindow.IsFinishLoad)
            {

                SendSpeed(MainWindow.mCurProfData.PreSpeed);
            }
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
        }

        /// <summary>
        /// Sends acceleration pre (byte 2 = 0x03, byte 3 the profile index, byte 4 pre cast to
        /// byte) and passes it to MouseConfig.SetMousePrecision, both only when isSendEnable is
        /// set. Returns false on both paths.
        /// </summary>
        public static bool SendSpeed(int pre)
        {
            if (MainWindow.isSendEnable)
            {
                byte[] sendBuffer = new byte[65];
                sendBuffer[1] = CommandManager.CMD_PERFORMANCE;
                sendBuffer[2] = 0x03;   //加速方式
                sendBuffer[3] = (byte)MainWindow.CurMouseProfileIndex;
                sendBuffer[4] = (byte)pre;


                MainWindow._MouseHid.SendToDevice64(sendBuffer, false, 1);
                MouseConfig.SetMousePrecision(pre);

            }
            return false;
        }

        private void txtbl_usefault_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // After the user confirms, the performance fields are reset from the entity returned
            // by SynProfile_Manage.GetDefaultEntity_Profile(1).
            MessageBoxs mg = new MessageBoxs("是否要将 \"性能参数\" 页面恢复到默认设置", "恢复默认");
            mg.ShowDialog();
            if (mg.DialogResult == true)
            {
                Entity_MouseProfile Mprofile = SynProfile_Manage.GetDefaultEntity_Profile(1);
                // Onboard: the device is told through ReUseDefault to use its default for the
                // current profile, and the onboard copy receives the default's fields. Array
                // fields such as dpi_Enable_Y and gears_N_Report are assigned by reference, so
                // both objects share those arrays.
                if (MainWindow.mCurProfStatus == CurProfileStatus.Onboard) //如果是当前板载模式
                {
                    //直接用默认profile覆盖当前板载的profile
                    CommandManager.ReUseDefault(MainWindow._MouseHid, 2, (byte)MainWindow.CurMouseProfileIndex);
                    MainWindow.OnboardPrifle.Cur_gears = Mprofile.Cur_gears;
                    MainWindow.OnboardPrifle.dpi_default = Mprofile.dpi_default;
                    MainWindow.OnboardPrifle.dpi_max = Mprofile.dpi_max;
                    MainWindow.OnboardPrifle.gears_0 = Mprofile.gears_0;
                    MainWindow.OnboardPrifle.gears_1 = Mprofile.gears_1;
                    MainWindow.OnboardPrifle.gears_2 = Mprofile.gears_2;
                    MainWindow.OnboardPrifle.gears_3 = Mprofile.gears_3;
                    MainWindow.OnboardPrifle.gears_4 = Mprofile.gears_4;
                    MainWindow.OnboardPrifle.gears_5 = Mprofile.gears_5;
                    MainWindow.OnboardPrifle.dpi_Enable_Y = Mprofile.dpi_Enable_Y;
                    MainWindow.OnboardPrifle.moreSpeed = Mprofile.moreSpeed;
                    MainWindow.OnboardPrifle.gears_N_Report = Mprofile.gears_N_Report;
                }
                else
                {
                    // Local: the default fields go into MProfile_Entity entry 5 with the same
                    // reference sharing for arrays.
                    MainWindow.MProfile_Entity[5].Cur_gears = Mprofile.Cur_gears;
                    MainWindow.MProfile_Entity[5].dpi_default = Mprofile.dpi_default;
                    MainWindow.MProfile_Entity[5].dpi_max = Mprofile.dpi_max;
                    MainWindow.MProfile_Entity[5].gears_0 = Mprofile.gears_0;
                    MainWindow.MProfile_Entity[5].gears_1 = Mprofile.gears_1;
                    MainWindow.MProfile_Entity[5].gears_2 = Mprofile.gears_2;
                    MainWindow.MProfile_Entity[5].gears_3 = Mprofile.gears_3;
                    MainWindow.MProfile_Entity[5].gears_4 = Mprofile.gears_4;
                    MainWindow.MProfile_Entity[5].gears_5 = Mprofile.gears_5;
                    MainWindow.MProfile_Entity[5].dpi_Enable_Y = Mprofile.dpi_Enable_Y;
                    MainWindow.MProfile_Entity[5].moreSpeed = Mprofile.moreSpeed;
                    MainWindow.MProfile_Entity[5].gears_N_Report = Mprofile.gears_N_Report;

                    // The entry's getData() result is what SetLocalProfile sends to the device.
                    CommandManager.SetLocalProfile(MainWindow._MouseHid, MainWindow.MProfile_Entity[5].getData());

                    // Raised only in the local branch; the onboard branch does not raise it.
                    DPITabUpdate_event();
                }

            }
        }

        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
        }




        private void trb_DpiX_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            Slider slider = (Slider)sender;

        }

        private void trb_DpiX_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {

        }

        private void trb_DpiX_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Slider slider = (Slider)sender;

        }




        private void trb_accSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = (Slider)sender;
            // Only sets the save flag; the value is sent from trb_accSpeed_DragCompleted.
            if (MainWindow.IsFinishLoad && MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
           

            // Enter commits the box the same way as a press outside it in
            // UserControl_PreviewMouseDown: the text is clamped, the level is sent and the box is
            // made unfocusable.
            if (e.Key==Key.Return) //if按了回车键
            {

                TextBox curtxt = (TextBox)sender;

                if (int.TryParse(curtxt.Text, out int typed))
                {
                    curtxt.Text = CheckDPINum(typed).ToString();
                }
                else
                {
                    curtxt.Text = "100";
                }

                // Tag holds the level number 1..5, so case n sends level n−1 using the same X/Y
                // rule as the mouse commit.
                int num = Convert.ToInt32(curtxt.Tag);//然后找到DPI1-5

                switch (num)
                {
                    case 1:
                        if (MainWindow.mCurProfData.IsEnableY_0 && MainWindow.mCurProfData.Dpi_num == 0)
                        {
                            SetDpi(0, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_0));
                        }
                        else
                        {
                            SetDpi(0, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_0));
                        }
                        break;
                    case 2:
                        if (MainWindow.mCurProfData.IsEnableY_1 && MainWindow.mCurProfData.Dpi_num == 1)
                        {
                            SetDpi(1, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_1));
                        }
                        else
                        {
                            SetDpi(1, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_1));
                        }
                        break;
                    case 3:
                        if (MainWindow.mCurProfData.IsEnableY_2 && MainWindow.mCurProfData.Dpi_num == 2)
                        {
                            SetDpi(2, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_2));
                        }
                        else
                        {
                            SetDpi(2, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_2));
                        }
                        break;
                    case 4:
                        if (MainWindow.mCurProfData.IsEnableY_3 && MainWindow.mCurProfData.Dpi_num == 3)
                        {
                            SetDpi(3, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_3));
                        }
                        else
                        {
                            SetDpi(3, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_3));
                        }
                        break;
                    case 5:
                        if (MainWindow.mCurProfData.IsEnableY_4 && MainWindow.mCurProfData.Dpi_num == 4)
                        {
                            SetDpi(4, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_y_4));
                        }
                        else
                        {
                            SetDpi(4, DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4), DpiChangeByteValue(MainWindow.mCurProfData.Dpi_x_4));
                        }
                        break;
                }
                // The next press or release inside the control makes the box focusable again.
                curtxt.Focusable = false;
            }

        }

        private void trb_accSpeed_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks key presses that reach KeyDown as handled.
            e.Handled = true;
            Slider slider = (Slider)sender;
        }

        private void trb_accSpeed_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels before the slider's own key handling, so marking it handled
            // stops arrow and other keys from moving the acceleration slider; only the mouse
            // changes it.
            e.Handled = true;
        }
    }
}
