/*
 * Base for routed event args that carry a Cancel flag that handlers can set; the flag starts
 * false, and the constructors only pass routing data to RoutedEventArgs.
 */
using System.Windows;
namespace Infragistics.Windows.Controls.Events
{
	public abstract class CancelableRoutedEventArgs : RoutedEventArgs
	{
		private bool _cancel;
		public CancelableRoutedEventArgs()
		{
		}
		public CancelableRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
		{
		}
		public CancelableRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
		{
		}
		public bool Cancel
		{
			get
			{
				return this._cancel;
			}
			set
			{
				this._cancel = value;
			}
		}
	}
}
