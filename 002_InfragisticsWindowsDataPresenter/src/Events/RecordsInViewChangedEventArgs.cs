namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordsInViewChanged"/> event.</summary>
	public class RecordsInViewChangedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Initializes a new <see cref="RecordsInViewChangedEventArgs"/>
		/// </summary>
		public RecordsInViewChangedEventArgs() : base()
		{
		}

		#endregion //Constructor
	}
}
