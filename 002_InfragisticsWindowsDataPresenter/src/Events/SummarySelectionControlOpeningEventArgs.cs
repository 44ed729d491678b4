using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.SummarySelectionControlOpening"/> event.</summary>
	public class SummarySelectionControlOpeningEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private Field _field;
		private SummaryCalculatorSelectionControl _control;

		#endregion //Private Members

		#region Constructor

		internal SummarySelectionControlOpeningEventArgs( Field field, SummaryCalculatorSelectionControl control )
		{
			_field = field;
			// Handlers may adjust the control before it is shown, or cancel through the base args
			// to keep it hidden.
			_control = control;
		}

		#endregion //Constructor

		#region Properties

			#region Control

		/// <summary>
		/// Returns the <see cref="SummaryCalculatorSelectionControl"/> that is about to be shown.
		/// </summary>
		public SummaryCalculatorSelectionControl Control
		{
			get { return _control; }
		}

			#endregion //Control

			#region Field

		/// <summary>
		/// Returns the field whose summary setup is about to be changed.
		/// </summary>
		public Field Field
		{
			get { return _field; }
		}

			#endregion //Field

		#endregion //Properties
	}
}
