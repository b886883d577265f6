using System.Windows;
using HelpForm;

namespace NewerPy
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
    }
}
