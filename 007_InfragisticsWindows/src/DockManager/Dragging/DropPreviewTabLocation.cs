namespace Infragistics.Windows.DockManager.Dragging
{
	/// <summary>
	/// The side of a drop preview on which the tab of the dropped pane is drawn.
	/// </summary>
	public enum DropPreviewTabLocation
	{
		/// <summary>The tab is on the left.</summary>
		Left,

		/// <summary>The tab is on the top.</summary>
		Top,

		/// <summary>The tab is on the right.</summary>
		Right,

		/// <summary>The tab is on the bottom.</summary>
		Bottom,
	}
}
