/*
 * Code-behind for a mouse lighting panel. A list picks one of six effects by Pid 1000 to 1005, a
 * tab control with hidden headers shows the matching settings page, and each setting is bound to
 * the shared profile object MainWindow.mCurProfData. After loading finishes
 * (MainWindow.IsFinishLoad), setting changes call actionSendData. It copies control values back
 * into the profile, packs a 12-byte parameter block in getLightVars, and turns it into packets
 * through CommandManager. It sends the first packet and keeps the rest in static fields, so
 * SendMouseLightData can send one per call. Color swatches open one of three popup dialogs, and
 * the picked color returns through ColorDialog1_MyAppEvent, routed by the name of the last clicked
 * swatch button.
 */
using ZalriLor.Control;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ZalriLor.Model;

namespace ZalriLor
{
    /// <summary>
    /// MouseLight_1.xaml 的交互逻辑
    /// </summary>
    public partial class MouseLight_1 : UserControl
    {
        /// <summary>
        /// Shared by all instances. getSLDefaultValue replaces this reference with a newly
        /// deserialized object, so code that kept the old reference still sees the old object.
        /// </summary>
        public static DefaultValue_MouseLight DefValue_MLight = new DefaultValue_MouseLight();   // 默认设置

        /// <summary>
        /// Filled in the constructor with four entries, EmpID 0 to 3. Because the list is static,
        /// each new MouseLight_1 appends another four.
        /// </summary>
        public static ObservableCollection<EmpWaveName> WaveTypeNames = new ObservableCollection<EmpWaveName>();


        /// <summary>
        /// Main window taken from Application.Current.MainWindow in the constructor. It gives
        /// access to the second lighting panel, the log box and the main tab items.
        /// </summary>
        MainWindow mainform;

        /// <summary>
        /// Raised after a picked color is applied and sent (see ColorDialog1_MyAppEvent). It is
        /// invoked without a null check, so a subscriber must be attached before a color is picked
        /// once loading has finished.
        /// </summary>
        public event SaveProfile SaveProfile_event;

        public delegate void SaveProfile();

        /// <summary>
        /// Raised from Listbox_SelectionChanged when Pid 1000 is selected. The constructor hooks it
        /// to MouseLight_1_ActionPolythrome_event, which has the second lighting panel send its own
        /// data.
        /// </summary>
        public event ActionPolythrome ActionPolythrome_event;

        public delegate void ActionPolythrome();

        /// <summary>
        /// The main window's tbCtrl_Main. The brightness handlers mark the profile for saving only
        /// while its selected tab is M_SingleLight.
        /// </summary>
        TabControl tbc;

        /// <summary>
        /// Name of the swatch button clicked last. The part before the first underscore decides
        /// which swatch receives a picked color; for example, "ReactionColor2_btn" gives
        /// "ReactionColor2". It stays empty until the first swatch click.
        /// </summary>
        public string button_Name = string.Empty;


        #region 属性
        /// <summary>
        /// Items for the effect list. Each has a display Name and a Pid from 1000 to 1005, the same
        /// number the profile stores in LightType.
        /// </summary>
        public ObservableCollection<EmpMLightLsit> EmpLightList = new ObservableCollection<EmpMLightLsit>();
        #endregion

        

