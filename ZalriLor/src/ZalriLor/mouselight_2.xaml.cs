/*
 * Edits multi-layer mouse lighting presets and applies them to the device. The selected preset
 * (tempPloy) holds a list of layers. Each layer has an effect type and its own list of zone
 * numbers (SelAble). The preset's SelectAble list is the pool of zones that no layer owns yet, and
 * checking or unchecking a zone checkbox moves that number between the pool and the selected
 * layer. RefreshView and RefreshButton work out checkbox and button states from those lists, and
 * DataBingding and BingdingCheckbtn point the controls at the current layer and preset.
 * getLightVars builds one 12-byte record per zone, stores each in the active profile and returns
 * the profile's light data, which actionSendData packs and sends before saving the preset.
 */
using ZalriLor.FmKeyModule;
using ZalriLor.HidClass;
using ZalriLor.MouseFModule;
using ZalriLor.UsbHid;
using ZalriLor.Control;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Collections;
using System.Windows.Media;
using Microsoft.Win32;
using System.IO;

namespace ZalriLor
{
    /// <summary>
    /// MouseLight_2.xaml 的交互逻辑
    /// </summary>
    public partial class MouseLight_2 : UserControl
    {
        /// <summary>
        /// Static list of preset names and ids, shared by every instance. The constructor fills it
        /// from storage, and new, import, copy, delete and rename keep it in step. PloyChrome_List2
        /// shows Name and uses EmpID as its value, so SelectedValue is always a preset id, not a
        /// list position.
        /// </summary>
        public static ObservableCollection<EmpPloychrome> PloyChromeNames = new ObservableCollection<EmpPloychrome>();//灯效索引列表。

        /// <summary>
        /// Static list of wave sub-types shown in PloyChrome_waveType. An entry's EmpID becomes the
        /// layer's WaveType through the SelectedValue binding, and getLightVars writes it as byte 4
        /// of a wave record.
        /// </summary>
        public static ObservableCollection<EmpWaveName> WaveTypeNames = new ObservableCollection<EmpWaveName>();//流光模式列表。

        /// <summary>
        /// The preset being edited. Its LayerItems feed LayerlistBox, its SelectAble holds the free
        /// zone numbers, and its Chk_* flags drive the zone checkboxes. It is replaced on preset
        /// switch, new, copy, import and delete. Most handlers use it directly, so it must be set
        /// before they run.
        /// </summary>
        private Ploychrome tempPloy;
        /// <summary>
        /// Instance helper used only to load a preset object by id. The other MouseLightManage
        /// calls in this class are static.
        /// </summary>
        MouseLightManage MLHelper = new MouseLightManage();
        private MainWindow mainform = null;
        private TabItem tbc = null;
        private List<CheckBox> chkList = new List<CheckBox>();
        /// <summary>
        /// Zone highlight images, filled in the constructor. The mouse-enter and mouse-leave
        /// handlers match an image to a checkbox by Tag, not by position in this list.
        /// </summary>
        private List<Image> imgList = new List<Image>();
        private Hashtable MapHt = new Hashtable();
        /// <summary>
        /// Static gate read by chk_Checked and chk_Unchecked. While it is false, checkbox changes
        /// do not move zone numbers between the pool and a layer. The preset menu clears it while
        /// it creates, copies, imports or deletes presets, so that checkbox events raised when
        /// controls are rebound to another preset are ignored.
        /// </summary>
        public static bool isEnableChange = true;//允许按钮数据变化。

        /// <summary>
        /// Raised with 0 from textBlock_Copy1_MouseLeftButtonDown, and only when a handler is
        /// attached.
        /// </summary>
        public delegate void BackMouselight(int num);//返回鼠标灯效首页。
        public event BackMouselight BackMouselightEvent;

