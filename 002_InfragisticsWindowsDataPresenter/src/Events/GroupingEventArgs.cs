using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.Grouping"/> event.</summary>
	public class GroupingEventArgs : CancelableRoutedEventArgs
	{
		#region Private Members

		private FieldLayout _layout;
		private FieldSortDescription[] _groups;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="layout">The field layout whose groups are being changed</param>
		/// <param name="groups">The fields being grouped by</param>
		public GroupingEventArgs( FieldLayout layout, FieldSortDescription[] groups )
		{
			// The array is exposed directly, so handlers see and can change its elements.
			_groups = groups;
			_layout = layout;
		}

		#endregion //Constructor

		#region Properties

			#region FieldLayout

		/// <summary>
		/// Returns the field layout whose groups are being changed.
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return _layout; }
		}

			#endregion //FieldLayout

			#region Groups

		/// <summary>
		/// Returns a collection of <see cref="FieldSortDescription"/> objects indicating which fields are being grouped by.
		/// </summary>
		public FieldSortDescription[] Groups
		{
			get { return _groups; }
        }

			#endregion //Groups

		#endregion //Properties
	}
}
