using System;
using Infragistics.Windows.Controls.Selection;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.SelectedItemsChanging"/> event.</summary>
	public class SelectedItemsChangingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private DataPresenterBase.SelectedItemHolder _newSelection;
		private Type _type;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Cancelling through the base args keeps the current selection; NewSelection holds the
		/// proposed one.
		/// </summary>
		internal SelectedItemsChangingEventArgs( Type type, DataPresenterBase.SelectedItemHolder newSelection )
		{
			_newSelection = newSelection;
			_type = type;
        }

		#endregion //Constructor

		#region Properties

			#region NewSelection

		/// <summary>
		/// Returns the new selection to be made.
		/// </summary>
		public DataPresenterBase.SelectedItemHolder NewSelection
		{
			get { return _newSelection; }
		}

			#endregion //NewSelection

			#region Type

		/// <summary>
		/// Returns the <see cref="Type"/> of the <see cref="ItemCollection"/> that has had its <see cref="ISelectableItemCollection.SelectedItems"/> collection changed.
		/// </summary>
		public Type Type
		{
			get { return _type; }
		}

			#endregion //Type

		#endregion //Properties
	}
}
