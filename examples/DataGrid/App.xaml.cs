using System.Windows;

namespace DataGridExample
{
	public partial class App : Application
	{
	}
}
