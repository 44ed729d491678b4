namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Where a pane is shown at present.
	/// </summary>
	/// <seealso cref="XamDockManager.PaneLocationProperty"/>
	public enum PaneLocation
	{
		/// <summary>The pane is not within a <see cref="XamDockManager"/>.</summary>
		Unknown,

		/// <summary>Docked on the left side of the manager.</summary>
		DockedLeft,

		/// <summary>Docked on the top side of the manager.</summary>
		DockedTop,

		/// <summary>Docked on the right side of the manager.</summary>
		DockedRight,

		/// <summary>Docked on the bottom side of the manager.</summary>
		DockedBottom,

		/// <summary>In a floating window, and may be docked.</summary>
		Floating,

		/// <summary>In a floating window, and may not be docked.</summary>
		FloatingOnly,

		/// <summary>Unpinned: shown as a tab on a side of the manager.</summary>
		Unpinned,

		/// <summary>A document in the <see cref="DocumentContentHost"/>.</summary>
		Document,
	}
}
