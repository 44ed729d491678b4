using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.Automation.Peers.DockManager;
using Infragistics.Windows.DockManager.Dragging;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Shows its <see cref="ContentPane"/> items as tabs, one at a time. A pane's tab is shown while
	/// the pane is visible; the group is collapsed when none of its panes is.
	/// </summary>
	public class TabGroupPane : TabControl, IPaneContainer, IContentPaneContainer
	{
		#region Constructor

		static TabGroupPane()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TabGroupPane), new FrameworkPropertyMetadata(typeof(TabGroupPane)));

			UIElement.VisibilityProperty.OverrideMetadata(typeof(TabGroupPane), new FrameworkPropertyMetadata(KnownBoxes.VisibilityVisibleBox,
				new PropertyChangedCallback(OnVisibilityChanged), new CoerceValueCallback(CoerceVisibility)));

			EventManager.RegisterClassHandler(typeof(TabGroupPane), DockManagerUtilities.VisibilityChangedEvent, new RoutedEventHandler(OnChildVisibilityChanged));
		}

		/// <summary>
		/// Initializes a new <see cref="TabGroupPane"/>
		/// </summary>
		public TabGroupPane()
		{
			// an empty tab group is collapsed
			this.CoerceValue(UIElement.VisibilityProperty);
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region ArrangeOverride
		/// <summary>
		/// Arranges the group, and records the size of its panes while it floats.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			DockManagerUtilities.InitializePaneFloatingSize(this, this.Items, arrangeBounds);

			return base.ArrangeOverride(arrangeBounds);
		}
		#endregion //ArrangeOverride

		#region OnCreateAutomationPeer
		/// <summary>
		/// Returns the <see cref="TabGroupPaneAutomationPeer"/> of the group.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new TabGroupPaneAutomationPeer(this);
		}
		#endregion //OnCreateAutomationPeer

		#region OnItemsChanged
		/// <summary>
		/// Keeps the container of the items, the group's visibility and the selection up to date.
		/// </summary>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);

			DockManagerUtilities.InitializeCurrentContainer(this.Items, this, e);

			this.CoerceValue(UIElement.VisibilityProperty);
			this.VerifySelection();
		}
		#endregion //OnItemsChanged

		#region OnPreviewMouseLeftButtonDown
		/// <summary>
		/// A press on a pane's tab may begin a drag of the pane.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonDown(e);

			TabItem tab = this.ContainerFromElement((DependencyObject)e.OriginalSource) as TabItem;
			ContentPane pane = tab != null ? this.ItemContainerGenerator.ItemFromContainer(tab) as ContentPane : null;

			if (pane != null)
				PaneDragManager.Start(pane, tab, e);
		}
		#endregion //OnPreviewMouseLeftButtonDown

		#region OnSelectionChanged
		/// <summary>
		/// Keeps a visible pane selected.
		/// </summary>
		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			this.VerifySelection();
		}
		#endregion //OnSelectionChanged

		#region PrepareContainerForItemOverride
		/// <summary>
		/// The tab of a pane shows the pane's header, and is shown only while the pane (or the
		/// placeholder, which is never shown) is.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			TabItem tab = element as TabItem;
			FrameworkElement itemElement = item as FrameworkElement;

			if (tab == null || itemElement == null)
				return;

			Binding visibilityBinding = new Binding();
			visibilityBinding.Path = new PropertyPath(UIElement.VisibilityProperty);
			visibilityBinding.Source = itemElement;
			tab.SetBinding(UIElement.VisibilityProperty, visibilityBinding);

			ContentPane pane = item as ContentPane;

			if (pane != null)
			{
				Binding headerBinding = new Binding();
				headerBinding.Path = new PropertyPath(HeaderedContentControl.HeaderProperty);
				headerBinding.Source = pane;
				tab.SetBinding(HeaderedContentControl.HeaderProperty, headerBinding);
			}
		}
		#endregion //PrepareContainerForItemOverride

		#endregion //Base Class Overrides

		#region Methods

		#region CoerceVisibility
		private static object CoerceVisibility(DependencyObject d, object newValue)
		{
			return DockManagerUtilities.ProcessCoerceVisibility(d, newValue);
		}
		#endregion //CoerceVisibility

		#region OnChildVisibilityChanged
		private static void OnChildVisibilityChanged(object sender, RoutedEventArgs e)
		{
			TabGroupPane tabGroup = (TabGroupPane)sender;

			if (e.OriginalSource == tabGroup)
				return;

			tabGroup.CoerceValue(UIElement.VisibilityProperty);
			tabGroup.VerifySelection();
		}
		#endregion //OnChildVisibilityChanged

		#region OnVisibilityChanged
		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DockManagerUtilities.RaiseVisibilityChanged(d, e);
		}
		#endregion //OnVisibilityChanged

		#region VerifySelection
		// a collapsed pane or a placeholder is never the selected tab; the first visible pane takes its place
		private void VerifySelection()
		{
			ContentPane selected = this.SelectedItem as ContentPane;

			if (selected != null && selected.Visibility == Visibility.Visible)
				return;

			IList<ContentPane> visiblePanes = ((IContentPaneContainer)this).GetVisiblePanes();
			object newSelection = visiblePanes.Count > 0 ? visiblePanes[0] : null;

			if (this.SelectedItem != newSelection)
				this.SelectedItem = newSelection;
		}
		#endregion //VerifySelection

		#endregion //Methods

		#region IPaneContainer Members

		IList IPaneContainer.Panes
		{
			get { return this.Items; }
		}

		bool IPaneContainer.CanBeRemoved
		{
			get { return DockManagerUtilities.CanBeRemoved(this, this.Items); }
		}

		bool IPaneContainer.RemovePane(object pane)
		{
			int index = this.Items.IndexOf(pane);

			if (index < 0)
				return false;

			this.Items.RemoveAt(index);
			return true;
		}

		#endregion //IPaneContainer Members

		#region IContentPaneContainer Members

		FrameworkElement IContentPaneContainer.ContainerElement
		{
			get { return this; }
		}

		IList<ContentPane> IContentPaneContainer.GetVisiblePanes()
		{
			return DockManagerUtilities.CreateVisiblePaneList(this.Items);
		}

		void IContentPaneContainer.RemoveContentPane(ContentPane pane, bool replaceWithPlaceholder)
		{
			DockManagerUtilities.RemoveContentPane(this.Items, pane, replaceWithPlaceholder);
		}

		void IContentPaneContainer.InsertContentPane(int? newIndex, ContentPane pane)
		{
			DockManagerUtilities.InsertContentPane(this.Items, this, newIndex, pane);
		}

		#endregion //IContentPaneContainer Members
	}
}
