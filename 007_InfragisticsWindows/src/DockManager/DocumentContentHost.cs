using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using Infragistics.Windows.Automation.Peers.DockManager;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// The content of the <see cref="XamDockManager"/> that holds the documents: its
	/// <see cref="SplitPane"/> objects lie side by side in the centre of the manager, and the panes
	/// within them are documents.
	/// </summary>
	[ContentProperty("Panes")]
	public class DocumentContentHost : Control, IPaneContainer
	{
		#region Member Variables

		private ObservableCollection<SplitPane> _panes;

		// the split panes that are logical children at present
		private List<SplitPane> _children = new List<SplitPane>();

		// the tab group whose pane was last focused or selected
		private TabGroupPane _activeGroup;

		#endregion //Member Variables

		#region Constructor

		static DocumentContentHost()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DocumentContentHost), new FrameworkPropertyMetadata(typeof(DocumentContentHost)));
		}

		/// <summary>
		/// Initializes a new <see cref="DocumentContentHost"/>
		/// </summary>
		public DocumentContentHost()
		{
			this._panes = new ObservableCollection<SplitPane>();
			this._panes.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnPanesChanged);

			this.AddHandler(Keyboard.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(this.OnDescendantGotFocus), true);
			this.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(this.OnDescendantSelectionChanged), true);
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region LogicalChildren
		/// <summary>
		/// Returns the split panes.
		/// </summary>
		protected override IEnumerator LogicalChildren
		{
			get { return this._children.GetEnumerator(); }
		}
		#endregion //LogicalChildren

		#region OnCreateAutomationPeer
		/// <summary>
		/// Returns the <see cref="DocumentContentHostAutomationPeer"/> of the host.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new DocumentContentHostAutomationPeer(this);
		}
		#endregion //OnCreateAutomationPeer

		#endregion //Base Class Overrides

		#region Properties

		#region ActiveDocument
		/// <summary>
		/// The active document: the selected pane of the tab group in which a document was last
		/// focused or selected. Where that group left the host or is hidden, the first visible tab
		/// group of the host counts. Null if there is none.
		/// </summary>
		public ContentPane ActiveDocument
		{
			get
			{
				TabGroupPane tabGroup = this._activeGroup;

				if (tabGroup != null && (tabGroup.Visibility != Visibility.Visible || !Utilities.IsDescendantOf(this, tabGroup)))
					tabGroup = null;

				for (int i = 0, count = this._panes.Count; tabGroup == null && i < count; i++)
					tabGroup = DockManagerUtilities.GetTabGroupPane(this._panes[i]);

				return tabGroup != null ? tabGroup.SelectedItem as ContentPane : null;
			}
		}
		#endregion //ActiveDocument

		#region Panes
		/// <summary>
		/// The split panes that hold the documents.
		/// </summary>
		public ObservableCollection<SplitPane> Panes
		{
			get { return this._panes; }
		}
		#endregion //Panes

		#endregion //Properties

		#region Methods

		#region OnDescendantGotFocus
		private void OnDescendantGotFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TabGroupPane tabGroup = DockManagerUtilities.GetParentPane(e.OriginalSource) as TabGroupPane;

			if (tabGroup != null)
				this._activeGroup = tabGroup;
		}
		#endregion //OnDescendantGotFocus

		#region OnDescendantSelectionChanged
		private void OnDescendantSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// only a tab group's own selection, not that of a list within a document
			TabGroupPane tabGroup = e.OriginalSource as TabGroupPane;

			if (tabGroup != null && tabGroup.SelectedItem is ContentPane)
				this._activeGroup = tabGroup;
		}
		#endregion //OnDescendantSelectionChanged

		#region OnPanesChanged
		private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			DockManagerUtilities.SynchronizeChildren(this._panes, this._children, this.RemoveLogicalChild, this.AddLogicalChild);
		}
		#endregion //OnPanesChanged

		#endregion //Methods

		#region IPaneContainer Members

		IList IPaneContainer.Panes
		{
			get { return this._panes; }
		}

		bool IPaneContainer.CanBeRemoved
		{
			// an empty host may go, but the manager keeps its content (it refuses to remove it)
			get { return DockManagerUtilities.CanBeRemoved(this, this._panes); }
		}

		bool IPaneContainer.RemovePane(object pane)
		{
			return DockManagerUtilities.RemovePane(this._panes, pane);
		}

		#endregion //IPaneContainer Members
	}
}
