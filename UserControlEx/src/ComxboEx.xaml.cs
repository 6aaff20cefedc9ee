/*
 * Shows EmpProfile items in the XAML element listbox, filled from one static collection that the
 * first constructed instance seeds with six sample entries. The constructor binds listbox to that
 * collection, showing Name and using EmpID as the selected value. ComboxPoint is a dependency
 * property that defaults to Bottom. The other properties are plain fields, and ComWidth and
 * ComHeight copy their values straight onto listbox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace UserControlEx
{
    /// <summary>
    /// ComxboEx.xaml 的交互逻辑
    /// </summary>
    public partial class ComxboEx : UserControl
    {
        /// <summary>
        /// Static, so one list is shared by every ComxboEx. The first constructor fills it with
        /// six entries.
        /// </summary>
        public static ObservableCollection<EmpProfile> FwProfileNames = new ObservableCollection<EmpProfile>();
        public static readonly DependencyProperty ComboxPointProperty = DependencyProperty.Register("ComboxPoint",
                     typeof(PlacementMode), typeof(ComxboEx), new PropertyMetadata(PlacementMode.Bottom));
        
        public ComxboEx()
        {
            this.InitializeComponent();
            // Seeding only when the collection is empty stops later instances from adding
            // duplicates. For example, three instances still share six items, name_0 to name_5,
            // with EmpID 0 to 5.
            if (FwProfileNames.Count == 0)
            {
                for (int i = 0; i < 6; i++){
                    FwProfileNames.Add(new EmpProfile() { Name = "name_" + i, EmpID = i });
                }
            }

            // Items must be empty before ItemsSource is assigned, because an ItemsControl throws
            // if both are used.
            listbox.Items.Clear();
            listbox.DisplayMemberPath = "Name";
            listbox.SelectedValuePath = "EmpID"; 
            listbox.ItemsSource = FwProfileNames;
            // Setting DataContext to this control lets bindings declared on listbox resolve
            // against its members.
            listbox.DataContext = this;
        }

        private BitmapImage bitimg;
        public BitmapImage Bitimg
        {
            get
            {
                return this.bitimg;
            }

            set
            {
                this.bitimg = value;
            }
        }

        /// <summary>
        /// 设置下拉选项显示的位置
        /// </summary>
        public PlacementMode ComboxPoint
        {
            get { return (PlacementMode)this.GetValue(ComboxPointProperty); }
            set { this.SetValue(ComboxPointProperty, value); }
        }

        private bool iconPoint;
        /// <summary>
        ///  是否设置icon
        /// </summary>
        public bool IconPoint
        {
            get { return iconPoint; }
            set
            {
                iconPoint = value;
                // True loads one image resource from the UserControlEx assembly and false loads
                // another, both through relative pack URIs.
                if (value)
                {
                    Bitimg = new BitmapImage(new Uri("/UserControlEx;component/Img/zdyn_icon_001_pre.png", UriKind.Relative));
                }
                else
                {
                    Bitimg = new BitmapImage(new Uri("/UserControlEx;component/Img/DownNoraml.png", UriKind.Relative));
                }
            }
        }
        private double comWidth;
        /// <summary>
        /// 给comxbo设置宽度
        /// </summary>
        public double ComWidth
        {
            get { return comWidth; }
            set
            {
                comWidth = value;
                listbox.Width = value;
            }
        }
        private double comHeight;
        /// <summary>
        /// 给comxbo设置高度
        /// </summary>
        public double ComHeight
        {
            get { return comHeight; }
            set { 
                comHeight = value;
                listbox.Height = value;
            }
        }
    }
    /// <summary>
    /// Item type for the list. Name is the displayed text and EmpID is the selected value, per the
    /// constructor's path settings.
    /// </summary>
    public class EmpProfile
    {
        public string Name { get; set; }
        public int EmpID { get; set; }
    }
}
