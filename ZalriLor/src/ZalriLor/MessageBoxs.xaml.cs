/*
 * A dialog window that shows a message, with an optional title, and reports the user's choice
 * through DialogResult. The first button sets true, while the second button and the close element
 * set false, and each then closes the window. Dragging the grid moves the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace ZalriLor
{
    /// <summary>
    /// MessageBoxs.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxs : Window
    {
        public MessageBoxs()
        {
            InitializeComponent();
        }

        public MessageBoxs(string info)
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates tbl_text from the XAML.
            this.tbl_text.Text = info;
        }

        public MessageBoxs(string info,string title)
        {
            InitializeComponent();
            this.tbl_text.Text = info;
            this.tbl_title.Text = title;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        private void button_Copy_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Any mouse button pressed on the close element cancels the dialog.
        /// </summary>
        private void bt_Close_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this event ensures.
            DragMove();
        }
    }
}
