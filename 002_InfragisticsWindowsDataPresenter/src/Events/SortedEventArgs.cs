namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.Sorted"/> event.</summary>
	public class SortedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private FieldLayout _layout;
		private FieldSortDescription _sortDescription;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="layout">The field layout whose sort criteria has changed</param>
		/// <param name="sortDescription">The sort criteria that has changed</param>
		public SortedEventArgs( FieldLayout layout, FieldSortDescription sortDescription )
		{
			// Raised after the sort criteria have been applied.
			_layout = layout;
			_sortDescription = sortDescription;
		}

		#endregion //Constructor

		#region Properties

			#region FieldLayout

		/// <summary>
		/// Returns the field layout whose sort criteria has changed.
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return _layout; }
		}

			#endregion //FieldLayout

			#region SortDescription

		/// <summary>
		/// Returns the sort description containing the sort criteria that has changed.
		/// </summary>
		public FieldSortDescription SortDescription
		{
			get { return _sortDescription; }
		}

			#endregion //SortDescription

		#endregion //Properties
	}
}
