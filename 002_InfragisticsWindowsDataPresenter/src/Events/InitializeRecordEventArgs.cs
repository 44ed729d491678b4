using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.InitializeRecord"/> event.</summary>
	public class InitializeRecordEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Record _record;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="record">The record being initialized</param>
		public InitializeRecordEventArgs( Record record )
		{
			// Record may be any record type, not only a data record.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the <see cref="Record"/>
		/// </summary>
		public Record Record
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
