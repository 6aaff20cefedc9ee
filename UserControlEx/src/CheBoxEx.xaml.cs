/*
 * Wraps the XAML-defined checkBox element and exposes its label, font family, font size and
 * foreground as plain CLR properties. Each setter stores the value in a backing field and copies
 * it onto checkBox at once. Each getter returns the field, not the checkbox's current value.
 */
using System.Windows.Media;

namespace UserControlEx
{
    /// <summary>
    /// CheBoxEx.xaml 的交互逻辑
    /// </summary>
    public partial class CheBoxEx
    {
        private string text = "";

        public CheBoxEx()
        {
            this.InitializeComponent();
        }

        public string Text
        {
            get { return text;}
            set
            {
                // Content is set to the string itself. Until Text is first assigned, this class
                // leaves checkBox's content untouched, even though the field starts empty.
                text = value;
                this.checkBox.Content = text;
            }
        }

        private FontFamily textFamily;
        public FontFamily TextFamily
        {
            get { return textFamily; }
            set
            {
                textFamily = value;
                this.checkBox.FontFamily = textFamily;
            }
        }

        private double textSize;
        public double TextSize
        {
            get { return textSize; }
            set
            {
                textSize = value;
                this.checkBox.FontSize = textSize;
            }
        }

        private Brush textColor;
        public Brush TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                this.checkBox.Foreground = textColor;
            }
        }
    }
}
