using System.Collections;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// An element of the dock manager's layout that holds panes or other containers.
	/// </summary>
	public interface IPaneContainer
	{
		/// <summary>
		/// The panes and containers directly within this container, in order.
		/// </summary>
		IList Panes { get; }

		/// <summary>
		/// True if the container is empty and may be taken out of the layout.
		/// </summary>
		bool CanBeRemoved { get; }

		/// <summary>
		/// Takes a pane, container or placeholder out of this container.
		/// </summary>
		/// <param name="pane">The item to remove.</param>
		/// <returns>True if the item was in this container and was removed.</returns>
		bool RemovePane(object pane);
	}
}
