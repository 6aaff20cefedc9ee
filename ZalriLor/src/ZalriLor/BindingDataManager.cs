using System.Windows;
using System.Windows.Data;

namespace ZalriLor
{
    public static class BindingDataManager
    {
        /// <summary>
        /// Binds target's dp two-way to source.path, updating the source on every change; a new
        /// call replaces the earlier binding of that property.
        /// </summary>
        public static void BindMouseLightData_2(object source, string path, DependencyObject target, DependencyProperty dp)
        {
            BindingOperations.SetBinding(target, dp, new Binding(path)
            {
                Source = source,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }
    }
}
