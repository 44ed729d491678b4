namespace Infragistics.Windows.Commands
{
	/// <summary>
	/// A control that runs the commands of a <see cref="CommandsBase"/>; its state flags decide
	/// which commands apply.
	/// </summary>
	public interface ICommandHost
	{
		long CurrentState { get; }
		bool CanExecute(ExecuteCommandInfo commandInfo);
		bool Execute(ExecuteCommandInfo commandInfo);
	}
}
