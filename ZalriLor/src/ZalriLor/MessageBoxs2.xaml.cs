/*
 * Dialog window that shows the text passed to its constructor in tbl_text. The first button closes
 * with DialogResult true; the second button and the close control close with false, so a
 * ShowDialog caller can branch on the result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLor
{
    /// <summary>
    /// 描述：消息提示窗口
    /// </summary>
    public partial class MessageBoxs2 : Window
    {
        public MessageBoxs2()
        {
            InitializeComponent();
        }

        public MessageBoxs2(string info)
        {
            InitializeComponent();
            tbl_text.Text = info;
        }
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // WPF only allows DialogResult to be set on a window opened with ShowDialog; otherwise
            // this line throws.
            this.DialogResult = true;
            this.Close();
        }

        private void button_Copy_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void bt_Close_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by dragging the grid. DragMove must be called while
            // the left button is down, which this handler guarantees.
            this.DragMove();
        }
    }
}
