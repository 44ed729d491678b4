namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordExpanded"/> event.</summary>
	public class RecordExpandedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Record _record;

		#endregion //Private Members

		#region Constructor

		internal RecordExpandedEventArgs( Record record )
		{
			// The record that was expanded.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the expanded record
		/// </summary>
		public Record Record
		{
			get { return _record; }
        }

		#endregion //Properties
	}
}
