using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// The unpinned panes on one side of the <see cref="XamDockManager"/>, a tab for each: hovering
	/// over a tab or clicking it slides out a flyout beside the side that shows the pane, with an
	/// <see cref="UnpinnedTabFlyoutSplitter"/> on its inner edge that resizes it.
	/// </summary>
	public class UnpinnedTabArea : ItemsControl, IPaneContainer, IContentPaneContainer
	{
		#region Member Variables

		private Dock _side;
		private Popup _flyout;
		private ContentPresenter _flyoutPresenter;

		#endregion //Member Variables

		#region Constructor

		static UnpinnedTabArea()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UnpinnedTabArea), new FrameworkPropertyMetadata(typeof(UnpinnedTabArea)));
		}

		internal UnpinnedTabArea(Dock side)
		{
			this._side = side;
			DockPanel.SetDock(this, side);

			// the panes within inherit it
			this.SetValue(XamDockManager.PaneLocationPropertyKey, PaneLocation.Unpinned);

			// the flyout: the pane, with the splitter on the edge away from the side (Dock values
			// two apart are opposite sides)
			this._flyoutPresenter = new ContentPresenter();
			UnpinnedTabFlyoutSplitter splitter = new UnpinnedTabFlyoutSplitter(this._flyoutPresenter, side);
			DockPanel.SetDock(splitter, (Dock)(((int)side + 2) % 4));

			DockPanel panel = new DockPanel();
			panel.Children.Add(splitter);
			panel.Children.Add(this._flyoutPresenter);

			this._flyout = new Popup();
			this._flyout.Child = panel;
			this._flyout.PlacementTarget = this;
			this._flyout.Placement = side == Dock.Left ? PlacementMode.Right : side == Dock.Right ? PlacementMode.Left : side == Dock.Top ? PlacementMode.Bottom : PlacementMode.Top;
			this._flyout.StaysOpen = false;
			this._flyout.AllowsTransparency = true;
			this._flyout.PopupAnimation = PopupAnimation.Slide;
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region GetContainerForItemOverride
		/// <summary>
		/// The tab of a pane is a button.
		/// </summary>
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new Button();
		}
		#endregion //GetContainerForItemOverride

		#region IsItemItsOwnContainerOverride
		/// <summary>
		/// A pane gets a tab; it is shown in the flyout.
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return false;
		}
		#endregion //IsItemItsOwnContainerOverride

		#region OnItemsChanged
		/// <summary>
		/// Keeps the container of the panes up to date.
		/// </summary>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);

			DockManagerUtilities.InitializeCurrentContainer(this.Items, this, e);
		}
		#endregion //OnItemsChanged

		#region PrepareContainerForItemOverride
		/// <summary>
		/// The tab shows the pane's header while the pane is visible, and slides the flyout out when
		/// it is hovered over or clicked.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			// not the base, which would show the pane itself in the tab
			Button tab = (Button)element;

			tab.SetBinding(ContentControl.ContentProperty, new Binding("Header") { Source = item });
			tab.SetBinding(UIElement.VisibilityProperty, new Binding("Visibility") { Source = item });
			tab.MouseEnter += this.OnTabActivated;
			tab.Click += this.OnTabActivated;
		}
		#endregion //PrepareContainerForItemOverride

		#endregion //Base Class Overrides

		#region Methods

		#region OnTabActivated
		private void OnTabActivated(object sender, RoutedEventArgs e)
		{
			ContentPane pane = this.ItemContainerGenerator.ItemFromContainer((DependencyObject)sender) as ContentPane;

			if (pane == null)
				return;

			// the flyout spans the side; across it, the pane keeps the size it had when docked or
			// last got in the flyout
			if (this._side == Dock.Left || this._side == Dock.Right)
			{
				this._flyout.Height = this.ActualHeight;
				this._flyoutPresenter.Width = Math.Max(pane.ActualWidth, 100);
			}
			else
			{
				this._flyout.Width = this.ActualWidth;
				this._flyoutPresenter.Height = Math.Max(pane.ActualHeight, 100);
			}

			this._flyoutPresenter.Content = pane;
			this._flyout.IsOpen = true;
		}
		#endregion //OnTabActivated

		#endregion //Methods

		#region IPaneContainer Members

		IList IPaneContainer.Panes
		{
			get { return this.Items; }
		}

		bool IPaneContainer.CanBeRemoved
		{
			// the manager keeps its tab areas
			get { return false; }
		}

		bool IPaneContainer.RemovePane(object pane)
		{
			if (!this.Items.Contains(pane))
				return false;

			this.Items.Remove(pane);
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
			// the pane leaves the flyout before it goes elsewhere
			if (this._flyoutPresenter.Content == pane)
			{
				this._flyout.IsOpen = false;
				this._flyoutPresenter.Content = null;
			}

			DockManagerUtilities.RemoveContentPane(this.Items, pane, replaceWithPlaceholder);
		}

		void IContentPaneContainer.InsertContentPane(int? newIndex, ContentPane pane)
		{
			DockManagerUtilities.InsertContentPane(this.Items, this, newIndex, pane);
		}

		#endregion //IContentPaneContainer Members
	}
}
