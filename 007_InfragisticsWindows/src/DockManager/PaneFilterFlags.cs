using System;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Selects the panes that a search for panes returns, by their location.
	/// </summary>
	[Flags]
	public enum PaneFilterFlags
	{
		/// <summary>Panes docked on a side of the manager.</summary>
		Docked = 0x1,

		/// <summary>Unpinned panes.</summary>
		Unpinned = 0x2,

		/// <summary>Floating panes that may be docked.</summary>
		FloatingDockable = 0x4,

		/// <summary>Floating panes that may not be docked.</summary>
		FloatingOnly = 0x8,

		/// <summary>Documents.</summary>
		Document = 0x10,

		/// <summary>Also panes that are not visible.</summary>
		Hidden = 0x20,

		/// <summary>Visible panes in every location.</summary>
		AllVisible = Docked | Unpinned | FloatingDockable | FloatingOnly | Document,

		/// <summary>Visible panes in every location but the documents.</summary>
		AllVisibleExceptDocument = Docked | Unpinned | FloatingDockable | FloatingOnly,
	}
}
