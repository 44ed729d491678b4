using System.Windows.Input;

namespace Infragistics.Windows.Commands
{
	/// <summary>
	/// A command to be checked or run by an <see cref="ICommandHost"/>, with its parameter.
	/// </summary>
	public class ExecuteCommandInfo
	{
		private RoutedCommand _routedCommand;
		private object _parameter;

		public ExecuteCommandInfo(RoutedCommand routedCommand, object parameter)
		{
			this._routedCommand = routedCommand;
			this._parameter = parameter;
		}

		public RoutedCommand RoutedCommand
		{
			get { return this._routedCommand; }
		}

		public object Parameter
		{
			get { return this._parameter; }
		}
	}
}
