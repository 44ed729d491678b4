/*
 * Routed event args reporting a command that has run, holding the RoutedCommand and an optional
 * parameter, both set once in the constructor; the one-argument constructor leaves Parameter null.
 */
using System.Windows;
using System.Windows.Input;
namespace Infragistics.Windows.Controls.Events
{
	public class ExecutedCommandEventArgs : RoutedEventArgs
	{
		private RoutedCommand _command;
		private object _parameter;
		public ExecutedCommandEventArgs(RoutedCommand command)
		{
			this._command = command;
		}
		public ExecutedCommandEventArgs(RoutedCommand command, object parameter)
			: this(command)
		{
			this._parameter = parameter;
		}
		public RoutedCommand Command
		{
			get
			{
				return this._command;
			}
		}
		public object Parameter
		{
			get
			{
				return this._parameter;
			}
		}
	}
}
