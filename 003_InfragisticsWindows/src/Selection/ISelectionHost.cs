/*
 * Declares what SelectionController needs from the control that owns the selection. On a press it
 * calls TranslateItem and GetSelectionStrategyForItem. When a drag begins it calls OnDragStart,
 * then ClearSnapshot and SnapshotSelection. While the mouse moves it calls OnDragMove,
 * GetNearestCompatibleItem, EnterSnakingMode and SelectRange, and each timer tick uses
 * GetAutoScrollInfo and the DoAutoScroll methods. On release it calls OnDragEnd if a drag began,
 * then OnMouseUp.
 */
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// The control that owns the selection. Selection strategies select, deselect and activate
	/// items through it; it keeps the pivot item and the snapshot of the selection.
	/// </summary>
	public interface ISelectionHost
	{
		FrameworkElement RootElement { get; }

		bool ActivateItem(ISelectableItem item);
		void ClearSnapshot();
		bool DeselectItem(ISelectableItem item);
		bool DeselectRange(ISelectableItem item);
		void DoAutoScrollHorizontal(ISelectableItem item, ScrollDirection direction, ScrollSpeed speed);
		void DoAutoScrollVertical(ISelectableItem item, ScrollDirection direction, ScrollSpeed speed);
		void EnterSnakingMode(ISelectableItem item);
		AutoScrollInfo GetAutoScrollInfo(ISelectableItem item);
		ISelectableItem GetNearestCompatibleItem(ISelectableItem item, MouseEventArgs e);
		ISelectableItem GetPivotItem(ISelectableItem item);
		SelectionStrategyBase GetSelectionStrategyForItem(ISelectableItem item);
		bool IsItemSelectableWithCurrentSelection(ISelectableItem item);
		bool IsMaxSelectedItemsReached(ISelectableItem item);
		/// <summary>
		/// A true result means the host handles the drag itself, and SelectionController selects no
		/// range for it.
		/// </summary>
		bool OnDragStart(ISelectableItem item, MouseEventArgs e);
		void OnDragMove(MouseEventArgs e);
		void OnDragEnd(bool canceled);
		void OnMouseUp(MouseEventArgs e);
		bool SelectItem(ISelectableItem item, bool clearExistingSelection);
		bool SelectRange(ISelectableItem item, bool clearExistingSelection);
		void SetPivotItem(ISelectableItem item, bool isRangeSelect);
		void SnapshotSelection(ISelectableItem item);
		ISelectableItem TranslateItem(ISelectableItem item);
	}
}
