using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Automation.Peers.DockManager;
using Infragistics.Windows.DockManager.Dragging;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// A pane of the <see cref="XamDockManager"/>: a header and content that are shown in a
	/// <see cref="TabGroupPane"/> or a <see cref="SplitPane"/>, docked, floating or as a document.
	/// </summary>
	public class ContentPane : HeaderedContentControl
	{
		#region Member Variables

		private PanePlacementInfo _placementInfo;
		private Size _lastFloatingSize = Size.Empty;

		#endregion //Member Variables

		#region Constructor

		static ContentPane()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentPane), new FrameworkPropertyMetadata(typeof(ContentPane)));

			// the containers follow the visibility of their panes
			UIElement.VisibilityProperty.OverrideMetadata(typeof(ContentPane), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnVisibilityChanged)));
		}

		/// <summary>
		/// Initializes a new <see cref="ContentPane"/>
		/// </summary>
		public ContentPane()
		{
			this._placementInfo = new PanePlacementInfo(this);
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region OnCreateAutomationPeer
		/// <summary>
		/// Returns the <see cref="ContentPaneAutomationPeer"/> of the pane.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new ContentPaneAutomationPeer(this);
		}
		#endregion //OnCreateAutomationPeer

		#region OnMouseLeftButtonDown
		/// <summary>
		/// A press on the header may begin a drag of the pane.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			FrameworkElement header = this.GetTemplateChild("PART_Header") as FrameworkElement;

			if (!e.Handled && header != null && Utilities.IsDescendantOf(header, e.OriginalSource as DependencyObject))
				PaneDragManager.Start(this, this, e);
		}
		#endregion //OnMouseLeftButtonDown

		#endregion //Base Class Overrides

		#region Properties

		#region IsPinned

		/// <summary>
		/// Identifies the <see cref="IsPinned"/> dependency property
		/// </summary>
		public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.Register("IsPinned",
			typeof(bool), typeof(ContentPane), new FrameworkPropertyMetadata(KnownBoxes.TrueBox,
				new PropertyChangedCallback(OnIsPinnedChanged), new CoerceValueCallback(CoerceIsPinned)));

		private static object CoerceIsPinned(DependencyObject d, object newValue)
		{
			// only a docked pane is unpinned
			PaneLocation location = XamDockManager.GetPaneLocation(d);

			return location == PaneLocation.Unpinned || DockManagerUtilities.IsDocked(location) ? newValue : KnownBoxes.TrueBox;
		}

		private static void OnIsPinnedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ContentPane pane = (ContentPane)d;
			XamDockManager manager = XamDockManager.GetDockManager(pane);

			if (manager == null)
				return;

			if ((bool)e.NewValue)
				manager.PinPane(pane);
			else
				manager.UnpinPane(pane);
		}

		/// <summary>
		/// True (the default) while the pane is where it was docked; false while it is unpinned: a tab
		/// on the side of the manager it was docked on, that slides the pane out in a flyout. Only a
		/// docked pane is unpinned. The pin button in the pane's header sets it.
		/// </summary>
		public bool IsPinned
		{
			get { return (bool)this.GetValue(ContentPane.IsPinnedProperty); }
			set { this.SetValue(ContentPane.IsPinnedProperty, value); }
		}

		#endregion //IsPinned

		#region LastFloatingSize
		/// <summary>
		/// The size the pane last had in a floating window; Size.Empty if it never floated. A pane
		/// that floats again gets a window of this size.
		/// </summary>
		public Size LastFloatingSize
		{
			get { return this._lastFloatingSize; }
			internal set { this._lastFloatingSize = value; }
		}
		#endregion //LastFloatingSize

		#region PaneLocation
		/// <summary>
		/// Where the pane is shown at present.
		/// </summary>
		/// <seealso cref="XamDockManager.PaneLocationProperty"/>
		public PaneLocation PaneLocation
		{
			get { return XamDockManager.GetPaneLocation(this); }
		}
		#endregion //PaneLocation

		#region PlacementInfo
		internal PanePlacementInfo PlacementInfo
		{
			get { return this._placementInfo; }
		}
		#endregion //PlacementInfo

		#endregion //Properties

		#region Methods

		#region Activate
		/// <summary>
		/// Brings the pane to the front of its tab group and moves the keyboard focus into it.
		/// </summary>
		/// <returns>True if the pane or an element within it has the focus.</returns>
		internal bool Activate()
		{
			TabGroupPane tabGroup = DockManagerUtilities.GetParentPane(this) as TabGroupPane;

			if (tabGroup != null)
				tabGroup.SelectedItem = this;

			// a pane that was just selected is only part of the visual tree after the layout
			this.UpdateLayout();

			if (DockManagerUtilities.MoveFocus(this, new TraversalRequest(FocusNavigationDirection.First)))
				return true;

			return this.Focus();
		}
		#endregion //Activate

		#region OnVisibilityChanged
		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DockManagerUtilities.RaiseVisibilityChanged(d, e);
		}
		#endregion //OnVisibilityChanged

		#endregion //Methods
	}
}
