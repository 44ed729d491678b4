namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>Arguments for the <see cref="DataPresenterBase.SummaryResultChanged"/> event.</summary>
	public class SummaryResultChangedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private SummaryResult _summaryResult;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="summaryResult">The summary result that has changed</param>
		public SummaryResultChangedEventArgs( SummaryResult summaryResult )
		{
			// The result whose value has changed.
			_summaryResult = summaryResult;
		}

		#endregion //Constructor

		#region Properties

			#region SummaryResult

		/// <summary>
		/// Returns the <see cref="SummaryResult"/> object.
		/// </summary>
		public SummaryResult SummaryResult
		{
			get { return _summaryResult; }
        }

			#endregion //SummaryResult

		#endregion //Properties
	}
}
