using System.Windows;

namespace DockManagerExample
{
	public partial class App : Application
	{
	}
}
