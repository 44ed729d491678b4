namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordActivated"/> event.</summary>
	public class RecordActivatedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Record _record;

		#endregion //Private Members

		#region Constructor

		internal RecordActivatedEventArgs( Record record )
		{
			// The record that has just become active.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the record being activated
		/// </summary>
		public Record Record
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
