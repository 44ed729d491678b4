using System.Windows;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Holds the place of a <see cref="ContentPane"/> in a container that the pane left, so that
	/// the pane can go back there. It is never shown.
	/// </summary>
	public class ContentPanePlaceholder : FrameworkElement
	{
		#region Member Variables

		private ContentPane _pane;
		private IContentPaneContainer _container;

		#endregion //Member Variables

		#region Constructor

		static ContentPanePlaceholder()
		{
			UIElement.VisibilityProperty.OverrideMetadata(typeof(ContentPanePlaceholder), new FrameworkPropertyMetadata(KnownBoxes.VisibilityCollapsedBox));
		}

		internal ContentPanePlaceholder(ContentPane pane)
		{
			this._pane = pane;
		}

		#endregion //Constructor

		#region Properties

		#region Container
		/// <summary>
		/// The container that holds the placeholder, or null.
		/// </summary>
		internal IContentPaneContainer Container
		{
			get { return this._container; }
			set { this._container = value; }
		}
		#endregion //Container

		#endregion //Properties

		#region Methods

		#region IsPane
		/// <summary>
		/// Returns true if this placeholder holds the place of the specified pane.
		/// </summary>
		internal bool IsPane(ContentPane pane)
		{
			return this._pane == pane;
		}
		#endregion //IsPane

		#endregion //Methods
	}
}
