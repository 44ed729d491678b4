using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DockManager.Dragging
{
	/// <summary>
	/// Shows, while a pane is dragged over a docking indicator, where the pane goes when it is
	/// dropped, with the pane's tab on the side of <see cref="TabLocation"/>.
	/// </summary>
	public class DropPreview : Control
	{
		#region Constructor

		static DropPreview()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DropPreview), new FrameworkPropertyMetadata(typeof(DropPreview)));
		}

		internal DropPreview()
		{
		}

		#endregion //Constructor

		#region TabLocation

		private static readonly DependencyPropertyKey TabLocationPropertyKey = DependencyProperty.RegisterReadOnly("TabLocation",
			typeof(DropPreviewTabLocation), typeof(DropPreview), new FrameworkPropertyMetadata(DropPreviewTabLocation.Top));

		/// <summary>
		/// Identifies the <see cref="TabLocation"/> dependency property
		/// </summary>
		public static readonly DependencyProperty TabLocationProperty = TabLocationPropertyKey.DependencyProperty;

		/// <summary>
		/// The side on which the tab of the dropped pane is drawn.
		/// </summary>
		public DropPreviewTabLocation TabLocation
		{
			get { return (DropPreviewTabLocation)this.GetValue(DropPreview.TabLocationProperty); }
			internal set { this.SetValue(TabLocationPropertyKey, value); }
		}

		#endregion //TabLocation
	}
}
