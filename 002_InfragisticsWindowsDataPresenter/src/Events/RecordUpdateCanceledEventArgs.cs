/*
 * Gives handlers of a routed event, which cannot be canceled, the data record whose pending update
 * was canceled. The record is set once by the internal constructor.
 */
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordUpdateCanceled"/> event.</summary>
	public class RecordUpdateCanceledEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;

		#endregion //Private Members

		#region Constructor

		internal RecordUpdateCanceledEventArgs( DataRecord record )
		{
			// Stored as given, with no null check.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

			#region Record

		/// <summary>
		/// Returns the record.
		/// </summary>
		public DataRecord Record
		{
			get { return _record; }
		}

			#endregion //Record

		#endregion //Properties
	}
}
