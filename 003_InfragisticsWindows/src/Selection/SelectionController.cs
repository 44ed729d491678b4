using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// Selects by dragging for an <see cref="ISelectionHost"/>: the button is pressed on an
	/// <see cref="ISelectableElement"/> (which activates and selects its item itself); a drag from
	/// there, unless the host takes it over in OnDragStart, selects the range from the pivot item
	/// to the item nearest the mouse. While the mouse is past an edge of the host's root element
	/// the host scrolls that way and the range follows.
	/// </summary>
	public class SelectionController
	{
		private ISelectionHost _host;
		private ISelectableItem _item;
		private ISelectableItem _lastItem;
		private Point _mouseDownPoint;
		private bool _isDragging;
		private bool _hostDrags;
		private MouseEventArgs _lastMouseArgs;
		private DispatcherTimer _autoScrollTimer;

		public SelectionController(ISelectionHost host)
		{
			this._host = host;

			FrameworkElement root = host.RootElement;

			// the elements handle the press (and select) first, so the handled events are wanted too
			root.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnMouseLeftButtonDown), true);
			root.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(this.OnMouseMove), true);
			root.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(this.OnMouseLeftButtonUp), true);
			root.LostMouseCapture += new MouseEventHandler(this.OnLostMouseCapture);

			this._autoScrollTimer = new DispatcherTimer();
			this._autoScrollTimer.Interval = TimeSpan.FromMilliseconds(100);
			this._autoScrollTimer.Tick += new EventHandler(this.OnAutoScrollTimerTick);
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			FrameworkElement root = this._host.RootElement;
			ISelectableElement element = null;

			this._item = null;

			// a press that an element took the mouse for (a label, a button, a resize) selects nothing
			if (Mouse.Captured != null)
				return;

			for (DependencyObject d = e.OriginalSource as DependencyObject; d != null && d != root && element == null;
				d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
				element = d as ISelectableElement;

			ISelectableItem item = element != null ? this._host.TranslateItem(element.SelectableItem) : null;
			SelectionStrategyBase strategy = item != null ? this._host.GetSelectionStrategyForItem(item) : null;

			if (strategy == null || !strategy.IsMultiSelect || !item.IsSelectable)
				return;

			this._item = this._lastItem = item;
			this._mouseDownPoint = e.GetPosition(root);
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			FrameworkElement root = this._host.RootElement;

			if (this._item == null || e.LeftButton != MouseButtonState.Pressed)
				return;

			if (!this._isDragging)
			{
				Vector delta = e.GetPosition(root) - this._mouseDownPoint;

				if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance &&
					Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
					return;

				// someone else has taken the mouse since the press
				if (Mouse.Captured != null || !root.CaptureMouse())
				{
					this._item = null;
					return;
				}

				this._isDragging = true;
				this._hostDrags = this._host.OnDragStart(this._item, e);

				// with Ctrl the range is added to what is selected now
				this._host.ClearSnapshot();
				this._host.SnapshotSelection(this._item);
				this._autoScrollTimer.Start();
			}

			this._lastMouseArgs = e;
			this._host.OnDragMove(e);
			this.SelectNearestItem();
		}

		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this._item == null)
				return;

			this.EndDrag(false);
			this._host.OnMouseUp(e);
		}

		private void OnLostMouseCapture(object sender, MouseEventArgs e)
		{
			// capture taken away from the root cancels the drag
			if (this._isDragging && e.OriginalSource == this._host.RootElement)
				this.EndDrag(true);
		}

		private void OnAutoScrollTimerTick(object sender, EventArgs e)
		{
			FrameworkElement root = this._host.RootElement;
			Point pt = Mouse.GetPosition(root);
			AutoScrollInfo info = this._host.GetAutoScrollInfo(this._item);
			bool scrolled = true;

			if (pt.Y > root.ActualHeight && info.CanScrollDown)
				this._host.DoAutoScrollVertical(this._item, ScrollDirection.Increment, GetScrollSpeed(pt.Y - root.ActualHeight));
			else if (pt.Y < 0 && info.CanScrollUp)
				this._host.DoAutoScrollVertical(this._item, ScrollDirection.Decrement, GetScrollSpeed(-pt.Y));
			else
				scrolled = false;

			if (pt.X > root.ActualWidth && info.CanScrollRight)
				this._host.DoAutoScrollHorizontal(this._item, ScrollDirection.Increment, GetScrollSpeed(pt.X - root.ActualWidth));
			else if (pt.X < 0 && info.CanScrollLeft)
				this._host.DoAutoScrollHorizontal(this._item, ScrollDirection.Decrement, GetScrollSpeed(-pt.X));
			else if (!scrolled)
				return;

			// the items scrolled into view join the range
			root.UpdateLayout();
			this.SelectNearestItem();
		}

		// Selects the range from the pivot to the item nearest the mouse, when that item changed.
		private void SelectNearestItem()
		{
			if (this._hostDrags || this._lastMouseArgs == null)
				return;

			ISelectableItem item = this._host.GetNearestCompatibleItem(this._item, this._lastMouseArgs);

			if (item == null || item == this._lastItem)
				return;

			this._lastItem = item;
			this._host.EnterSnakingMode(item);
			this._host.SelectRange(item, (Keyboard.Modifiers & ModifierKeys.Control) == 0);
		}

		private void EndDrag(bool canceled)
		{
			bool wasDragging = this._isDragging;

			this._item = this._lastItem = null;
			this._isDragging = false;
			this._lastMouseArgs = null;
			this._autoScrollTimer.Stop();

			if (!wasDragging)
				return;

			FrameworkElement root = this._host.RootElement;

			if (root.IsMouseCaptured)
				root.ReleaseMouseCapture();

			this._host.OnDragEnd(canceled);
		}

		// a step faster for each 20 pixels past the edge
		private static ScrollSpeed GetScrollSpeed(double distance)
		{
			return (ScrollSpeed)Math.Min((int)ScrollSpeed.Fastest, (int)(distance / 20));
		}
	}
}
