using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Lays out panes around its content: the <see cref="SplitPane"/> objects in <see cref="Panes"/>
	/// are docked on a side, with a <see cref="DockedPaneSplitter"/> on their inner edge, or float in
	/// a <see cref="PaneToolWindow"/>, by their <see cref="InitialLocationProperty"/>. The content,
	/// usually a <see cref="DocumentContentHost"/>, fills the centre.
	/// </summary>
	/// <remarks>
	/// <para class="body">Panes, tab groups and split panes move between docked and floating with
	/// <see cref="ToggleDockedState"/>, and to a side with <see cref="DockPane"/>; where a pane leaves
	/// a place it may go back to, a <see cref="ContentPanePlaceholder"/> keeps that place. A docked
	/// pane that is unpinned (<see cref="ContentPane.IsPinned"/>) becomes a tab in the
	/// <see cref="UnpinnedTabArea"/> on its side. Panes are also docked by dragging them onto the
	/// docking indicators. Ctrl+F6 and Ctrl+Shift+F6 activate the next and previous pane.</para>
	/// </remarks>
	[TemplatePart(Name = "PART_Panel", Type = typeof(DockPanel))]
	public class XamDockManager : ContentControl, IPaneContainer
	{
		#region Member Variables

		private ObservableCollection<SplitPane> _panes;

		// the split panes of Panes that are docked or floating at present
		private List<SplitPane> _attachedPanes = new List<SplitPane>();
		private Dictionary<SplitPane, DockedPaneSplitter> _dockedSplitters = new Dictionary<SplitPane, DockedPaneSplitter>();
		private Dictionary<SplitPane, PaneToolWindow> _toolWindows = new Dictionary<SplitPane, PaneToolWindow>();

		// the docked split panes, the content and the floating windows: the panes of the manager as a container
		private List<object> _containerPanes = new List<object>();

		private DockPanel _panel;

		// the tabs of the unpinned panes on each side, by Dock
		private UnpinnedTabArea[] _unpinnedAreas = new UnpinnedTabArea[4];

		#endregion //Member Variables

		#region Constructor

		static XamDockManager()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDockManager), new FrameworkPropertyMetadata(typeof(XamDockManager)));
		}

		/// <summary>
		/// Initializes a new <see cref="XamDockManager"/>
		/// </summary>
		public XamDockManager()
		{
			this._panes = new ObservableCollection<SplitPane>();
			this._panes.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnPanesChanged);

			// the elements within find their manager through the inherited value
			this.SetValue(DockManagerPropertyKey, this);

			for (int i = 0; i < this._unpinnedAreas.Length; i++)
				this._unpinnedAreas[i] = new UnpinnedTabArea((Dock)i);

			this.Loaded += new RoutedEventHandler(this.OnLoaded);
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region OnApplyTemplate
		/// <summary>
		/// Puts the docked panes into the panel of the new template.
		/// </summary>
		public override void OnApplyTemplate()
		{
			this.RemoveDockedPanesFromPanel();

			base.OnApplyTemplate();

			this._panel = this.GetTemplateChild("PART_Panel") as DockPanel;

			this.ArrangeDockedPanes();
			this.RefreshContainerPanes();
		}
		#endregion //OnApplyTemplate

		#region OnContentChanged
		/// <summary>
		/// The panes of a <see cref="DocumentContentHost"/> that is the content are documents.
		/// </summary>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);

			DocumentContentHost oldHost = oldContent as DocumentContentHost;

			if (oldHost != null)
				oldHost.ClearValue(PaneLocationPropertyKey);

			DocumentContentHost newHost = newContent as DocumentContentHost;

			if (newHost != null)
				newHost.SetValue(PaneLocationPropertyKey, PaneLocation.Document);

			this.RefreshContainerPanes();
		}
		#endregion //OnContentChanged

		#region OnKeyDown
		/// <summary>
		/// Ctrl+F6 activates the next pane, Ctrl+Shift+F6 the previous one: documents among the
		/// documents, the other panes among the other panes.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (e.Handled || e.Key != Key.F6 || (Keyboard.Modifiers & ModifierKeys.Control) == 0)
				return;

			bool next = (Keyboard.Modifiers & ModifierKeys.Shift) == 0;
			ContentPane current = GetContainingPane(Keyboard.FocusedElement as DependencyObject);

			ContentPane pane = current != null
				? DockManagerUtilities.GetNextPreviousPane(current, true, next, this)
				: DockManagerUtilities.GetFirstLastPane(this, next);

			if (pane != null && pane.Activate())
				e.Handled = true;
		}
		#endregion //OnKeyDown

		#endregion //Base Class Overrides

		#region Properties

		#region DockManager (attached)

		private static readonly DependencyPropertyKey DockManagerPropertyKey = DependencyProperty.RegisterAttachedReadOnly("DockManager",
			typeof(XamDockManager), typeof(XamDockManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Identifies the DockManager attached readonly dependency property
		/// </summary>
		/// <seealso cref="GetDockManager"/>
		public static readonly DependencyProperty DockManagerProperty = DockManagerPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns the manager that the element belongs to, also from within a floating window; null
		/// if there is none.
		/// </summary>
		public static XamDockManager GetDockManager(DependencyObject d)
		{
			return (XamDockManager)d.GetValue(DockManagerProperty);
		}

		#endregion //DockManager (attached)

		#region InitialLocation (attached)

		/// <summary>
		/// Identifies the InitialLocation attached dependency property
		/// </summary>
		/// <seealso cref="GetInitialLocation"/>
		/// <seealso cref="SetInitialLocation"/>
		public static readonly DependencyProperty InitialLocationProperty = DependencyProperty.RegisterAttached("InitialLocation",
			typeof(InitialPaneLocation), typeof(XamDockManager), new FrameworkPropertyMetadata(InitialPaneLocation.DockedLeft, new PropertyChangedCallback(OnInitialLocationChanged)));

		// the XAML loader adds a split pane to Panes before it sets the pane's attributes: one that
		// is not shown yet is placed anew by the location it gets
		private static void OnInitialLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SplitPane splitPane = d as SplitPane;
			XamDockManager manager = splitPane != null ? GetDockManager(splitPane) : null;

			if (manager == null || !manager._attachedPanes.Contains(splitPane) || splitPane.IsLoaded)
				return;

			manager.DetachPane(splitPane);
			manager.AttachPane(splitPane);
			manager.ArrangeDockedPanes();
			manager.RefreshContainerPanes();
		}

		/// <summary>
		/// Returns where a split pane of <see cref="Panes"/> is shown when it is added: docked on a
		/// side (DockedLeft is the default) or floating.
		/// </summary>
		public static InitialPaneLocation GetInitialLocation(DependencyObject d)
		{
			return (InitialPaneLocation)d.GetValue(InitialLocationProperty);
		}

		/// <summary>
		/// Sets where a split pane of <see cref="Panes"/> is shown when it is added.
		/// </summary>
		public static void SetInitialLocation(DependencyObject d, InitialPaneLocation value)
		{
			d.SetValue(InitialLocationProperty, value);
		}

		#endregion //InitialLocation (attached)

		#region PaneLocation (attached)

		internal static readonly DependencyPropertyKey PaneLocationPropertyKey = DependencyProperty.RegisterAttachedReadOnly("PaneLocation",
			typeof(PaneLocation), typeof(XamDockManager), new FrameworkPropertyMetadata(PaneLocation.Unknown, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Identifies the PaneLocation attached readonly dependency property. The manager sets it on
		/// its docked split panes, its floating windows and its document host; the panes within
		/// inherit it.
		/// </summary>
		/// <seealso cref="GetPaneLocation"/>
		public static readonly DependencyProperty PaneLocationProperty = PaneLocationPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns where the element is shown; Unknown if it is not within a manager.
		/// </summary>
		public static PaneLocation GetPaneLocation(DependencyObject d)
		{
			return (PaneLocation)d.GetValue(PaneLocationProperty);
		}

		#endregion //PaneLocation (attached)

		#region Panes
		/// <summary>
		/// The root split panes, docked or floating by their <see cref="InitialLocationProperty"/>.
		/// </summary>
		public ObservableCollection<SplitPane> Panes
		{
			get { return this._panes; }
		}
		#endregion //Panes

		#endregion //Properties

		#region Methods

		#region Public Methods

		#region DockPane
		/// <summary>
		/// Docks a pane, tab group or split pane on a side of the manager, in a new split pane that
		/// gets the size of the docked area or floating window it comes from. Containers that it
		/// leaves empty are removed.
		/// </summary>
		/// <param name="pane">A <see cref="ContentPane"/>, <see cref="TabGroupPane"/> or <see cref="SplitPane"/> that is docked or floating.</param>
		/// <param name="side">The side to dock on.</param>
		public void DockPane(FrameworkElement pane, Dock side)
		{
			DockManagerUtilities.ThrowIfNull(pane, "pane");

			if (!(pane is ContentPane || pane is TabGroupPane || pane is SplitPane))
				return;

			if (!DockManagerUtilities.IsDockable(GetPaneLocation(pane)))
				return;

			List<ContentPane> panes = GetPanes(pane);

			if (panes.Count == 0)
				return;

			List<IContentPaneContainer> oldContainers = GetCurrentContainers(panes);
			PaneLocation newLocation = DockManagerUtilities.GetDockedLocation(side);

			SplitPane root = DockManagerUtilities.GetRootSplitPane(pane);
			Size size = root != null ? root.RenderSize : pane.RenderSize;

			SplitPane splitPane;
			IDisposable replacement = null;

			if (pane is ContentPane)
			{
				splitPane = DockManagerUtilities.CreateSplitPane();
				DockManagerUtilities.MovePane((ContentPane)pane, splitPane, null, newLocation);
			}
			else if (pane is TabGroupPane)
			{
				TabGroupPane clone;
				replacement = DockManagerUtilities.Clone((TabGroupPane)pane, newLocation, out clone);
				splitPane = DockManagerUtilities.CreateSplitPane();
				splitPane.Panes.Add(clone);
			}
			else
			{
				replacement = DockManagerUtilities.Clone((SplitPane)pane, newLocation, out splitPane);
			}

			using (replacement)
				this.AddDockedSplitPane(splitPane, newLocation, size);

			DockManagerUtilities.FixPlaceholders(panes);
			DockManagerUtilities.RemoveContainersIfNeeded(oldContainers);
		}
		#endregion //DockPane

		#region ToggleDockedState
		/// <summary>
		/// Floats a docked pane, tab group or split pane, or docks a floating one. A pane goes back
		/// to the place it last had in the other state, which a placeholder kept; where it had none,
		/// it floats in a new window, or is docked on the left. Documents, unpinned panes and panes
		/// that may only float keep their place.
		/// </summary>
		/// <param name="pane">A <see cref="ContentPane"/>, <see cref="TabGroupPane"/> or <see cref="SplitPane"/>.</param>
		public void ToggleDockedState(FrameworkElement pane)
		{
			DockManagerUtilities.ThrowIfNull(pane, "pane");

			if (!(pane is ContentPane || pane is TabGroupPane || pane is SplitPane))
				return;

			PaneLocation location = GetPaneLocation(pane);

			if (!DockManagerUtilities.IsDockable(location))
				return;

			if (DockManagerUtilities.IsFloating(location))
				this.DockToPlaceholders(pane);
			else
				this.FloatPane(pane);
		}
		#endregion //ToggleDockedState

		#endregion //Public Methods

		#region Internal Methods

		#region ForceFocus
		/// <summary>
		/// Gives the manager the keyboard focus, also where it is not focusable.
		/// </summary>
		internal void ForceFocus()
		{
			using (new TempValueReplacement(this, UIElement.FocusableProperty, KnownBoxes.TrueBox))
				this.Focus();
		}
		#endregion //ForceFocus

		#region PinPane
		/// <summary>
		/// Puts an unpinned pane back at the docked place it left.
		/// </summary>
		internal void PinPane(ContentPane pane)
		{
			if (pane.PaneLocation == PaneLocation.Unpinned)
				this.DockToPlaceholders(pane);
		}
		#endregion //PinPane

		#region ShowPendingWindows
		// opens the floating windows that have no window yet, or whose window the user closed
		internal void ShowPendingWindows()
		{
			if (!this.IsLoaded)
				return;

			foreach (PaneToolWindow window in new List<PaneToolWindow>(this._toolWindows.Values))
			{
				if (LogicalTreeHelper.GetParent(window) != null)
					continue;

				// the panes of a split pane declared in XAML were added while it was initializing
				window.RefreshToolWindowState();
				DockManagerUtilities.ShowToolWindow(window, this, false);
			}
		}
		#endregion //ShowPendingWindows

		#region UnpinPane
		/// <summary>
		/// Moves a docked pane into the unpinned tabs on its side; a placeholder keeps its place.
		/// </summary>
		internal void UnpinPane(ContentPane pane)
		{
			PaneLocation location = pane.PaneLocation;

			if (!DockManagerUtilities.IsDocked(location))
				return;

			IContentPaneContainer oldContainer = pane.PlacementInfo.CurrentContainer;
			UnpinnedTabArea area = this._unpinnedAreas[(int)DockManagerUtilities.GetDockedSide(location)];

			DockManagerUtilities.MovePane(pane, area, null, PaneLocation.Unpinned);
			DockManagerUtilities.RemoveContainerIfNeeded(oldContainer);
		}
		#endregion //UnpinPane

		#endregion //Internal Methods

		#region Private Methods

		#region AddDockedSplitPane
		private void AddDockedSplitPane(SplitPane splitPane, PaneLocation location, Size size)
		{
			SetInitialLocation(splitPane, DockManagerUtilities.GetInitialLocation(location));

			Dock side = DockManagerUtilities.GetDockedSide(location);

			if (side == Dock.Left || side == Dock.Right)
			{
				if (size.Width > 0)
					splitPane.Width = size.Width;
			}
			else if (size.Height > 0)
			{
				splitPane.Height = size.Height;
			}

			this._panes.Add(splitPane);
		}
		#endregion //AddDockedSplitPane

		#region ArrangeDockedPanes
		// puts the docked split panes, each followed by its splitter, into the panel ahead of the
		// content, in the order of Panes
		private void ArrangeDockedPanes()
		{
			if (this._panel == null)
				return;

			this.RemoveDockedPanesFromPanel();

			int index = 0;

			// the unpinned tabs lie outermost
			foreach (UnpinnedTabArea area in this._unpinnedAreas)
				this._panel.Children.Insert(index++, area);

			foreach (SplitPane splitPane in this._panes)
			{
				DockedPaneSplitter splitter;

				if (!this._dockedSplitters.TryGetValue(splitPane, out splitter))
					continue;

				this._panel.Children.Insert(index++, splitPane);
				this._panel.Children.Insert(index++, splitter);
			}
		}
		#endregion //ArrangeDockedPanes

		#region AttachPane
		private void AttachPane(SplitPane splitPane)
		{
			PaneLocation location = DockManagerUtilities.ToPaneLocation(GetInitialLocation(splitPane));

			// it finds its manager before it is within it
			splitPane.SetValue(DockManagerPropertyKey, this);

			if (DockManagerUtilities.IsFloating(location))
			{
				PaneToolWindow window = new PaneToolWindow();
				window.SetValue(DockManagerPropertyKey, this);
				window.SetValue(PaneLocationPropertyKey, location);

				// the window is not within the manager, so the panes in it would lose the manager's data
				Binding dataContextBinding = new Binding();
				dataContextBinding.Path = new PropertyPath(FrameworkElement.DataContextProperty);
				dataContextBinding.Source = this;
				window.SetBinding(FrameworkElement.DataContextProperty, dataContextBinding);

				window.Content = splitPane;

				this._toolWindows.Add(splitPane, window);

				window.RefreshToolWindowState();
			}
			else
			{
				splitPane.SetValue(PaneLocationPropertyKey, location);

				Dock side = DockManagerUtilities.GetDockedSide(location);
				DockPanel.SetDock(splitPane, side);

				this._dockedSplitters.Add(splitPane, new DockedPaneSplitter(splitPane, side));
			}
		}
		#endregion //AttachPane

		#region DetachPane
		private void DetachPane(SplitPane splitPane)
		{
			DockedPaneSplitter splitter;

			if (this._dockedSplitters.TryGetValue(splitPane, out splitter))
			{
				this._dockedSplitters.Remove(splitPane);

				if (this._panel != null)
				{
					this._panel.Children.Remove(splitPane);
					this._panel.Children.Remove(splitter);
				}

				splitPane.ClearValue(PaneLocationPropertyKey);
				splitPane.ClearValue(DockPanel.DockProperty);
			}

			splitPane.ClearValue(DockManagerPropertyKey);

			PaneToolWindow window;

			if (this._toolWindows.TryGetValue(splitPane, out window))
			{
				this._toolWindows.Remove(splitPane);

				if (window.Content == splitPane)
					window.Content = null;

				window.Close();
			}
		}
		#endregion //DetachPane

		#region DockToPlaceholders
		// docks the floating or unpinned panes: each goes back to the docked place it left; those that were
		// never docked are docked on the left, with the size of the window they float in
		private void DockToPlaceholders(FrameworkElement pane)
		{
			List<ContentPane> panes = GetPanes(pane);

			if (panes.Count == 0)
				return;

			List<IContentPaneContainer> oldContainers = GetCurrentContainers(panes);
			SplitPane root = DockManagerUtilities.GetRootSplitPane(pane);
			SplitPane newSplitPane = null;

			foreach (ContentPane contentPane in panes)
			{
				ContentPanePlaceholder placeholder = contentPane.PlacementInfo.GetPlaceholder(false);

				if (placeholder != null)
				{
					DockManagerUtilities.MovePane(contentPane, placeholder.Container, null, GetPaneLocation(placeholder));
				}
				else
				{
					if (newSplitPane == null)
						newSplitPane = DockManagerUtilities.CreateSplitPane();

					DockManagerUtilities.MovePane(contentPane, newSplitPane, null, PaneLocation.DockedLeft);
				}
			}

			if (newSplitPane != null)
				this.AddDockedSplitPane(newSplitPane, PaneLocation.DockedLeft, root != null ? root.RenderSize : pane.RenderSize);

			DockManagerUtilities.FixPlaceholders(panes);
			DockManagerUtilities.RemoveContainersIfNeeded(oldContainers);
		}
		#endregion //DockToPlaceholders

		#region FloatPane
		// floats the docked pane, tab group or split pane. Panes that floated before go back to the
		// windows they were in; the others float together in a new window where the pane was. A tab
		// group or split pane none of whose panes floated before floats as a clone of itself.
		private void FloatPane(FrameworkElement pane)
		{
			List<ContentPane> panes = GetPanes(pane);

			if (panes.Count == 0)
				return;

			List<IContentPaneContainer> oldContainers = GetCurrentContainers(panes);
			Point location = this.GetScreenLocation(pane);
			Size size = pane.RenderSize;

			bool floatedBefore = false;

			foreach (ContentPane contentPane in panes)
				floatedBefore |= contentPane.PlacementInfo.GetPlaceholder(true) != null;

			SplitPane root = null;
			IDisposable replacement = null;

			if (floatedBefore || pane is ContentPane)
			{
				foreach (ContentPane contentPane in panes)
				{
					ContentPanePlaceholder placeholder = contentPane.PlacementInfo.GetPlaceholder(true);

					// its window shows again with it
					if (placeholder != null)
					{
						DockManagerUtilities.MovePane(contentPane, placeholder.Container, null, GetPaneLocation(placeholder));
						continue;
					}

					if (root == null)
						root = DockManagerUtilities.CreateSplitPane();

					if (!contentPane.LastFloatingSize.IsEmpty)
						size = contentPane.LastFloatingSize;

					DockManagerUtilities.MovePane(contentPane, root, null, PaneLocation.Floating);
				}
			}
			else if (pane is TabGroupPane)
			{
				TabGroupPane clone;
				replacement = DockManagerUtilities.Clone((TabGroupPane)pane, PaneLocation.Floating, out clone);
				root = DockManagerUtilities.CreateSplitPane();
				root.Panes.Add(clone);
			}
			else
			{
				replacement = DockManagerUtilities.Clone((SplitPane)pane, PaneLocation.Floating, out root);
			}

			if (root != null)
			{
				using (replacement)
				{
					SetInitialLocation(root, InitialPaneLocation.DockableFloating);
					this._panes.Add(root);
				}
			}

			DockManagerUtilities.FixPlaceholders(panes);
			DockManagerUtilities.RemoveContainersIfNeeded(oldContainers);

			PaneToolWindow window = root != null ? ToolWindow.GetToolWindow(root) as PaneToolWindow : null;

			if (window == null)
				return;

			if (size.Width > 0 && size.Height > 0)
			{
				window.Width = size.Width;
				window.Height = size.Height;
			}

			// the new window opens where the pane was
			DockManagerUtilities.MoveToolWindow(window, location);
			DockManagerUtilities.ShowToolWindow(window, this, true);
		}
		#endregion //FloatPane

		#region GetContainingPane
		private static ContentPane GetContainingPane(DependencyObject d)
		{
			while (d != null && !(d is ContentPane))
			{
				DependencyObject parent = null;

				if (d is Visual || d is Visual3D)
					parent = VisualTreeHelper.GetParent(d);

				d = parent ?? LogicalTreeHelper.GetParent(d);
			}

			return (ContentPane)d;
		}
		#endregion //GetContainingPane

		#region GetCurrentContainers
		internal static List<IContentPaneContainer> GetCurrentContainers(List<ContentPane> panes)
		{
			List<IContentPaneContainer> containers = new List<IContentPaneContainer>(panes.Count);

			foreach (ContentPane pane in panes)
				containers.Add(pane.PlacementInfo.CurrentContainer);

			return containers;
		}
		#endregion //GetCurrentContainers

		#region GetPanes
		// the pane itself, or the visible panes within a tab group or split pane
		internal static List<ContentPane> GetPanes(FrameworkElement pane)
		{
			ContentPane contentPane = pane as ContentPane;

			if (contentPane != null)
				return new List<ContentPane>(new ContentPane[] { contentPane });

			return DockManagerUtilities.GetAllPanes(pane, PaneFilterFlags.AllVisible);
		}
		#endregion //GetPanes

		#region GetScreenLocation
		// the screen position of the element in device independent units; NaN when it is not shown
		private Point GetScreenLocation(FrameworkElement element)
		{
			Visual visual = element;
			PresentationSource source = PresentationSource.FromVisual(element);

			if (source == null)
			{
				visual = this;
				source = PresentationSource.FromVisual(this);
			}

			if (source == null || source.CompositionTarget == null)
				return new Point(double.NaN, double.NaN);

			Point devicePoint = visual.PointToScreen(new Point());
			return source.CompositionTarget.TransformFromDevice.Transform(devicePoint);
		}
		#endregion //GetScreenLocation

		#region OnLoaded
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.ShowPendingWindows();
		}
		#endregion //OnLoaded

		#region OnPanesChanged
		private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			DockManagerUtilities.SynchronizeChildren(this._panes, this._attachedPanes, this.DetachPane, this.AttachPane);

			this.ArrangeDockedPanes();
			this.RefreshContainerPanes();

			// a window added while the manager is shown opens once the change is done
			if (this.IsLoaded)
				this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new DockManagerUtilities.MethodInvoker(this.ShowPendingWindows));
		}
		#endregion //OnPanesChanged

		#region RefreshContainerPanes
		private void RefreshContainerPanes()
		{
			this._containerPanes.Clear();

			foreach (SplitPane splitPane in this._panes)
			{
				if (this._dockedSplitters.ContainsKey(splitPane))
					this._containerPanes.Add(splitPane);
			}

			if (this.Content is IPaneContainer)
				this._containerPanes.Add(this.Content);

			foreach (SplitPane splitPane in this._panes)
			{
				PaneToolWindow window;

				if (this._toolWindows.TryGetValue(splitPane, out window))
					this._containerPanes.Add(window);
			}
		}
		#endregion //RefreshContainerPanes

		#region RemoveDockedPanesFromPanel
		private void RemoveDockedPanesFromPanel()
		{
			if (this._panel == null)
				return;

			foreach (UnpinnedTabArea area in this._unpinnedAreas)
				this._panel.Children.Remove(area);

			foreach (KeyValuePair<SplitPane, DockedPaneSplitter> pair in this._dockedSplitters)
			{
				this._panel.Children.Remove(pair.Key);
				this._panel.Children.Remove(pair.Value);
			}
		}
		#endregion //RemoveDockedPanesFromPanel

		#endregion //Private Methods

		#endregion //Methods

		#region IPaneContainer Members

		IList IPaneContainer.Panes
		{
			get { return this._containerPanes; }
		}

		bool IPaneContainer.CanBeRemoved
		{
			get { return DockManagerUtilities.CanBeRemoved(this, this._containerPanes); }
		}

		bool IPaneContainer.RemovePane(object pane)
		{
			// the manager removes its root split panes and floating windows, never its content
			SplitPane splitPane = pane as SplitPane;
			PaneToolWindow window = pane as PaneToolWindow;

			if (window != null)
			{
				foreach (KeyValuePair<SplitPane, PaneToolWindow> pair in this._toolWindows)
				{
					if (pair.Value == window)
						splitPane = pair.Key;
				}
			}

			return DockManagerUtilities.RemovePane(this._panes, splitPane);
		}

		#endregion //IPaneContainer Members
	}
}