        #region 构造函数
        #region  构造函数
        public MouseLight_1()
        {
            // Must run first: every step below uses named elements (color dialogs, list, number
            // box, tab pages) that exist only after this call.
            InitializeComponent();

            #region 事件绑定
            // All three dialogs report to one handler. It tells the targets apart by button_Name,
            // not by which dialog raised the event.
            colorDialog1.MyAppEvent += new ColorPics.AppEvent(ColorDialog1_MyAppEvent);
            colorDialog2.MyAppEvent += new ColorPics.AppEvent(ColorDialog1_MyAppEvent);
            colorDialog3.MyAppEvent += new ColorPics.AppEvent(ColorDialog1_MyAppEvent);

            // A close request from either picker page of any dialog closes whichever of the three
            // popups is open.
            colorDialog1.UserPic.myClose += new UserColor.CloseForm(UserPic_myClose);
            colorDialog1.BasePic.myClose += new BaseColorPic.CloseForm(UserPic_myClose);

            colorDialog2.UserPic.myClose += new UserColor.CloseForm(UserPic_myClose);
            colorDialog2.BasePic.myClose += new BaseColorPic.CloseForm(UserPic_myClose);

            colorDialog3.UserPic.myClose += new UserColor.CloseForm(UserPic_myClose);
            colorDialog3.BasePic.myClose += new BaseColorPic.CloseForm(UserPic_myClose);

            // Profile code can switch the effect by number; the handler maps 1 to 5 onto list
            // values 1001 to 1005.
            MainWindow.mCurProfData.ChangeLight_1_Event += new MouseProfileData.ChangeLight_1(MCurProfData_ChangeLight_1_Event);

            // The bindings need the named controls, so this call stays after InitializeComponent.
            BingdingData();

            // The application's main window must already be a MainWindow. Otherwise mainform is
            // null and the FindName call on the next line throws NullReferenceException.
            Window window = Application.Current.MainWindow;
            mainform = window as MainWindow;
            tbc = mainform.FindName("tbCtrl_Main") as TabControl;
            #endregion
            ActionPolythrome_event += new ActionPolythrome(MouseLight_1_ActionPolythrome_event);

            // Headers are hidden so pages change only through the effect list, which sets
            // tabCtrl.SelectedItem.
            foreach (TabItem tb in tabCtrl.Items)
            {
                tb.Visibility = Visibility.Hidden;
            }

            #region 

            // List order and Pid order differ: PolyChrome has Pid 1000 but comes last.
            EmpLightList.Add(new EmpMLightLsit() { Name = "流光", Pid = 1001 });
            EmpLightList.Add(new EmpMLightLsit() { Name = "呼吸", Pid = 1002 });
            EmpLightList.Add(new EmpMLightLsit() { Name = "纯色", Pid = 1003 });
            EmpLightList.Add(new EmpMLightLsit() { Name = "光谱", Pid = 1004 });
            EmpLightList.Add(new EmpMLightLsit() { Name = "反应", Pid = 1005 });
            EmpLightList.Add(new EmpMLightLsit() { Name = "PolyChrome灯效", Pid = 1000 });

            // Because SelectedValuePath is "Pid", code can select an effect by number; for
            // example, SelectedValue = 1003 picks 纯色. It also lets the LightType binding from
            // BingdingData match list values.
            MLightNames_1.listbox.DisplayMemberPath = "Name";
            MLightNames_1.listbox.SelectedValuePath = "Pid";
            MLightNames_1.listbox.ItemsSource = EmpLightList;
            #endregion
            MLightNames_1.listbox.SelectionChanged += new SelectionChangedEventHandler(Listbox_SelectionChanged);
            // Number box steps reach MyNumberBox_NumberUpDownEvent, whose body is empty.
            this.myNumberBox.NumberUpDownEvent += new NumberBox.UpDownEvent(MyNumberBox_NumberUpDownEvent);

            #region
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 0, Name = "灯效一" });
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 1, Name = "灯效二" });
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 2, Name = "灯效三" });
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 3, Name = "灯效四" });
            #endregion
        }

        #endregion

        /// <summary>
        /// Called from the pickers' close events. Each popup is closed only if it is open; the
        /// others are left as they are.
        /// </summary>
        private void UserPic_myClose()
        {
             if (Pop_xiangji.IsOpen)
            {
                Pop_xiangji.IsOpen = false;
            }
            if (Pop_Breathe.IsOpen)
            {
                Pop_Breathe.IsOpen = false;
            }
            if (Pop_Reaction.IsOpen)
            {
                Pop_Reaction.IsOpen = false;
            }
        }

        /// <summary>
        /// Selects PolyChrome on request from the second panel. Clearing the index first means
        /// setting 1000 always causes a selection change, even if 1000 was already chosen.
        /// Listbox_SelectionChanged ignores the intermediate change to index -1.
        /// </summary>
        private void MyMouseLight_2_ActionPolyLight_Event()
        {
            MLightNames_1.listbox.SelectedIndex = -1;
            MLightNames_1.listbox.SelectedValue = 1000;
        }

        /// <summary>
        /// Handler for ActionPolythrome_event. PolyChrome data is built and sent by the second
        /// panel, which is why Listbox_SelectionChanged does not call this panel's actionSendData
        /// for LightType 1000.
        /// </summary>
        private void MouseLight_1_ActionPolythrome_event()
        {
            mainform.myMouseLight_2.actionSendData();
        }

        /// <summary>
        /// Maps an effect number to a list value; for example, 4 selects 1004 (光谱). Any other
        /// number, including 0, leaves the selection unchanged. Setting SelectedValue raises
        /// Listbox_SelectionChanged, which switches the page and sends.
        /// </summary>
        private void MCurProfData_ChangeLight_1_Event(int num)
        {
            switch (num)
            {
                case 1:
                    MLightNames_1.listbox.SelectedValue = 1001;
                    break;
                case 2:
                    MLightNames_1.listbox.SelectedValue = 1002;
                    break;
                case 3:
                    MLightNames_1.listbox.SelectedValue = 1003;
                    break;
                case 4:
                    MLightNames_1.listbox.SelectedValue = 1004;
                    break;
                case 5:
                    MLightNames_1.listbox.SelectedValue = 1005;
                    break;
            }
        }
        #endregion

        

        #region 流光切换
        #region 流光切换
        /// <summary>
        /// Sends only after loading has finished and while the wave effect (1001) is active. A
        /// local profile is then marked for saving.
        /// </summary>
        private void Listbox_SelectionChanged1(object sender, SelectionChangedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {
                if (MainWindow.mCurProfData.LightType == 1001)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }
        #endregion

        private void MyNumberBox_NumberUpDownEvent(int num)
        {

        }


        /// <summary>
        /// Runs after the effect list changes. It reads the effect from
        /// MainWindow.mCurProfData.LightType, which BingdingData binds to the list's SelectedValue.
        /// It then shows the matching page, records lightType and, once loading is done, resets the
        /// effect settings and sends them.
        /// </summary>
        private void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            // Static is one of the named settings pages. While it is null the handler leaves
            // before touching any page.
            if (Static == null)
            {
                //未初始化
                return;
            }
            // A cleared selection (index -1), as set in MyMouseLight_2_ActionPolyLight_Event, does
            // nothing here.
            if (MLightNames_1.listbox.SelectedIndex != -1)
            {
                switch (MainWindow.mCurProfData.LightType)
                {
                    case 1000:
                        {
                            if (Poly != null)
                            {
                                if (!MainWindow.IsSwitching)
                                {
                                    // During a profile switch the second panel is not asked to
                                    // send, but the page still changes.
                                    ActionPolythrome_event.Invoke();
                                }
                                tabCtrl.SelectedItem = Poly;
                                lightType = LightType.PolyChrome;
                            }
                        }
                        break;
                    case 1001:
                        {
                            if (Wave != null)
                            {
                                tabCtrl.SelectedItem = Wave;

                            }
                            lightType = LightType.Waves;
                            // The wave needs a direction. If neither left nor right is set, right
                            // is chosen, so getLightVars later writes direction byte 1.
                            if ((!(MainWindow.mCurProfData.WaveIsLeft)) && (!(MainWindow.mCurProfData.WaveIsRight)))
                            {
                                MainWindow.mCurProfData.WaveIsRight = true;

                            }
                        }
                        break;
                    case 1002:
                        {
                            if (Breathe != null)
                            {
                                tabCtrl.SelectedItem = Breathe;

                            }
                            lightType = LightType.Breathe;
                        }
                        break;
                    case 1003:
                        {
                            if (Static != null)
                            {
                                tabCtrl.SelectedItem = Static;
                            }
                            lightType = LightType.Static;
                        }
                        break;
                    case 1004:
                        {
                            if (Colorful != null)
                            {
                                tabCtrl.SelectedItem = Colorful;
                            }
                            lightType = LightType.ColorCycle;
                        }
                        break;
                    case 1005:
                        {
                            if (Reaction != null)
                            {
                                tabCtrl.SelectedItem = Reaction;
                            }
                            lightType = LightType.Reaction;
                        }
                        break;
                }
                
                if (MainWindow.IsFinishLoad)
                {
                    // The first switch after a load keeps the stored effect settings. Later
                    // switches reset them through initMouseLight_1, unless a profile switch is in
                    // progress.
                    if (!MainWindow.IsFristLightSwitch)
                    {
                        if (!MainWindow.IsSwitching)
                        {
                            MainWindow.mCurProfData.initMouseLight_1(MainWindow.mCurProfData.LightType);
                        }
                    }
                        // PolyChrome data comes from the second panel via ActionPolythrome_event,
                        // so only effects 1001 to 1005 are sent from here.
                        if (MainWindow.mCurProfData.LightType != 1000)
                        {
                            actionSendData();
                        }
                        if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                        {
                            MainWindow.IsNeedSave = true;
                        }
                    
                }
                // Cleared after any selection that is not -1, whether loading has finished or not,
                // so only the first such selection skips initMouseLight_1.
                MainWindow.IsFristLightSwitch = false;
            }
            
        }

        #region 绑定数据
        /// <summary>
        /// Binds each settings control to a property of MainWindow.mCurProfData through
        /// BindingDataManager. Properties are named by string, so each string must match a profile
        /// property name exactly. The effect list's SelectedValue is bound to LightType, the value
        /// the other handlers switch on.
        /// </summary>
        public void BingdingData()
        {
            #region 附属
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "LightType", MLightNames_1.listbox, Selector.SelectedValueProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "LightValue", trb_Mlight, Slider.ValueProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "MinutesClose", myNumberBox, NumberBox.ValueProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "IsDelayLight", chk_NotUseDeviMin, CheckBox.IsCheckedProperty);
            #endregion

            #region 静态
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "StaticColor", StaticColor, Canvas.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Static_IsUseRandom", chk_StaticIsRdColor, RadioButton.IsCheckedProperty);
            #endregion

            #region 呼吸
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "BreatheColor1", BreatheColor1, Canvas.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "BreatheColor2", BreatheColor2, Canvas.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Breathe_IsDoubleCol", chk_BreaIsDoubleColor, RadioButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Breathe_IsUseRandom", chk_BreatheIsRdColor, RadioButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "BreatheSpeed", sld_brSpeed, Slider.ValueProperty);
            #endregion

            #region 反应
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "ReactionColor1", ReactionColor1, Canvas.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "ReactionColor2", ReactionColor2, Canvas.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Reaction_IsUseRandom", chk_ReactionIsRdColor, RadioButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "Reaction_IsDoubleCol", chk_ReactionIsDouble, RadioButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "ReactionSpeed", sld_RcSpeed, Slider.ValueProperty);
            #endregion


            #region 光谱
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "ColorfulSpeed", ColorfulSpeed, Slider.ValueProperty);
            #endregion

            #region 流光
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "WaveIsLeft", chk_WaveIsLeft, RadioButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "WaveIsRight", chk_WaveIsRight, RadioButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(MainWindow.mCurProfData, "WaveSpeed", sld_WaveSpeed, Slider.ValueProperty);

            #endregion
        }
        #endregion

        #region 发送数据
        /// <summary>
        /// Effect recorded by the last page switch or send. actionSendData sets it again from
        /// LightType before building data; a LightType outside 1000 to 1005 leaves the previous
        /// value in place.
        /// </summary>
        private LightType lightType = LightType.Static;

        /// <summary>
        /// The apply button resends the current effect. Like every actionSendData call, it does
        /// nothing during a profile switch.
        /// </summary>
        private void btn_Lightapply_Click(object sender, RoutedEventArgs e)
        {
            actionSendData();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            getSLDefaultValue();
        }

        /// <summary>
        /// Reads the defaults through DefaultManager, turns them into a string and deserializes
        /// that JSON into a new DefaultValue_MouseLight. The result replaces the shared static
        /// instance.
        /// </summary>
        public void getSLDefaultValue()
        {
            DefValue_MLight = JsonHelper.DeserializeJsonToObject<DefaultValue_MouseLight>(JsonHelper.DeSerializeDataToString(DefaultManager.QueryMouseSLDefault()));
        }

        private void cmb_MouseEffect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #region 发送数据

        #region 测试 指令如何合并发送
        /// <summary>
        /// Builds and sends the current effect. LightType (1000 to 1005) is mapped to lightType,
        /// getLightVars fills a 12-byte block and copies control values into the profile, and
        /// CommandManager turns the block into a list of packets. Only packet 0 is sent here.
        /// howBag is reset to 0 so that later SendMouseLightData calls send packets 1, 2 and so on.
        /// Every packet is also written to the log box in hex.
        /// </summary>
        public void actionSendData()
        {
            // During a profile switch nothing is built or sent, and the pending packet list and
            // its index keep their earlier values.
            if (MainWindow.IsSwitching)
            {
                return;
            }
            howBag = 0;
            sendLightData  = new List<byte[]>();
            
            int Selected_Index = MainWindow.mCurProfData.LightType;
            switch (Selected_Index)
            {
                case 1000:
                    lightType = LightType.PolyChrome;
                    break;
                case 1001:
                    lightType = LightType.Waves;
                    break;
                case 1002:
                    lightType = LightType.Breathe;
                    break;
                case 1003:
                    lightType = LightType.Static;
                    break;
                case 1004:
                    lightType = LightType.ColorCycle;
                    break;
                case 1005:
                    lightType = LightType.Reaction;
                    break;
            }
            MainWindow.mCurProfData.LightLevel = 0;
            sendLightData = CommandManager.Gen_LightData(CommandManager.getAllLight(getLightVars(lightType), 84, 0));
            // Indexing [0] needs Gen_LightData to return at least one packet; an empty list throws
            // ArgumentOutOfRangeException here.
            MainWindow._MouseHid.SendToDevice64(sendLightData[0], false, 1);
            for (int i = 0; i < sendLightData.Count; i++)
            {
                string str = "发送：";
                // Convert.ToString(b, 16) gives lowercase hex without padding, each followed by a
                // comma: 0x05 becomes "5" and 0xf5 becomes "f5".
                for (int j = 0; j < sendLightData[i].Length; j++)
                {
                    str += Convert.ToString(sendLightData[i][j], 16) + ",";
                }
                mainform.sendMessagebox(str);
            }
        }

        /// <summary>
        /// Packets from the last actionSendData, shared statically with SendMouseLightData.
        /// </summary>
        public static List<byte[]> sendLightData = new List<byte[]>();

        /// <summary>
        /// Index of the last packet sent from sendLightData; actionSendData sets it to 0 after
        /// sending packet 0.
        /// </summary>
        public static int howBag = 0;

        /// <summary>
        /// Sends the next pending packet. With three packets, actionSendData sends packet 0 and
        /// leaves howBag at 0. The first call here sends packet 1 and the second sends packet 2.
        /// From the third call on, howBag is past Count - 1 and nothing is sent. Before any
        /// actionSendData the list is empty and nothing is sent.
        /// </summary>
        public static void SendMouseLightData()
        {
            howBag++;
            if (howBag <= sendLightData.Count - 1)
            {
                MainWindow._MouseHid.SendToDevice64(sendLightData[howBag], false, 1);
            }
        }

        /// <summary>
        /// Returns a 12-byte block; bytes no branch writes stay 0. Byte 0 is a mode code from 0x01
        /// to 0x05 (wave, breathe, static, color cycle, reaction), byte 1 is 100, and the remaining
        /// bytes depend on the mode. Each branch also writes the controls' current values into
        /// MainWindow.mCurProfData. PolyChrome and any other value fall to default, leaving every
        /// byte 0.
        /// </summary>
        private byte[] getLightVars(LightType lType)
        {
            byte[] temp = new byte[12];
            // Initial values only. Every branch that reads them assigns them first.
            int ColorfulTemp = 20;
            Color color = Color.FromArgb(0xff, 0xf5, 0, 0);
            Color color2 = Color.FromArgb(0xff, 0xf5, 0, 0);
            switch (lType)
            {
                case LightType.Waves:
                    // Sets LightType again to the value that chose this branch. WaveType is forced
                    // to 0, so byte 4 is always 0.
                    MainWindow.mCurProfData.LightType = 1001;
                    MainWindow.mCurProfData.WaveSpeed = (int)sld_WaveSpeed.Value;
                    MainWindow.mCurProfData.WaveType = 0;
                    MainWindow.mCurProfData.WaveIsLeft = ((chk_WaveIsLeft.IsChecked == true) ? true : false);
                    temp[0] = 0x01;
                    temp[1] = 100;
                    temp[2] = 0;
                    // The slider value is truncated to int, then cast to byte. Outside a checked
                    // context a value above 255 keeps only its low 8 bits; for example, 260
                    // becomes 4.
                    ColorfulTemp = (int)sld_WaveSpeed.Value;
                    temp[3] = (byte)ColorfulTemp;
                    temp[4] = (byte)MainWindow.mCurProfData.WaveType;
                    // Direction byte: 0 for left, 1 otherwise.
                    temp[5] = (byte)(MainWindow.mCurProfData.WaveIsLeft ? 0 : 1);
                    break;
                case LightType.Breathe:
                    MainWindow.mCurProfData.LightType = 1002;
                    MainWindow.mCurProfData.BreatheSpeed = (int)sld_brSpeed.Value;
                    MainWindow.mCurProfData.BreatheColor1 = (SolidColorBrush)BreatheColor1.Background;
                    MainWindow.mCurProfData.BreatheColor2 = (SolidColorBrush)BreatheColor2.Background;
                    int israndom = 0;
                    temp[0] = 0x02;
                    temp[1] = 100;
                    israndom = MainWindow.mCurProfData.Breathe_IsUseRandom ? 1 : 0;
                    temp[2] = (byte)israndom;
                    ColorfulTemp = (int)sld_brSpeed.Value;
                    temp[3] = (byte)ColorfulTemp;
                    // Color count flag: 3 for two colors, 1 for one. Only the first two bytes
                    // returned by intToBytes go into bytes 4 and 5.
                    int IsDouble = MainWindow.mCurProfData.Breathe_IsDoubleCol ? 3 : 1;
                    byte[] bg1 = ConventKeys.intToBytes(IsDouble);
                    temp[4] = bg1[0];
                    temp[5] = bg1[1];
                    // The cast throws InvalidCastException if the swatch holds any other brush
                    // type. A null Background gives a null brush, and reading .Color then throws
                    // NullReferenceException.
                    color = ((SolidColorBrush)BreatheColor1.Background).Color;
                    color2 = ((SolidColorBrush)BreatheColor2.Background).Color;
                    // Breathe layout: [0x02, 100, random, speed, flag, flag, R1, G1, B1, R2, G2,
                    // B2], filling all 12 bytes.
                    temp[6] = color.R;
                    temp[7] = color.G;
                    temp[8] = color.B;
                    temp[9] = color2.R;
                    temp[10] = color2.G;
                    temp[11] = color2.B;
                    break;
                case LightType.Static:
                    MainWindow.mCurProfData.LightType = 1003;
                    MainWindow.mCurProfData.StaticColor =(SolidColorBrush)StaticColor.Background;
                    MainWindow.mCurProfData.Static_IsUseRandom = ((chk_StaticIsRdColor.IsChecked == true) ? true : false);
                    temp[0] = 0x03;
                    temp[1] = 100;
                    // The sent flag is 1 when the box is checked or indeterminate (null) and 0
                    // only when unchecked. The profile value above is true only when the box is
                    // checked.
                    int x = ((chk_StaticIsRdColor.IsChecked == false) ? 0 : 1);
                    temp[2] = (byte)x;
                    color = ((SolidColorBrush)StaticColor.Background).Color;
                    // Static layout: [0x03, 100, random, R, G, B]; bytes 6 to 11 stay 0. The color
                    // is sent even when random is on.
                    temp[3] = color.R;
                    temp[4] = color.G;
                    temp[5] = color.B;
                    break;
                case LightType.ColorCycle:
                    MainWindow.mCurProfData.LightType = 1004;
                    MainWindow.mCurProfData.ColorfulSpeed = (int)ColorfulSpeed.Value;
                    // Color cycle carries only the speed, in byte 3; byte 2 is 0.
                    temp[0] = 0x04;
                    temp[1] = 100;
                    temp[2] = 0;
                    ColorfulTemp = (int)ColorfulSpeed.Value;
                    temp[3] = (byte)ColorfulTemp;
                    break;
                case LightType.Reaction:
                    MainWindow.mCurProfData.LightType = 1005;
                    MainWindow.mCurProfData.ReactionSpeed = (int)sld_RcSpeed.Value;
                    MainWindow.mCurProfData.ReactionColor1 = (SolidColorBrush)ReactionColor1.Background;
                    MainWindow.mCurProfData.ReactionColor2 = (SolidColorBrush)ReactionColor2.Background;
                    MainWindow.mCurProfData.Reaction_IsDoubleCol=((chk_ReactionIsDouble.IsChecked == true) ? true : false);
                    MainWindow.mCurProfData.Reaction_IsUseRandom = ((chk_ReactionIsRdColor.IsChecked == true) ? true : false);
                    // Reaction layout: [0x05, 100, random, speed, R1, G1, B1, R2, G2, B2, double,
                    // 0]. Unlike breathe, the two-color flag is a single byte, 1 or 0, placed
                    // after the colors.
                    temp[0] = 0x05;
                    temp[1] = 100;
                    int IsRandom = ((chk_ReactionIsRdColor.IsChecked == false) ? 0 : 1);
                    temp[2] = (byte)IsRandom;
                    ColorfulTemp = (int)sld_RcSpeed.Value;
                    temp[3] = (byte)ColorfulTemp;
                    color = ((SolidColorBrush)ReactionColor1.Background).Color;
                    color2 = ((SolidColorBrush)ReactionColor2.Background).Color;
                    temp[4] = color.R;
                    temp[5] = color.G;
                    temp[6] = color.B;
                    temp[7] = color2.R;
                    temp[8] = color2.G;
                    temp[9] = color2.B;
                    int IsDouble2 = ((chk_ReactionIsDouble.IsChecked == true) ? 1 : 0);
                    temp[10] = (byte)IsDouble2;
                    break;
                default:
                    break;

            }
            return temp;

        }
        #endregion
        #endregion

        #endregion

        #region 灯效修改事件
        // 流光左右事件
        #region 流光左右事件
        private void sld_WaveSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only logs the new speed; the send happens when the drag ends or the mouse button is
            // released. mainform is null until the constructor assigns it after
            // InitializeComponent, so earlier value changes just skip the log.
            Slider sld = (Slider)sender;
            if (mainform != null)
            {
                mainform.sendMessagebox("波浪速度改变为：" + sld.Value.ToString());
            }
        }

        /// <summary>
        /// Any press inside this grid switches the main window to M_SingleLight_2. Preview events
        /// run before child controls receive the press.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window myWin = Application.Current.MainWindow;
            MainWindow mw = myWin as MainWindow;
            mw.tbCtrl_Main.SelectedItem = mw.M_SingleLight_2;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Shared click handler for the five swatch buttons. The name prefix chooses the swatch: it
        /// sets ColorPics.SaveID to 1 to 5, loads the swatch's brush into the dialog, calls ReadDB
        /// and reopens the popup. Breathe and reaction each share one popup between two swatches,
        /// shifted by margin to sit under the clicked one. An unknown prefix opens nothing, but the
        /// name is still stored.
        /// </summary>
        private void Canvas_btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            button_Name = btn.Name;
            var str = button_Name.Split('_')[0];
            switch (str)
            {
                case "StaticColor":
                    {
                        ColorPics.SaveID = 1;
                        Pop_xiangji.IsOpen = false;
                        colorDialog1.TempColor = (SolidColorBrush)this.StaticColor.Background;
                        colorDialog1.ReadDB();
                        Pop_xiangji.IsOpen = true;

                        break;
                    }
                case "BreatheColor1":
                    {
                        popBreathe.Margin = new Thickness(-4, 42, 220, 0);
                        ColorPics.SaveID = 2;
                        Pop_Breathe.IsOpen = false;
                        colorDialog2.TempColor = (SolidColorBrush)this.BreatheColor1.Background;
                        colorDialog2.ReadDB();
                        Pop_Breathe.IsOpen = true;

                        break;
                    }
                case "BreatheColor2":
                    {
                        popBreathe.Margin = new Thickness(0, 42, 66, 0);
                        ColorPics.SaveID = 3;
                        Pop_Breathe.IsOpen = false;
                        colorDialog2.TempColor = (SolidColorBrush)this.BreatheColor2.Background;
                        colorDialog2.ReadDB();
                        Pop_Breathe.IsOpen = true;
                        break;
                    }
                case "ReactionColor1":
                    {
                        ColorPics.SaveID = 4;
                        Pop_Reaction.IsOpen = false;
                        colorDialog3.TempColor = (SolidColorBrush)this.ReactionColor1.Background;
                        popReaction.Margin = new Thickness(-4, 42, 220, 0);
                        colorDialog3.ReadDB();
                        Pop_Reaction.IsOpen = true;
                        break;
                    }

                case "ReactionColor2":
                    {
                        ColorPics.SaveID = 5;
                        Pop_Reaction.IsOpen = false;
                        colorDialog3.TempColor = (SolidColorBrush)this.ReactionColor2.Background;
                        popReaction.Margin = new Thickness(0, 42, 66, 0);
                        colorDialog3.ReadDB();
                        Pop_Reaction.IsOpen = true;
                        break;
                    }
                default:
                    break;
            }
           

        }

        /// <summary>
        /// Writes a color picked in any dialog to the swatch named by button_Name, as a new brush
        /// with the same ARGB values. Once loading is done it sends the effect and raises
        /// SaveProfile_event. If button_Name is empty or unknown, no swatch changes, but the send
        /// and the event still happen.
        /// </summary>
        public void ColorDialog1_MyAppEvent(Color TempColor)
        {
            var str = button_Name.Split('_')[0];
            switch (str)
            {
                case "StaticColor":
                    {
                        StaticColor.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B)); ;
                        break;
                    }
                case "BreatheColor1":
                    {
                        BreatheColor1.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B)); ;
                        break;
                    }
                case "BreatheColor2":
                    {
                        BreatheColor2.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B)); ;
                        break;
                    }
                case "ReactionColor1":
                    {
                        ReactionColor1.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B)); ;
                        break;
                    }

                case "ReactionColor2":
                    {
                        ReactionColor2.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B)); ;
                        break;
                    }
                default:
                    break;
            }
            // During a profile switch actionSendData returns without sending, but
            // SaveProfile_event is still raised.
            if (MainWindow.IsFinishLoad)
            {
                actionSendData();
                SaveProfile_event.Invoke();
            }
        }

        /// <summary>
        /// Both check states go through reviewIsOpendevice. The number box is then enabled only
        /// when IsDelayLight is true, even before loading finishes, when reviewIsOpendevice does
        /// nothing.
        /// </summary>
        private void chk_NotUseDeviMin_Unchecked(object sender, RoutedEventArgs e)
        {
            reviewIsOpendevice();
            myNumberBox.IsEnabled = MainWindow.mCurProfData.IsDelayLight;
        }

        private void chk_NotUseDeviMin_Checked(object sender, RoutedEventArgs e)
        {
            reviewIsOpendevice();
            myNumberBox.IsEnabled = MainWindow.mCurProfData.IsDelayLight;
        }

        /// <summary>
        /// Sends the auto-off setting. ConventKeys.Calcbyte combines IsDelayLight and MinutesClose
        /// into one byte, and SetSpeCloseLight sends it. The byte is stored in the active profile:
        /// for a local profile, in the MProfile_Entity entry at CurMouseProfileIndex, which is also
        /// marked for saving; otherwise in OnboardPrifle. Nothing happens before loading finishes
        /// or during a profile switch.
        /// </summary>
        private void reviewIsOpendevice()
        {
            if (MainWindow.IsFinishLoad)
            {
                if (!MainWindow.IsSwitching)
                {
                    byte closeTime = ConventKeys.Calcbyte(MainWindow.mCurProfData.IsDelayLight, (byte)MainWindow.mCurProfData.MinutesClose);
                    myNumberBox.IsEnabled = MainWindow.mCurProfData.IsDelayLight;
                    CommandManager.SetSpeCloseLight(MainWindow._MouseHid, closeTime);
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].closeLight_mode[0] = closeTime;
                        MainWindow.IsNeedSave = true;
                    }
                    else
                    {
                        MainWindow.OnboardPrifle.closeLight_mode[0] = closeTime;
                    }
                }
            }

        }

        /// <summary>
        /// A press on the grid around the right option checks it, as a click on the option itself
        /// would.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            chk_WaveIsRight.IsChecked = true;
        }

        private void Grid_PreviewMouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            chk_WaveIsLeft.IsChecked = true;
        }

        /// <summary>
        /// Uses the same send-and-save rule as the other wave handlers.
        /// </summary>
        private void chk_WaveIsRight_Checked(object sender, RoutedEventArgs e)
        {
            
            if (MainWindow.IsFinishLoad)
            {
                if (MainWindow.mCurProfData.LightType == 1001)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// While the wave effect is active, the right option is checked again at once, so it does
        /// not stay unchecked; the effect is then resent.
        /// </summary>
        private void chk_WaveIsRight_Unchecked(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {
                if (MainWindow.mCurProfData.LightType == 1001)
                {
                    chk_WaveIsRight.IsChecked = true;
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every Loaded event, which in WPF can happen more than once. The handler is
        /// removed before it is added, keeping at most one subscription, because -= removes a
        /// delegate with the same target and method. It then selects the list item and page for the
        /// stored LightType. Setting SelectedValue raises Listbox_SelectionChanged, which may send
        /// once loading is finished. 1000 and any other value change nothing.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainform.myMouseLight_2 != null)
            {
                mainform.myMouseLight_2.ActionPolyLight_Event -= new MouseLight_2.ActionPolyLight(MyMouseLight_2_ActionPolyLight_Event);
            }
            if (mainform.myMouseLight_2 != null)
            {
                mainform.myMouseLight_2.ActionPolyLight_Event += new MouseLight_2.ActionPolyLight(MyMouseLight_2_ActionPolyLight_Event);
            }
            myNumberBox.IsEnabled = MainWindow.mCurProfData.IsDelayLight;

            switch (MainWindow.mCurProfData.LightType)
            {
                case 1001:
                    {
                        MLightNames_1.listbox.SelectedValue = 1001;
                        if (Wave != null)
                        {
                            tabCtrl.SelectedItem = Wave;

                        }
                        lightType = LightType.Waves;
                    }
                    break;
                case 1002:
                    {
                        MLightNames_1.listbox.SelectedValue = 1002;
                        if (Breathe != null)
                        {
                            tabCtrl.SelectedItem = Breathe;

                        }
                        lightType = LightType.Breathe;
                    }
                    break;
                case 1003:
                    {
                        MLightNames_1.listbox.SelectedValue = 1003;

                        if (Static != null)
                        {
                            tabCtrl.SelectedItem = Static;

                        }
                        lightType = LightType.Static;
                    }
                    break;
                case 1004:
                    {
                        MLightNames_1.listbox.SelectedValue = 1004;

                        if (Colorful != null)
                        {
                            tabCtrl.SelectedItem = Colorful;

                        }
                        lightType = LightType.ColorCycle;
                    }
                    break;
                case 1005:
                    {
                        MLightNames_1.listbox.SelectedValue = 1005;

                        if (Reaction != null)
                        {
                            tabCtrl.SelectedItem = Reaction;

                        }
                        lightType = LightType.Reaction;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 灯效修改事件
        #region 随机色事件
        /// <summary>
        /// Shared by the breathe radio buttons. The random option hides both swatches and their
        /// null images and disables their buttons; any other button shows and enables them. The
        /// effect is resent only while breathe (1002) is active, and the save flag is not set
        /// during a profile switch.
        /// </summary>
        private void chk_BreatheIsRdColor_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rd = (RadioButton)sender;
                     
            if (rd.Name=="chk_BreatheIsRdColor")
            {
                BreatheColor1.Visibility = Visibility.Hidden;
                BreatheColor1_nullImage.Visibility = Visibility.Hidden;
                BreatheColor2.Visibility = Visibility.Hidden;
                BreatheColor2_nullImage.Visibility = Visibility.Hidden;
                BreatheColor1_btn.IsEnabled = false;
                BreatheColor2_btn.IsEnabled = false;
            }
            else
            {
                BreatheColor1.Visibility = Visibility.Visible;
                BreatheColor1_nullImage.Visibility = Visibility.Visible;
                BreatheColor2.Visibility = Visibility.Visible;
                BreatheColor2_nullImage.Visibility = Visibility.Visible;
                BreatheColor1_btn.IsEnabled = true;
                BreatheColor2_btn.IsEnabled = true;
            }
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1002)
                {
                    actionSendData();
                    if ((MainWindow.mCurProfStatus == CurProfileStatus.Local) && !(MainWindow.IsSwitching))
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Sends and sets the save flag as the Checked handler does, but leaves swatch visibility
        /// unchanged.
        /// </summary>
        private void chk_BreatheIsRdColor_Unchecked(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1002)
                {
                    actionSendData();
                    if ((MainWindow.mCurProfStatus == CurProfileStatus.Local)&&!(MainWindow.IsSwitching))
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Random static color hides the swatch and disables its button. The stored color stays in
        /// the profile and is still sent in the static block.
        /// </summary>
        private void chk_StaticIsRdColor_Checked(object sender, RoutedEventArgs e)
        {
            StaticColor.Visibility = Visibility.Hidden;
            StaticColor_nullImage.Visibility = Visibility.Hidden;
            StaticColor_btn.IsEnabled = false;

            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1003)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the swatch and its button, then resends while static (1003) is active.
        /// </summary>
        private void chk_StaticIsRdColor_Unchecked(object sender, RoutedEventArgs e)
        {
            StaticColor.Visibility = Visibility.Visible;
            StaticColor_nullImage.Visibility = Visibility.Visible;
            StaticColor_btn.IsEnabled = true;

            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1003)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        private void ColorfulSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }


        /// <summary>
        /// Only the button named chk_ReactionIsRdColor hides the reaction swatches. Other senders
        /// change no visibility but still resend while reaction (1005) is active.
        /// </summary>
        private void chk_ReactionIsRdColor_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rd = (RadioButton)sender;
            if (rd.Name == "chk_ReactionIsRdColor")
            {
                ReactionColor1.Visibility = Visibility.Hidden;
                ReactionColor1_nullImage.Visibility = Visibility.Hidden;
                ReactionColor2.Visibility = Visibility.Hidden;
                ReactionColor2_nullImage.Visibility = Visibility.Hidden;
                ReactionColor1_btn.IsEnabled = false;
                ReactionColor2_btn.IsEnabled = false;
            }

            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1005)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only the button named chk_ReactionIsDouble shows both reaction swatches and enables
        /// their buttons.
        /// </summary>
        private void chk_ReactionIsDouble_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rd = (RadioButton)sender;
            if (rd.Name == "chk_ReactionIsDouble")
            {
                ReactionColor1.Visibility = Visibility.Visible;
                ReactionColor1_nullImage.Visibility = Visibility.Visible;
                ReactionColor2.Visibility = Visibility.Visible;
                ReactionColor2_nullImage.Visibility = Visibility.Visible;
                ReactionColor1_btn.IsEnabled = true;
                ReactionColor2_btn.IsEnabled = true;
            }

            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1005)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        private void sld_RcSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        #endregion
        #endregion

        #region 灯效速度值升级
        #region 灯效速度值升级
        /// <summary>
        /// Brightness is sent only after loading and outside a profile switch, by passing the
        /// profile's LightValue to SetLight. The save flag is set only for a local profile, and
        /// only while the main tab shows M_SingleLight.
        /// </summary>
        private void trb_Mlight_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad && (!MainWindow.IsSwitching))
            {
                CommandManager.SetLight(MainWindow._MouseHid, MainWindow.mCurProfData.LightValue);
            }
            if (MainWindow.IsFinishLoad && tbc.SelectedItem == mainform.M_SingleLight&&!MainWindow.IsSwitching)
            {
                if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                {
                    MainWindow.IsNeedSave = true;
                }
            }  
        }

        /// <summary>
        /// Same work as the drag handler, but neither the send nor the save flag checks
        /// IsSwitching.
        /// </summary>
        private void trb_Mlight_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            if (MainWindow.IsFinishLoad)
            {
                CommandManager.SetLight(MainWindow._MouseHid, MainWindow.mCurProfData.LightValue);
            }
            if (MainWindow.IsFinishLoad && tbc.SelectedItem == mainform.M_SingleLight)
            {
                if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                {
                    MainWindow.IsNeedSave = true;
                }
            }
        }

        /// <summary>
        /// Paired with sld_WaveSpeed_MouseLeftButtonUp, which does the same work, so a wave speed
        /// change is sent whichever of the two events the slider raises.
        /// </summary>
        private void sld_WaveSpeed_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1001)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        private void sld_WaveSpeed_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1001)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Breathe speed counterpart of the wave speed pair; it sends only while LightType is 1002.
        /// </summary>
        private void sld_brSpeed_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1002)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        private void sld_brSpeed_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1002)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Color cycle speed counterpart; it sends only while LightType is 1004.
        /// </summary>
        private void ColorfulSpeed_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1004)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        private void ColorfulSpeed_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1004)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reaction speed counterpart; it sends only while LightType is 1005.
        /// </summary>
        private void sld_RcSpeed_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1005)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }

        private void sld_RcSpeed_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindow.IsFinishLoad)
            {

                if (MainWindow.mCurProfData.LightType == 1005)
                {
                    actionSendData();
                    if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    {
                        MainWindow.IsNeedSave = true;
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Each number box step resends the auto-off byte and stores it in the active profile
        /// through reviewIsOpendevice.
        /// </summary>
        private void myNumberBox_NumberUpDownEvent_1(int num)
        {
            reviewIsOpendevice();
        }

        /// <summary>
        /// Runs after the static color popup closes. The checked page of the dialog is reported to
        /// SynProfile_Manage.UpdateStart with SaveID and 0 for base or 1 for user. If a drag flag
        /// from that page is set, the page's preview color is applied through
        /// ColorDialog1_MyAppEvent; when both flags are set, the same color is applied and sent
        /// twice. Both flags are then cleared so the next close does not apply the color again.
        /// </summary>
        private void Pop_xiangji_Closed(object sender, EventArgs e)
        {
            if (colorDialog1.btnBase.IsChecked == true)
            {
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 0);
                if (colorDialog1.BasePic.IsMouseDownHs)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog1.BasePic.Preview.Background).Color);
                }
                if (colorDialog1.BasePic.IsMouseDownL)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog1.BasePic.Preview.Background).Color);
                }
                colorDialog1.BasePic.IsMouseDownHs = false;
                colorDialog1.BasePic.IsMouseDownL = false;
            }
            if (colorDialog1.btnDiy.IsChecked == true)
            {
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 1);
                if (colorDialog1.UserPic.IsMouseDownHs)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog1.UserPic.Preview.Background).Color);
                }
                if (colorDialog1.UserPic.IsMouseDownL)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog1.UserPic.Preview.Background).Color);
                }
                colorDialog1.UserPic.IsMouseDownHs = false;
                colorDialog1.UserPic.IsMouseDownL = false;
            }
        }

        /// <summary>
        /// Same steps for the breathe dialog. SaveID then holds 2 or 3, from the last breathe
        /// swatch click.
        /// </summary>
        private void Pop_Breathe_Closed(object sender, EventArgs e)
        {
            if (colorDialog2.btnBase.IsChecked == true)
            {
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 0);
                if (colorDialog2.BasePic.IsMouseDownHs)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog2.BasePic.Preview.Background).Color);
                }
                if (colorDialog2.BasePic.IsMouseDownL)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog2.BasePic.Preview.Background).Color);
                }
                colorDialog2.BasePic.IsMouseDownHs = false;
                colorDialog2.BasePic.IsMouseDownL = false;
            }
            if (colorDialog2.btnDiy.IsChecked == true)
            {
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 1);
                if (colorDialog2.UserPic.IsMouseDownHs)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog2.UserPic.Preview.Background).Color);
                }
                if (colorDialog2.UserPic.IsMouseDownL)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog2.UserPic.Preview.Background).Color);
                }
                colorDialog2.UserPic.IsMouseDownHs = false;
                colorDialog2.UserPic.IsMouseDownL = false;
            }
        }


        /// <summary>
        /// Same steps for the reaction dialog, with SaveID 4 or 5.
        /// </summary>
        private void Pop_Reaction_Closed(object sender, EventArgs e)
        {
            if (colorDialog3.btnBase.IsChecked == true)
            {
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 0);
                if (colorDialog3.BasePic.IsMouseDownHs)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog3.BasePic.Preview.Background).Color);
                }
                if (colorDialog3.BasePic.IsMouseDownL)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog3.BasePic.Preview.Background).Color);
                }
                colorDialog3.BasePic.IsMouseDownL = false;
                colorDialog3.BasePic.IsMouseDownHs = false;
            }
            if (colorDialog3.btnDiy.IsChecked == true)
            {
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 1);
                if (colorDialog3.UserPic.IsMouseDownHs)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog3.UserPic.Preview.Background).Color);
                }
                if (colorDialog3.UserPic.IsMouseDownL)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)colorDialog3.UserPic.Preview.Background).Color);
                }
                colorDialog3.UserPic.IsMouseDownL = false;
                colorDialog3.UserPic.IsMouseDownHs = false;
            }
        }

        /// <summary>
        /// Only sets the slider to 204; nothing is sent here. SetLight runs from the slider's
        /// drag-completed and mouse-up handlers, and setting Value from code raises neither.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            trb_Mlight.Value = 204;
        }
    }
}
