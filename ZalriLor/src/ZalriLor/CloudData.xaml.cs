/*
 * Code-behind for a WPF user control that only loads its XAML-declared layout by calling
 * InitializeComponent on construction.
 */
using System.Windows;
using System.Windows.Controls;


namespace ZalriLor
{
    public partial class CloudData : UserControl
    {
        public CloudData()
        {
            InitializeComponent();
        }
    }
}
