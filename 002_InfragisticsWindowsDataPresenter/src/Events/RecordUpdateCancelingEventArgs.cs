/*
 * Carries the data record whose pending update is about to be canceled. It uses the cancelable
 * routed event argument type, unlike the plain type used once the cancel has happened.
 */
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>Arguments for the <see cref="DataPresenterBase.RecordUpdateCanceling"/> event.</summary>
	public class RecordUpdateCancelingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;

		#endregion //Private Members

		#region Constructor

		internal RecordUpdateCancelingEventArgs( DataRecord record )
		{
			// Set only here, so the record stays fixed for the life of the event.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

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
