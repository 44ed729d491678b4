using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordAdded"/> event.</summary>
	public class RecordAddedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;

		#endregion //Private Members

		#region Constructor

		internal RecordAddedEventArgs( DataRecord record )
		{
			// The record already added to the data.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the new record that was added.
		/// </summary>
		public DataRecord Record
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
