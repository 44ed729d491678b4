using System.Windows.Input;

namespace Infragistics.Windows.Commands
{
	/// <summary>
	/// A command of a <see cref="CommandsBase"/>: the states that must be present for it to run
	/// at all, and optionally an input gesture that runs it while the required states are present
	/// and the disallowed ones are not. Several wrappers may name the same command; the minimum
	/// states of all of them must be present.
	/// </summary>
	public class CommandWrapper
	{
		private RoutedCommand _command;
		private long _minimumState;
		private long _requiredState;
		private long _disallowedState;
		private InputGesture _inputGesture;

		public CommandWrapper(RoutedCommand command, long minimumState, long requiredState, long disallowedState, InputGesture inputGesture)
		{
			this._command = command;
			this._minimumState = minimumState;
			this._requiredState = requiredState;
			this._disallowedState = disallowedState;
			this._inputGesture = inputGesture;
		}

		public RoutedCommand Command
		{
			get { return this._command; }
		}

		public long MinimumState
		{
			get { return this._minimumState; }
		}

		internal bool IsGestureMatch(object target, InputEventArgs e, long state)
		{
			return this._inputGesture != null &&
				(state & this._requiredState) == this._requiredState &&
				(state & this._disallowedState) == 0 &&
				this._inputGesture.Matches(target, e);
		}
	}
}
