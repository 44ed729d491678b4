namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Where a root <see cref="SplitPane"/> of the <see cref="XamDockManager"/> is first shown.
	/// </summary>
	/// <seealso cref="XamDockManager.InitialLocationProperty"/>
	public enum InitialPaneLocation
	{
		/// <summary>Docked on the left side of the manager.</summary>
		DockedLeft,

		/// <summary>Docked on the top side of the manager.</summary>
		DockedTop,

		/// <summary>Docked on the right side of the manager.</summary>
		DockedRight,

		/// <summary>Docked on the bottom side of the manager.</summary>
		DockedBottom,

		/// <summary>In a floating window; its panes may be docked.</summary>
		DockableFloating,

		/// <summary>In a floating window; its panes may not be docked.</summary>
		FloatingOnly,
	}
}