        /// <summary>
        /// Raised from button_Click when the preset has at least one layer. It is invoked without a
        /// null check, so a handler must be attached before that button is used.
        /// </summary>
        public delegate void ActionPolyLight();//应用多彩原色。
        public event ActionPolyLight ActionPolyLight_Event;

       
        /// <summary>
        /// Wires the color dialogs, hides tab headers and zone images, fills the wave and preset
        /// lists, then selects the first preset and binds its layers and checkboxes. If storage
        /// holds no presets, tempPloy stays null.
        /// </summary>
        public MouseLight_2()
        {
            InitializeComponent();
            // All three color dialogs report picks to one handler. That handler uses button_Name,
            // the last swatch button clicked, to decide which swatch receives the color.
            colorDialog1.MyAppEvent += new ColorPics.AppEvent(ColorDialog1_MyAppEvent);
            colorDialog2.MyAppEvent += new ColorPics.AppEvent(ColorDialog1_MyAppEvent);
            colorDialog3.MyAppEvent += new ColorPics.AppEvent(ColorDialog1_MyAppEvent);
            // Closing either pane of any dialog closes whichever of the three color popups is
            // open. Each popup's Closed handler then commits the picked color.
            colorDialog1.UserPic.myClose += new UserColor.CloseForm(UserPic_myClose);
            colorDialog1.BasePic.myClose += new BaseColorPic.CloseForm(UserPic_myClose);
            colorDialog2.UserPic.myClose += new UserColor.CloseForm(UserPic_myClose);
            colorDialog2.BasePic.myClose += new BaseColorPic.CloseForm(UserPic_myClose);
            colorDialog3.UserPic.myClose += new UserColor.CloseForm(UserPic_myClose);
            colorDialog3.BasePic.myClose += new BaseColorPic.CloseForm(UserPic_myClose);



            chkList.Clear();
            chkList.Add(chk_front);
            chkList.Add(chk_left);
            chkList.Add(chk_right);
            chkList.Add(chk_wheel);
            chkList.Add(chk_middle);
            chkList.Add(chk_logo);
            chkList.Add(chk_behind);

            // Image order follows chkList, but lookups match on Tag, so the order only has to keep
            // one image per zone.
            imgList.Clear();
            imgList.Add(img_front);
            imgList.Add(img_left);
            imgList.Add(img_right);
            imgList.Add(img_wheel);
            imgList.Add(img_middle);
            imgList.Add(img_logo);
            imgList.Add(img_behind);//完成初始化。


            // Tab headers are hidden because the panels are switched in code: switchTab picks the
            // effect panel, and rd_bg1_Checked picks the mouse background.
            foreach (TabItem tab in this.tabCtrl.Items)
            {
                tab.Visibility = Visibility.Hidden;
            }

            foreach (TabItem tab in this.tab_BGMouse.Items)
            {
                tab.Visibility = Visibility.Hidden;
            }


            // Every zone highlight starts hidden. chk_front_MouseEnter shows one at a time.
            this.img_front.Visibility = Visibility.Hidden;
            this.img_behind.Visibility = Visibility.Hidden;
            this.img_left.Visibility = Visibility.Hidden;
            this.img_right.Visibility = Visibility.Hidden;
            this.img_wheel.Visibility = Visibility.Hidden;
            this.img_logo.Visibility = Visibility.Hidden;
            this.img_middle.Visibility = Visibility.Hidden;

            // Ids 0 to 3 are the values stored in a layer's WaveType.
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 0, Name = "灯效一" });
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 1, Name = "灯效二" });
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 2, Name = "灯效三" });
            WaveTypeNames.Add(new EmpWaveName() { EmpID = 3, Name = "灯效四" });
            // Items is cleared before ItemsSource is set, because WPF throws if ItemsSource is
            // assigned while Items holds direct content.
            this.PloyChrome_waveType.listbox.Items.Clear();
            this.PloyChrome_waveType.listbox.DisplayMemberPath = "Name";
            this.PloyChrome_waveType.listbox.SelectedValuePath = "EmpID";
            this.PloyChrome_waveType.listbox.ItemsSource = WaveTypeNames;
            // Fills the static preset list from storage through the ref argument.
            MouseLightManage.GetPloyChromeNames(ref PloyChromeNames);
            this.PloyChrome_List2.listbox.Items.Clear();
            this.PloyChrome_List2.listbox.DisplayMemberPath = "Name";
            this.PloyChrome_List2.listbox.SelectedValuePath = "EmpID";
            this.PloyChrome_List2.listbox.ItemsSource = PloyChromeNames;
            // Subscribed before the first selection below, so selecting preset 0 already runs
            // Listbox_SelectionChanged.
            this.PloyChrome_List2.listbox.SelectionChanged += Listbox_SelectionChanged;


            //控制灯效方案下拉框选择。

            if (PloyChromeNames.Count > 0)
            {
                // Selecting the first preset by id raises Listbox_SelectionChanged. That handler
                // loads the preset, calls Checkin and records the index before the lines below
                // run.
                this.PloyChrome_List2.listbox.SelectedValue = PloyChromeNames[0].EmpID;
                // Loads the selected preset by EmpID and shows its layers. No layer is selected
                // yet, so RefreshView only disables every zone checkbox.
                this.tempPloy = MLHelper.GetPloychromeObj(((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).EmpID);
                this.LayerlistBox.ItemsSource = tempPloy.LayerItems;
                RefreshView();
                // AddLayer_enable is bound to btn_addLayer's IsEnabled by BingdingCheckbtn on the
                // next line.
                tempPloy.AddLayer_enable = true;
                BingdingCheckbtn(tempPloy);
            }



            // Label of the back link. Clicking it raises BackMouselightEvent.
            this.textBlock_Copy1.Text = "< Polychrome原色引擎";

        }

        /// <summary>
        /// Closes any of the three color popups that is open. Their Closed handlers then apply the
        /// previewed color.
        /// </summary>
        private void UserPic_myClose()
        {
            if (Pop_Static.IsOpen)
            {
                Pop_Static.IsOpen = false;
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
        /// Applies RefreshButton's rules without the preset-list checks. Delete and Apply need at
        /// least one layer, and Add needs a free zone. Apply is also off when SelectAble holds 7
        /// numbers, which means every one of the seven zones RefreshView handles is free and no
        /// layer owns a zone to send.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if(this.PloyChrome_List2!=null && this.tempPloy!=null)
            {
                if(this.tempPloy.LayerItems.Count<1)
                {
                    this.btn_deleteLayer.IsEnabled = false;
                    this.btn_apply.IsEnabled = false;
                }
                else
                {
                    this.btn_deleteLayer.IsEnabled = true;
                    this.btn_apply.IsEnabled = true;
                }

                if(this.tempPloy.SelectAble.Count<1)
                {
                    this.btn_addLayer.IsEnabled = false;
                }
                else
                {
                    this.btn_addLayer.IsEnabled = true;
                }

                if(this.tempPloy.SelectAble.Count==7)
                {
                    this.btn_apply.IsEnabled = false;
                }
            }
       }

        //切换灯效方案。

        private void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1, for example, when the selected preset is removed from
            // PloyChromeNames, before DeletePolyChrome selects another.
            if (this.PloyChrome_List2.listbox.SelectedIndex!=-1  && this.PloyChrome_List2.listbox != null)
            {
                // Reloads the preset by id, then tells SynProfile_Manage which preset is current.
                // SelectedValue is the EmpID, because of SelectedValuePath.
                this.tempPloy = MLHelper.GetPloychromeObj(((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).EmpID);
                tempPloy.Checkin();
                SynProfile_Manage.UpdatePolyIndex((int)this.PloyChrome_List2.listbox.SelectedValue);
                this.LayerlistBox.ItemsSource = tempPloy.LayerItems;
                RefreshView();
                RefreshButton();
            }
            //数据绑定放这里。
            BingdingCheckbtn(tempPloy);

            // Runs after RefreshButton and sets Apply from the layer count alone, so it replaces
            // RefreshButton's all-zones-free rule for this switch.
            if(this.LayerlistBox.Items.Count<1)
            {
                btn_apply.IsEnabled = false;
            }
            else
            {
                btn_apply.IsEnabled = true;
            }
        }

        private void Layerlistbox_LayerSelectIndexChange(int indexs)
        {

        }

        private void sld_WaveSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }
        #region 灯效列表树操作

        //新加处理添加图层。

        private void btn_addLayer_Click(object sender, RoutedEventArgs e)
        {
            // Adding a layer has no meaning when every zone already belongs to a layer.
            if (this.tempPloy.SelectAble.Count <= 0)
                return;

            showPopup();
        }

        //点击灯效列表，添加时状态图集合，调用方法添加。
        private void ListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem lb = (ListBoxItem)sender;
            ItemType Type = ItemType.Static;
            switch (lb.Tag.ToString())
            {
                case "1":
                    Type = ItemType.Wave;
                    break;
                case "2":
                    Type = ItemType.Breathe;
                    break;
                case "3":
                    Type = ItemType.Static;
                    break;
                case "4":
                    Type = ItemType.Colorfucl;
                    break;
                case "5":
                    Type = ItemType.Reaction;
                    break;
            }
            myPop.IsOpen = false;
            // The second argument passes false as isEnglish to the LightLayerItem constructor.
            this.addItem(Type, false);
            MouseLightManage.savePloyChrome(tempPloy, ((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).Name);
        }
        private void showPopup()
        {
            //设置popup控件显示的位置，可以自定义
            myPop.PlacementTarget = btn_addLayer;
            // StaysOpen false makes WPF close the popup on a click outside it.
            myPop.StaysOpen = false; //决定弹框是否自动关闭
            myPop.IsOpen = true; //设置弹框的打开状态
        }


        //灯效列表的选中变化，按钮状态变化，面板图像随之变化。
        private void LayerlistBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshButton();
            RefreshView();
        }

        /// <summary>
        /// Disables all seven zone checkboxes through their bound *_enable flags. RefreshView calls
        /// it, then re-enables only the zones the selected layer may use.
        /// </summary>
        public void CloseEnable()
        {
            tempPloy.Chk_front_enable = false;
            tempPloy.Chk_left_enable = false;
            tempPloy.Chk_right_enable = false;
            tempPloy.Chk_wheel_enable = false;
            tempPloy.Chk_middle_enable = false;
            tempPloy.Chk_logo_enable = false;
            tempPloy.Chk_behind_enable = false;
        }

        /// <summary>
        /// Later checks override earlier ones. For example, with 2 layers and all 7 zones free,
        /// Apply is enabled by the layer count and by the preset-list check, then turned off by the
        /// final check.
        /// </summary>
        public void RefreshButton()
        {


            if (tempPloy.LayerItems.Count < 1)
            {
                btn_deleteLayer.IsEnabled = false;
                btn_apply.IsEnabled = false;
            }
            else
            {
                btn_deleteLayer.IsEnabled = true;
                btn_apply.IsEnabled = true;
            }

            if (tempPloy.SelectAble.Count < 1)
                btn_addLayer.IsEnabled = false;
            else
                btn_addLayer.IsEnabled = true;

            // This check and the next one are complements, so together they set Apply from the
            // preset list, the selection and the layer count.
            if (PloyChromeNames.Count < 1 || this.PloyChrome_List2.listbox.SelectedIndex == -1 || tempPloy.LayerItems.Count == 0)
            {
                btn_apply.IsEnabled = false;
            }

            if (PloyChromeNames.Count > 0 && this.PloyChrome_List2.listbox.SelectedIndex != -1 && tempPloy.LayerItems.Count > 0)
            {
                btn_apply.IsEnabled = true;
            }


            // With all seven zones in the free pool, no layer has a zone to send.
            if(this.tempPloy.SelectAble.Count==7)
            {
                this.btn_apply.IsEnabled = false;
            }


           


        }


        /// <summary>
        /// Redraws the zone checkboxes for the selected layer. Zone numbers map to checkboxes as 0
        /// left, 1 right, 2 front, 3 middle, 4 logo, 5 wheel and 6 behind; other numbers are
        /// ignored. Free zones become enabled, and the layer's own zones become enabled and
        /// checked. Zones owned by other layers stay disabled. For example, if the layer owns {2,5}
        /// and the pool is {0,1}, front and wheel are checked, left and right are enabled, and the
        /// rest are disabled.
        /// </summary>
        public void RefreshView()
        {

            // With no layer selected, every zone is locked, because checking one would have no
            // layer to join.
            if (this.LayerlistBox.SelectedIndex == -1)
            {
              
               CloseEnable();

                return;
            }
          

            

            if (this.LayerlistBox.SelectedIndex != -1)
            {
                // Points every effect panel at the selected layer, rebinds the checkboxes to the
                // preset and shows the tab for the layer's effect type.
                DataBingding(tempPloy.LayerItems[LayerlistBox.SelectedIndex]);
                BingdingCheckbtn(tempPloy);
                switchTab();
            }
         

            // Resets enablement after rebinding, so the two loops below decide it from scratch.
            CloseEnable();

            


            // Free zones are only enabled here; their checked state is left as it is.
            for (int i=0;i<tempPloy.SelectAble.Count;i++)
            {
                switch (tempPloy.SelectAble[i])
                {
                    case 2:
                        this.tempPloy.Chk_front_enable = true;
                        
                        break;
                    case 0:
                        this.tempPloy.Chk_left_enable = true;
                        
                        break;
                    case 1:
                        this.tempPloy.Chk_right_enable = true;
                        
                        break;
                    case 5:
                        this.tempPloy.Chk_wheel_enable = true;
                        
                        break;
                    case 3:
                        this.tempPloy.Chk_middle_enable = true;
                        
                        break;
                    case 4:
                        this.tempPloy.Chk_logo_enable = true;
                        
                        break;
                    case 6:
                        this.tempPloy.Chk_behind_enable = true;
                        
                        break;
                    default:
                        break;
                }


            }

            if (LayerlistBox.SelectedIndex != -1)
            {
                // The layer's own zones are enabled and checked. Setting Chk_* true can raise
                // chk_Checked, but the zone is not in the pool, so nothing moves.
                for (int i = 0; i < tempPloy.LayerItems[LayerlistBox.SelectedIndex].SelAble.Count; i++)
                {
                    switch (tempPloy.LayerItems[LayerlistBox.SelectedIndex].SelAble[i])
                    {
                        case 2:
                            this.tempPloy.Chk_front_enable = true;
                            this.tempPloy.Chk_front = true;

                            break;
                        case 0:
                            this.tempPloy.Chk_left_enable = true;
                            this.tempPloy.Chk_left = true;

                            break;
                        case 1:
                            this.tempPloy.Chk_right_enable = true;
                            this.tempPloy.Chk_right = true;

                            break;
                        case 5:
                            this.tempPloy.Chk_wheel_enable = true;
                            this.tempPloy.Chk_wheel = true;

                            break;
                        case 3:
                            this.tempPloy.Chk_middle_enable = true;
                            this.tempPloy.Chk_middle = true;

                            break;
                        case 4:
                            this.tempPloy.Chk_logo_enable = true;
                            this.tempPloy.Chk_logo = true;

                            break;
                        case 6:
                            this.tempPloy.Chk_behind_enable = true;
                            this.tempPloy.Chk_behind = true;

                            break;
                        default:
                            break;
                    }


                }
            }



        }

        /// <summary>
        /// Moves the checked zone from the free pool into the selected layer. It acts only when a
        /// layer is selected, MainWindow.IsFinishLoad is set and isEnableChange is true. The
        /// checkbox Tag must be the zone number as an integer.
        /// </summary>
        private void chk_Checked(object sender, RoutedEventArgs e)
        {


            if (LayerlistBox.SelectedIndex!=-1 && MainWindow.IsFinishLoad && isEnableChange)
            {
                CheckBox chk = (CheckBox)sender;
                if(chk==null)
                {

                    return;
                }

                int tg = Convert.ToInt32(chk.Tag);

                // Testing the pool first stops a duplicate entry in the layer when a zone the
                // layer already owns is checked again, for example through RefreshView's binding
                // updates.
                if (tempPloy.SelectAble.Contains(tg))
                {
                    tempPloy.LayerItems[LayerlistBox.SelectedIndex].SelAble.Add(tg);
                    tempPloy.SelectAble.Remove(tg);
                }

               RefreshButton();
            }
        }

        /// <summary>
        /// Returns the unchecked zone from the selected layer to the free pool, under the same
        /// three conditions as chk_Checked.
        /// </summary>
        private void chk_Unchecked(object sender, RoutedEventArgs e)
        {
            if (LayerlistBox.SelectedIndex != -1 && MainWindow.IsFinishLoad && isEnableChange)
            {

                CheckBox chk = (CheckBox)sender;

                if(chk==null)
                {
                    return;
                }

                int tg = Convert.ToInt32(chk.Tag);
                // Unlike chk_Checked, the number goes back into the pool without testing whether
                // the layer held it.
                tempPloy.LayerItems[LayerlistBox.SelectedIndex].SelAble.Remove(tg);

                tempPloy.SelectAble.Add(tg);

                RefreshButton();

            }
        }

        private void LayerlistBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void LayerlistBox_DragLeave(object sender, DragEventArgs e)
        {

        }

        private void LayerlistBox_Drop(object sender, DragEventArgs e)
        {

        }

        private void Label_PreviewMouseMove(object sender, MouseEventArgs e)
        {

        }

        private void LayerlistBox_DragOver(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Shows the effect panel that matches the selected layer's type. ItemType.None shows
        /// nulltab, and any other value leaves the tab unchanged.
        /// </summary>
        private void switchTab()
        {
            if(LayerlistBox.SelectedIndex==-1)
            {
                return;
            }
            switch(this.tempPloy.LayerItems[LayerlistBox.SelectedIndex].LightType )
            {
                case ItemType.None:
                    tabCtrl.SelectedItem = nulltab;
                    break;
                case ItemType.Static:
                    tabCtrl.SelectedItem = Static;
                    break;
                case ItemType.Breathe:
                    tabCtrl.SelectedItem = Breathe;
                    break;
                case ItemType.Reaction:
                    tabCtrl.SelectedItem = Reaction;
                    break;
                case ItemType.Colorfucl:
                    tabCtrl.SelectedItem = Colorful;
                    break;
                case ItemType.Wave:
                    tabCtrl.SelectedItem = Wave;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Appends a layer of the given type and selects it. The selection raises
        /// LayerlistBox_SelectionChanged, which refreshes the buttons and the view. It returns true
        /// in every case.
        /// </summary>
        public bool addItem(ItemType it,bool isEnglish)
        {

            LightLayerItem lightitem = new LightLayerItem(true,it,isEnglish);
            tempPloy.LayerItems.Add(lightitem);
            this.LayerlistBox.ItemsSource = tempPloy.LayerItems;
            // The new layer is last, so its index is Count - 1. ScrollIntoView then brings it into
            // sight.
            this.LayerlistBox.SelectedIndex = this.LayerlistBox.Items.Count - 1;
           

            this.LayerlistBox.ScrollIntoView(this.LayerlistBox.SelectedItem);
            switchTab();

            return true;
        }

        /// <summary>
        /// Deletes the selected layer, returns its zones' checkboxes to an enabled, unchecked state
        /// and saves the preset. A preset must be selected in PloyChrome_List2 for the save cast.
        /// </summary>
        private void btn_deleteLayer_Click(object sender, RoutedEventArgs e)
        {
            if (LayerlistBox.SelectedIndex!=-1)
            {
                

               

                int currIndex = this.LayerlistBox.SelectedIndex;
                // Copies the layer's zones first. Clearing Chk_* while this layer is still
                // selected can raise chk_Unchecked, which removes numbers from the same list this
                // loop would otherwise walk.
                List<int> temp = new List<int>();

                for(int i=0;i<tempPloy.LayerItems[currIndex].SelAble.Count;i++)
                {
                    temp.Add(tempPloy.LayerItems[currIndex].SelAble[i]);
                }



                // Each owned zone is enabled and unchecked. When chk_Unchecked runs for it, the
                // zone returns to the free pool before the layer is removed.
                for (int i = 0; i < temp.Count; i++)
                {
                    switch (temp[i])
                    {
                        case 2:
                            this.tempPloy.Chk_front_enable = true;
                            this.tempPloy.Chk_front = false;

                            break;
                        case 0:
                            this.tempPloy.Chk_left_enable = true;
                            this.tempPloy.Chk_left = false;

                            break;
                        case 1:
                            this.tempPloy.Chk_right_enable = true;
                            this.tempPloy.Chk_right = false;

                            break;
                        case 5:
                            this.tempPloy.Chk_wheel_enable = true;
                            this.tempPloy.Chk_wheel = false;

                            break;
                        case 3:
                            this.tempPloy.Chk_middle_enable = true;
                            this.tempPloy.Chk_middle = false;

                            break;
                        case 4:
                            this.tempPloy.Chk_logo_enable = true;
                            this.tempPloy.Chk_logo = false;

                            break;
                        case 6:
                            this.tempPloy.Chk_behind_enable = true;
                            this.tempPloy.Chk_behind = false;

                            break;
                        default:
                            break;
                    }


                }



                // When the last layer is removed, no index is set and the list has no selection.
                // RefreshView below then disables every zone.
                tempPloy.LayerItems.RemoveAt(LayerlistBox.SelectedIndex);
                if (tempPloy.LayerItems.Count > 0)
                {
                    // Selects the layer above the deleted one, or the new first layer.
                    this.LayerlistBox.SelectedIndex = Math.Max(0, currIndex - 1);
                }

                MouseLightManage.savePloyChrome(tempPloy, ((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).Name);

            }
            // Runs even when no layer was selected, so the checkboxes always match the current
            // selection afterwards.
            RefreshView();
        }


        #endregion
        //应用。
        public void actionSendData()
        {


            // howBag and sendLightData are static fields of MouseLight_1. They are reset here,
            // then rebuilt from the profile bytes that getLightVars returns.
            MouseLight_1.howBag = 0;
            MouseLight_1.sendLightData = new List<byte[]>();
            MouseLight_1.sendLightData = CommandManager.Gen_LightData(getLightVars());
            // Only packet 0 is sent from here. The full list stays in MouseLight_1.sendLightData.
            MainWindow._MouseHid.SendToDevice64(MouseLight_1.sendLightData[0], false, 1);




            for (int j = 0; j < MouseLight_1.sendLightData.Count; j++)
            {
                string string1 = "发送：";

                for (int i = 0; i < MouseLight_1.sendLightData[j].Length; i++)
                {
                    string1 = string1 + Convert.ToString(MouseLight_1.sendLightData[j][i], 16) + ",";
                }
            }

            // Saved after getLightVars, so any zones it removed from later layers are stored as
            // well. A preset must be selected.
            MouseLightManage.savePloyChrome(tempPloy, ((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).Name);

        }

        /// <summary>
        /// Builds one 12-byte record per zone and stores each record in the active profile. The
        /// local profile at CurMouseProfileIndex is used when the status is Local; otherwise the
        /// onboard profile is used. It returns that profile's full light data, which replaces the
        /// 85-byte array created here.
        /// </summary>
        public byte[] getLightVars()
        {
            Hashtable ht = new Hashtable();
            byte[] LightVars = new byte[85];

            // Layers are walked in list order, so when two layers claim the same zone, the earlier
            // layer's record is kept.
            for (int i1 = 0; i1 < tempPloy.LayerItems.Count; i1++)
            {
                if (tempPloy.LayerItems[i1].SelAble.Count > 0)
                {
                    for (int j1 = 0; j1 < tempPloy.LayerItems[i1].SelAble.Count; j1++)
                    {

                        int k1 = tempPloy.LayerItems[i1].SelAble[j1];
                        // Byte 0 is the type code: Wave 1, Breathe 2, Static 3, Colorful 4,
                        // Reaction 5. A layer whose type has no case, such as None, leaves all 12
                        // bytes zero and is still stored for its zones.
                        byte[] p = new byte[12];
                        Color temp = new Color();
                        Color temp_2 = new Color();
                        switch (tempPloy.LayerItems[i1].LightType)
                        {
                            case ItemType.Static:
                                p[0] = 3;
                                // Static record: byte 1 is SticTrs, byte 2 is 1 for a random
                                // color, and bytes 3 to 5 are the color's R, G and B. The brush
                                // must be a SolidColorBrush, or the cast throws.
                                p[1] = (byte)tempPloy.LayerItems[i1].SticTrs;
                                int tempRdm_Static = tempPloy.LayerItems[i1].SticRdmCol == true ? 1 : 0;
                                p[2] = (byte)tempRdm_Static;

                                temp = ((SolidColorBrush)tempPloy.LayerItems[i1].SticCol).Color;
                                p[3] = temp.R;
                                p[4] = temp.G;
                                p[5] = temp.B;
                                break;
                            case ItemType.Breathe:

                                // Breathe record: bytes 1 to 3 are BreTrs, the random flag and
                                // BreSpe. Bytes 4 and 5 are the first two bytes from
                                // ConventKeys.intToBytes of 3, or of 1 when random. Bytes 6 to 11
                                // are the R, G, B values of the two colors.
                                p[0] = 2;
                                p[1] = (byte)tempPloy.LayerItems[i1].BreTrs;
                                int tempRdm = tempPloy.LayerItems[i1].BreRdmCol == false ? 0 : 1;
                                p[2] = (byte)tempRdm;
                                p[3] = (byte)tempPloy.LayerItems[i1].BreSpe;

                                byte[] colorNum = ConventKeys.intToBytes(tempPloy.LayerItems[i1].BreRdmCol == false ? 3 : 1);
                                p[4] = colorNum[0];
                                p[5] = colorNum[1];
                                temp = ((SolidColorBrush)tempPloy.LayerItems[i1].BreCol_1).Color;
                                temp_2 = ((SolidColorBrush)tempPloy.LayerItems[i1].BreCol_2).Color;
                                p[6] = temp.R;
                                p[7] = temp.G;
                                p[8] = temp.B;
                                p[9] = temp_2.R;
                                p[10] = temp_2.G;
                                p[11] = temp_2.B;


                                break;
                            case ItemType.Reaction:
                                // Reaction record: bytes 1 to 3 are ReaTrs, the random flag and
                                // ReaSpe, and bytes 4 to 9 are the two colors. Byte 10 is the
                                // inverse of the random flag: 0 when random, 1 otherwise.
                                p[0] = 5;
                                p[1] = (byte)tempPloy.LayerItems[i1].ReaTrs;
                                int tempre = tempPloy.LayerItems[i1].ReaRdmCol == false ? 0 : 1;
                                p[2] = (byte)tempre;
                                p[3] = (byte)tempPloy.LayerItems[i1].ReaSpe;
                                temp = ((SolidColorBrush)tempPloy.LayerItems[i1].ReaCol_1).Color;
                                temp_2 = ((SolidColorBrush)tempPloy.LayerItems[i1].ReaCol_2).Color;
                                p[4] = temp.R;
                                p[5] = temp.G;
                                p[6] = temp.B;
                                p[7] = temp_2.R;
                                p[8] = temp_2.G;
                                p[9] = temp_2.B;

                                int tempry = tempPloy.LayerItems[i1].ReaRdmCol == true ? 0 : 1;
                                p[10] = (byte)tempry;
                                break;
                            case ItemType.Colorfucl:
                                // Colorful record: byte 1 is ClrTrs, byte 2 is 0, byte 3 is
                                // ClrSpe, and bytes 4 to 11 stay zero.
                                p[0] = 4;
                                p[1] = (byte)tempPloy.LayerItems[i1].ClrTrs;
                                p[2] = 0;
                                p[3] = (byte)tempPloy.LayerItems[i1].ClrSpe;


                                break;
                            case ItemType.Wave:
                                // Wave record: bytes 1, 3 and 4 are WaveTrs, WaveSpe and WaveType,
                                // byte 2 is 0, and byte 5 is 0 when WaveDireLeft is set, otherwise
                                // 1.
                                p[0] = 1;
                                p[1] = (byte)tempPloy.LayerItems[i1].WaveTrs;
                                p[2] = 0;
                                p[3] = (byte)tempPloy.LayerItems[i1].WaveSpe;
                                p[4] = (byte)tempPloy.LayerItems[i1].WaveType;
                                int tempWaveRadio = tempPloy.LayerItems[i1].WaveDireLeft == true ? 0 : 1;
                                p[5] = (byte)tempWaveRadio;
                                break;
                        }

                        // A zone already in the table came from an earlier layer. The later layer
                        // loses that zone, and this record is dropped. For example, with layer 0
                        // owning {2} and layer 1 owning {2,5}, zone 2 is removed from layer 1. j1
                        // steps back to 0, so zone 5 is still read.
                        if (ht.Contains(k1))
                        {
                            tempPloy.LayerItems[i1].SelAble.Remove(k1);
                            // The next zone has moved into this index.
                            j1--;

                            MessageBox.Show("存储灯光数据异常-自动整理灯光图层！");
                        }
                        else
                        {
                            ht.Add(k1, p);
                        }


                    }

                }


            }



           // Each zone's record goes into slot 1 of the active profile under its zone number. Keys
           // are distinct, so the table's unordered enumeration does not change the result.
           foreach(DictionaryEntry location in ht)
            {

                byte[] data = (byte[])location.Value;
                if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                    MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].SetLightData(1,(int)location.Key,data);
               else
                MainWindow.OnboardPrifle.SetLightData(1, (int)location.Key, data);

            }

            if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
                LightVars = MainWindow.MProfile_Entity[MainWindow.CurMouseProfileIndex].GetAllLightData();
            else
                LightVars = MainWindow.OnboardPrifle.GetAllLightData();
            
            return LightVars;
        }

        /// <summary>
        /// Asks the subscriber to apply the preset, but only when it has at least one layer.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            if (tempPloy.LayerItems.Count >0)
            {
                this.ActionPolyLight_Event();
            }
           
        }

        #region	灯效索引ComboBox

        //ComboBox切换灯效方案。

        private void PloyChrome_List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PloyChrome_List2.listbox.SelectedIndex != -1 && this.PloyChrome_List2.listbox != null)
            {
                this.tempPloy = MLHelper.GetPloychromeObj(((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).EmpID);
                this.LayerlistBox.ItemsSource = tempPloy.LayerItems;
               
                RefreshView();
                tempPloy.AddLayer_enable = true;
            }

            BingdingCheckbtn(tempPloy);
        }

        //灯效方案操作
         
        //新建。
        private void btn_new_Click(object sender, RoutedEventArgs e)
        {
            // Starts a fresh, empty preset under a name that MouseLightManage.CreateName
            // generates.
            newPloychrome(MouseLightManage.CreateName(""), new Ploychrome(), CreateType.NewFile);
        }

        //增加新的灯光方案。
        private void newPloychrome(string name, Ploychrome tPloy, CreateType mType)
        {
            int _Eid = -1;

            switch (mType)
            {
                case CreateType.NewFile:
                    tPloy.initHt();
                    break;
                case CreateType.CopyFIle:


                    break;
                case CreateType.Input:


                    break;
            }

            this.tempPloy = tPloy;
            BingdingCheckbtn(tempPloy);
            MouseLightManage.newPloychrome(tempPloy, name, ref _Eid);
            // The new entry is selected by id, which raises Listbox_SelectionChanged. That handler
            // replaces tempPloy with the object loaded from storage for this id.
            PloyChromeNames.Add(new EmpPloychrome()
            {
                Name = name,
                EmpID = _Eid
            });
            PloyChrome_List2.listbox.ItemsSource = PloyChromeNames;
            PloyChrome_List2.listbox.SelectedValue = _Eid;
            tempPloy.AddLayer_enable = true;

        }

        //删除灯光方案。

        private  void DeletePolyChrome()
        {
            if (PloyChrome_List2.listbox.SelectedIndex != -1 && PloyChrome_List2.listbox.SelectedItem != null)
            {
                MouseLightManage.DeletePloychrome((int)PloyChrome_List2.listbox.SelectedValue);
                PloyChromeNames.Remove((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem);
                if (this.PloyChrome_List2.listbox.Items.Count > 0)
                {
                    this.PloyChrome_List2.listbox.SelectedIndex = 0;
                }

            }

            // Reached with no selection only when the list is empty. In that case tempPloy becomes
            // a blank preset whose add, delete and apply flags are all off.
            if (PloyChrome_List2.listbox.SelectedIndex == -1 || PloyChrome_List2.listbox.SelectedItem == null)
            {
                if(this.PloyChrome_List2.listbox.Items.Count==0)
                { 
                this.tempPloy = new Ploychrome();
                this.LayerlistBox.ItemsSource = tempPloy.LayerItems;
                tempPloy.AddLayer_enable = false;
                tempPloy.DeleteLayer_enable = false;
                tempPloy.Apply_enable = false;
                CloseEnable();
                }
            }

            // Repeats the blank-preset setup and also rebinds the checkboxes, so they follow the
            // new object instead of the deleted one.
            if(this.PloyChrome_List2.listbox.Items.Count==0)
            {
                this.tempPloy = new Ploychrome();
                this.LayerlistBox.ItemsSource = tempPloy.LayerItems;

                BingdingCheckbtn(tempPloy);
                CloseEnable();
            }

        }

        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            

        }
        /// <summary>
        /// Records the selected preset's id, then lets the preset box be edited in place.
        /// btn_saveName_Click renames by this recorded id.
        /// </summary>
        private void btn_rename_Click(object sender, RoutedEventArgs e)
        {
            //防止切换灯光方案，无法修改指定的灯光方案名称。
            if ((int)PloyChrome_List2.listbox.SelectedValue != -1)
            {
                int index = ((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).EmpID;
                markPloyChromePID = index;
            }
            PloyChrome_List2.listbox.IsEditable = true;
            //保存名称修改。
        }
        /// <summary>
        /// Id used by btn_saveName_Click. It starts at 1, so saving a name before any rename click
        /// targets the preset with id 1.
        /// </summary>
        private int markPloyChromePID = 1;
        /// <summary>
        /// Writes the typed name to storage for the recorded id, locks the box, reselects that
        /// preset and updates its list entry's Name.
        /// </summary>
        private void btn_saveName_Click(object sender, RoutedEventArgs e)
        {
            // Read first, because the lines that follow change the box's editability and its
            // selection.
            string tempName = PloyChrome_List2.listbox.Text.Trim();
            MouseLightManage.UpdatePloyChromeName(markPloyChromePID, tempName);
            PloyChrome_List2.listbox.IsEditable = false;
            PloyChrome_List2.listbox.SelectedValue = markPloyChromePID;
            ((EmpPloychrome)PloyChrome_List2.listbox.SelectedItem).Name = tempName;

        }

        //数据绑定的方法。
        private void DataBingding(object obj)
        {
         
            BindingDataManager.BindMouseLightData_2(obj, "WaveTrs", this.sld_WaveTrs, RangeBase.ValueProperty);//滑块绑定。
            BindingDataManager.BindMouseLightData_2(obj, "WaveSpe", this.sld_WaveSpeed, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "WaveType", this.PloyChrome_waveType.listbox, Selector.SelectedValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "WaveDireLeft", this.chk_WaveIsLeft, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "WaveDireRight", this.chk_WaveIsRight, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "BreTrs", this.sld_brTrs, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "BreRdmCol", this.chk_BrRdmCol, ToggleButton.IsCheckedProperty);
             BindingDataManager.BindMouseLightData_2(obj, "BreSpe", this.sld_brSpeed, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "BreCol_1", this.BreatheColor1, Canvas.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(obj, "BreCol_2", this.BreatheColor2, Canvas.BackgroundProperty);

            BindingDataManager.BindMouseLightData_2(obj, "SticTrs", this.sld_SticTrs, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "SticRdmCol", this.chk_StaticIsRdColor, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "SticCol", this.StaticColor, Canvas.BackgroundProperty);

            BindingDataManager.BindMouseLightData_2(obj, "ClrSpe", this.sld_ColfulSpe, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "ClrTrs", this.sld_ColfulTrs, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "ReaTrs", this.sld_ReTrs, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "ReaSpe", this.sld_ReSpeed, RangeBase.ValueProperty);
            BindingDataManager.BindMouseLightData_2(obj, "ReaRdmCol", this.chk_ReactionIsRdColor, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "ReaCol_1", this.ReactionColor1, Canvas.BackgroundProperty);
            BindingDataManager.BindMouseLightData_2(obj, "ReaCol_2", this.ReactionColor2, Canvas.BackgroundProperty);
            
        }

        //灯光图层图集复选框绑定。
        private void BingdingCheckbtn(object obj)
        {
            BindingDataManager.BindMouseLightData_2(obj,"Chk_front",this.chk_front,ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_left", this.chk_left, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_right", this.chk_right, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_wheel", this.chk_wheel, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_middle", this.chk_middle, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_logo", this.chk_logo, ToggleButton.IsCheckedProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_behind", this.chk_behind, ToggleButton.IsCheckedProperty);

            BindingDataManager.BindMouseLightData_2(obj, "Chk_front_enable", this.chk_front, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_left_enable", this.chk_left, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_right_enable", this.chk_right, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_wheel_enable", this.chk_wheel, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_middle_enable", this.chk_middle, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_logo_enable", this.chk_logo, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "Chk_behind_enable", this.chk_behind, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "DeleteLayer_enable", this.btn_deleteLayer, IsEnabledProperty);
            BindingDataManager.BindMouseLightData_2(obj, "AddLayer_enable", this.btn_addLayer, IsEnabledProperty);

          
            
        }



        /// <summary>
        /// Writes the free zone numbers, then every DictionaryEntry in each layer's RecList, to the
        /// console.
        /// </summary>
        private void button_Click_1(object sender, RoutedEventArgs e)
        {
            for(int i=0;i<this.tempPloy.SelectAble.Count;i++)
            {
                Console.WriteLine(this.tempPloy.SelectAble[i].ToString());
            }
            

            for(int i=0;i<this.tempPloy.LayerItems.Count;i++)
            {
             
                foreach(DictionaryEntry location in this.tempPloy.LayerItems[i].RecList)
                {
                    Console.WriteLine("Key:" + location.Key + ",value:" + location.Value);

                }
            }
          
        }

        private void btn_output_Click(object sender, RoutedEventArgs e)
        {
            OutputFile();
        }

        /// <summary>
        /// Writes the current preset as JSON through JsonHelper to the chosen file, replacing any
        /// existing file. On any exception it says so and returns false, and true otherwise,
        /// including when the dialog is cancelled.
        /// </summary>
        private bool OutputFile()
        {
            try
            {
                // Serialized before the dialog opens, so a serialization error reaches the catch
                // and shows the failure message without a dialog.
                byte[] a = JsonHelper.SerializeObjectToData(tempPloy);

                var dialog = new Microsoft.Win32.SaveFileDialog();
                dialog.Filter = "blseffect files (*.blseffect) | *.blseffect | All files(*.*) | *.* ";
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == true)
                {
                    // FileMode.Create truncates an existing file, so the file holds exactly the
                    // serialized bytes.
                    using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                    {
                        fs.Write(a, 0, a.Length);
                        fs.Flush();
                        fs.Close();
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("导出失败！");
                return false;
            }

            return true;
        }

        private void btn_input_Click(object sender, RoutedEventArgs e)
        {


            InputFile();


        }

        /// <summary>
        /// Reads a whole preset file and adds it as a new preset named from the file name through
        /// CreateName. If reading or parsing throws, it says so and returns false before the preset
        /// is added.
        /// </summary>
        private bool InputFile()
        {
            try
            {
                var dialog = new Microsoft.Win32.OpenFileDialog();
                // Starts on the Desktop. RestoreDirectory makes the dialog put the process's
                // current directory back afterwards.
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dialog.Filter = "blseffect files (*.blseffect)|*.blseffect|All files (*.*)|*.*";
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == true)
                {
                    FileStream fs = new FileStream(dialog.FileName, FileMode.Open);
                    Byte[] b = new Byte[fs.Length];
                    fs.Read(b, 0, b.Length);
                    fs.Close();
                    // The file bytes are turned into text by JsonHelper, then parsed as a
                    // Ploychrome. If parsing throws, tempPloy is not reassigned.
                    string temp = JsonHelper.DeSerializeDataToString(b);
                    this.tempPloy = JsonHelper.DeserializeJsonToObject<Ploychrome>(temp);
                    string filename = System.IO.Path.GetFileNameWithoutExtension(dialog.FileName);
                    // The Input type skips initHt, so the imported layers and zone pool are kept
                    // as they were read.
                    newPloychrome(MouseLightManage.CreateName(filename), tempPloy, CreateType.Input);

                }
            }
            catch (Exception)
            {
                MessageBox.Show("导入失败！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Registers the current preset object under a newly generated name.
        /// </summary>
        private void btn_Copy_Click(object sender, RoutedEventArgs e)
        {
            newPloychrome(MouseLightManage.CreateName(""), tempPloy, CreateType.CopyFIle);
        }
        /// <summary>
        /// Switches the mouse picture to the view that shows the hovered zone: wheel, middle and
        /// logo use rd_bg1, behind and right use rd_bg2, and left and front use rd_bg3. Then it
        /// shows only the image whose trimmed Tag text equals the checkbox's. For example, hovering
        /// chk_right checks rd_bg2 and shows the image tagged like chk_right.
        /// </summary>
        private void chk_front_MouseEnter(object sender, MouseEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            if(chk.Name=="chk_wheel" || chk.Name=="chk_middle" || chk.Name=="chk_logo")
            {
                this.rd_bg1.IsChecked = true;
            }

            if(chk.Name=="chk_behind" || chk.Name=="chk_right")
            {
                rd_bg2.IsChecked = true;
            }

            if(chk.Name=="chk_left" || chk.Name=="chk_front")
            {
                rd_bg3.IsChecked = true;
            }
            
            for(int i=0;i<this.imgList.Count;i++)
            {
                if(chk.Tag.ToString().Trim()==imgList[i].Tag.ToString().Trim())
                {
                    imgList[i].Visibility = Visibility.Visible;
                }
                else
                {
                    imgList[i].Visibility = Visibility.Hidden;
                }
            }

        }

        /// <summary>
        /// Hides the matching image. It compares the Tag objects with object.Equals, rather than
        /// the trimmed strings used on enter.
        /// </summary>
        private void chk_front_MouseLeave(object sender, MouseEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            for (int i = 0; i < this.imgList.Count; i++)
            {
                if (object.Equals(chk.Tag, imgList[i].Tag))
                {
                    imgList[i].Visibility = Visibility.Hidden;
                }
            }

        }

        /// <summary>
        /// Shared Checked handler for the three background radio buttons. It picks the background
        /// tab from the sender's Name.
        /// </summary>
        private void rd_bg1_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rd = (RadioButton)sender;
            switch(rd.Name)
            {
                case "rd_bg1":
                    tab_BGMouse.SelectedItem = Bg1Tag;
                    return;
                case "rd_bg2":
                    tab_BGMouse.SelectedItem = Bg2Tag;
                    return;
                    
                case "rd_bg3":
                    tab_BGMouse.SelectedItem = Bg3Tag;
                    break;
            }
            
        }
        #endregion

        private void bt_morePro_Click(object sender, RoutedEventArgs e)
        {
            // Clears PopListbox's selection, then opens the preset menu anchored to bt_morePro.
            // StaysOpen false closes it on an outside click.
            this.PopListbox.SelectedIndex = -1;
            polychromePop.PlacementTarget = bt_morePro;
            polychromePop.StaysOpen = false;
            polychromePop.IsOpen = true;

        }

        /// <summary>
        /// Runs the preset menu action named by the item's Tag: new, delete, copy, output or input.
        /// Afterwards it closes the menu and refreshes the buttons.
        /// </summary>
        private void ListBoxItem_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {

            ListBoxItem lb = (ListBoxItem)sender;

            // Cleared before any action, so checkbox events raised while presets switch do not
            // move zones. It is restored once the action returns.
            MouseLight_2.isEnableChange = false;

            switch(lb.Tag.ToString())
            {
                case "new":
                   
                    newPloychrome(MouseLightManage.CreateName(""), new Ploychrome(), CreateType.NewFile);
                    break;
                case "delete":
                    // Requiring more than one preset keeps the last preset from being deleted
                    // through this menu. The prompt shows the selected preset's name from the box
                    // text.
                    if (this.PloyChrome_List2.listbox.Items.Count>1)
                    {
                        MessageBoxs message = new MessageBoxs("是否确认删除\"" + this.PloyChrome_List2.listbox.Text + "\"灯效", "提示");
                        message.ShowDialog();
                        if(message.DialogResult==true)
                        {
                            DeletePolyChrome();
                        }
                    }
                    
                    break;
                case "copy":
                    newPloychrome(MouseLightManage.CreateName(""), tempPloy, CreateType.CopyFIle);
                    break;
                case "output":
                    OutputFile();
                    break;
                case "input":
                    InputFile();
                    break;
                default:
                break;
            }

           


            MouseLight_2.isEnableChange = true;
            polychromePop.IsOpen = false;
            RefreshButton();
        }

        /// <summary>
        /// Asks the subscriber to return to the lighting home page, passing 0.
        /// </summary>
        private void textBlock_Copy1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(this.BackMouselightEvent!=null)
            {
                BackMouselightEvent(0);
            }
        }

        private void StaticColor_btn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Name of the last swatch button clicked. Its prefix before the first '_' selects the
        /// target swatch, both here and in ColorDialog1_MyAppEvent. For example,
        /// "BreatheColor2_btn" gives "BreatheColor2".
        /// </summary>
        string button_Name = string.Empty;
        /// <summary>
        /// Opens the color picker for the clicked swatch. It sets ColorPics.SaveID, which the
        /// popup's Closed handler passes to SynProfile_Manage.UpdateStart, loads the swatch's
        /// current brush into the dialog and calls ReadDB before showing the popup.
        /// </summary>
        private void Canvas_btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            button_Name = btn.Name;
            string sName = button_Name.Split(new char[] { '_' })[0];

            switch (sName)
            {
                case "StaticColor":
                    ColorPics.SaveID = 6;
                    this.colorDialog1.TempColor = this.StaticColor.Background as SolidColorBrush;
                    this.colorDialog1.ReadDB();
                    this.Pop_Static.PlacementTarget = this.pst;
                    Pop_Static.IsOpen = true;
                    return;

                case "BreatheColor1":
                    ColorPics.SaveID = 7;
                    this.colorDialog2.TempColor = this.BreatheColor1.Background as SolidColorBrush;
                    // The Breathe and Reaction popups each serve two swatches. Their anchor
                    // element's left margin is set to 77 for the first color and 141 for the
                    // second.
                    this.PBreathe.Margin = new Thickness(77.0f, -8.0f, 0.0f, 0.0f);
                    this.colorDialog2.ReadDB();
                    this.Pop_Breathe.PlacementTarget = this.PBreathe;
                    Pop_Breathe.IsOpen = true;
                    break;
                case "BreatheColor2":
                    ColorPics.SaveID = 8;
                    this.colorDialog2.TempColor = this.BreatheColor2.Background as SolidColorBrush;
                    this.PBreathe.Margin = new Thickness(141.0f, -8.0f, 0.0f, 0.0f);
                    this.colorDialog2.ReadDB();
                    this.Pop_Breathe.PlacementTarget = this.PBreathe;
                    Pop_Breathe.IsOpen = true;
                    break;

                case "ReactionColor1":
                    ColorPics.SaveID = 9;
                    this.colorDialog3.TempColor = this.ReactionColor1.Background as SolidColorBrush;
                    this.PReaction.Margin = new Thickness(77.0f, -8.0f, 0.0f, 0.0f);
                    this.colorDialog3.ReadDB();
                    this.Pop_Reaction.PlacementTarget = this.PReaction;
                    Pop_Reaction.IsOpen = true;
                    break;
                case "ReactionColor2":
                    ColorPics.SaveID = 10;
                    this.PReaction.Margin = new Thickness(141.0f, -8.0f, 0.0f, 0.0f);
                    this.colorDialog3.TempColor = this.ReactionColor2.Background as SolidColorBrush;
                    this.colorDialog3.ReadDB();
                    this.Pop_Reaction.PlacementTarget = this.PReaction;
                    Pop_Reaction.IsOpen = true;
                    break;
            }

        }

       
        /// <summary>
        /// Puts the picked color on the swatch chosen by button_Name's prefix, as a new
        /// SolidColorBrush with the same A, R, G and B. A prefix with no case changes nothing.
        /// </summary>
        public void ColorDialog1_MyAppEvent(Color TempColor)
        {
            string sName = button_Name.Split(new char[] { '_' })[0];

            switch (sName)
            {
                case "StaticColor":

                    this.StaticColor.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B));

                    return;
                case "BreatheColor1":
                    this.BreatheColor1.Background = new SolidColorBrush(Color.FromArgb(TempColor.A,TempColor.R,TempColor.G,TempColor.B));
                    break;
                case "BreatheColor2":
                    this.BreatheColor2.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B));
                    break;
                case "ReactionColor1":
                    this.ReactionColor1.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B));
                    break;
                case "ReactionColor2":
                    this.ReactionColor2.Background = new SolidColorBrush(Color.FromArgb(TempColor.A, TempColor.R, TempColor.G, TempColor.B));
                    break;
            }

        }


        /// <summary>
        /// When the Static popup closes, the pane checked in colorDialog1 decides the second
        /// argument to UpdateStart: 0 for the base pane and 1 for the custom pane. That pane's
        /// preview color is applied if either mouse-down flag is set. Both flags are then cleared,
        /// so the next opening does not reapply a color that was not picked.
        /// </summary>
        private void Pop_xiangji_Closed(object sender, System.EventArgs e)
        {
            if (this.colorDialog1.btnBase.IsChecked == true)
            {

                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 0);
                if (colorDialog1.BasePic.IsMouseDownHs)
                {
                    ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog1.BasePic.Preview.Background).Color);
                }
                if (colorDialog1.BasePic.IsMouseDownL == true)
                {
                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog1.BasePic.Preview.Background).Color);
                }
                colorDialog1.BasePic.IsMouseDownHs = false;
                colorDialog1.BasePic.IsMouseDownL = false;
            }

            if (this.colorDialog1.btnDiy.IsChecked == true)
            {


                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 1);
                if (colorDialog1.UserPic.IsMouseDownHs == true)
                {
                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog1.UserPic.Preview.Background).Color);
                }
                if (colorDialog1.UserPic.IsMouseDownL == true)
                {
                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog1.UserPic.Preview.Background).Color);
                }
                colorDialog1.UserPic.IsMouseDownHs = false;
                colorDialog1.UserPic.IsMouseDownL = false;

            }
        }

        /// <summary>
        /// Same commit as Pop_xiangji_Closed, for colorDialog2 and the two Breathe swatches.
        /// </summary>
        private void Pop_Breathe_Closed(object sender, EventArgs e)
        {
            if (this.colorDialog2.btnBase.IsChecked == true)
            {

                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 0);
                if (colorDialog2.BasePic.IsMouseDownHs)
                {
                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog2.BasePic.Preview.Background).Color);
                }
                if (colorDialog2.BasePic.IsMouseDownL)
                {

                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog2.BasePic.Preview.Background).Color);
                }
                colorDialog2.BasePic.IsMouseDownL = false;
                colorDialog2.BasePic.IsMouseDownHs = false;
            }

            if (this.colorDialog2.btnDiy.IsChecked == true)
            {

                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 1);
                if (colorDialog2.UserPic.IsMouseDownHs == true)
                {
                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog2.UserPic.Preview.Background).Color);
                }
                if (colorDialog2.UserPic.IsMouseDownL == true)
                {


                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog2.UserPic.Preview.Background).Color);
                }
                colorDialog2.UserPic.IsMouseDownHs = false;
                colorDialog2.UserPic.IsMouseDownL = false;

            }
        }

        /// <summary>
        /// Same commit as Pop_xiangji_Closed, for colorDialog3 and the two Reaction swatches.
        /// </summary>
        private void Pop_Reaction_Closed(object sender, EventArgs e)
        {
            if (this.colorDialog3.btnBase.IsChecked == true)
            {

                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 0);
                if (colorDialog3.BasePic.IsMouseDownHs)
                {
                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog3.BasePic.Preview.Background).Color);
                }
                if (colorDialog3.BasePic.IsMouseDownL)
                {

                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog3.BasePic.Preview.Background).Color);
                }
                colorDialog3.BasePic.IsMouseDownL = false;
                colorDialog3.BasePic.IsMouseDownHs = false;
            }

            if (this.colorDialog3.btnDiy.IsChecked == true)
            {

                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 1);
                if (colorDialog3.UserPic.IsMouseDownHs == true)
                {
                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog3.UserPic.Preview.Background).Color);
                }
                if (colorDialog3.UserPic.IsMouseDownL == true)
                {


                    this.ColorDialog1_MyAppEvent(((SolidColorBrush)this.colorDialog3.UserPic.Preview.Background).Color);
                }
                colorDialog3.UserPic.IsMouseDownHs = false;
                colorDialog3.UserPic.IsMouseDownL = false;

            }
        }

        private void chk_left_Click(object sender, RoutedEventArgs e)
        {

        }

     


        private void Grid_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
        }

        private void Grid_PreviewMouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
        }

        private void chk_WaveIsRight_Checked(object sender, RoutedEventArgs e)
        {


        }

        private void chk_WaveIsRight_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void chk_front_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
          
        }

        #region 反应灯颜色随机选择。
        /// <summary>
        /// Reaction random color: both swatches and their placeholder images are hidden, and their
        /// picker buttons are disabled. This also runs when a binding checks the box.
        /// </summary>
        private void chk_ReactionIsRdColor_Checked(object sender, RoutedEventArgs e)
        {
            //采用随机颜色不显示取色器，不取色。
            ReactionColor1.Visibility = Visibility.Hidden;
            ReactionColor1_nullImage.Visibility = Visibility.Hidden;

            
            ReactionColor2.Visibility = Visibility.Hidden;
            ReactionColor2_nullImage.Visibility = Visibility.Hidden;

            ReactionColor1_btn.IsEnabled = false;
            ReactionColor2_btn.IsEnabled = false;


        }

        /// <summary>
        /// Turning random color off shows the Reaction swatches and enables their picker buttons
        /// again.
        /// </summary>
        private void chk_ReactionIsRdColor_Unchecked(object sender, RoutedEventArgs e)
        {
            ReactionColor1.Visibility = Visibility.Visible;
            ReactionColor1_nullImage.Visibility = Visibility.Visible;


            ReactionColor2.Visibility = Visibility.Visible;
            ReactionColor2_nullImage.Visibility = Visibility.Visible;

            ReactionColor1_btn.IsEnabled = true;
            ReactionColor2_btn.IsEnabled = true;
        }

        /// <summary>
        /// Breathe random color: both swatches and their placeholder images are hidden, and their
        /// picker buttons are disabled.
        /// </summary>
        private void chk_BrRdmCol_Checked(object sender, RoutedEventArgs e)
        {
            //采用随机颜色不显示取色器，不取色。
            BreatheColor1.Visibility = Visibility.Hidden;
            BreatheColor1_nullImage.Visibility = Visibility.Hidden;


            BreatheColor2.Visibility = Visibility.Hidden;
            BreatheColor2_nullImage.Visibility = Visibility.Hidden;

            BreatheColor1_btn.IsEnabled = false;
            BreatheColor2_btn.IsEnabled = false;
        }

        /// <summary>
        /// Turning random color off shows the Breathe swatches and enables their picker buttons
        /// again.
        /// </summary>
        private void chk_BrRdmCol_Unchecked(object sender, RoutedEventArgs e)
        {
            BreatheColor1.Visibility = Visibility.Visible;
            BreatheColor1_nullImage.Visibility = Visibility.Visible;


            BreatheColor2.Visibility = Visibility.Visible;
            BreatheColor2_nullImage.Visibility = Visibility.Visible;

            BreatheColor1_btn.IsEnabled = true;
            BreatheColor2_btn.IsEnabled = true;
        }

        /// <summary>
        /// Static random color: the swatch and its placeholder image are hidden, and its picker
        /// button is disabled.
        /// </summary>
        private void chk_StaticIsRdColor_Checked(object sender, RoutedEventArgs e)
        {
            //采用随机颜色不显示取色器，不取色。
            StaticColor.Visibility = Visibility.Hidden;
            StaticColor_nullImage.Visibility = Visibility.Hidden;

            StaticColor_btn.IsEnabled = false;

        }

        /// <summary>
        /// Turning random color off shows the Static swatch and enables its picker button again.
        /// </summary>
        private void chk_StaticIsRdColor_Unchecked(object sender, RoutedEventArgs e)
        {
            StaticColor.Visibility = Visibility.Visible;
            StaticColor_nullImage.Visibility = Visibility.Visible;

            StaticColor_btn.IsEnabled = true;
        }
        #endregion

    }
}
