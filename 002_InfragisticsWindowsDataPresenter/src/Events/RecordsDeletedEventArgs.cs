namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordsDeleted"/> event.</summary>
	public class RecordsDeletedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Carries no data; the deleted records are reported only by the deleting event.
		/// </summary>
		internal RecordsDeletedEventArgs()
		{
		}

		#endregion //Constructor
	}
}
