namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// At most one item is selected: moving selects the new active item, Ctrl moves without
	/// selecting and a toggle selects or deselects the item.
	/// </summary>
	public class SelectionStrategySingle : SelectionStrategyBase
	{
		public SelectionStrategySingle(ISelectionHost selectionHost)
			: base(selectionHost)
		{
		}

		public override bool IsSingleSelect
		{
			get { return true; }
		}

		public override bool IsMultiSelect
		{
			get { return false; }
		}

		public override bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool ctlKeyDown, bool forceToggle)
		{
			ISelectionHost host = this.SelectionHost;

			if (item == null || !host.ActivateItem(item))
				return false;

			host.SetPivotItem(item, false);

			if (forceToggle && item.IsSelected)
				host.DeselectItem(item);
			else if (forceToggle || !ctlKeyDown)
				host.SelectItem(item, true);

			return true;
		}
	}
}
