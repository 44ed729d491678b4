using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Infragistics.Windows.Commands
{
	/// <summary>
	/// The commands of a control type: binds them to a control and runs them from its keyboard
	/// input, through the control's <see cref="ICommandHost"/>.
	/// </summary>
	public abstract class CommandsBase
	{
		private CommandWrapper[] _commandWrappers;

		protected CommandsBase(CommandWrapper[] commandWrappers)
		{
			this._commandWrappers = commandWrappers;
		}

		internal bool IsMinimumStatePresent(ICommandHost host, RoutedCommand command)
		{
			bool isKnown = false;
			long minimumState = 0;

			foreach (CommandWrapper wrapper in this._commandWrappers)
			{
				if (wrapper.Command == command)
				{
					isKnown = true;
					minimumState |= wrapper.MinimumState;
				}
			}

			// a command not of this set never applies
			return isKnown && (host.CurrentState & minimumState) == minimumState;
		}

		/// <summary>
		/// Adds a binding for each command to the element, checked and run by the host.
		/// </summary>
		internal void AddCommandBindings(UIElement element, ICommandHost host)
		{
			HashSet<RoutedCommand> bound = new HashSet<RoutedCommand>();

			foreach (CommandWrapper wrapper in this._commandWrappers)
			{
				RoutedCommand command = wrapper.Command;

				if (!bound.Add(command))
					continue;

				element.CommandBindings.Add(new CommandBinding(command,
					delegate(object sender, ExecutedRoutedEventArgs e)
					{
						e.Handled = host.Execute(new ExecuteCommandInfo(command, e.Parameter));
					},
					delegate(object sender, CanExecuteRoutedEventArgs e)
					{
						e.CanExecute = this.IsMinimumStatePresent(host, command) && host.CanExecute(new ExecuteCommandInfo(command, e.Parameter));
						e.Handled = true;
					}));
			}
		}

		/// <summary>
		/// Runs the first command whose gesture matches the key and whose states are present.
		/// Returns true if a command ran.
		/// </summary>
		internal bool ProcessKeyboardInput(KeyEventArgs e, ICommandHost host)
		{
			long state = host.CurrentState;

			foreach (CommandWrapper wrapper in this._commandWrappers)
			{
				if (wrapper.IsGestureMatch(host, e, state) && host.Execute(new ExecuteCommandInfo(wrapper.Command, null)))
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// The commands of the control type T; the instance created last for T answers the static
	/// state check.
	/// </summary>
	public abstract class Commands<T> : CommandsBase where T : ICommandHost
	{
		private static Commands<T> s_instance;

		protected Commands(CommandWrapper[] commandWrappers)
			: base(commandWrappers)
		{
			s_instance = this;
		}

		/// <summary>
		/// Returns true if the states that the command needs are present on the host.
		/// </summary>
		public static bool IsMinimumStatePresentForCommand(T host, RoutedCommand command)
		{
			return s_instance != null && s_instance.IsMinimumStatePresent(host, command);
		}
	}
}
