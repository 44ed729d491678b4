using System.Collections;

namespace Infragistics.Windows.Controls.Selection
{
	/// <summary>
	/// A collection whose selected items are exposed as a list (named by the selection-changed
	/// event arguments of the data presenter).
	/// </summary>
	public interface ISelectableItemCollection
	{
		IList SelectedItems { get; }
	}
}
