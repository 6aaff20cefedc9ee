using System.Windows;

namespace ZalriLor
{
    /// <summary>
    /// The program's entry: starts MainWindow as the first window.
    /// </summary>
    public partial class App : Application
    {
    }
}
