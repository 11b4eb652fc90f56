using System.Windows;

namespace AlgoritmoDijkstraWPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
