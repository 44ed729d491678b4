namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// Decides how a keyboard gesture changes the selection; the changes themselves are made by
	/// the <see cref="ISelectionHost"/>.
	/// </summary>
	public abstract class SelectionStrategyBase
	{
		private ISelectionHost _selectionHost;

		protected SelectionStrategyBase(ISelectionHost selectionHost)
		{
			this._selectionHost = selectionHost;
		}

		protected ISelectionHost SelectionHost
		{
			get { return this._selectionHost; }
		}

		/// <summary>True if at most one item can be selected.</summary>
		public abstract bool IsSingleSelect { get; }

		/// <summary>True if several items can be selected.</summary>
		public abstract bool IsMultiSelect { get; }

		/// <summary>
		/// Returns whether navigation may move to the item. Extending a multiple selection with
		/// Shift is only possible onto an item that can join the current selection.
		/// </summary>
		public bool CanItemBeNavigatedTo(ISelectableItem item, bool shiftKeyDown, bool ctlKeyDown)
		{
			if (item == null)
				return false;

			if (shiftKeyDown && this.IsMultiSelect)
				return this._selectionHost.IsItemSelectableWithCurrentSelection(item);

			return true;
		}

		/// <summary>
		/// Activates the item and changes the selection for the modifier keys; forceToggle flips
		/// the item's selected state. Returns false if the item could not be activated.
		/// </summary>
		public abstract bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool ctlKeyDown, bool forceToggle);

		/// <summary>
		/// Returns the strategy for the selection type, reusing the old one if it fits.
		/// </summary>
		public static SelectionStrategyBase GetSelectionStrategy(SelectionType selectionType, ISelectionHost selectionHost, SelectionStrategyBase oldStrategy)
		{
			if (oldStrategy != null && oldStrategy._selectionHost != selectionHost)
				oldStrategy = null;

			switch (selectionType)
			{
				case SelectionType.None:
					return oldStrategy as SelectionStrategyNone ?? new SelectionStrategyNone(selectionHost);
				case SelectionType.Single:
					return oldStrategy as SelectionStrategySingle ?? new SelectionStrategySingle(selectionHost);
				default:
					return oldStrategy as SelectionStrategyExtended ?? new SelectionStrategyExtended(selectionHost);
			}
		}
	}
}
