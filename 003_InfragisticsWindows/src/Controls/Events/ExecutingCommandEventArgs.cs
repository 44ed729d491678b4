using System.Windows.Input;
namespace Infragistics.Windows.Controls.Events
{
	/// <summary>
	/// Cancelable args for a command about to run; a null command is accepted.
	/// </summary>
	public class ExecutingCommandEventArgs : CancelableRoutedEventArgs
	{
		private RoutedCommand _command;
		public ExecutingCommandEventArgs(RoutedCommand command)
		{
			this._command = command;
		}
		public RoutedCommand Command
		{
			get
			{
				return this._command;
			}
		}
	}
}
