using System;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordUpdating"/> event.</summary>
	public class RecordUpdatingEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;
		private RecordUpdatingAction _action;

		#endregion //Private Members

		#region Constructor

		internal RecordUpdatingEventArgs( DataRecord record )
		{
			// Action starts at the enum's default value until a handler sets it.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

			#region Action

		/// <summary>
		/// Indicates whether to continouw with the update or cancel it.
		/// </summary>
		public RecordUpdatingAction Action
		{
			get { return _action; }
			set { _action = value; }
		}

			#endregion //Action

			#region Record

		/// <summary>
		/// Returns the record being updated
		/// </summary>
		public DataRecord Record
		{
			get { return _record; }
		}

			#endregion //Record

		#endregion //Properties
	}
}
