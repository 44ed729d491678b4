using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Windows.Automation.Peers.DockManager;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// Lays out its panes (<see cref="ContentPane"/>, <see cref="TabGroupPane"/> or nested
	/// <see cref="SplitPane"/> objects) side by side or one above the other, each taking a share of
	/// the space by its <see cref="RelativeSizeProperty"/>, with a <see cref="SplitPaneSplitter"/>
	/// between two visible panes.
	/// </summary>
	[ContentProperty("Panes")]
	public class SplitPane : FrameworkElement, IPaneContainer, IContentPaneContainer
	{
		#region Member Variables

		private ObservableCollection<FrameworkElement> _panes;

		// the panes that are logical and visual children at present
		private List<FrameworkElement> _children = new List<FrameworkElement>();

		// one splitter between two visible panes
		private List<SplitPaneSplitter> _splitters = new List<SplitPaneSplitter>();

		#endregion //Member Variables

		#region Constructor

		static SplitPane()
		{
			UIElement.VisibilityProperty.OverrideMetadata(typeof(SplitPane), new FrameworkPropertyMetadata(KnownBoxes.VisibilityVisibleBox,
				new PropertyChangedCallback(OnVisibilityChanged), new CoerceValueCallback(CoerceVisibility)));

			EventManager.RegisterClassHandler(typeof(SplitPane), DockManagerUtilities.VisibilityChangedEvent, new RoutedEventHandler(OnChildVisibilityChanged));
		}

		/// <summary>
		/// Initializes a new <see cref="SplitPane"/>
		/// </summary>
		public SplitPane()
		{
			this._panes = new ObservableCollection<FrameworkElement>();
			this._panes.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnPanesChanged);

			// an empty split pane is collapsed
			this.CoerceValue(UIElement.VisibilityProperty);
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region ArrangeOverride
		/// <summary>
		/// Arranges the visible panes by their relative sizes, with the splitters between them.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			bool sideBySide = this.SplitterOrientation == Orientation.Vertical;
			List<FrameworkElement> visiblePanes = this.GetVisibleChildren();

			double splitterExtent = this.GetSplitterExtent(sideBySide);
			double available = Math.Max(0, (sideBySide ? finalSize.Width : finalSize.Height) - splitterExtent);
			double totalRelative = GetTotalRelativeSize(visiblePanes, sideBySide);
			double offset = 0;

			for (int i = 0, count = visiblePanes.Count; i < count; i++)
			{
				FrameworkElement pane = visiblePanes[i];
				double extent = GetShare(pane, available, totalRelative, sideBySide);

				pane.Arrange(sideBySide
					? new Rect(offset, 0, extent, finalSize.Height)
					: new Rect(0, offset, finalSize.Width, extent));

				offset += extent;

				if (i < this._splitters.Count && i + 1 < count)
				{
					SplitPaneSplitter splitter = this._splitters[i];
					double thickness = sideBySide ? splitter.DesiredSize.Width : splitter.DesiredSize.Height;

					splitter.PaneBefore = pane;
					splitter.PaneAfter = visiblePanes[i + 1];
					splitter.Arrange(sideBySide
						? new Rect(offset, 0, thickness, finalSize.Height)
						: new Rect(0, offset, finalSize.Width, thickness));

					offset += thickness;
				}
			}

			DockManagerUtilities.InitializePaneFloatingSize(this, this._panes, finalSize);

			return finalSize;
		}
		#endregion //ArrangeOverride

		#region GetVisualChild
		/// <summary>
		/// Returns the pane or splitter at the specified index.
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			if (index < this._children.Count)
				return this._children[index];

			return this._splitters[index - this._children.Count];
		}
		#endregion //GetVisualChild

		#region LogicalChildren
		/// <summary>
		/// Returns the panes.
		/// </summary>
		protected override IEnumerator LogicalChildren
		{
			get { return this._children.GetEnumerator(); }
		}
		#endregion //LogicalChildren

		#region MeasureOverride
		/// <summary>
		/// Measures the visible panes with their share of the space.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			bool sideBySide = this.SplitterOrientation == Orientation.Vertical;
			List<FrameworkElement> visiblePanes = this.GetVisibleChildren();

			foreach (SplitPaneSplitter splitter in this._splitters)
				splitter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			double splitterExtent = this.GetSplitterExtent(sideBySide);
			double availableExtent = sideBySide ? availableSize.Width : availableSize.Height;
			double available = Math.Max(0, availableExtent - splitterExtent);
			double totalRelative = GetTotalRelativeSize(visiblePanes, sideBySide);

			double desiredExtent = splitterExtent;
			double desiredBreadth = 0;

			foreach (FrameworkElement pane in visiblePanes)
			{
				double extent = double.IsPositiveInfinity(availableExtent)
					? double.PositiveInfinity
					: GetShare(pane, available, totalRelative, sideBySide);

				pane.Measure(sideBySide ? new Size(extent, availableSize.Height) : new Size(availableSize.Width, extent));

				desiredExtent += sideBySide ? pane.DesiredSize.Width : pane.DesiredSize.Height;
				desiredBreadth = Math.Max(desiredBreadth, sideBySide ? pane.DesiredSize.Height : pane.DesiredSize.Width);
			}

			return sideBySide ? new Size(desiredExtent, desiredBreadth) : new Size(desiredBreadth, desiredExtent);
		}
		#endregion //MeasureOverride

		#region OnCreateAutomationPeer
		/// <summary>
		/// Returns the <see cref="SplitPaneAutomationPeer"/> of the split pane.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new SplitPaneAutomationPeer(this);
		}
		#endregion //OnCreateAutomationPeer

		#region VisualChildrenCount
		/// <summary>
		/// The number of panes and splitters.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return this._children.Count + this._splitters.Count; }
		}
		#endregion //VisualChildrenCount

		#endregion //Base Class Overrides

		#region Properties

		#region Panes
		/// <summary>
		/// The panes of the split pane: <see cref="ContentPane"/>, <see cref="TabGroupPane"/> and
		/// <see cref="SplitPane"/> objects.
		/// </summary>
		public ObservableCollection<FrameworkElement> Panes
		{
			get { return this._panes; }
		}
		#endregion //Panes

		#region RelativeSize (attached)

		/// <summary>
		/// Identifies the RelativeSize attached dependency property
		/// </summary>
		/// <seealso cref="GetRelativeSize"/>
		/// <seealso cref="SetRelativeSize"/>
		public static readonly DependencyProperty RelativeSizeProperty = DependencyProperty.RegisterAttached("RelativeSize",
			typeof(Size), typeof(SplitPane), new FrameworkPropertyMetadata(new Size(100, 100),
				FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

		/// <summary>
		/// Returns the share of a pane in its split pane: the Width counts when the panes are side by
		/// side, the Height when they are one above the other. A pane gets its value over the sum of
		/// the values of the visible panes.
		/// </summary>
		public static Size GetRelativeSize(DependencyObject d)
		{
			return (Size)d.GetValue(RelativeSizeProperty);
		}

		/// <summary>
		/// Sets the share of a pane in its split pane.
		/// </summary>
		/// <seealso cref="GetRelativeSize"/>
		public static void SetRelativeSize(DependencyObject d, Size value)
		{
			d.SetValue(RelativeSizeProperty, value);
		}

		#endregion //RelativeSize (attached)

		#region SplitterOrientation

		/// <summary>
		/// Identifies the <see cref="SplitterOrientation"/> dependency property
		/// </summary>
		public static readonly DependencyProperty SplitterOrientationProperty = DependencyProperty.Register("SplitterOrientation",
			typeof(Orientation), typeof(SplitPane), new FrameworkPropertyMetadata(Orientation.Vertical,
				FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(OnSplitterOrientationChanged)));

		private static void OnSplitterOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((SplitPane)d).VerifySplitters();
		}

		/// <summary>
		/// The orientation of the splitters: Vertical (the default) puts the panes side by side,
		/// Horizontal one above the other.
		/// </summary>
		public Orientation SplitterOrientation
		{
			get { return (Orientation)this.GetValue(SplitPane.SplitterOrientationProperty); }
			set { this.SetValue(SplitPane.SplitterOrientationProperty, value); }
		}

		#endregion //SplitterOrientation

		#endregion //Properties

		#region Methods

		#region CoerceVisibility
		private static object CoerceVisibility(DependencyObject d, object newValue)
		{
			return DockManagerUtilities.ProcessCoerceVisibility(d, newValue);
		}
		#endregion //CoerceVisibility

		#region GetShare
		private static double GetShare(FrameworkElement pane, double available, double totalRelative, bool sideBySide)
		{
			if (totalRelative <= 0)
				return 0;

			Size relativeSize = GetRelativeSize(pane);
			return available * (sideBySide ? relativeSize.Width : relativeSize.Height) / totalRelative;
		}
		#endregion //GetShare

		#region GetSplitterExtent
		private double GetSplitterExtent(bool sideBySide)
		{
			double extent = 0;

			foreach (SplitPaneSplitter splitter in this._splitters)
				extent += sideBySide ? splitter.DesiredSize.Width : splitter.DesiredSize.Height;

			return extent;
		}
		#endregion //GetSplitterExtent

		#region GetTotalRelativeSize
		private static double GetTotalRelativeSize(List<FrameworkElement> panes, bool sideBySide)
		{
			double total = 0;

			foreach (FrameworkElement pane in panes)
			{
				Size relativeSize = GetRelativeSize(pane);
				total += sideBySide ? relativeSize.Width : relativeSize.Height;
			}

			return total;
		}
		#endregion //GetTotalRelativeSize

		#region GetVisibleChildren
		private List<FrameworkElement> GetVisibleChildren()
		{
			List<FrameworkElement> visible = new List<FrameworkElement>();

			foreach (FrameworkElement pane in this._children)
			{
				if (pane.Visibility != Visibility.Collapsed)
					visible.Add(pane);
			}

			return visible;
		}
		#endregion //GetVisibleChildren

		#region MoveSplitter
		/// <summary>
		/// Moves the border between the two panes of the splitter by <paramref name="delta"/>: the
		/// relative sizes of the two panes are shared out anew, the others keep theirs.
		/// </summary>
		internal void MoveSplitter(SplitPaneSplitter splitter, double delta)
		{
			FrameworkElement before = splitter.PaneBefore;
			FrameworkElement after = splitter.PaneAfter;

			if (before == null || after == null)
				return;

			bool sideBySide = this.SplitterOrientation == Orientation.Vertical;
			double beforeExtent = sideBySide ? before.ActualWidth : before.ActualHeight;
			double afterExtent = sideBySide ? after.ActualWidth : after.ActualHeight;
			double totalExtent = beforeExtent + afterExtent;

			if (totalExtent <= 0)
				return;

			double newBeforeExtent = Math.Max(0, Math.Min(totalExtent, beforeExtent + delta));

			Size beforeRelative = GetRelativeSize(before);
			Size afterRelative = GetRelativeSize(after);

			if (sideBySide)
			{
				double totalRelative = beforeRelative.Width + afterRelative.Width;
				double newBefore = totalRelative * newBeforeExtent / totalExtent;
				SetRelativeSize(before, new Size(newBefore, beforeRelative.Height));
				SetRelativeSize(after, new Size(totalRelative - newBefore, afterRelative.Height));
			}
			else
			{
				double totalRelative = beforeRelative.Height + afterRelative.Height;
				double newBefore = totalRelative * newBeforeExtent / totalExtent;
				SetRelativeSize(before, new Size(beforeRelative.Width, newBefore));
				SetRelativeSize(after, new Size(afterRelative.Width, totalRelative - newBefore));
			}
		}
		#endregion //MoveSplitter

		#region OnChildVisibilityChanged
		private static void OnChildVisibilityChanged(object sender, RoutedEventArgs e)
		{
			SplitPane splitPane = (SplitPane)sender;

			if (e.OriginalSource == splitPane)
				return;

			// a pane shown or collapsed within may show or collapse this one, and changes the splitters
			splitPane.CoerceValue(UIElement.VisibilityProperty);
			splitPane.VerifySplitters();
			splitPane.InvalidateMeasure();
		}
		#endregion //OnChildVisibilityChanged

		#region OnPanesChanged
		private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// the panes that left stop being children
			for (int i = this._children.Count - 1; i >= 0; i--)
			{
				FrameworkElement child = this._children[i];

				if (this._panes.Contains(child))
					continue;

				this._children.RemoveAt(i);
				this.RemoveVisualChild(child);
				this.RemoveLogicalChild(child);
			}

			// the new ones become children
			foreach (FrameworkElement pane in this._panes)
			{
				if (this._children.Contains(pane))
					continue;

				this.AddLogicalChild(pane);
				this.AddVisualChild(pane);
			}

			this._children.Clear();
			this._children.AddRange(this._panes);

			DockManagerUtilities.InitializeCurrentContainer(this._panes, this, e);

			this.CoerceValue(UIElement.VisibilityProperty);
			this.VerifySplitters();
			this.InvalidateMeasure();
		}
		#endregion //OnPanesChanged

		#region OnVisibilityChanged
		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DockManagerUtilities.RaiseVisibilityChanged(d, e);

			// a floating window is shown while its split pane is
			DockManagerUtilities.VerifyOwningToolWindow((FrameworkElement)d);
		}
		#endregion //OnVisibilityChanged

		#region VerifySplitters
		// keeps one splitter between two visible panes
		private void VerifySplitters()
		{
			int needed = Math.Max(0, this.GetVisibleChildren().Count - 1);

			while (this._splitters.Count > needed)
			{
				SplitPaneSplitter splitter = this._splitters[this._splitters.Count - 1];
				this._splitters.RemoveAt(this._splitters.Count - 1);
				this.RemoveVisualChild(splitter);
			}

			while (this._splitters.Count < needed)
			{
				SplitPaneSplitter splitter = new SplitPaneSplitter(this);
				this._splitters.Add(splitter);
				this.AddVisualChild(splitter);
			}

			foreach (SplitPaneSplitter splitter in this._splitters)
				splitter.SetOrientation(this.SplitterOrientation);
		}
		#endregion //VerifySplitters

		#endregion //Methods

		#region IPaneContainer Members

		IList IPaneContainer.Panes
		{
			get { return this._panes; }
		}

		bool IPaneContainer.CanBeRemoved
		{
			get { return DockManagerUtilities.CanBeRemoved(this, this._panes); }
		}

		bool IPaneContainer.RemovePane(object pane)
		{
			return DockManagerUtilities.RemovePane(this._panes, pane);
		}

		#endregion //IPaneContainer Members

		#region IContentPaneContainer Members

		FrameworkElement IContentPaneContainer.ContainerElement
		{
			get { return this; }
		}

		IList<ContentPane> IContentPaneContainer.GetVisiblePanes()
		{
			return DockManagerUtilities.CreateVisiblePaneList(this._panes);
		}

		void IContentPaneContainer.RemoveContentPane(ContentPane pane, bool replaceWithPlaceholder)
		{
			DockManagerUtilities.RemoveContentPane(this._panes, pane, replaceWithPlaceholder);
		}

		void IContentPaneContainer.InsertContentPane(int? newIndex, ContentPane pane)
		{
			DockManagerUtilities.InsertContentPane(this._panes, this, newIndex, pane);
		}

		#endregion //IContentPaneContainer Members
	}
}
