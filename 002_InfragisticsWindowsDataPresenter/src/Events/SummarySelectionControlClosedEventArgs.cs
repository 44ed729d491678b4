using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.SummarySelectionControlClosed"/> event.</summary>
	public class SummarySelectionControlClosedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Field _field;
		private bool _summariesChanged;

		#endregion //Private Members

		#region Constructor

		internal SummarySelectionControlClosedEventArgs( Field field, bool summariesChanged )
		{
			_field = field;
			// False when the user closed the selection control without changing summaries.
			_summariesChanged = summariesChanged;
		}

		#endregion //Constructor

		#region Properties

			#region Field

		/// <summary>
		/// Returns the field whose summary setup is being changed.
		/// </summary>
		public Field Field
		{
			get { return _field; }
		}

			#endregion //Field

			#region SummariesChanged

		/// <summary>
		/// Returns whether summaries have been changed by the user in the <see cref="SummaryCalculatorSelectionControl"/>.
		/// </summary>
		public bool SummariesChanged
		{
			get { return _summariesChanged; }
        }

			#endregion //SummariesChanged

		#endregion //Properties
	}
}
