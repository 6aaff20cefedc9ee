/*
 * A WPF user control for mouse lighting that, on construction, hides every tab item of tabCtrl and
 * tab_BGMouse and seven mouse-area images, then binds the list box inside PloyChrome_waveType to a
 * shared list of four wave-type entries. The two name collections are static, so every instance of
 * the control reads and changes the same items. getLightVars gives each caller a new 85-byte
 * array. The export and import buttons go through OutputFile and InputFile, and their handlers
 * drop the bool each one returns.
 */
using ZalriLor.Properties;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace ZalriLor
{
    public partial class MouseLight_Poly : UserControl
    {
        /// <summary>
        /// Working Ploychrome created with the control; button_Click reads the count of its
        /// LayerItems.
        /// </summary>
        private Ploychrome tempPloy = new Ploychrome();

        /// <summary>
        /// Subscribers get one int through BackMouselight, the delegate type declared at the end of
        /// this class.
        /// </summary>
        public event MouseLight_Poly.BackMouselight BackMouselightEvent;
        /// <summary>
        /// Static, so it is created once for the type rather than per control, and any list bound
        /// to it sees additions made by any instance.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<EmpPloychrome> PloyChromeNames = new System.Collections.ObjectModel.ObservableCollection<EmpPloychrome>();
        public static System.Collections.ObjectModel.ObservableCollection<EmpWaveName> WaveTypeNames = new System.Collections.ObjectModel.ObservableCollection<EmpWaveName>();

        private List<CheckBox> chkList = new List<CheckBox>();
        private List<Image> imgList = new List<Image>();
        private Hashtable MapHt = new Hashtable();
        #region ========加载========

        public MouseLight_Poly()
        {
            this.InitializeComponent();
            // Hidden, unlike Collapsed, keeps each tab item's layout space, so the tab strip keeps
            // its size while nothing is shown.
            foreach (TabItem item in tabCtrl.Items)
            {
                item.Visibility = System.Windows.Visibility.Hidden;
            }
            foreach (TabItem item in tab_BGMouse.Items)
            {
                item.Visibility = System.Windows.Visibility.Hidden;
            }
            // These seven images also start as Hidden and keep their layout space.
            img_front.Visibility = System.Windows.Visibility.Hidden;
            img_behind.Visibility = System.Windows.Visibility.Hidden;
            img_left.Visibility = System.Windows.Visibility.Hidden;
            img_right.Visibility = System.Windows.Visibility.Hidden;
            img_wheel.Visibility = System.Windows.Visibility.Hidden;
            img_logo.Visibility = System.Windows.Visibility.Hidden;
            img_middle.Visibility = System.Windows.Visibility.Hidden;
            // WaveTypeNames is static and shared by every instance, so only the first one fills
            // it with the four entries.
            if (WaveTypeNames.Count == 0)
            {
                WaveTypeNames.Add(new EmpWaveName
                {
                    EmpID = 0,
                    Name = "灯效一"
                });
                WaveTypeNames.Add(new EmpWaveName
                {
                    EmpID = 1,
                    Name = "灯效二"
                });
                WaveTypeNames.Add(new EmpWaveName
                {
                    EmpID = 2,
                    Name = "灯效三"
                });
                WaveTypeNames.Add(new EmpWaveName
                {
                    EmpID = 3,
                    Name = "灯效四"
                });
            }
            // WPF throws InvalidOperationException when ItemsSource is set while Items still holds
            // entries, so the list is cleared first.
            PloyChrome_waveType.listbox.Items.Clear();
            // With this path the list shows each entry's Name text, for example the first entry's
            // name for EmpID 0.
            PloyChrome_waveType.listbox.DisplayMemberPath = "Name";
            // SelectedValue then yields the chosen entry's EmpID, one of 0 to 3 for the four
            // entries added above.
            PloyChrome_waveType.listbox.SelectedValuePath = "EmpID";
            // WaveTypeNames is an ObservableCollection, so later adds or removes show up in this
            // list without rebinding.
            PloyChrome_waveType.listbox.ItemsSource = WaveTypeNames;
        }

        private int markPloyChromePID = 1;
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        private void Listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Layerlistbox_LayerSelectIndexChange(int indexs)
        {
        }

        private void sld_WaveSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void chk_left_Click(object sender, RoutedEventArgs e)
        {
        }

        #region ==============ListBox选择逻辑============
        private void btn_addLayer_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void showPopup()
        {

        }

        private void LayerlistBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        public void CloseEnable()
        {

        }

        public void RefreshView()
        {

        }

        #region ======================拖拽======================?>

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

        #endregion

        #endregion


        private void switchTab()
        {
        }

        #region ======================添加灯效图层接口================
        /// <summary>
        /// reval is set to true and never changed, so every call reports success whatever ItemType
        /// or language flag is passed.
        /// </summary>
        public bool addItem(ItemType it, bool isEnglish)
        {
            bool reval = true;
            return reval;
        }

        private void btn_deleteLayer_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        public void actionSendData()
        {
        }

        #region ==============================灯效函数================
        /// <summary>
        /// Each call builds a new array, so a caller that changes the returned bytes does not
        /// affect other callers; reHt is local and is dropped on return.
        /// </summary>
        public byte[] getLightVars()
        {
            Hashtable reHt = new Hashtable();
            // new byte[85] starts with every element set to 0, and nothing changes it before it is
            // returned.
            byte[] allLightMoudle = new byte[85];
            return allLightMoudle;
        }
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // The add button is disabled before the count is read and enabled again in the same
            // handler, so it is enabled when the handler returns.
            btn_addLayer.IsEnabled = false;
            // re holds the number of layers in tempPloy at the moment of the click.
            int re = tempPloy.LayerItems.Count;
            btn_addLayer.IsEnabled = true;
        }
        private void PloyChrome_List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btn_new_Click(object sender, RoutedEventArgs e)
        {

        }

        private void newPloychrome(string name, Ploychrome tPloy, CreateType mType)
        {

        }

        private void DeletePolyChrome()
        {

        }

        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btn_rename_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btn_saveName_Click(object sender, RoutedEventArgs e)
        {

        }

        private void DataBingding(object obj)
        {

        }
        private void BingdingCheckbtn(object obj)
        {

        }

        private void button_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void btn_output_Click(object sender, RoutedEventArgs e)
        {
            // The bool from OutputFile is not checked here; OutputFile returns true.
            OutputFile();
        }

        private bool OutputFile()
        {
            return true;
        }

        private void btn_input_Click(object sender, RoutedEventArgs e)
        {
            // As with export, the handler ignores InputFile's result, which is true.
            InputFile();
        }
        private bool InputFile()
        {
            return true;
        }

        private void btn_Copy_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        private void chk_front_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void chk_front_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void rd_bg1_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void bt_morePro_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ListBoxItem_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
        }

        private void textBlock_Copy1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void StaticColor_btn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Canvas_btn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chk_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void chk_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Signature shared by BackMouselightEvent and its handlers: one int argument and no return
        /// value.
        /// </summary>
        public delegate void BackMouselight(int num);
    }
}
