using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DockManager.Dragging
{
	/// <summary>
	/// Drags a pane that may be docked: a <see cref="ContentPane"/> by its header or tab, or the
	/// root <see cref="SplitPane"/> of a floating window by the window's caption. While it is
	/// dragged, docking indicators show on the sides of the <see cref="XamDockManager"/> and in the
	/// centre of the tab group (or document host) under the pointer, with a <see cref="DropPreview"/>
	/// of the one the pointer is over. Dropped on a side indicator, the pane is docked on that side;
	/// on the centre one, it joins the end of the tab group, and on a tab of the group, it joins the
	/// group at that tab; elsewhere it floats at the drop point (a floating window dragged by its caption keeps the point
	/// grabbed under the pointer). Escape cancels, and leaves everything as it was.
	/// </summary>
	internal class PaneDragManager
	{
		#region Member Variables

		private static Cursor _dragCursor;

		private XamDockManager _manager;
		private FrameworkElement _pane;

		// the element that holds the mouse capture, and where the press was within it
		private UIElement _source;
		private Point _startPoint;

		private bool _isDragging;
		private bool _isEnded;

		private Popup _popup;
		private DropPreview _preview;
		private DockingIndicator[] _indicators = new DockingIndicator[5];

		// the drop target under the pointer at present
		private DockingIndicatorPosition? _position;
		private TabGroupPane _targetGroup;
		private int _targetIndex;

		#endregion //Member Variables

		#region Constructor

		private PaneDragManager(XamDockManager manager, FrameworkElement pane, UIElement source, Point startPoint)
		{
			this._manager = manager;
			this._pane = pane;
			this._source = source;
			this._startPoint = startPoint;
		}

		#endregion //Constructor

		#region Methods

		#region Start
		/// <summary>
		/// Follows the mouse from a press on <paramref name="source"/>: once it has moved far enough,
		/// <paramref name="pane"/> is dragged. Returns false if the pane may not be docked.
		/// </summary>
		internal static bool Start(FrameworkElement pane, UIElement source, MouseButtonEventArgs e)
		{
			XamDockManager manager = XamDockManager.GetDockManager(pane);

			if (manager == null || !DockManagerUtilities.IsDockable(XamDockManager.GetPaneLocation(pane)))
				return false;

			PaneDragManager drag = new PaneDragManager(manager, pane, source, e.GetPosition(source));

			if (!source.CaptureMouse())
				return false;

			source.MouseMove += drag.OnMouseMove;
			source.MouseLeftButtonUp += drag.OnMouseLeftButtonUp;
			source.LostMouseCapture += drag.OnLostMouseCapture;
			InputManager.Current.PreProcessInput += drag.OnPreProcessInput;
			return true;
		}
		#endregion //Start

		#region AddToTargetGroup
		// adds the dragged panes to the target tab group, at the index of the tab the pointer was over
		private void AddToTargetGroup()
		{
			List<ContentPane> panes = XamDockManager.GetPanes(this._pane);

			if (panes.Count == 0)
				return;

			List<IContentPaneContainer> oldContainers = XamDockManager.GetCurrentContainers(panes);
			IList items = this._targetGroup.Items;
			int index = this._targetIndex;

			// the panes, and the placeholders of panes that left the group, give up their places in
			// it before the panes go in, so the index moves down by those before it
			DockManagerUtilities.AdjustIndexForMove(items, panes, ref index);

			foreach (ContentPane pane in panes)
			{
				ContentPanePlaceholder placeholder = pane.PlacementInfo.GetPlaceholder(this._targetGroup);

				if (placeholder != null)
					items.Remove(placeholder);
			}

			PaneLocation location = XamDockManager.GetPaneLocation(this._targetGroup);

			foreach (ContentPane pane in panes)
				DockManagerUtilities.MovePane(pane, this._targetGroup, index++, location);

			DockManagerUtilities.FixPlaceholders(panes);
			DockManagerUtilities.RemoveContainersIfNeeded(oldContainers);
		}
		#endregion //AddToTargetGroup

		#region BeginDrag
		// shows the docking indicators over the manager, and the drag cursor
		private void BeginDrag()
		{
			this._isDragging = true;

			// the cursor file is a blank placeholder, but for a thin crosshair, until there is art for it
			if (_dragCursor == null)
				_dragCursor = DockManagerUtilities.LoadCursor(typeof(PaneDragManager), "Cursors/Drag.cur");

			Mouse.OverrideCursor = _dragCursor;

			Grid overlay = new Grid();
			this._preview = new DropPreview();
			this._preview.Visibility = Visibility.Collapsed;
			overlay.Children.Add(this._preview);

			foreach (DockingIndicatorPosition position in Enum.GetValues(typeof(DockingIndicatorPosition)))
			{
				this._indicators[(int)position] = new DockingIndicator(position);
				overlay.Children.Add(this._indicators[(int)position]);
			}

			this._popup = new Popup();
			this._popup.AllowsTransparency = true;
			this._popup.IsHitTestVisible = false;
			this._popup.PlacementTarget = this._manager;
			this._popup.Placement = PlacementMode.Relative;
			this._popup.Width = this._manager.ActualWidth;
			this._popup.Height = this._manager.ActualHeight;
			this._popup.Child = overlay;
			this._popup.IsOpen = true;
		}
		#endregion //BeginDrag

		#region Drop
		private void Drop(Point screenPoint)
		{
			if (this._position == DockingIndicatorPosition.Center)
			{
				this.AddToTargetGroup();
			}
			else if (this._position != null)
			{
				this._manager.DockPane(this._pane, DockManagerUtilities.GetDockedSide(this._position.Value));
			}
			else
			{
				PresentationSource source = PresentationSource.FromVisual(this._manager);

				if (source == null || source.CompositionTarget == null)
					return;

				Matrix fromDevice = source.CompositionTarget.TransformFromDevice;
				Point point = fromDevice.Transform(screenPoint);
				ToolWindow window = ToolWindow.GetToolWindow(this._pane);

				// a window dragged by its caption moves as far as the pointer did, so the point grabbed
				// stays under it; a docked pane floats first, and its window moves to the drop point
				if (window != null && this._source == window)
					point = new Point(window.Left, window.Top) + (point - fromDevice.Transform(this._source.PointToScreen(this._startPoint)));
				else if (!DockManagerUtilities.IsFloating(XamDockManager.GetPaneLocation(this._pane)))
				{
					this._manager.ToggleDockedState(this._pane);
					window = ToolWindow.GetToolWindow(this._pane);
				}

				DockManagerUtilities.MoveToolWindow(window, point);
			}
		}
		#endregion //Drop

		#region End
		// stops following the mouse and takes the indicators away
		private void End()
		{
			if (this._isEnded)
				return;

			this._isEnded = true;

			this._source.MouseMove -= this.OnMouseMove;
			this._source.MouseLeftButtonUp -= this.OnMouseLeftButtonUp;
			this._source.LostMouseCapture -= this.OnLostMouseCapture;
			InputManager.Current.PreProcessInput -= this.OnPreProcessInput;

			if (this._popup != null)
				this._popup.IsOpen = false;

			if (this._isDragging)
				Mouse.OverrideCursor = null;

			this._source.ReleaseMouseCapture();
		}
		#endregion //End

		#region GetBounds
		// the bounds of an element within the manager
		private Rect GetBounds(FrameworkElement element)
		{
			return element.TransformToAncestor(this._manager).TransformBounds(new Rect(element.RenderSize));
		}
		#endregion //GetBounds

		#region GetMargin
		// the margin that places an element of the overlay over the rect of the manager
		private Thickness GetMargin(Rect rect)
		{
			Size size = this._manager.RenderSize;

			return new Thickness(rect.Left, rect.Top, Math.Max(0, size.Width - rect.Right), Math.Max(0, size.Height - rect.Bottom));
		}
		#endregion //GetMargin

		#region OnLostMouseCapture
		private void OnLostMouseCapture(object sender, MouseEventArgs e)
		{
			this.End();
		}
		#endregion //OnLostMouseCapture

		#region OnMouseLeftButtonUp
		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			bool drop = this._isDragging;
			Point screenPoint = this._source.PointToScreen(e.GetPosition(this._source));

			this.End();

			if (drop)
			{
				this.Drop(screenPoint);
				e.Handled = true;
			}
		}
		#endregion //OnMouseLeftButtonUp

		#region OnMouseMove
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			Point point = e.GetPosition(this._source);

			if (!this._isDragging)
			{
				// the drag begins once the pointer has moved far enough
				if (Math.Abs(point.X - this._startPoint.X) < SystemParameters.MinimumHorizontalDragDistance &&
					Math.Abs(point.Y - this._startPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
					return;

				this.BeginDrag();
			}

			this.UpdateTarget(this._source.PointToScreen(point));
		}
		#endregion //OnMouseMove

		#region OnPreProcessInput
		private void OnPreProcessInput(object sender, PreProcessInputEventArgs e)
		{
			KeyEventArgs args = e.StagingItem.Input as KeyEventArgs;

			// Escape cancels: nothing has moved yet
			if (args != null && args.IsDown && args.Key == Key.Escape)
			{
				e.Cancel();
				this.End();
			}
		}
		#endregion //OnPreProcessInput

		#region UpdateTarget
		// finds the tab group and the indicator under the pointer, and shows the preview of the drop
		private void UpdateTarget(Point screenPoint)
		{
			Point point = this._manager.PointFromScreen(screenPoint);
			DependencyObject d = this._manager.InputHitTest(point) as DependencyObject;
			TabItem tab = null;

			// the tab group under the pointer, or the first one of the document host it is over
			this._targetGroup = null;

			while (d != null && d != this._manager && this._targetGroup == null)
			{
				if (tab == null)
					tab = d as TabItem;

				DocumentContentHost host = d as DocumentContentHost;

				if (d is TabGroupPane)
					this._targetGroup = (TabGroupPane)d;
				else if (host != null && host.Panes.Count > 0)
					this._targetGroup = DockManagerUtilities.GetTabGroupPane(host.Panes[0]);

				d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
			}

			DockingIndicator centre = this._indicators[(int)DockingIndicatorPosition.Center];
			Rect targetBounds = Rect.Empty;
			ContentPane over = null;

			if (this._targetGroup != null)
			{
				over = tab != null ? this._targetGroup.ItemContainerGenerator.ItemFromContainer(tab) as ContentPane : null;

				this._targetIndex = over != null ? DockManagerUtilities.IndexOf(this._targetGroup.Items, over, true) : this._targetGroup.Items.Count;
				targetBounds = this.GetBounds(this._targetGroup);
				centre.Margin = this.GetMargin(targetBounds);
			}

			centre.Visibility = this._targetGroup != null ? Visibility.Visible : Visibility.Collapsed;

			this._position = null;

			foreach (DockingIndicator indicator in this._indicators)
			{
				if (indicator.IsVisible && new Rect(indicator.RenderSize).Contains(indicator.PointFromScreen(screenPoint)))
					this._position = indicator.Position;
			}

			// over a tab of the group the pane joins it at that tab, as on the centre indicator
			if (this._position == null && over != null)
				this._position = DockingIndicatorPosition.Center;

			if (this._position == null)
			{
				this._preview.Visibility = Visibility.Collapsed;
				return;
			}

			Rect previewBounds = targetBounds;
			Dock side = this._position == DockingIndicatorPosition.Center ? this._targetGroup.TabStripPlacement : DockManagerUtilities.GetDockedSide(this._position.Value);
			Size size = this._manager.RenderSize;

			// a pane docked on a side is previewed over a quarter of the manager on that side
			if (this._position != DockingIndicatorPosition.Center)
			{
				previewBounds = new Rect(size);

				if (side == Dock.Left || side == Dock.Right)
					previewBounds.Width = size.Width / 4;
				else
					previewBounds.Height = size.Height / 4;

				if (side == Dock.Right)
					previewBounds.X = size.Width - previewBounds.Width;
				else if (side == Dock.Bottom)
					previewBounds.Y = size.Height - previewBounds.Height;
			}

			this._preview.TabLocation = DockManagerUtilities.GetPreviewLocation(side);
			this._preview.Margin = this.GetMargin(previewBounds);
			this._preview.Visibility = Visibility.Visible;
		}
		#endregion //UpdateTarget

		#endregion //Methods
	}
}
