/*
 * A sixteen-colour preset palette built in code as tagged Borders. A left press on the palette
 * starts a preview that follows the pointer through ColorMouseMove, and the host calls the public
 * MouseUp to commit it. Committing turns the last previewed index into TempColor, stores the index
 * through SynProfile_Manage.UpdateColorIndex, and raises MyPicEvent. SetControl restores a stored
 * index from ColorPics.ColorList[2].
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZalriLor.Control
{
    /// <summary>
    /// The preset palette. Pressing a swatch (and dragging over others) previews it; releasing
    /// chooses it: TempColor is set, its index is kept in the ColorPickers row of ColorPics.SaveID
    /// and MyPicEvent is raised.
    /// </summary>
    public partial class BaseColorPic : UserControl
    {
        public delegate void PicEven();
        public event PicEven MyPicEvent;
        public delegate void CloseForm();
        public event CloseForm myClose;

        /// <summary>
        /// The order of these strings fixes each swatch's Tag and the index that is stored, so
        /// reordering them changes what stored indices mean.
        /// </summary>
        private static readonly string[] Presets =
        {
            "#FFF50000", "#FFFF8000", "#FFFFFF00", "#FF80FF00", "#FF00FF00", "#FF00FF80", "#FF00FFFF", "#FF0080FF",
            "#FF0000FF", "#FF8000FF", "#FFFF00FF", "#FFFF0080", "#FFFFFFFF", "#FFC0C0C0", "#FF808080", "#FF400000"
        };

        /// <summary>
        /// This is the last previewed swatch index; UpdateBaseColor and SetControl turn it into
        /// TempColor.
        /// </summary>
        private int colorIndex;

        public SolidColorBrush TempColor { get; set; }
        public bool IsMouseDownHs { get; set; }
        public bool IsMouseDownL { get; set; }

        public BaseColorPic()
        {
            InitializeComponent();
            for (int i = 0; i < Presets.Length; i++)
            {
                // Tag holds the index that ColorMouseMove reads back; Swatch(index) relies on
                // Palette's children being these Borders in Presets order.
                Palette.Children.Add(new Border
                {
                    Tag = i,
                    Height = 18,
                    Margin = new Thickness(1),
                    Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Presets[i]))
                });
            }
            // The first swatch is taken up front, so TempColor has a colour before SetControl runs
            // or a choice is made.
            TempColor = Swatch(0);
        }

        private SolidColorBrush Swatch(int index)
        {
            return (SolidColorBrush)((Border)Palette.Children[index]).Background;
        }

        /// <summary>Shows the stored choice (ColorPics.ColorList[2]).</summary>
        public void SetControl()
        {
            int index;
            // The current colorIndex is kept when there is no third entry, when the entry isn't a
            // number, or when it is past the last preset; for example, "20" is ignored.
            if (ColorPics.ColorList.Count > 2 && int.TryParse(ColorPics.ColorList[2], out index) && index < Presets.Length)
            {
                colorIndex = index;
            }
            TempColor = Swatch(colorIndex);
            Preview.Background = TempColor;
        }

        /// <summary>Takes the previewed swatch as the colour and keeps its index.</summary>
        public void UpdateBaseColor()
        {
            TempColor = Swatch(colorIndex);
            Preview.Background = TempColor;
            SynProfile_Manage.UpdateColorIndex(ColorPics.SaveID, colorIndex);
        }

        private void Palette_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsMouseDownHs = true;
            ColorMouseMove();
        }

        /// <summary>While the button is down, previews the swatch under the mouse.</summary>
        public void ColorMouseMove()
        {
            Border swatch = Mouse.DirectlyOver as Border;
            // Only Borders directly inside Palette count, so moving over a gap or another element
            // leaves the previous preview.
            if (IsMouseDownHs && swatch != null && swatch.Parent == Palette)
            {
                colorIndex = (int)swatch.Tag;
                Preview.Background = swatch.Background;
            }
        }

        public new void MouseUp()
        {
            if (IsMouseDownHs)
            {
                // The flag is cleared first, so a second MouseUp without a new press commits
                // nothing and raises no event.
                IsMouseDownHs = false;
                UpdateBaseColor();
                MyPicEvent?.Invoke();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // This only raises myClose; nothing is hidden or reset here.
            myClose?.Invoke();
        }
    }
}
