/*
 * Cancelable args raised before a command runs: they carry the same command and optional
 * parameter, read-only after construction, plus the inherited Cancel flag that handlers can set.
 */
using System.Windows.Input;
namespace Infragistics.Windows.Controls.Events
{
	public class ExecutingCommandEventArgs : CancelableRoutedEventArgs
	{
		private RoutedCommand _command;
		private object _parameter;
		public ExecutingCommandEventArgs(RoutedCommand command)
		{
			this._command = command;
		}
		public ExecutingCommandEventArgs(RoutedCommand command, object parameter)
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
