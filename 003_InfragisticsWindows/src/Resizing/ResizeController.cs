/*
 * Turns mouse events on the host's root element into resizes. Hovering records the item and axis
 * that OnQueryCursor shows. A left press fixes that item, asks the host for the resize area and
 * constraints, records the start point and captures the mouse. Later moves apply the change or
 * move the bar, and a release or lost capture ends the resize through EndResize. The handlers
 * share state only through the fields, so _isResizing is set only after the area and constraints
 * it depends on exist.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Windows.Resizing
{
	/// <summary>
	/// Resizes the <see cref="IResizableElement"/>s of an <see cref="IResizeHost"/> with the mouse:
	/// over the right or bottom edge of an element that the host lets resize it shows the resize
	/// cursor, and a drag from there resizes it, at once or when the button is released (with a
	/// bar marking the new edge meanwhile).
	/// </summary>
	public class ResizeController
	{
		/// <summary>
		/// This is the depth of the band along the right and bottom edges that counts as the edge.
		/// With an ActualWidth of 100, a point at X 96 or more is on the right edge.
		/// </summary>
		private const double EdgeExtent = 4;

		private IResizeHost _host;
		private FrameworkElement _item;
		private bool _resizeInXAxis;
		private bool _isResizing;
		private FrameworkElement _resizeArea;
		private ResizeConstraints _constraints;
		private Point _startPoint;
		/// <summary>
		/// This is the part of the drag already passed to Resize in immediate mode. Moves to 10 and
		/// then 15 give Resize 10 and then 5.
		/// </summary>
		private double _appliedDelta;
		private Rectangle _resizerBar;

		public ResizeController(IResizeHost host)
		{
			this._host = host;

			FrameworkElement root = host.RootElement;
			root.PreviewMouseMove += new MouseEventHandler(this.OnPreviewMouseMove);
			root.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.OnPreviewMouseLeftButtonDown);
			root.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.OnPreviewMouseLeftButtonUp);
			root.LostMouseCapture += new MouseEventHandler(this.OnLostMouseCapture);
			// This handler also takes handled events, so the resize cursor is set even when a
			// child has already answered the cursor query.
			root.AddHandler(Mouse.QueryCursorEvent, new QueryCursorEventHandler(this.OnQueryCursor), true);
		}

		private FrameworkElement GetItemAtEdge(MouseEventArgs e, out bool resizeInXAxis)
		{
			FrameworkElement root = this._host.RootElement;

			// The walk goes up from the element under the mouse, through visual parents, or
			// logical parents for non-visual content, and stops at the root. The innermost
			// resizable element with an edge under the mouse wins.
			for (DependencyObject d = e.OriginalSource as DependencyObject; d != null && d != root;
				d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
			{
				FrameworkElement element = d as FrameworkElement;

				if (element is IResizableElement)
				{
					Point pt = e.GetPosition(element);

					// The right edge is tried before the bottom edge, so a bottom right corner
					// resizes the width when the host allows it. The out value is set before each
					// try, so it matches the element that is returned.
					resizeInXAxis = true;
					if (pt.X >= element.ActualWidth - EdgeExtent && this._host.CanResize(element, true))
						return element;

					resizeInXAxis = false;
					if (pt.Y >= element.ActualHeight - EdgeExtent && this._host.CanResize(element, false))
						return element;
				}
			}

			resizeInXAxis = false;
			return null;
		}

		private double GetDelta(MouseEventArgs e)
		{
			// The delta is measured against a start point taken in the same resize-area
			// coordinates, so it stays consistent when the item itself grows during an immediate
			// resize.
			Point pt = e.GetPosition(this._resizeArea);

			return this._resizeInXAxis ? pt.X - this._startPoint.X : pt.Y - this._startPoint.Y;
		}

		private void PositionResizerBar(double delta)
		{
			FrameworkElement root = this._host.RootElement;
			Rect item = new Rect(this._item.TranslatePoint(new Point(), root), this._item.RenderSize);
			Rect area = new Rect(this._resizeArea.TranslatePoint(new Point(), root), this._resizeArea.RenderSize);
			// The bar is 2 units thick, centred on the item's edge moved by delta, and spans the
			// whole resize area across the other axis. With an item right edge of 200 and a delta
			// of 30, it covers 229 to 231.
			Rect bar = this._resizeInXAxis
				? new Rect(item.Right + delta - 1, area.Top, 2, area.Height)
				: new Rect(area.Left, item.Bottom + delta - 1, area.Width, 2);

			this._resizerBar.Measure(bar.Size);
			this._resizerBar.Arrange(bar);
		}

		private void EndResize()
		{
			// This is cleared first, so the LostMouseCapture raised by ReleaseMouseCapture below
			// finds no resize running and does not end it again.
			this._isResizing = false;

			if (this._resizerBar != null)
			{
				this._host.RemoveResizerBar(this._resizerBar);
				this._resizerBar = null;
			}

			FrameworkElement root = this._host.RootElement;

			if (root.IsMouseCaptured)
				root.ReleaseMouseCapture();
		}

		private void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (!this._isResizing)
			{
				// With the button up, the item at an edge is recorded for the cursor. With the
				// button down, it is cleared, so other drags keep their cursor.
				this._item = e.LeftButton == MouseButtonState.Released ? this.GetItemAtEdge(e, out this._resizeInXAxis) : null;
				return;
			}

			double delta = this.GetDelta(e);

			if (this._constraints.ResizeWhileDragging)
			{
				if (delta != this._appliedDelta)
				{
					// Only the change since the last applied delta is passed, and nothing is
					// passed when the mouse has not moved along the axis.
					this._host.Resize(this._item, this._resizeInXAxis, delta - this._appliedDelta);
					this._appliedDelta = delta;
				}
			}
			else
				this.PositionResizerBar(delta);

			e.Handled = true;
		}

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The item is found again from the press position instead of being taken from the last
			// hover.
			this._item = this.GetItemAtEdge(e, out this._resizeInXAxis);

			if (this._item == null)
				return;

			this._resizeArea = this._host.GetResizeAreaForItem(this._item);
			this._constraints = new ResizeConstraints();
			this._host.InitializeResizeConstraints(this._resizeArea, this._item, this._constraints);
			this._startPoint = e.GetPosition(this._resizeArea);
			this._appliedDelta = 0;
			this._isResizing = true;

			if (!this._constraints.ResizeWhileDragging)
			{
				this._resizerBar = new Rectangle();
				this._resizerBar.Fill = SystemColors.ControlDarkDarkBrush;
				this._resizerBar.IsHitTestVisible = false;
				this._host.AddResizerBar(this._resizerBar);
				// The bar marks the edge from the start, at delta 0, until EndResize removes it.
				this.PositionResizerBar(0);
			}

			// Capturing the mouse on the root keeps moves and the release coming here after the
			// mouse leaves the item.
			this._host.RootElement.CaptureMouse();
			e.Handled = true;
		}

		private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!this._isResizing)
				return;

			double delta = this.GetDelta(e);
			// In deferred mode, the whole delta is applied once, after the bar is gone, and a
			// release at the start point changes nothing. Immediate mode applied its deltas during
			// the moves.
			bool deferred = !this._constraints.ResizeWhileDragging;

			this.EndResize();

			if (deferred && delta != 0)
				this._host.Resize(this._item, this._resizeInXAxis, delta);

			e.Handled = true;
		}

		private void OnLostMouseCapture(object sender, MouseEventArgs e)
		{
			// capture taken away from the root cancels the resize
			if (this._isResizing && e.OriginalSource == this._host.RootElement)
				this.EndResize();
		}

		private void OnQueryCursor(object sender, QueryCursorEventArgs e)
		{
			if (this._item == null)
				return;

			// The host is offered SizeWE or SizeNS for the axis and may return another cursor.
			e.Cursor = this._host.GetResizeCursor(this._item, this._resizeInXAxis, this._resizeInXAxis ? Cursors.SizeWE : Cursors.SizeNS);
			e.Handled = true;
		}
	}
}
