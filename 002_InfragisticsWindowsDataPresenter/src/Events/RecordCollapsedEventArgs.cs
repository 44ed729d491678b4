namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordCollapsed"/> event.</summary>
	public class RecordCollapsedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Record _record;

		#endregion //Private Members

		#region Constructor

		internal RecordCollapsedEventArgs( Record record )
		{
			// The record that was collapsed.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the collapsed record
		/// </summary>
		public Record Record
		{
			get { return _record; }
        }

		#endregion //Properties
	}
}
