/*
 * Navigation only activates items and never selects them; with both flags false, the base class
 * lets Shift move to any non-null item.
 */
namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// Nothing is selected; navigation only moves the active item.
	/// </summary>
	public class SelectionStrategyNone : SelectionStrategyBase
	{
		public SelectionStrategyNone(ISelectionHost selectionHost)
			: base(selectionHost)
		{
		}

		public override bool IsSingleSelect
		{
			get { return false; }
		}

		public override bool IsMultiSelect
		{
			get { return false; }
		}

		public override bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool ctlKeyDown, bool forceToggle)
		{
			// False for a null item or a refused activation; the modifier keys and the toggle are
			// ignored.
			return item != null && this.SelectionHost.ActivateItem(item);
		}
	}
}
