namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// An item (cell, record, field) that a selection strategy can select.
	/// </summary>
	public interface ISelectableItem
	{
		bool IsDraggable { get; }
		bool IsSelectable { get; }
		bool IsSelected { get; }
		bool IsTabStop { get; }
	}

	/// <summary>
	/// An element that displays a selectable item.
	/// </summary>
	public interface ISelectableElement
	{
		ISelectableItem SelectableItem { get; }
	}

	/// <summary>
	/// Lets an owner hand out its own strategy for an item; null means no override.
	/// </summary>
	public interface ISelectionStrategyFilter
	{
		SelectionStrategyBase GetSelectionStrategyForItem(ISelectableItem item);
	}
}
