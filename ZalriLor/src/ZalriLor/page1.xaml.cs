/*
 * Code-behind for a WPF page: the constructor builds the page from its markup, and the other
 * methods take the arguments of WPF event handlers for text input, value changes, drag and mouse
 * events, radio buttons, a check box, a grid press and a button click. No fields are declared, so
 * the methods share no state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;


namespace ZalriLor
{
    /// <summary>
    /// page1.xaml 的交互逻辑
    /// </summary>
    public partial class Page1 : Page
    {
        public Page1()
        {
            // Loads the page's compiled markup, creating its named elements; those element fields
            // stay null until this call returns.
            InitializeComponent();
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Preview input tunnels before the text box takes the typed text, so it runs ahead of
        /// TextChanged for the same keystroke.
        /// </summary>
        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

        }

        private void trb_DpiY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void trb_DpiY_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void trb_accSpeed_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void trb_DpiX_DragCompleted(object sender, RoutedEventArgs e)
        {

        }

        private void trb_DpiY_DragCompleted(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The arguments carry the slider's OldValue and NewValue as doubles.
        /// </summary>
        private void trb_DpiX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void trb_DpiX_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {

        }

        private void trb_DpiX_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void trb_DpiX_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void radioButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void rdo_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void rdo_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void grid_Grade_1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// On a user click, WPF raises Checked or Unchecked before Click; Checked and Unchecked
        /// also fire on changes made in code.
        /// </summary>
        private void chk_enableXY_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void chk_enableXY_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void chk_enableXY_Click(object sender, RoutedEventArgs e)
        {

        }

        private void bt_SetDefaultDpi_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
