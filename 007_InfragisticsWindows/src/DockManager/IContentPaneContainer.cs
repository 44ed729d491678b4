using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// A container that <see cref="ContentPane"/> objects are moved into and out of.
	/// </summary>
	internal interface IContentPaneContainer
	{
		/// <summary>
		/// The element that is the container in the layout.
		/// </summary>
		FrameworkElement ContainerElement { get; }

		/// <summary>
		/// Returns the visible content panes directly within the container.
		/// </summary>
		IList<ContentPane> GetVisiblePanes();

		/// <summary>
		/// Takes the pane out of the container.
		/// </summary>
		/// <param name="pane">The pane to remove.</param>
		/// <param name="replaceWithPlaceholder">True to keep the pane's place with a <see cref="ContentPanePlaceholder"/>.</param>
		void RemoveContentPane(ContentPane pane, bool replaceWithPlaceholder);

		/// <summary>
		/// Puts the pane into the container.
		/// </summary>
		/// <param name="newIndex">The index of the pane; null to put it where its placeholder in this container is, or at the end.</param>
		/// <param name="pane">The pane to insert.</param>
		void InsertContentPane(int? newIndex, ContentPane pane);
	}
}
