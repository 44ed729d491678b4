using System.Collections;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DockManager.Dragging;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// The floating window of the <see cref="XamDockManager"/>: holds a root <see cref="SplitPane"/>
	/// and is shown while that split pane is. It draws its own frame with a caption bar: dragging
	/// the caption drags the panes to dock them elsewhere, double-clicking it docks
	/// the panes again, and its close button closes the window.
	/// </summary>
	[TemplatePart(Name = "PART_CloseButton", Type = typeof(ButtonBase))]
	public class PaneToolWindow : ToolWindow, IPaneContainer
	{
		#region Constructor

		static PaneToolWindow()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PaneToolWindow), new FrameworkPropertyMetadata(typeof(PaneToolWindow)));
			ToolWindow.UseOSNonClientAreaProperty.OverrideMetadata(typeof(PaneToolWindow), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		}

		internal PaneToolWindow()
		{
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region OnApplyTemplate
		/// <summary>
		/// The caption's close button closes the window, as closing it otherwise does.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			ButtonBase closeButton = this.GetTemplateChild("PART_CloseButton") as ButtonBase;

			if (closeButton != null)
				closeButton.Click += delegate { this.Close(); };
		}
		#endregion //OnApplyTemplate

		#region OnMouseLeftButtonDown
		/// <summary>
		/// A press on the caption begins a drag of the panes; a double-click on it docks them again.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			DependencyObject source = e.OriginalSource as DependencyObject;
			FrameworkElement content = this.Content as FrameworkElement;

			// presses within the panes are theirs
			if (e.Handled || source == null || content == null || Utilities.IsDescendantOf(content, source))
				return;

			if (e.ClickCount == 2)
			{
				XamDockManager manager = XamDockManager.GetDockManager(this);

				if (manager != null)
				{
					manager.ToggleDockedState(content);
					e.Handled = true;
				}
			}
			else
			{
				Window host = LogicalTreeHelper.GetParent(this) as Window;

				// the panes of a window that may dock are dragged; one that only floats is moved
				if (PaneDragManager.Start(content, this, e))
				{
					e.Handled = true;
				}
				else if (host != null)
				{
					host.DragMove();
					e.Handled = true;
				}
			}
		}
		#endregion //OnMouseLeftButtonDown

		#region OnClosed
		/// <summary>
		/// A window the user closed hides its panes, as each pane's own hiding does; showing one of
		/// them shows the window again.
		/// </summary>
		protected override void OnClosed()
		{
			FrameworkElement content = this.Content as FrameworkElement;

			if (content == null)
				return;

			foreach (ContentPane pane in DockManagerUtilities.GetAllPanes(content, PaneFilterFlags.AllVisible))
				pane.Visibility = Visibility.Collapsed;
		}
		#endregion //OnClosed

		#endregion //Base Class Overrides

		#region Methods

		#region RefreshToolWindowState
		/// <summary>
		/// Shows the window while its split pane is visible, and hides it when the split pane is
		/// collapsed (all its panes are hidden or went elsewhere).
		/// </summary>
		internal void RefreshToolWindowState()
		{
			UIElement content = this.Content as UIElement;
			bool isVisible = content != null && content.Visibility == Visibility.Visible;

			this.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;

			XamDockManager manager = XamDockManager.GetDockManager(this);

			// a window the user closed opens again once one of its panes is shown
			if (isVisible && manager != null && LogicalTreeHelper.GetParent(this) == null)
				this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new DockManagerUtilities.MethodInvoker(manager.ShowPendingWindows));
		}
		#endregion //RefreshToolWindowState

		#endregion //Methods

		#region IPaneContainer Members

		IList IPaneContainer.Panes
		{
			get { return this.Content != null ? new object[] { this.Content } : new object[0]; }
		}

		bool IPaneContainer.CanBeRemoved
		{
			get { return this.Content == null; }
		}

		bool IPaneContainer.RemovePane(object pane)
		{
			if (pane == null || pane != this.Content)
				return false;

			this.Content = null;
			return true;
		}

		#endregion //IPaneContainer Members
	}
}
