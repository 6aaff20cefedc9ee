using System.Windows;
using System.Windows.Controls;

using cyFingerTek;
using cyFPModule;

namespace ZalriLor
{
    public partial class CloudData : UserControl
    {
        public CloudData()
        {
            // Loads the XAML and assigns listBox; use listBox only after this call.
            InitializeComponent();
        }
    }
}
