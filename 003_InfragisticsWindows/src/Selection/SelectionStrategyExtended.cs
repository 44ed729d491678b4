namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// Several items: moving selects the new active item alone, Shift selects the range from the
	/// pivot item (with Ctrl added to the selection held when the pivot was set), Ctrl moves
	/// without selecting and a toggle adds or removes the item.
	/// </summary>
	public class SelectionStrategyExtended : SelectionStrategyBase
	{
		public SelectionStrategyExtended(ISelectionHost selectionHost)
			: base(selectionHost)
		{
		}

		public override bool IsSingleSelect
		{
			get { return false; }
		}

		public override bool IsMultiSelect
		{
			get { return true; }
		}

		public override bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool ctlKeyDown, bool forceToggle)
		{
			ISelectionHost host = this.SelectionHost;

			if (item == null || !host.ActivateItem(item))
				return false;

			if (shiftKeyDown && !forceToggle)
			{
				// the existing pivot is kept; without one the item becomes the pivot
				host.SetPivotItem(item, true);
				host.SelectRange(item, !ctlKeyDown);
				return true;
			}

			host.SetPivotItem(item, false);

			if (forceToggle)
			{
				if (item.IsSelected)
					host.DeselectItem(item);
				else if (!host.IsMaxSelectedItemsReached(item))
					host.SelectItem(item, false);
			}
			else if (!ctlKeyDown)
				host.SelectItem(item, true);

			// a later Ctrl+Shift range keeps what is selected now
			host.ClearSnapshot();
			host.SnapshotSelection(item);

			return true;
		}
	}
}
