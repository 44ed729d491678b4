using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.InitializeTemplateAddRecord"/> event.</summary>
	public class InitializeTemplateAddRecordEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="record">The template add-record</param>
		public InitializeTemplateAddRecordEventArgs( DataRecord record )
		{
			// The template record is exposed so handlers can set its initial values.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the template add-record
		/// </summary>
		public DataRecord TemplateAddRecord
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
