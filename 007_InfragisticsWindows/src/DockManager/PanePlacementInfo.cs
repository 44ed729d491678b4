using System.Collections.Generic;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Where a <see cref="ContentPane"/> is and the places it left, which it holds with
	/// <see cref="ContentPanePlaceholder"/> objects to go back to.
	/// </summary>
	internal class PanePlacementInfo
	{
		#region Member Variables

		private ContentPane _pane;
		private IContentPaneContainer _currentContainer;

		// the places the pane left and may go back to, the latest last
		private List<ContentPanePlaceholder> _placeholders = new List<ContentPanePlaceholder>();

		// the placeholder the pane went back to; it stays in its container until the move is finished
		private ContentPanePlaceholder _replacedPlaceholder;

		#endregion //Member Variables

		#region Constructor

		internal PanePlacementInfo(ContentPane pane)
		{
			this._pane = pane;
		}

		#endregion //Constructor

		#region Properties

		#region CurrentContainer
		/// <summary>
		/// The container that holds the pane, or null.
		/// </summary>
		internal IContentPaneContainer CurrentContainer
		{
			get { return this._currentContainer; }
			set { this._currentContainer = value; }
		}
		#endregion //CurrentContainer

		#endregion //Properties

		#region Methods

		#region AddPlaceholder
		/// <summary>
		/// Records a placeholder that holds a place the pane left.
		/// </summary>
		internal void AddPlaceholder(ContentPanePlaceholder placeholder)
		{
			this._placeholders.Add(placeholder);
		}
		#endregion //AddPlaceholder

		#region GetPlaceholder
		/// <summary>
		/// Returns the pane's placeholder in the specified container, or null.
		/// </summary>
		internal ContentPanePlaceholder GetPlaceholder(IContentPaneContainer container)
		{
			foreach (ContentPanePlaceholder placeholder in this._placeholders)
			{
				if (placeholder.Container == container)
					return placeholder;
			}

			return null;
		}

		/// <summary>
		/// Returns the place the pane most recently left in a floating window (<paramref name="floating"/>
		/// true) or docked (false), or null.
		/// </summary>
		internal ContentPanePlaceholder GetPlaceholder(bool floating)
		{
			for (int i = this._placeholders.Count - 1; i >= 0; i--)
			{
				ContentPanePlaceholder placeholder = this._placeholders[i];

				// a placeholder that was taken out of the layout holds no place
				if (placeholder.Container == null)
					continue;

				PaneLocation location = XamDockManager.GetPaneLocation(placeholder);

				if (floating ? DockManagerUtilities.IsFloating(location) : DockManagerUtilities.IsDocked(location))
					return placeholder;
			}

			return null;
		}
		#endregion //GetPlaceholder

		#region RemoveReplacedPlaceholder
		/// <summary>
		/// Takes the placeholder that the pane went back to out of its container.
		/// </summary>
		internal void RemoveReplacedPlaceholder()
		{
			ContentPanePlaceholder placeholder = this._replacedPlaceholder;

			if (placeholder == null)
				return;

			this._replacedPlaceholder = null;

			IContentPaneContainer container = placeholder.Container;
			IPaneContainer paneContainer = container != null ? container.ContainerElement as IPaneContainer : null;

			if (paneContainer != null)
				paneContainer.RemovePane(placeholder);
		}
		#endregion //RemoveReplacedPlaceholder

		#region ReplacePlaceholder
		/// <summary>
		/// Called when the pane goes back to the place of one of its placeholders. The placeholder
		/// keeps counting as the pane's position until <see cref="RemoveReplacedPlaceholder"/>.
		/// </summary>
		internal void ReplacePlaceholder(ContentPanePlaceholder placeholder)
		{
			// one that was left from an earlier move goes now
			this.RemoveReplacedPlaceholder();

			this._placeholders.Remove(placeholder);
			this._replacedPlaceholder = placeholder;
		}
		#endregion //ReplacePlaceholder

		#endregion //Methods
	}
}
