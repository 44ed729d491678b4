/*
 * Cancelable args for closing a tab; they add nothing beyond the inherited Cancel flag.
 */
namespace Infragistics.Windows.Controls.Events
{
	public class TabClosingEventArgs : CancelableRoutedEventArgs
	{
		public TabClosingEventArgs()
		{
		}
	}
}
