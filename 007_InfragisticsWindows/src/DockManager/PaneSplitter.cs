using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Base of the splitters of the dock manager: a bar that resizes panes while it is dragged.
	/// </summary>
	public abstract class PaneSplitter : Thumb
	{
		#region Member Variables

		// a splitter on the inner edge of an element that lies on a side of the splitter's parent:
		// the element it resizes, and that side
		private FrameworkElement _element;
		private Dock _side;

		#endregion //Member Variables

		#region Constructor

		static PaneSplitter()
		{
			EventManager.RegisterClassHandler(typeof(PaneSplitter), Thumb.DragDeltaEvent, new DragDeltaEventHandler(OnDragDelta));
		}

		internal PaneSplitter()
		{
		}

		/// <summary>
		/// A splitter on the inner edge of <paramref name="element"/>, which lies on the
		/// <paramref name="side"/> of the splitter's parent; dragging it resizes the element.
		/// </summary>
		internal PaneSplitter(FrameworkElement element, Dock side)
		{
			this._element = element;
			this._side = side;
			this.SetOrientation(side);
		}

		#endregion //Constructor

		#region Properties

		#region Orientation

		private static readonly DependencyPropertyKey OrientationPropertyKey = DependencyProperty.RegisterReadOnly("Orientation",
			typeof(Orientation), typeof(PaneSplitter), new FrameworkPropertyMetadata(Orientation.Vertical));

		/// <summary>
		/// Identifies the <see cref="Orientation"/> dependency property
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = OrientationPropertyKey.DependencyProperty;

		/// <summary>
		/// Vertical for a splitter between panes side by side (it is dragged to the left and right),
		/// Horizontal for one between panes one above the other.
		/// </summary>
		public Orientation Orientation
		{
			get { return (Orientation)this.GetValue(PaneSplitter.OrientationProperty); }
		}

		#endregion //Orientation

		#endregion //Properties

		#region Methods

		#region OnDragDelta
		private static void OnDragDelta(object sender, DragDeltaEventArgs e)
		{
			PaneSplitter splitter = (PaneSplitter)sender;

			splitter.ProcessDelta(splitter.Orientation == Orientation.Vertical ? e.HorizontalChange : e.VerticalChange);
			e.Handled = true;
		}
		#endregion //OnDragDelta

		#region ProcessDelta
		/// <summary>
		/// Resizes the panes of the splitter for a drag of <paramref name="delta"/> along its axis;
		/// a splitter on the inner edge of an element resizes that element.
		/// </summary>
		internal virtual void ProcessDelta(double delta)
		{
			ResizeElement(this._element, this._side, delta);
		}
		#endregion //ProcessDelta

		#region ResizeElement
		/// <summary>
		/// Resizes an element that lies on the <paramref name="side"/> of the splitter's parent, with
		/// the splitter on its inner edge, by the drag of <paramref name="delta"/>.
		/// </summary>
		internal static void ResizeElement(FrameworkElement element, Dock side, double delta)
		{
			switch (side)
			{
				case Dock.Left:
					element.Width = Math.Max(0, element.ActualWidth + delta);
					break;
				case Dock.Right:
					element.Width = Math.Max(0, element.ActualWidth - delta);
					break;
				case Dock.Top:
					element.Height = Math.Max(0, element.ActualHeight + delta);
					break;
				case Dock.Bottom:
					element.Height = Math.Max(0, element.ActualHeight - delta);
					break;
			}
		}
		#endregion //ResizeElement

		#region SetOrientation
		internal void SetOrientation(Orientation orientation)
		{
			this.SetValue(OrientationPropertyKey, orientation);
		}

		internal void SetOrientation(Dock side)
		{
			this.SetOrientation(side == Dock.Left || side == Dock.Right ? Orientation.Vertical : Orientation.Horizontal);
		}
		#endregion //SetOrientation

		#endregion //Methods
	}
}
