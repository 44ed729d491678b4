namespace Infragistics.Windows.DockManager.Dragging
{
	/// <summary>
	/// The part of a docking indicator that a pane is dropped on.
	/// </summary>
	public enum DockingIndicatorPosition
	{
		/// <summary>Docks on the left.</summary>
		Left,

		/// <summary>Docks on the top.</summary>
		Top,

		/// <summary>Docks on the right.</summary>
		Right,

		/// <summary>Docks on the bottom.</summary>
		Bottom,

		/// <summary>Adds to the target; has no side.</summary>
		Center,
	}
}
