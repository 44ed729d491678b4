using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DockManager.Dragging
{
	/// <summary>
	/// A docking indicator that is shown while a pane is dragged: one on each side of the
	/// <see cref="XamDockManager"/>, and one in the centre of the tab group the pointer is over.
	/// Dropping the pane on it docks the pane there.
	/// </summary>
	public class DockingIndicator : ContentControl
	{
		#region Constructor

		static DockingIndicator()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DockingIndicator), new FrameworkPropertyMetadata(typeof(DockingIndicator)));
		}

		internal DockingIndicator(DockingIndicatorPosition position)
		{
			this.SetValue(PositionPropertyKey, position);
		}

		#endregion //Constructor

		#region Position

		private static readonly DependencyPropertyKey PositionPropertyKey = DependencyProperty.RegisterReadOnly("Position",
			typeof(DockingIndicatorPosition), typeof(DockingIndicator), new FrameworkPropertyMetadata(DockingIndicatorPosition.Center));

		/// <summary>
		/// Identifies the <see cref="Position"/> dependency property
		/// </summary>
		public static readonly DependencyProperty PositionProperty = PositionPropertyKey.DependencyProperty;

		/// <summary>
		/// Where a pane dropped on the indicator goes.
		/// </summary>
		public DockingIndicatorPosition Position
		{
			get { return (DockingIndicatorPosition)this.GetValue(DockingIndicator.PositionProperty); }
		}

		#endregion //Position
	}
}
