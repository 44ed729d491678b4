namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordUpdated"/> event.</summary>
	public class RecordUpdatedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;

		#endregion //Private Members

		#region Constructor

		internal RecordUpdatedEventArgs( DataRecord record )
		{
			_record = record;
		}

		#endregion //Constructor

		#region Properties

			#region Record

		/// <summary>
		/// The record that was updated. Note: <see cref="DataRecord.IsUpdating"/> will be false since this is after the record has finished updating,
		/// however <see cref="DataRecord.IsDataModified"/> may be true if the <see cref="RecordUpdatingAction"/> was CloseUpdate and the <see cref="ViewSettings.RecordUpdateMode"/>
		/// was set to <see cref="RecordUpdateMode.None"/>.
		/// </summary>
		public DataRecord Record
		{
			// IsDataModified may still be true depending on the action chosen and the update mode.
			get { return _record; }
		}

			#endregion //Record

		#endregion //Properties
	}
}
