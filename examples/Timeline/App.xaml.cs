using System.Windows;

namespace TimelineExample
{
    /// <summary>
    /// Starts the example window.
    /// </summary>
    public partial class App : Application
    {
    }
}
