namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.Sorting"/> event.</summary>
	public class SortingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private FieldLayout _layout;
		private FieldSortDescription _sortDescription;
		private bool _replaceExistingSortCriteria;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="layout">The field layout whose sort criteria is changing</param>
		/// <param name="sortDescription">The sort criteria that is changing</param>
		/// <param name="replaceExistingSortCriteria">Whether existing sort criteria will be replaced</param>
		public SortingEventArgs( FieldLayout layout, FieldSortDescription sortDescription, bool replaceExistingSortCriteria )
		{
			_layout = layout;
			_sortDescription = sortDescription;
			// A handler may switch between replacing and adding to existing criteria; the
			// description itself is fixed.
			_replaceExistingSortCriteria = replaceExistingSortCriteria;
		}

		#endregion //Constructor

		#region Properties

			#region FieldLayout

		/// <summary>
		/// Returns the field layout whose sort criteria is changing.
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return _layout; }
		}

			#endregion //FieldLayout

			#region SortDescription

		/// <summary>
		/// Returns the sort description containing the sort criteria that is changing.
		/// </summary>
		public FieldSortDescription SortDescription
		{
			get { return _sortDescription; }
		}

			#endregion //SortDescription

			#region ReplaceExistingSortCriteria

		/// <summary>
		/// Returns or sets a value that determines whether existing sort criteria will be replaced or added to.
		/// </summary>
		public bool ReplaceExistingSortCriteria
		{
			get { return _replaceExistingSortCriteria; }
			set { _replaceExistingSortCriteria = value; }
		}

			#endregion

		#endregion //Properties
	}
}
