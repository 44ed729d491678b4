using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.CellUpdated"/> event.</summary>
	public class CellUpdatedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;
		private Field _field;

		#endregion //Private Members

		#region Constructor

		internal CellUpdatedEventArgs( DataRecord record, Field field )
		{
			_record = record;
			_field = field;
		}

		#endregion //Constructor

		#region Properties

			#region Cell

		/// <summary>
		/// Returns the cell being updated
		/// </summary>
		public Cell Cell
		{
			// The cell is looked up from the record on each read rather than stored, so a null
			// record throws here.
			get { return _record.Cells[_field]; }
		}

			#endregion //Cell

			#region Field

		/// <summary>
		/// Returns the field
		/// </summary>
		public Field Field
		{
			get { return _field; }
		}

			#endregion //Field

			#region Record

		/// <summary>
		/// Returns the record
		/// </summary>
		public DataRecord Record
		{
			get { return _record; }
		}

			#endregion //Record

		#endregion //Properties
	}
}
