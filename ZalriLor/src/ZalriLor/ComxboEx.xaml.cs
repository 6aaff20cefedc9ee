/*
 * A combo-box user control that passes size settings on to its inner element named listbox and
 * otherwise holds values in plain fields. ComboxPoint is a dependency property, so markup can bind
 * or style the drop-down placement. The other properties raise no change notification, and
 * ComBoxHeight and ComBoMar replace a zero value with a default when read. FwProfileNames is
 * static, so every instance shares one list, and nothing in this class fills it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using UserControlEx;

namespace ZalriLor
{
    /// <summary>
    /// 描述：Combox用户控件
    /// </summary>
    public partial class ComxboEx : UserControl
    {
        /// <summary>
        /// 程序固件文件名集合
        /// </summary>
        public static ObservableCollection<EmpProfile> FwProfileNames = new ObservableCollection<EmpProfile>();

        /// <summary>
        /// This only loads the markup; it neither fills FwProfileNames nor gives listbox an items
        /// source.
        /// </summary>
        public ComxboEx()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Combox提示框位置
        /// </summary>
        public PlacementMode ComboxPoint
        {
            // This reads through the dependency-property system, so a value from a binding, style
            // or markup is returned here, and Bottom when none is set.
            get { return (PlacementMode)GetValue(ComboxPointProperty); }
            set { SetValue(ComboxPointProperty, value); }
        }

        //主存储数据
        public static readonly DependencyProperty ComboxPointProperty =
               DependencyProperty.Register("ComboxPoint", typeof(PlacementMode), typeof(ComxboEx),
               new PropertyMetadata(PlacementMode.Bottom));

        /// <summary>
        /// Setting this raises no notification, so an element that already read Bitimg will not see
        /// a later image.
        /// </summary>
        private BitmapImage bitimg;
        /// <summary>
        /// "Combox展开形象图"
        /// </summary>
        public BitmapImage Bitimg
        {
            get { return bitimg; }
            set
            {
                bitimg = value;
            }
        }

        private bool iconPoint;
        /// <summary>
        /// "Combox朝向"
        /// </summary>
        public bool IconPoint
        {
            get { return iconPoint; }
            set
            {
                iconPoint = value;
                // True picks one packed image and false the other; both are relative pack URIs
                // into the ZalriLor assembly, so the files must be built in under Resources.
                if (value)
                {
                    Bitimg = new BitmapImage(new Uri("/ZalriLor;component/Resources/zdyn_icon_001_pre.png", UriKind.Relative));
                }
                else
                {
                    Bitimg = new BitmapImage(new Uri("/ZalriLor;component/Resources/zdyn_icon_002_pre.png", UriKind.Relative));
                }
            }
        }

        private double comWidth;
        /// <summary>
        /// 控件宽度
        /// </summary>
        public double ComWidth
        {
            get { return comWidth; }
            set
            {
                comWidth = value;
                // This sizes the inner listbox element, not this UserControl; the field only
                // remembers the value for the getter.
                listbox.Width = value;
            }
        }

        private double comHeight;
        /// <summary>
        /// 控件高度
        /// </summary>
        public double ComHeight
        {
            get { return comHeight; }
            set
            {
                comHeight = value;
                listbox.Height = value;
            }
        }

        private double comBoxHeight;
        /// <summary>
        /// 下拉框高度
        /// </summary>
        public double ComBoxHeight
        {
            get
            {
                // Zero, which is also the field's unset value, is read as 155 and stored, so an
                // unset height reads back as 155.
                if (this.comBoxHeight == 0)
                {
                    this.comBoxHeight = 155;
                }
                return comBoxHeight;
            }
            set
            {
                if (this.comBoxHeight == 0)
                {
                    this.comBoxHeight = 155;
                }
                // The setter always ends by storing the given value, so setting 0 stores 0, but
                // the next read turns it into 155.
                comBoxHeight = value;
            }
        }

        private Thickness comMar;
        /// <summary>
        /// 实例显示框边距
        /// </summary>
        public Thickness ComMar
        {
            get { return comMar; }
            set { comMar = value; }
        }

        private Thickness comBoMar;
        /// <summary>
        /// 实例显示框边距
        /// </summary>
        public Thickness ComBoMar
        {
            get
            {
                // An all-zero margin, including the unset default, is replaced in place by 4, 6,
                // 4, 6 (left, top, right, bottom) and kept; for example, setting new Thickness(0)
                // reads back as 4, 6, 4, 6.
                if (this.comBoMar.Left == 0 && this.comBoMar.Right == 0 && this.comBoMar.Top == 0 && this.comBoMar.Bottom == 0)
                {
                    this.comBoMar.Left = 4;
                    this.comBoMar.Top = 6;
                    this.comBoMar.Right = 4;
                    this.comBoMar.Bottom = 6;
                }
                return comBoMar;
            }
            set { comBoMar = value; }
        }
    }
}
