/*
 * Plain routed event args for a tab control drop-down opening, with no extra data.
 */
using System.Windows;
namespace Infragistics.Windows.Controls.Events
{
	public class TabControlDropDownOpeningEventArgs : RoutedEventArgs
	{
		public TabControlDropDownOpeningEventArgs()
		{
		}
	}
}
