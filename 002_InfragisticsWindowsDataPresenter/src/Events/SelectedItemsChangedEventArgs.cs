using System;
using Infragistics.Windows.Controls.Selection;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.SelectedItemsChanged"/> event.</summary>
	public class SelectedItemsChangedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Type _type;

		#endregion //Private Members

		#region Constructor

		internal SelectedItemsChangedEventArgs( Type type )
		{
			// Identifies which kind of selectable item collection changed.
			_type = type;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the <see cref="Type"/> of the <see cref="ItemCollection"/> that has had its <see cref="ISelectableItemCollection.SelectedItems"/> collection changed.
		/// </summary>
		public Type Type
		{
			get { return _type; }
        }

		#endregion //Properties
	}
}
