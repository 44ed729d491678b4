using System;
using System.Windows;
using Infragistics.Windows.Virtualization;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.Windows.Helpers;
using System.Diagnostics;
using System.Windows.Documents;
using Infragistics.Shared;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.DataPresenter
{
	#region GridViewPanel Class

	/// <summary>
	/// Panel which presents a columnar view of the data presented in a <see cref="RecordListControl"/>.
	/// </summary>
	/// <remarks>
	/// <para class="body">Handles the layout of the single <see cref="Record"/> instance which forms
	/// the root of the record collection hierarchy associated with its parent <see cref="RecordListControl"/>.</para>
	/// </remarks>
	public sealed class GridViewPanel : RecyclingItemsPanel, IScrollInfo, IViewPanel, IWeakEventListener, IDeferredScrollPanel
	{
		#region Member Variables

		/// <summary>
		/// Defaults to true, as a boxed value.
		/// </summary>
		internal static readonly DependencyProperty DisplayNestedContentProperty =
			DependencyProperty.Register("DisplayNestedContent",
				typeof(bool),
				typeof(GridViewPanel),
				new FrameworkPropertyMetadata(KnownBoxes.TrueBox));

		/// <summary>
		/// Identifies the <see cref="ViewSettings"/> dependency property.
		/// </summary>
		/// <value>Identifies the <see cref="ViewSettings"/> dependency property.</value>
		/// <seealso cref="ViewSettings"/>
		public static readonly DependencyProperty ViewSettingsProperty =
			DependencyProperty.Register("ViewSettings",
				typeof(GridViewSettings),
				typeof(GridViewPanel),
				new FrameworkPropertyMetadata(null, new CoerceValueCallback(GridViewPanel.OnCoerceViewSettings)));

		// ScrollInfo related fields
		internal class ScrollData
		{
			/// <summary>
			/// _offset is a record position along the orientation and a pixel offset across it.
			/// _extent and _viewport use the same units.
			/// </summary>
			internal ScrollViewer _scrollOwner;
			internal Size _extent = new Size(0, 0);
			internal Size _viewport = new Size(0,0);
			internal Vector _offset = new Vector(0,0);
			/// <summary>
			/// These are the values the scrollbar sees. Along the orientation they may be estimated
			/// and padded, while _extent and _viewport stay exact.
			/// </summary>
			internal Size _extentForScrollbar = new Size(0,0);
			internal Size _viewportForScrollbar = new Size(0,0);
			internal double _averageHeightOfRecords;
			internal double _highestRecordDisplayed;
			internal bool _isLastRecordInView;
			internal bool _hasOffsetChanged;
			internal bool _canHorizontallyScroll;
			internal bool _canVerticallyScroll;
			internal ToolTip _scrollTip;
			internal bool _isInDeferredDrag;
			internal double _deferredDragOffset;

			internal void InitializeScrollTip(Record topRecord)
			{
				if (this._scrollTip != null)
				{
					var items = new List<RecordScrollTipInfo>();
					items.Add(RecordScrollTipInfo.Create(topRecord));					

					this._scrollTip.DataContext = items;
					this._scrollTip.Content = _scrollTip.DataContext;
					this._scrollTip.IsOpen = true;
				}
			}

			public ScrollData()
			{
			}

			internal void Reset()
			{
				this._offset = new Vector();
				this._extent = new Size();
				this._viewport = new Size();
				this._extentForScrollbar = new Size();
				this._viewportForScrollbar = new Size();
				// The scroll owner and scroll permission flags are kept. The record size average
				// is not reset here.
				this._isLastRecordInView = false;
			}
		}

		private ScrollData _scrollingData = null;

		// Queued bottom record verification to deal with streaming records after the fact.
		private DispatcherOperation _queuedBottomRecordVerification = null;

		/// <summary>
		/// When this variable is non-null, we need to adorn the root panel with a header record presenter.
		/// </summary>
		private FieldLayout _fieldLayoutForHeaderRecordInAdorner = null;

		/// <summary>
		/// The item index of the first scrollable record child - before arranging.
		/// </summary>
		private int _firstVisualScrollableItemIndex = 0;

		/// <summary>
		/// The item index of the first fixed top record child - before arranging.
		/// </summary>
		private int _firstVisualTopFixedItemIndex = 0;

		/// <summary>
		/// The item index of the first fixed bottom record child - before arranging.
		/// </summary>
		private int _firstVisualBottomFixedItemIndex = 0;

		private int _visibleItemCount = 0;

		/// <summary>
		/// The candidate top position is used only while _useScrollPositionCandidate is set, for
		/// layout probes.
		/// </summary>
		private int _scrollPositionCandidate;
		/// <summary>
		/// This is the highest overall scroll position shown, and -1 when it is unknown.
		/// </summary>
		private int _scrollPositionOfLastVisibleRecord;
		private Size _lastMeasureConstraint = new Size(0, 0);

		private ScrollData _cachedScrollDataFromMeasure;

		/// <summary>
		/// This variable is only used if we are the root panel.  It represents the available scroll extent, in the orientation direction, not being 
		/// utilized by the fixed top and bottom records and the header.
		/// </summary>
		private double _cachedRemainingAvailableExtentFromMeasure;

		private int _lastViewportHeight;

		private int _lastViewportWidth;

		private int _offsetWithinListForTopFixedRecords = 0;
		private int _offsetWithinListForBottomFixedRecords = 0;
		private int _offsetWithinListForScrollableRecords = 0;

		private int _lastOverallScrollPosition = 0;

		private int _lastOverallScrollCount = 0;

		private int _numberOfScrollableRecordsToLayout = 0;

		private bool _setOffsetTriggeredByPageBack;
		private bool _useScrollPositionCandidate;
		private bool _recordsInViewChanged;
		private bool _lastOrientationWasVertical;
		private bool _isLastScrollableRecordFullyInView;
		private bool _isScrollPositionCandidateFullyInView;
		private bool _isProcessingBottomRecordVerification;
		private bool _isRootPanelInInfiniteContainer;
		private GridViewPanelAdorner _gridViewPanelAdorner;
		private RecordListControl _recordListControl;

		private double _extentUsedByFixedRecordsOnTop;
		private double _extentUsedByFixedRecordsOnBottom;
		private double _extentUsedByHeaderRecords;

		private Size _lastBottomRecordVerificationAvailableSize = new Size(0, 0);

		private double _widthInInfiniteContainer;
		private double _heightInInfiniteContainer;

		/// <summary>
		/// Keeps track of whether we're hooking up for IWeakEventListener using the RecordManager.
		/// </summary>
		private bool _isRecordManagerWeakEventListenerHookedUp;

		private GridViewSettings _viewSettings;
		private DataPresenterBase _dataPresenter;
		private GridViewPanel _rootPanel;
		private bool _isHidingRecord;

        private double _lastScrollableExtentUsedInMeasureOnRootPanel;

        private double _lastBottomRecordVerificationScrollPos;

		#endregion //Member Variables

		#region Constructor
        /// <summary>
        /// Initializes a new <see cref="GridViewPanel"/>
        /// </summary>
        public GridViewPanel()
        {
        } 
		#endregion //Constructor

		#region Base class overrides

			#region HasLogicalOrientation

		/// <summary>
		/// Returns true.
		/// </summary>
		protected override bool HasLogicalOrientation
		{
			get { return true; }
		}

			#endregion //HasLogicalOrientation	

			#region LogicalOrientation
		/// <summary>
		/// <see cref="GridViewSettings.Orientation"/>
		/// </summary>
		protected override Orientation LogicalOrientation
		{
			get
			{
				GridViewSettings vs = this.ViewSettings;
				if (vs == null)
					return Orientation.Vertical;
				return vs.Orientation;
			}
		} 
			#endregion //LogicalOrientation	

			#region TotalVisibleGeneratedItems
		/// <summary>
		/// How many contiguous item containers before the end are considered to have been realized.
		/// </summary>
		protected override int TotalVisibleGeneratedItems
		{
			get
			{
				ViewableRecordCollection records = this.ViewableRecords;

				if (records == null)
					return 0;

				// This counts the records laid out plus the fixed records, less those scrolled out
				// of the fixed bands, and caps the result at the last item index. For example, 10
				// scrollable, 2 top fixed and 1 special bottom with no offsets gives 13.
				return Math.Min(TotalItems - 1, _numberOfScrollableRecordsToLayout + records.CountOfFixedRecordsOnTop + records.CountOfSpecialRecordsOnBottom - (_offsetWithinListForTopFixedRecords + _offsetWithinListForBottomFixedRecords));
			}
		} 
			#endregion //TotalVisibleGeneratedItems	
    
			#region ArrangeOverride
		/// <summary>
		/// Positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			base.ArrangeOverride(finalSize);

			GridViewSettings settings = this.ViewSettings;

			if (settings == null)
				return finalSize;

			bool isVertOrientation = settings.Orientation == Orientation.Vertical;

			Rect arrangeRect = new Rect(finalSize);

			double extentUsedByLastItem = 0;
			bool isAutoFit = this.DataPresenter != null ? this.DataPresenter.AutoFitResolved : false;

			Rect revisedBounds = new Rect();

			Rect revisedBoundsBottom = Rect.Empty;

			ViewableRecordCollection records = this.ViewableRecords;

			if (records == null)
				return finalSize;


			int countOfTopFixedRecordsOnTop = records.CountOfFixedRecordsOnTop;
			int countOfTopFixedRecordsOnBottom = records.CountOfFixedRecordsOnBottom;

			int totalRecords = records.Count;

			// This is the number of top fixed records still shown after the fixed band has
			// scrolled. For example, 3 fixed with 1 scrolled away leaves 2.
			int countOfTotalTopFixedRecordsOnTop = Math.Max(0, countOfTopFixedRecordsOnTop - this._offsetWithinListForTopFixedRecords);
			int countOfTotalTopFixedRecordsOnBottom = Math.Max(0, countOfTopFixedRecordsOnBottom - this._offsetWithinListForBottomFixedRecords);

			// Initialize the arrange rectangle to the beginning
			if (isVertOrientation)
			{
				if (!isAutoFit)
				{
					// The horizontal offset is in pixels, so children are shifted left by it.
					// Autofit never scrolls across the orientation, so it skips the shift.
					arrangeRect.X = -1 * ScrollingData._offset.X;
				}

				// Records start after the extent reserved for the separate header, which is drawn
				// in the adorner rather than as a child.
				arrangeRect.Y = this._extentUsedByHeaderRecords;
			}
			else
			{
				arrangeRect.X = this._extentUsedByHeaderRecords;

				if (!isAutoFit)
				{
					arrangeRect.Y = -1 * ScrollingData._offset.Y;
				}
			}

			// Fields fixed near keep the place they have when not scrolled across, and fields fixed
			// far come to the far edge of the viewport: the offsets are inherited by the cell panels
			// of the records and the header, which move the fixed fields' elements by them.
			if (this.IsRootPanel)
			{
				ScrollData sd = this._cachedScrollDataFromMeasure ?? ScrollingData;
				double near = isAutoFit ? 0 : isVertOrientation ? ScrollingData._offset.X : ScrollingData._offset.Y;
				double far = isAutoFit ? 0 : Math.Min(0, near - (isVertOrientation ? sd._extent.Width - sd._viewport.Width : sd._extent.Height - sd._viewport.Height));

				this.SetValue(VirtualizingDataRecordCellPanel.NearFixedFieldOffsetProperty, isVertOrientation ? new Vector(near, 0) : new Vector(0, near));
				this.SetValue(VirtualizingDataRecordCellPanel.FarFixedFieldOffsetProperty, isVertOrientation ? new Vector(far, 0) : new Vector(0, far));
			}


			IList children = this.ChildElements;
			int count = children.Count;

			Stack<UIElement> bottomFixedChildren = null;
			Record firstScrollableRecordProcessed = null;

			for (int i = 0; i < count; i++)
			{
				UIElement child = children[i] as System.Windows.UIElement;

				int generatedIndex = this.GetGeneratedIndexFromChildIndex(i);

				// Each child is placed by its generated item index into one of three bands: top
				// fixed, scrollable or bottom fixed. Anything outside these bands is hidden.
				if (countOfTotalTopFixedRecordsOnTop > 0 &&
				   (generatedIndex >= this._firstVisualTopFixedItemIndex && generatedIndex < this._firstVisualTopFixedItemIndex + countOfTotalTopFixedRecordsOnTop))
					extentUsedByLastItem = this.ArrangeHelper(child, isVertOrientation, false, extentUsedByLastItem, isAutoFit, finalSize, ref arrangeRect);
				else if (generatedIndex >= this._firstVisualScrollableItemIndex && generatedIndex < this._firstVisualScrollableItemIndex + this._numberOfScrollableRecordsToLayout)
				{
					if (firstScrollableRecordProcessed == null)
					{
						RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(child);

						if (rp != null)
							firstScrollableRecordProcessed = rp.Record;
					}

					extentUsedByLastItem = this.ArrangeHelper(child, isVertOrientation, false, extentUsedByLastItem, isAutoFit, finalSize, ref arrangeRect);
				}
				else if (generatedIndex >= this._firstVisualBottomFixedItemIndex &&
					 generatedIndex < this._firstVisualBottomFixedItemIndex + countOfTotalTopFixedRecordsOnBottom)
				{
					// Bottom fixed children are stacked so they pop in reverse order. They are
					// then placed from the panel's far edge inward, and the last record ends up
					// against the edge.
					if (bottomFixedChildren == null)
						bottomFixedChildren = new Stack<UIElement>();

					bottomFixedChildren.Push(child);
				}
				else
				{
					RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(child);
					if (rp != null)
					{
						// Hiding the record must not be reported to the parent as a desired size change.
						bool isHidingRecord = this._isHidingRecord;
						
						this._isHidingRecord = true;
						try
						{
							rp.IsArrangedInView = false;
							rp.TreatAsCollapsed = true;
						}
						finally
						{
							this._isHidingRecord = isHidingRecord;
						}
					}
					else
					{
						// Arrange the element far out of view rather than collapsing it, which would force
						// a constant layout process.
						//
						Size desiredSize = child.DesiredSize;
						// The position is a multiple of the panel size, so it is off-screen for
						// any panel size.
						child.Arrange(new Rect(new Point(-10000 * finalSize.Width, -10000 * finalSize.Height), desiredSize));
					}
				}

				revisedBounds.Union(arrangeRect);

			}

			// If there are bottom fixed records then arrange them
			if (bottomFixedChildren != null)
			{
				Point startingPoint;

				// Initialize the arrange rectangle to the end
				if (isVertOrientation)
				{
					startingPoint = new Point(0, finalSize.Height);

					if (!isAutoFit)
					{
						startingPoint.X = -1 * ScrollingData._offset.X;
					}
				}
				else
				{
					startingPoint = new Point(finalSize.Width, 0);

					if (!isAutoFit)
					{
						startingPoint.Y = -1 * ScrollingData._offset.Y;
					}
				}

				// The rectangle starts at the far edge. ArrangeHelper subtracts each child's size
				// before placing it, so the first child popped ends flush with the edge.
				Rect bottomFixedArrangeRect = new Rect(startingPoint, finalSize);

				extentUsedByLastItem = 0;

				// Process the stack
				while (bottomFixedChildren.Count > 0)
				{
					UIElement child = bottomFixedChildren.Pop();

					extentUsedByLastItem = this.ArrangeHelper(child, isVertOrientation, true, extentUsedByLastItem, isAutoFit, finalSize, ref bottomFixedArrangeRect);

					if (revisedBoundsBottom.IsEmpty)
						revisedBoundsBottom = bottomFixedArrangeRect;
					else
						revisedBoundsBottom.Union(bottomFixedArrangeRect);

					revisedBounds.Union(bottomFixedArrangeRect);
				}				
			}

			// Verify the scroll position is up to date, but only if we are the root panel.
			if (this.IsRootPanel && this._cachedScrollDataFromMeasure != null && count > 0)
			{
				// The height is trimmed to the top of the first bottom fixed record, so scrollable
				// records hidden behind the fixed band do not count as visible.
				Size availableScrollSize = finalSize;

				if (!revisedBoundsBottom.IsEmpty)
					availableScrollSize.Height = Math.Max(0, revisedBoundsBottom.Top);

				// This walks the last visible position back until its record is actually on screen
				// within the space above any bottom fixed records.
				bool verifiedLastScrollableRecord = this.VerifyScrollPositionOfLastVisibleRecord(availableScrollSize);

				// While a candidate top position is being probed, the real scroll data is left
				// alone and only the candidate's visibility is recorded.
				if (!this._useScrollPositionCandidate)
				{
					Size adjustedExtent;

					int maxScrollPositionOfLastVisibleRecordFound = _scrollPositionOfLastVisibleRecord;

					int maxScrollPositionOfLastVisibleRecordPossible;

					int existingOffsetInOrientationSense = this.EffectiveScrollPosition;

					if (verifiedLastScrollableRecord)
					{
						if (countOfTopFixedRecordsOnBottom > 0)
							maxScrollPositionOfLastVisibleRecordPossible =
								records[totalRecords - (1 + countOfTotalTopFixedRecordsOnBottom)].OverallScrollPosition;
						else
							maxScrollPositionOfLastVisibleRecordPossible = this.ViewPanelInfo.OverallScrollCount - 1;

						// Also verify whether the maximum scrollable record is in view
						this._isLastScrollableRecordFullyInView = maxScrollPositionOfLastVisibleRecordFound >=
							 maxScrollPositionOfLastVisibleRecordPossible && !(maxScrollPositionOfLastVisibleRecordFound <
							 GetLastAbsoluteScrollableRecordScrollPos());
					}
					else
						this._isLastScrollableRecordFullyInView = false;

					if (isVertOrientation)
					{
						// Rows in view are counted from the first visible position to the last
						// visible position. With a first visible position of 5 and a last of 14,
						// that is 10 rows. The count is never less than 1.
						int visibleRows = Math.Max(1, maxScrollPositionOfLastVisibleRecordFound - existingOffsetInOrientationSense + 1);

						// If the last visible record isn't totally in view then reduce the rows by 1
						//
						if (revisedBounds.Height > finalSize.Height && maxScrollPositionOfLastVisibleRecordFound < this._cachedScrollDataFromMeasure._viewport.Height - 1)
							visibleRows--;

						// While measure left unused space, the viewport is not allowed to shrink
						// below its previous size. This stops the scrollbar thumb from jittering
						// as the count is re-estimated.
						if (this._cachedRemainingAvailableExtentFromMeasure > 0)
							visibleRows = Math.Max(visibleRows, this._lastViewportHeight);

						this._lastViewportHeight = visibleRows;

						adjustedExtent = new Size(this._cachedScrollDataFromMeasure._viewport.Width, (double)visibleRows);
					}
					else
					{
						// The same count applies to columns in horizontal orientation, for example
						// 10 columns from position 5 to 14.
						int visibleCols = Math.Max(1, maxScrollPositionOfLastVisibleRecordFound - existingOffsetInOrientationSense + 1);

						// If the last visible record isn't totally in view then reduce the columns by 1
						//
						if (revisedBounds.Width > finalSize.Width && maxScrollPositionOfLastVisibleRecordFound < this._cachedScrollDataFromMeasure._viewport.Width - 1)
							visibleCols--;

						if (this._cachedRemainingAvailableExtentFromMeasure > 0)
							visibleCols = Math.Max(visibleCols, this._lastViewportWidth);

						this._lastViewportWidth = visibleCols;

						adjustedExtent = new Size((double)visibleCols, this._cachedScrollDataFromMeasure._viewport.Height);
					}

					// verify the scroll data using this adjusted extent in the visible scrollable direction
					this.VerifyScrollData(this._cachedScrollDataFromMeasure._extent, adjustedExtent, this._cachedScrollDataFromMeasure._offset, availableScrollSize);

					// Bottom verification is posted only when at least one scrollable record was
					// actually arranged.
					if (firstScrollableRecordProcessed != null)
						PostBottomRecordVerification(availableScrollSize);

				}
				else if (verifiedLastScrollableRecord)
				{
					int maxScrollPositionOfLastVisibleRecordFound = this._scrollPositionOfLastVisibleRecord;
					int maxScrollPositionOfLastVisibleRecordPossible;

					if (countOfTopFixedRecordsOnBottom > 0)
						maxScrollPositionOfLastVisibleRecordPossible =
							records[totalRecords - (1 + countOfTotalTopFixedRecordsOnBottom)].OverallScrollPosition;
					else
						maxScrollPositionOfLastVisibleRecordPossible = this.ViewPanelInfo.OverallScrollCount - 1;

					// While probing, this records whether the candidate top position would show
					// the last scrollable record in full.
					// WillLastRecordBeVisibleForGivenTopRecordIndex returns this value.
					this._isScrollPositionCandidateFullyInView = maxScrollPositionOfLastVisibleRecordFound >=
						 maxScrollPositionOfLastVisibleRecordPossible && !(maxScrollPositionOfLastVisibleRecordFound <
						 GetLastAbsoluteScrollableRecordScrollPos());
				}
				else
					this._isScrollPositionCandidateFullyInView = false;

			}
			else if (this.IsRootPanel && this._cachedScrollDataFromMeasure != null && count < 1)
			{
				// There are no children so reset the scroll data in the orientation direction

				ScrollData curScrollData = this.ScrollingData;
				ScrollData cachedScrollData = _cachedScrollDataFromMeasure;

				if (isVertOrientation)
				{
					// With no children, the extent and viewport in the orientation are both 1, so
					// the scrollbar has nothing to scroll. The other direction keeps the values
					// from measure.
					curScrollData._viewportForScrollbar.Height = 1;
					curScrollData._viewport.Height = 1;
					curScrollData._extentForScrollbar.Height = 1;
					curScrollData._extent.Height = 1;

					curScrollData._extentForScrollbar.Width = cachedScrollData._extent.Width;
					curScrollData._extent.Width = cachedScrollData._extent.Width;

					curScrollData._viewportForScrollbar.Width = cachedScrollData._viewport.Width;
					curScrollData._viewport.Width = cachedScrollData._viewport.Width;
				}
				else
				{
					curScrollData._viewportForScrollbar.Width = 1;
					curScrollData._extentForScrollbar.Width = 1;
					curScrollData._extentForScrollbar.Height = cachedScrollData._extent.Height;
					curScrollData._extent.Height = cachedScrollData._extent.Height;

					curScrollData._viewportForScrollbar.Height = cachedScrollData._viewport.Height;
					curScrollData._viewport.Height = cachedScrollData._viewport.Height;
				}

				this.OnScrollInfoChange();
			}

			// This is done to notify the datapresenter that the records in view have changed.
			//
			if (this._recordsInViewChanged)
			{
				// The flag is cleared before the data presenter is notified, so a change raised
				// during the notification is picked up by the next arrange.
				this._recordsInViewChanged = false;

				IViewPanelInfo pi = this.ViewPanelInfo;
				if (pi != null)
				{
					pi.OnRecordsInViewChanged();
				}
			}


			return finalSize;
		} 
			#endregion //ArrangeOverride	
    
			#region GetCanCleanupItem
		/// <summary>
		/// Returns whether items at index provided can be removed from the collection of children.
		/// </summary>
		/// <param name="itemIndex">Index of the item in question.</param>
		/// <returns>false if the item container shouldn't be cleaned up.</returns>
		protected override bool GetCanCleanupItem(int itemIndex)
		{
			RecordListControl itemsControl = this.RecordListControl;

			int count = itemsControl.Items.Count;

			// An index outside the items is not a record this panel needs to keep, so it may be
			// cleaned up.
			if (itemIndex < 0 || itemIndex >= count)
				return true;

			Record record = itemsControl.Items[itemIndex] as Record;

			// Don't clean up the fixed or special records
			if (record.IsFixed || record.IsSpecialRecord)
				return false;

			return true;
		} 
			#endregion //GetCanCleanupItem	
  
			#region GetVisualChild
		/// <summary>
		/// Overridden. Re-routes to generated children collection.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <returns>Child item at given index.</returns>
		protected override Visual GetVisualChild(int index)
		{
			return base.GetVisualChild(index);
		} 
			#endregion //GetVisualChild	
    
			#region MeasureOverride
		/// <summary>
		/// Determines the size of the <see cref="UIElement"/> derived class.
		/// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement"/>-derived class.
		/// </summary>
		/// <param name="availableSize">The available size that the parent element can give to the child elements.</param>
		/// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			GridViewSettings settings = this.ViewSettings;
			// Without settings the panel cannot tell its orientation, so it asks for the minimum
			// non-zero size.
			if (settings == null)
				return new Size(1, 1);

			if (this._gridViewPanelAdorner == null)
				this.InitializeAdorner();

			Size constraint = availableSize;

			bool isVertOrientation = settings.Orientation == Orientation.Vertical;
			bool isRootPanel = this.IsRootPanel;
			// This is recomputed on every measure, because the container's constraint can change
			// between passes.
			this._isRootPanelInInfiniteContainer = false;

			if (isRootPanel)
			{
				if (double.IsInfinity(availableSize.Width))
				{
					this._widthInInfiniteContainer = this.WidthInfiniteContainersResolved;

					if (!isVertOrientation)
						this._isRootPanelInInfiniteContainer = true;
				}
				else
					this._widthInInfiniteContainer = 0;

				if (double.IsInfinity(availableSize.Height))
				{
					this._heightInInfiniteContainer = this.HeightInfiniteContainersResolved;

					// The root counts as inside an infinite container only when the infinite
					// direction is the one records stack in.
					if (isVertOrientation)
						this._isRootPanelInInfiniteContainer = true;
				}				
				else
					this._heightInInfiniteContainer = 0;
			}
			else if (this.RootPanel == null)
			{
				// Try to measure again once the layout has been updated and the root panel is available
				//
				EventHandler handler = new EventHandler(OnLayoutUpdated);
				// The handler is removed before being added, so repeated measures before the root
				// panel appears attach it only once.
				this.LayoutUpdated -= handler;
				this.LayoutUpdated += handler;	
				
				return new Size(1, 1);
			}

			// convert available infinity to the infinite container dimension
			double adjustedAvailableNonInfCoord = double.IsInfinity(availableSize.Width) ? this.WidthInfiniteContainersResolved : availableSize.Width;
			double adjustedAvailableOrientCoord = double.IsInfinity(availableSize.Height) ? this.HeightInfiniteContainersResolved : availableSize.Height;

			availableSize = new Size(adjustedAvailableNonInfCoord, adjustedAvailableOrientCoord);

			IViewPanelInfo viewPanelInfo = this.ViewPanelInfo;

			int targetScrollIndex;
			double availableExtent;

			// Nested panels use the constraint of the root panel
			Size overallConstraint = isRootPanel ? availableSize : this.RootPanel._lastMeasureConstraint;

			Size constraintAvailableForRecords = overallConstraint;

			int totalItems = this.RecordListControl != null && this.RecordListControl.HasItems ? this.RecordListControl.Items.Count : 0;

			ViewableRecordCollection records = this.ViewableRecords;

			if (records == null)
				return new Size(1, 1);

			Record parentRecord = records.RecordCollection.ParentRecord;

			// Records below a collapsed ancestor are not ready to be laid out
			if (parentRecord != null && parentRecord.HasCollapsedAncestor)
				return new Size(1, 1);
			
			if (totalItems > 0)
			{
				Record firstRecord = records[0];
				totalItems = records.Count;
			}

			int overallScrollCount = viewPanelInfo.OverallScrollCount;

			if (isRootPanel)
			{
				this._lastMeasureConstraint = availableSize;

				// A new scroll count or a pending bottom verification makes the last visible
				// position unknown. Resetting it to -1 lets record generation find it again from 0
				// upward.
				if (this._lastOverallScrollCount != overallScrollCount || this._isProcessingBottomRecordVerification)
					this._scrollPositionOfLastVisibleRecord = -1;
			}

			this._lastOverallScrollCount = overallScrollCount;

			if (isVertOrientation)
			{
				// Records get infinite space in the orientation, so each reports its natural
				// extent. The space still left is tracked separately as the available extent.
				constraintAvailableForRecords.Height = double.PositiveInfinity;

				if (this.RootPanel.IsScrolling && this.RootPanel.CanHorizontallyScroll)
					constraintAvailableForRecords.Width = double.PositiveInfinity;

				// The scroll offset is turned into a whole record position between 0 and the last
				// scroll position. Infinity maps to the matching end of that range.
				targetScrollIndex = this.IsScrolling ? this.NormalizeScrollOffset(this.ScrollingData._offset.Y, overallScrollCount - 1) : 0;
				availableExtent = overallConstraint.Height;
			}
			else
			{
				constraintAvailableForRecords.Width = double.PositiveInfinity;

				if (this.RootPanel.IsScrolling && this.RootPanel.CanVerticallyScroll)
					constraintAvailableForRecords.Height = double.PositiveInfinity;

				targetScrollIndex = this.IsScrolling ? this.NormalizeScrollOffset(this.ScrollingData._offset.X, overallScrollCount - 1) : 0;
				availableExtent = overallConstraint.Width;
			}

			// The old band offsets and counts are compared after this pass to decide whether the
			// records in view changed.
			int oldOffsetWithinListForTopFixedRecords = this._offsetWithinListForTopFixedRecords;
			int oldOffsetWithinListForBottomFixedRecords = this._offsetWithinListForBottomFixedRecords;
			int oldOffsetWithinListForScrollableRecords = this._offsetWithinListForScrollableRecords;
			int oldNumberOfScrollableRecordsToLayout = this._numberOfScrollableRecordsToLayout;

			this._offsetWithinListForTopFixedRecords = 0;
			this._offsetWithinListForBottomFixedRecords = 0;
			this._offsetWithinListForScrollableRecords = 0;
			this._extentUsedByHeaderRecords = 0;
			this._fieldLayoutForHeaderRecordInAdorner = null;
			this._firstVisualBottomFixedItemIndex = 0;
			this._firstVisualTopFixedItemIndex = 0;
			this._firstVisualScrollableItemIndex = 0;
			this._visibleItemCount = 0;
			this._numberOfScrollableRecordsToLayout = 0;

			Size desiredSize = new Size();
			int lastItemIndexProcessed = -1;
			bool canFitFixedRecordsOnTop = true;
			bool canFitFixedRecordsOnTopAndBottom = true;
			double fixedRecordsExtent = 0;

			int countOfRecords = records.Count;
			int countOfFixedRecordsOnTop = records.CountOfFixedRecordsOnTop;
			int countOfFixedRecordsOnBottom = records.CountOfFixedRecordsOnBottom;
			int countScrollableRecords = countOfRecords - (countOfFixedRecordsOnBottom + countOfFixedRecordsOnTop);

			int effectiveScrollPosition = this.EffectiveScrollPosition;

			// Generating in the scroll direction lets the base panel recycle containers from the
			// side that scrolled out of view.
			base.BeginGeneration(effectiveScrollPosition < this._lastOverallScrollPosition ? ScrollDirection.Decrement : ScrollDirection.Increment);

			this._lastOverallScrollPosition = effectiveScrollPosition;

			double extentUsedByLastItem = 0;

			if (totalItems > 0)
			{
				// Overall scroll positions list the root's top fixed records first. Adding their
				// count maps the effective scroll position, which excludes them, to a record
				// position.
				int rootTopFixedAdjustment = 0;

				if (isRootPanel)
					rootTopFixedAdjustment = countOfFixedRecordsOnTop;
				else
				{
					GridViewPanel rootPanel = this.RootPanel;

					if (rootPanel != null)
					{
						ViewableRecordCollection rootRecords = rootPanel.ViewableRecords;

						if (rootRecords != null)
							rootTopFixedAdjustment = rootPanel.ViewableRecords.CountOfFixedRecordsOnTop;
					}
				}

				FieldLayout tempLayout = records[0].FieldLayout;

				int numberOfRecordsGenerated;

				// Start off by pre-calculating the extent taken up by the top fixed records.
				// 
				Size topFixedRecordsExtent = this.GenerateRecordPresenters(
					new Size(Double.PositiveInfinity, Double.PositiveInfinity),
					true, false, rootTopFixedAdjustment, 
					ref tempLayout,
					ref lastItemIndexProcessed,
					out numberOfRecordsGenerated);

				FieldLayout lastFieldLayoutInTopFixedRecords = tempLayout;

				Size bottomFixedRecordsExtent;

				// Don't bother generating the bottom fixed records if there are none
				//
				if (totalItems <= countOfFixedRecordsOnTop + countScrollableRecords)
					bottomFixedRecordsExtent = new Size();
				else
				{
					tempLayout = records[countOfFixedRecordsOnTop + countScrollableRecords].FieldLayout;

					bottomFixedRecordsExtent = this.GenerateRecordPresenters(
						new Size(Double.PositiveInfinity, Double.PositiveInfinity),
						false, true, rootTopFixedAdjustment, 
						ref tempLayout, 
						ref lastItemIndexProcessed,
						out numberOfRecordsGenerated);
				}

				// Generating fixed records moved this index, so it is reset before the scrollable
				// pass.
				lastItemIndexProcessed = -1;

				if (isVertOrientation)
				{
					this._extentUsedByFixedRecordsOnTop = topFixedRecordsExtent.Height;
					this._extentUsedByFixedRecordsOnBottom = bottomFixedRecordsExtent.Height;
				}
				else
				{
					this._extentUsedByFixedRecordsOnTop = topFixedRecordsExtent.Width;
					this._extentUsedByFixedRecordsOnBottom = bottomFixedRecordsExtent.Width;
				}

				if (isRootPanel)
				{
					// Only the root panel decides whether its fixed bands fit in the viewport.
					// Nested panels leave both flags true.
					canFitFixedRecordsOnTop = availableExtent >= this._extentUsedByFixedRecordsOnTop;
					canFitFixedRecordsOnTopAndBottom = availableExtent >= this._extentUsedByFixedRecordsOnTop + this._extentUsedByFixedRecordsOnBottom;
				}

				Record closestToTopRecord = null;

				int firstScrollPosition = records[0].OverallScrollPosition;
				int relativeScrollPosition = 0;

				if (effectiveScrollPosition + rootTopFixedAdjustment >= firstScrollPosition)
				{
					Record record = viewPanelInfo.GetRecordAtOverallScrollPosition(
						effectiveScrollPosition + rootTopFixedAdjustment);

					// The record may be a descendant in a different list so get the
					// associated record in the current collection.
					//
					Record recordInCollection = records.GetRecordInThisCollectionFromDescendant(record);

					if (recordInCollection != null)
						relativeScrollPosition = records.IndexOf(recordInCollection) - countOfFixedRecordsOnTop;
				}

				if (isRootPanel)
					targetScrollIndex = effectiveScrollPosition;

				// A position at or before the first scrollable record starts from the beginning of
				// this list.
				if (relativeScrollPosition < 1)
				{
					closestToTopRecord = records[0];
				}
				else if (isRootPanel)
				{
					// With no space left, every scrollable record is treated as scrolled away and
					// the scroll position moves into the fixed bands instead.
					if (availableExtent <= 0)
					{
						this._offsetWithinListForScrollableRecords = countOfRecords;

						if (relativeScrollPosition < countOfFixedRecordsOnTop)
						{
							this._offsetWithinListForTopFixedRecords = relativeScrollPosition;
							closestToTopRecord = records[relativeScrollPosition];
						}
						else
						{
							this._offsetWithinListForTopFixedRecords = countOfFixedRecordsOnTop;
							closestToTopRecord = records[countOfRecords - (countOfFixedRecordsOnBottom + 1)];

							if (relativeScrollPosition >= countOfRecords - countOfFixedRecordsOnBottom)
								this._offsetWithinListForBottomFixedRecords = relativeScrollPosition - (countOfRecords - countOfFixedRecordsOnBottom);
						}
					}
					else
					{
						// The scrollable offset is clamped so at least the last scrollable record
						// stays in range. With 20 records, 2 top fixed and 1 bottom fixed, a
						// relative position of 30 becomes 16.
						this._offsetWithinListForScrollableRecords = Math.Max(0, Math.Min(relativeScrollPosition, countOfRecords - (countOfFixedRecordsOnTop + countOfFixedRecordsOnBottom + 1)));

						if (countOfFixedRecordsOnTop > 0)
							closestToTopRecord = records[0];
						else
							closestToTopRecord = records[this._offsetWithinListForScrollableRecords + countOfFixedRecordsOnTop];
					}
				}
				else
				{
					// In a nested panel the relative position is spent on scrollable records
					// first, then on top fixed records, then on bottom fixed records. Whatever
					// remains past one band carries into the next.
					int modRelativeScrollPosition = relativeScrollPosition;
					
					// Start with the scrollable records first
					this._offsetWithinListForScrollableRecords = relativeScrollPosition;

					// Are we starting in the Scrollable Records?
					if (relativeScrollPosition < countScrollableRecords)
						closestToTopRecord = records[this._offsetWithinListForScrollableRecords + countOfFixedRecordsOnTop];
					else
						modRelativeScrollPosition -= countScrollableRecords;

					// Are we starting in the top fixed records?
					if (closestToTopRecord == null)
					{
						this._offsetWithinListForTopFixedRecords = modRelativeScrollPosition;

						if (modRelativeScrollPosition < countOfFixedRecordsOnTop)
							closestToTopRecord = records[this._offsetWithinListForTopFixedRecords];
						else
							modRelativeScrollPosition -= countOfFixedRecordsOnTop;
					}

					// Are we starting in the bottom fixed records?
					if (closestToTopRecord == null)
					{
						// The bottom offset is clamped so it always names an existing bottom fixed
						// record.
						this._offsetWithinListForBottomFixedRecords = Math.Max(0, Math.Min(modRelativeScrollPosition, countOfFixedRecordsOnBottom - 1));
						closestToTopRecord = records[this._offsetWithinListForBottomFixedRecords + countOfRecords - countOfFixedRecordsOnBottom];
					}
				}

				// The separate header is shown in the adorner only when the first record in view
				// is a data record whose layout places labels in a separate header.
				bool isContainerSpecialRecordPresenter = 
						closestToTopRecord != null &&
						closestToTopRecord.ParentCollection.RecordsType == RecordType.DataRecord &&
						closestToTopRecord.FieldLayout != null &&
						closestToTopRecord.FieldLayout.LabelLocationResolved == LabelLocation.SeparateHeader;

				// if the record at top uses a separate header then we need to put the header in the adorner.
				if (isContainerSpecialRecordPresenter)
				{
					this._fieldLayoutForHeaderRecordInAdorner = closestToTopRecord.FieldLayout;

					Size specialHeaderPresenterSize = this._gridViewPanelAdorner.CreateAndMeasureHeaderRecordPresenter(closestToTopRecord, constraintAvailableForRecords, isVertOrientation,
						isVertOrientation ? -1 * ScrollingData._offset.X : -1 * ScrollingData._offset.Y);

					if (isVertOrientation)
					{
						this._extentUsedByHeaderRecords = specialHeaderPresenterSize.Height;
						extentUsedByLastItem = specialHeaderPresenterSize.Width;
					}
					else
					{
						this._extentUsedByHeaderRecords = specialHeaderPresenterSize.Width;
						extentUsedByLastItem = specialHeaderPresenterSize.Height;
					}
				}

				fixedRecordsExtent = this._extentUsedByFixedRecordsOnTop + this._extentUsedByFixedRecordsOnBottom + this._extentUsedByHeaderRecords;

				Size scrollableRecordsExtent;

				// Only need to measure the scrollable records if any exist!
				//
				if (countScrollableRecords == 0 || this._offsetWithinListForScrollableRecords >= countScrollableRecords)
				{
					scrollableRecordsExtent = new Size();
				}
				else
				{
					// The scrollable records can only use the extent left over by the fixed records and the header
					Size adjustedConstraint = constraintAvailableForRecords;

					if (isVertOrientation)
						adjustedConstraint.Height = Math.Max(0, availableExtent - fixedRecordsExtent);
					else
						adjustedConstraint.Width = Math.Max(0, availableExtent - fixedRecordsExtent);

					FieldLayout lastFieldLayout;

					// The last field layout is passed so that the first scrollable record does not
					// repeat a header already shown by the adorner or the top fixed records.
					if (countOfFixedRecordsOnTop == 0)
						lastFieldLayout = this._fieldLayoutForHeaderRecordInAdorner;
					else
						lastFieldLayout = lastFieldLayoutInTopFixedRecords;

					scrollableRecordsExtent = this.GenerateRecordPresenters(
						adjustedConstraint,
						false, false, rootTopFixedAdjustment,
						ref lastFieldLayout,
						ref lastItemIndexProcessed,
						out numberOfRecordsGenerated);

					this._numberOfScrollableRecordsToLayout = numberOfRecordsGenerated;

					if (isVertOrientation)
						fixedRecordsExtent += scrollableRecordsExtent.Height;
					else
						fixedRecordsExtent += scrollableRecordsExtent.Width;
				}

				// Set the first visual item indexes to use when arranging
				//
				this._firstVisualTopFixedItemIndex = this._offsetWithinListForTopFixedRecords;
				// Generated item indexes run top fixed, then scrollable, then bottom fixed. With 2
				// top fixed, an offset of 3 and 10 scrollable records, scrollable starts at item 5
				// and bottom fixed at item 12.
				this._firstVisualScrollableItemIndex = countOfFixedRecordsOnTop + this._offsetWithinListForScrollableRecords;
				this._firstVisualBottomFixedItemIndex = countOfFixedRecordsOnTop + countScrollableRecords + this._offsetWithinListForBottomFixedRecords;

				if (isVertOrientation)
				{
					desiredSize.Width = Math.Max(Math.Max(topFixedRecordsExtent.Width, bottomFixedRecordsExtent.Width), scrollableRecordsExtent.Width);
					desiredSize.Height = fixedRecordsExtent;
				}
				else
				{
					desiredSize.Width = fixedRecordsExtent;
					desiredSize.Height = Math.Max(Math.Max(topFixedRecordsExtent.Height, bottomFixedRecordsExtent.Height), scrollableRecordsExtent.Height);
				}

				// Bottom fixed records need to be above the scrollable records
				if (bottomFixedRecordsExtent.Width > 0)
					this.InvalidateZOrder();
			}
			else
			{
				RecordCollectionBase recordCollection = records.RecordCollection;

				// If there are no child records but there is a separate header then we
				// need to set up the sizing.
				//
				if (recordCollection is ExpandableFieldRecordCollection == false)
				{
					FieldLayout layout = this.DataPresenter.RecordManager.FieldLayout;

					if (null != layout && layout.LabelLocationResolved == LabelLocation.SeparateHeader)
					{
						this._fieldLayoutForHeaderRecordInAdorner = layout;
                        Size specialHeaderPresenterSize = this._gridViewPanelAdorner.CreateAndMeasureHeaderRecordPresenter(
                            layout.TemplateDataRecord, constraintAvailableForRecords, isVertOrientation,
							isVertOrientation ? -1 * ScrollingData._offset.X : -1 * ScrollingData._offset.Y);

						if (isVertOrientation)
						{
							this._extentUsedByHeaderRecords = specialHeaderPresenterSize.Height;
							extentUsedByLastItem = specialHeaderPresenterSize.Width;
						
							desiredSize.Height = this._extentUsedByHeaderRecords;
						}
						else
						{
							this._extentUsedByHeaderRecords = specialHeaderPresenterSize.Width;
							extentUsedByLastItem = specialHeaderPresenterSize.Height;
						
							desiredSize.Width = this._extentUsedByHeaderRecords;
						}

						fixedRecordsExtent = this._extentUsedByHeaderRecords;
					}
				}
			}

			if (!this._useScrollPositionCandidate)
			{
				// Changes are ignored while a candidate is being probed, because the probe does
				// not change what the user sees.
				if (oldOffsetWithinListForTopFixedRecords != this._offsetWithinListForTopFixedRecords ||
					oldOffsetWithinListForBottomFixedRecords != this._offsetWithinListForBottomFixedRecords ||
					oldOffsetWithinListForScrollableRecords != this._offsetWithinListForScrollableRecords || 
					oldNumberOfScrollableRecordsToLayout != this._numberOfScrollableRecordsToLayout)
					this._recordsInViewChanged = true;
			}

			this._lastOrientationWasVertical = isVertOrientation;

			// If we didn't use the header adorner then remove its presenters
			//
			if (this._fieldLayoutForHeaderRecordInAdorner == null && this._gridViewPanelAdorner != null)
				this._gridViewPanelAdorner.ClearHeaderRecordPresenters();

			// For case when we don't have any records, size to the header
			if (isVertOrientation)
			{
				if (desiredSize.Width == 0)
					desiredSize.Width = extentUsedByLastItem;
			}
			else if (desiredSize.Height == 0)
				desiredSize.Height = extentUsedByLastItem;

			if (this.IsScrolling || !isRootPanel)
			{
				Vector adjustedScrollOffset = ScrollingData._offset;
				Size viewport = overallConstraint;
				Size adjustedExtent = desiredSize;

				int visibleRows = this._numberOfScrollableRecordsToLayout;

				bool hasMoreRecordsThanCanFitInTotalExtent = false;
				if ( isRootPanel )
				{
					if ( isVertOrientation )
						hasMoreRecordsThanCanFitInTotalExtent = desiredSize.Height > overallConstraint.Height;
					else
						hasMoreRecordsThanCanFitInTotalExtent = desiredSize.Width > overallConstraint.Width;
				}
				
				// The desired size is capped in the orientation to the constraint. Overflow is
				// handled by scrolling rather than by growing.
				if ( isVertOrientation )
					desiredSize.Height = Math.Min(desiredSize.Height, overallConstraint.Height);
				else
					desiredSize.Width = Math.Min(desiredSize.Width, overallConstraint.Width);

				// When the fixed records can't all fit they are scrolled along with the scrollable records
				if (!canFitFixedRecordsOnTopAndBottom)
				{
					if (isRootPanel)
						countScrollableRecords = overallScrollCount - (countOfFixedRecordsOnTop + countOfFixedRecordsOnBottom);

					countScrollableRecords += countOfFixedRecordsOnBottom;
					visibleRows += countOfFixedRecordsOnBottom - this._offsetWithinListForBottomFixedRecords;

					if (!canFitFixedRecordsOnTop)
					{
						countScrollableRecords += countOfFixedRecordsOnTop;
						visibleRows += countOfFixedRecordsOnTop - this._offsetWithinListForTopFixedRecords;
					}
				}

				// When more records exist than are shown, or the list is already scrolled, the
				// scrollable count is based on the full overall scroll count. A viewport equal to
				// that count is reduced by 1, so the scrollbar still offers a scroll.
				if ((isRootPanel && countScrollableRecords > visibleRows) ||
					(canFitFixedRecordsOnTopAndBottom && (hasMoreRecordsThanCanFitInTotalExtent || targetScrollIndex > 0)))
				{
					countScrollableRecords = overallScrollCount - (countOfFixedRecordsOnTop + countOfFixedRecordsOnBottom);

					if (countScrollableRecords == visibleRows)
						visibleRows--;
				}

				// Always display at least one row - otherwise the slider will be infinite size
				visibleRows = Math.Max(1, visibleRows);

				// The extent is at least 1, so an empty list still has a valid scrollbar range.
				int totalItemCount = Math.Max(1, countScrollableRecords);

				if ( isRootPanel )
				{
					int scrollCount = viewPanelInfo.OverallScrollCount;

					// Nested records make the overall scroll count exceed this list's count, so
					// the difference is added. With a scroll count of 50, 17 scrollable and 20
					// records, the extent becomes 47.
					if (scrollCount > totalItemCount)
						totalItemCount = Math.Max(totalItemCount, scrollCount + totalItemCount - countOfRecords);
				}

				if (isVertOrientation)
				{
					viewport.Height = visibleRows;
					adjustedExtent.Height = totalItemCount;
					adjustedScrollOffset.Y = targetScrollIndex;
					adjustedScrollOffset.X = Math.Max(0, Math.Min(adjustedScrollOffset.X, (adjustedExtent.Width - viewport.Width)));
				}
				else
				{
					viewport.Width = visibleRows;
					adjustedExtent.Width = totalItemCount;
					adjustedScrollOffset.X = targetScrollIndex;
					adjustedScrollOffset.Y = Math.Max(0, Math.Min(adjustedScrollOffset.Y, (adjustedExtent.Height - viewport.Height)));
				}

				if (isRootPanel)
				{
					// Keep the size used within an infinite container once we have been scrolled
					if (_widthInInfiniteContainer > 1 )
					{
						if (adjustedScrollOffset.X > .0001)
							desiredSize.Width = Math.Max(this._widthInInfiniteContainer, desiredSize.Width);

						this._widthInInfiniteContainer = desiredSize.Width;
					}

					if ( _heightInInfiniteContainer > 1 )
					{
						if (adjustedScrollOffset.Y > .0001 )
							desiredSize.Height = Math.Max(this._heightInInfiniteContainer, desiredSize.Height);

						this._heightInInfiniteContainer = desiredSize.Height;
					}
				}

				if (this.IsScrolling)
				{
					// Keep track of offsets and extents for the arrange pass
					this._cachedScrollDataFromMeasure = new ScrollData();

					this._cachedScrollDataFromMeasure._extent = adjustedExtent;
					this._cachedScrollDataFromMeasure._viewport = viewport;
					this._cachedScrollDataFromMeasure._offset = adjustedScrollOffset;

					// This is the space in the orientation left after the fixed records, header
					// and scrollable records. Arrange uses a positive value to keep the viewport
					// from shrinking.
					this._cachedRemainingAvailableExtentFromMeasure = Math.Max(0, availableExtent - fixedRecordsExtent);
				}
			}

			this.SetBoundaryRecordFlags();

			// Cap at 1, so everything works in degenerate cases.
			desiredSize.Width = Math.Max(1, desiredSize.Width);
			desiredSize.Height = Math.Max(1, desiredSize.Height);

			DataPresenterBase dataPresenter = this.DataPresenter;

			// For autofit, we never want to exceed the available size...
			if (dataPresenter != null && dataPresenter.AutoFitResolved)
			{
				if (!Double.IsPositiveInfinity(availableSize.Width))
					desiredSize.Width = Math.Min(availableSize.Width, desiredSize.Width);

				if (!Double.IsPositiveInfinity(availableSize.Height))
					desiredSize.Height = Math.Min(availableSize.Height, desiredSize.Height);
			}

			this.EndGeneration();

			// When scrolled, the root panel uses the full available extent in the orientation direction
			if (isRootPanel && effectiveScrollPosition > 0)
			{
				if ( isVertOrientation )
				{
					if (!double.IsInfinity(constraint.Height))
						desiredSize.Height = constraint.Height;
				}
				else if (!double.IsInfinity(constraint.Width))
					desiredSize.Width = constraint.Width;
			}

			return desiredSize;
		} 
			#endregion //MeasureOverride

		#region OnChildDesiredSizeChanged
		/// <summary>
		/// Invoked when the DesiredSize of a child is changed.
		/// </summary>
		/// <param name="child">The child</param>
		protected override void OnChildDesiredSizeChanged(UIElement child)
		{
			// Hiding a record while arranging changes its desired size. Passing that change on
			// would make the parent measure again and loop.
			if (this._isHidingRecord)
				return;

			base.OnChildDesiredSizeChanged(child);
		}
		#endregion //OnChildDesiredSizeChanged

		#region OnClearChildren
		/// <summary>
		/// Clears the state of the panel when the children are cleared.
		/// </summary>
		protected override void OnClearChildren()
		{
		    base.OnClearChildren();

            this._firstVisualBottomFixedItemIndex = 0;
            this._firstVisualScrollableItemIndex = 0;
            this._firstVisualTopFixedItemIndex = 0;
            this._numberOfScrollableRecordsToLayout = 0;
            this._visibleItemCount = 0;
            this._offsetWithinListForTopFixedRecords = 0;
            this._offsetWithinListForBottomFixedRecords = 0;
            this._offsetWithinListForScrollableRecords = 0;
		} 
		#endregion //OnClearChildren	
    
		#region OnItemsChanged

		/// <summary>
		/// Invoked when the items in the items control have changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The arguments.</param>
		protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
		{
			base.OnItemsChanged(sender, args);

			switch ( args.Action )
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
					this.RemoveRangeOfChldren( args.OldPosition, args.ItemUICount );
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					this.RemoveRangeOfChldren( args.Position, args.ItemUICount );
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
					this.RemoveRangeOfChldren( args.Position, args.ItemUICount );
					break;
			}

			// The act of changing the items means that we need to re-calculate the extents and associated stuff
			this._lastOverallScrollCount = -1;
			this._recordsInViewChanged = true;
		}
		#endregion //OnItemsChanged

		#region OnPropertyChanged

		/// <summary>
		/// Responds to the change of the value of a depedency property.
		/// </summary>
		/// <param name="e">The arguments.</param>
		protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
			base.OnPropertyChanged( e );

			// Cache the DataPresenter.
			if (e.Property == DataPresenterBase.DataPresenterProperty)
			{
				this._dataPresenter = e.NewValue as DataPresenterBase;
				return;
			}

			// Cache the view settings
			if (e.Property == ViewSettingsProperty)
			{
				// Weak listeners are used so the settings object does not keep this panel alive.
				// The old one is removed before the new one is attached.
				if (this._viewSettings != null)
					PropertyChangedEventManager.RemoveListener(this._viewSettings, this, String.Empty);

                this._viewSettings = e.NewValue as GridViewSettings;

				if (this._viewSettings != null)
				{
					PropertyChangedEventManager.AddListener(this._viewSettings, this, String.Empty);
					// Properties that were already set before hooking are replayed, so a
					// non-default Orientation is applied right away.
					this._viewSettings.EnumeratePropertiesWithNonDefaultValues(this.OnViewSettingsPropertyChanged);
				}

				return;
			}

			if (e.Property == DataPresenterBase.CurrentViewProperty)
			{
				// Manage the logical tree
				GridViewSettings oldVS = this.ViewSettings;

				if (oldVS != null)
				{
					// Don't remove the object from the logical tree if it really isn't in the tree
					DependencyObject parent = LogicalTreeHelper.GetParent(oldVS);
					if (parent == this)
						base.RemoveLogicalChild(oldVS);
				}

				// reapply the binding
				this.SetBinding(ViewSettingsProperty, Utilities.CreateBindingObject(GridView.ViewSettingsProperty, BindingMode.OneWay, DataPresenterBase.GetCurrentView(this)));

				GridViewSettings newSettings = this.ViewSettings;

				if (newSettings != null)
				{
					// make sure we aren't in the logical tree somewhere else
					DependencyObject parent = LogicalTreeHelper.GetParent(newSettings);

					// Settings that belong to another logical parent are detached first, because
					// an element may have only one logical parent.
					if (parent != null && parent != this)
					{
						base.RemoveLogicalChild(newSettings);
						parent = LogicalTreeHelper.GetParent(newSettings);
					}

					if (parent == null)
						base.AddLogicalChild(newSettings);
				}
			}
		}
		#endregion //OnPropertyChanged

		#region ToString
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("GridViewPanel: ");
			if (this.IsRootPanel)
				sb.Append("Root");
			else
			{
				ViewableRecordCollection records = this.ViewableRecords;
				if (records != null && records.RecordCollection != null)
				{
					Record parent = records.RecordCollection.ParentRecord;
					if (parent != null)
					{
						sb.Append("Parent Record is ");
						sb.Append(parent.ToString());
					}
				}
			}

			return sb.ToString();
		} 
		#endregion //ToString	

        #region CanRecordsBeScrolled
        /// <summary>
        /// For the root panel in an infinite container scrolling in the direction of the container it returns
        /// true only if there is not enough space to display all records. Otherwise it returns true.
        /// </summary>
        private bool CanRecordsBeScrolled
        {
            get
            {
                if (!this._isRootPanelInInfiniteContainer)
                    return true;

                double containerDimension;
                double panelDimension;

                if (this.LogicalOrientation == Orientation.Vertical)
                {
                    containerDimension = this.HeightInfiniteContainersResolved;
                    panelDimension = this.DesiredSize.Height;
                }
                else
                {
                    containerDimension = this.WidthInfiniteContainersResolved;
                    panelDimension = this.DesiredSize.Width;
                }

                // This returns false, meaning the records cannot be scrolled, when the panel's
                // desired size is smaller than the container size. An infinite container size
                // leaves nothing to compare against, so it also returns false.
                return !double.IsPositiveInfinity(containerDimension) && !(panelDimension < containerDimension);
            }
        }
        #endregion //CanRecordsBeScrolled

		#region EffectiveScrollPosition

		private int EffectiveScrollPosition
		{
			get
			{
				GridViewPanel rootPanel = this.RootPanel;

				if (rootPanel == null)
					return 0;

				// While a candidate is probed, the root's candidate stands in for the real
				// position, for nested panels too.
				if (rootPanel._useScrollPositionCandidate)
					return rootPanel._scrollPositionCandidate;
				else
					return this.ViewPanelInfo.OverallScrollPosition;
			}
			set
			{
				GridViewPanel rootPanel = this.RootPanel;

				if (rootPanel == null)
					return;

				if (rootPanel._useScrollPositionCandidate)
				{
					rootPanel._scrollPositionCandidate = value;

					// Bump the records in view version because the candidate scroll position has been set
					this.DataPresenter.BumpRecordsInViewVersion();
				}
				else
					ViewPanelInfo.OverallScrollPosition = value;
			}
		}
		#endregion //EffectiveScrollPosition

		#region FirstScrollableRecord - Private Property

		private Record FirstScrollableRecord
		{
			get
			{
				ViewableRecordCollection vrc = this.ViewableRecords;

				if (vrc == null)
					return null;

				int totalRecords = vrc.Count;

				if (totalRecords == 0)
					return null;

				int topFixedRecordsCount = vrc.CountOfFixedRecordsOnTop;
				int bottomFixedRecordsCount = vrc.CountOfFixedRecordsOnBottom;

				if (this._offsetWithinListForScrollableRecords >= totalRecords - (topFixedRecordsCount + bottomFixedRecordsCount))
				{
					if (this._offsetWithinListForTopFixedRecords >= topFixedRecordsCount)
						return vrc[this._offsetWithinListForTopFixedRecords];
					else if (this._offsetWithinListForBottomFixedRecords < bottomFixedRecordsCount)
						return vrc[(this._offsetWithinListForBottomFixedRecords) + totalRecords - topFixedRecordsCount];
					else
						return null;
				}
				else
					return vrc[topFixedRecordsCount + this._offsetWithinListForScrollableRecords];
			}
		} 
		#endregion //FirstScrollableRecord - Private Property	
    
		#region HeightInfiniteContainersResolved

		private double HeightInfiniteContainersResolved
		{
			get
			{
				GridViewSettings settings = this.ViewSettings;

				// A report lays out every record, so its height is not limited to a screen.
				if (this.DataPresenter != null && this.DataPresenter.IsReportControl)
					return double.PositiveInfinity;

                if (settings != null)
                {
                    double height = settings.HeightInInfiniteContainers;

                    if (!double.IsNaN(height))
                        return height;
                }

                // The virtual screen size is used when the settings give no size for infinite
                // containers.
                return SafeSystemInformation.VirtualScreenHeight;
			}
		}
		#endregion //HeightInfiniteContainersResolved

		#region MouseWheelScrollMultiplier

		// returns the multiplier that is to be multiplied against the base scroll change
		// when handling the mouse wheel
		private int MouseWheelScrollMultiplier
		{
			get
			{
				return SystemParameters.WheelScrollLines;
			}
		}
		#endregion //MouseWheelScrollMultiplier

		#region RecordAtEffectiveScrollPosition

		private Record RecordAtEffectiveScrollPosition
		{
			get
			{
				int overallScrollPosition = this.EffectiveScrollPosition;
				return ViewPanelInfo.GetRecordAtOverallScrollPosition(overallScrollPosition);
			}
		}

		#endregion //RecordAtEffectiveScrollPosition

		#region RootPanel
		private GridViewPanel RootPanel
		{
			get
			{
				if (this.IsRootPanel)
					return this;

				// fix up any leaks in terms of cached references to the wrong
				// panel
				if (this._rootPanel == this)
					this._rootPanel = null;

				if (this._rootPanel == null)
					this._rootPanel = this.DataPresenter.CurrentPanel as GridViewPanel;

				return this._rootPanel;
			}
		}
		#endregion //RootPanel

		#region ScrollSmallChangeInOrientationDimension

		private double ScrollSmallChangeInOrientationDimension
		{
			get{ return 1; }
		}
		#endregion //ScrollSmallChangeInOrientationDimension

		#region ScrollSmallChangeInNonOrientationDimension

		private double ScrollSmallChangeInNonOrientationDimension
		{
			get { return 20; }
		}
		#endregion //ScrollSmallChangeInNonOrientationDimension

		#region ScrollingData
		private ScrollData ScrollingData
		{
			get
			{
				if (this._scrollingData == null)
					this._scrollingData = new ScrollData();

				return this._scrollingData;
			}
		}		
		#endregion //ScrollingData

		#region TotalGeneratedChildrenCount

		private int TotalGeneratedChildrenCount
		{
			get
			{
				if (!this.IsItemsHost)
					return 0;

				return this.ChildElements.Count;
			}
		} 
		#endregion //TotalGeneratedChildrenCount	
    
		#region WidthInfiniteContainersResolved

		private double WidthInfiniteContainersResolved
		{
			get
			{
				GridViewSettings settings = this.ViewSettings;

                if (settings != null)
                {
                    double width = settings.WidthInInfiniteContainers;

                    if (!double.IsNaN(width))
                        return width;
                }

                return SafeSystemInformation.VirtualScreenWidth;
			}
		}
		#endregion WidthInfiniteContainersResolved	

    
		#region ViewableRecords

		private ViewableRecordCollection ViewableRecords
		{
			get
			{
				return this.RecordListControl.ItemsSource as ViewableRecordCollection;
			}
		}
		#endregion //ViewableRecords	
    
		#endregion //Base class overrides

		#region Properties

			#region Internal Properties

				#region CleanupThreshhold

		internal int CleanupThreshhold
		{
			get { return 10; }
		}
				#endregion //CleanupThreshhold

				#region DataPresenter

		internal DataPresenterBase DataPresenter
		{
			get { return this._dataPresenter; }
		}
				#endregion //DataPresenter

				#region DisplayNestedContent

		internal bool DisplayNestedContent
		{
			get { return (bool)this.GetValue(DisplayNestedContentProperty); }
			set { this.SetValue(DisplayNestedContentProperty, value); }
		}
				#endregion //DisplayNestedContent

				#region IsRootPanel

		internal bool IsRootPanel
		{
			get
			{
				DataPresenterBase dataPresenter = this.DataPresenter;

				if (dataPresenter != null)
				{
					Panel currentPanel = dataPresenter.CurrentPanel;

					if (currentPanel != null)
						return this == currentPanel;
				}

				return this.RecordListControl.ItemsSource == this._recordListControl.DataPresenter.RecordManager.ViewableRecords;
			}
		}
				#endregion //IsRootPanel

				#region IsScrolling

		internal bool IsScrolling
		{
			// Only the root panel with a ScrollViewer owner acts as the scroll host. Nested panels
			// forward scrolling to the root.
			get { return this.IsRootPanel && this.ScrollingData._scrollOwner != null; }
		}
				#endregion //IsScrolling

				#region RecordListControl

		internal RecordListControl RecordListControl
		{
			get
			{
				if (this._recordListControl == null)
					this._recordListControl = ItemsControl.GetItemsOwner(this) as RecordListControl;

				return this._recordListControl;
			}
		}
				#endregion //RecordListControl

				#region TotalItems

		internal int TotalItems
		{
			get
			{
				if (this.RecordListControl != null && this.RecordListControl.HasItems)
					return this.RecordListControl.Items.Count;

				return 0;
			}
		}
				#endregion //TotalItems

				#region ViewPanelInfo

		internal IViewPanelInfo ViewPanelInfo
		{
			get { return this.DataPresenter; }
		}
				#endregion //ViewPanelInfo

			#endregion //Internal Properties

			#region Public Properties

				#region ViewSettings

		/// <summary>
		/// Returns or sets the <see cref="GridViewSettings"/> object to use.
		/// </summary>
		/// <seealso cref="ViewSettingsProperty"/>
		[Bindable(true)]
		public GridViewSettings ViewSettings
		{
			get { return this.GetValue(GridViewPanel.ViewSettingsProperty) as GridViewSettings; }
			set { this.SetValue(GridViewPanel.ViewSettingsProperty, value); }
		}

		private static object OnCoerceViewSettings(DependencyObject d, object value)
		{
			// Use a default settings object while no value is available
			if (value == null)
				return new GridViewSettings();

			return value;
		}

		/// <summary>
		/// Returns a flag indicating whether the Xaml serializer should serialize 
		/// the value assigned to the <see cref="GridViewPanel.ViewSettings"/> property.
		/// </summary>
		/// <returns>True if the property has been changed from its default value, false otherwise.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeViewSettings()
		{
			// The default metadata value is null, while the coerce callback turns null into a
			// settings object.
			return this.ViewSettings != (GridViewSettings)GridViewPanel.ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}

		/// <summary>
		/// Resets the <see cref="GridViewPanel.ViewSettings"/> property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetViewSettings()
		{
			this.ViewSettings = (GridViewSettings)GridViewPanel.ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}
				#endregion //ViewSettings	
    
			#endregion //Public Properties

			#region IViewPanel specific Public properties

				#region ExtentHeight

		/// <summary>
		/// Return the vertical extent of the records
		/// </summary>
		public double ExtentHeight
		{
			get
			{
				if ( this.ScrollingData == null )
					return 0;

				return this.ScrollingData._extentForScrollbar.Height;
			}
		}
		#endregion //ExtentHeight

				#region ExtentWidth

		/// <summary>
		/// Return the total width of the record collection container
		/// </summary>
		public double ExtentWidth
		{
			get
			{
				if ( this.ScrollingData == null )
					return 0;

				return this.ScrollingData._extentForScrollbar.Width;
			}
		}
		#endregion //ExtentWidth

				#region HorizontalOffset - Scrolling related

		/// <summary>
		/// Returns the horizontal scroll offset.
		/// </summary>
		public double HorizontalOffset
		{
			get
			{
				if ( this.ScrollingData == null )
					return 0;

				// During a deferred thumb drag, the drag offset is reported so the thumb follows
				// the mouse while the records stay in place.
				if (this.ScrollingData._isInDeferredDrag && this.LogicalOrientation == Orientation.Horizontal)
					return this.ScrollingData._deferredDragOffset;

				return this.ScrollingData._offset.X;
			}
		}
				#endregion //HorizontalOffset

				#region VerticalOffset - Scrolling related

		/// <summary>
		/// Returns the vertical scroll offset.
		/// </summary>
		public double VerticalOffset
		{
			get
			{
				if ( this.ScrollingData == null )
					return 0;

				if (this.ScrollingData._isInDeferredDrag && this.LogicalOrientation == Orientation.Vertical)
					return this.ScrollingData._deferredDragOffset;

				return this.ScrollingData._offset.Y;
			}
		}
				#endregion //VerticalOffset

			#endregion //IViewPanel specific Public properties	
    
		#endregion //Properties

		#region Methods

			#region Private Methods

				#region ArrangeHelper

		private double ArrangeHelper(UIElement visualChildElement, bool orientationIsVertical, bool isReverseLayoutForBottomFixed, double extentUsedByLastItem,
			bool isAutoFit, Size arrangeSize, ref Rect arrangeRect)
		{
			RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(visualChildElement);

			if (rp != null)
			{
				// A presenter placed in view is no longer treated as collapsed. It is only marked
				// as arranged in view when it shows record content.
				rp.TreatAsCollapsed = false;

				if (rp.ShouldDisplayRecordContent)
					rp.IsArrangedInView = true;
			}

			if (orientationIsVertical)
			{
				arrangeRect.Height = visualChildElement.DesiredSize.Height;

				// Under autofit the child is stretched to the panel. Otherwise it gets at least
				// the panel size but may be wider or taller and then scroll.
				if (isAutoFit)
					arrangeRect.Width = arrangeSize.Width;
				else
					arrangeRect.Width = Math.Max(arrangeSize.Width, visualChildElement.DesiredSize.Width);

				// For bottom fixed records the position moves back by the child's own size. For
				// other records it moves forward by the previous child's size.
				if (isReverseLayoutForBottomFixed)
					arrangeRect.Y -= arrangeRect.Height;
				else
					arrangeRect.Y += extentUsedByLastItem;

				extentUsedByLastItem = arrangeRect.Height;

				// Floating-point error near 0 is snapped to exactly 0.
				if (Utilities.DoubleIsZero(arrangeRect.Y))
				    arrangeRect.Y = 0;
			}
			else
			{
				arrangeRect.Width = visualChildElement.DesiredSize.Width;

				if (isAutoFit)
					arrangeRect.Height = arrangeSize.Height;
				else
					arrangeRect.Height = Math.Max(arrangeSize.Height, visualChildElement.DesiredSize.Height);

				if (isReverseLayoutForBottomFixed)
					arrangeRect.X -= arrangeRect.Width;
				else
					arrangeRect.X += extentUsedByLastItem;

				extentUsedByLastItem = arrangeRect.Width;

				if (Utilities.DoubleIsZero(arrangeRect.X))
				    arrangeRect.X = 0;
			}

			visualChildElement.Arrange(arrangeRect);

			return extentUsedByLastItem;
		} 
				#endregion //ArrangeHelper

				#region EnsureIntInRange

        private int EnsureIntInRange(int value, int minValue, int maxValue)
        {
            return Math.Max(Math.Min(maxValue, value), minValue);
        } 
				#endregion //EnsureIntInRange	

				#region EnsureCellIsVisible

		private bool EnsureCellIsVisible(Cell cell)
		{
			if (this.IsRootPanel == false)
				return this.RootPanel.EnsureCellIsVisible(cell);

			if (cell == null)
				return false;

			DataRecord dataRecord = cell.Record;

			if (dataRecord == null)
				return false;

			GridViewSettings settings = this.ViewSettings;

			if (settings == null)
				return false;

			// The record may not yet have a presenter associated.
			DataRecordPresenter presenter = dataRecord.AssociatedRecordPresenter as DataRecordPresenter;
			if (presenter == null)
			{
				this.EnsureRecordIsVisible(cell.Record);
				base.UpdateLayout();

				presenter = dataRecord.AssociatedRecordPresenter as DataRecordPresenter;
			}

			if (presenter != null)
			{
				// Find the presenter for the cell value
				//
				CellValuePresenter[] cvps = presenter.GetChildCellValuePresenters();
				CellValuePresenter cvp = null;

				foreach (CellValuePresenter item in cvps)
				{
					if (item.Field == cell.Field)
					{
						cvp = item;
						break;
					}
				}

				if (cvp != null)
				{
					Point cellPoint = cvp.TranslatePoint(new Point(), this);
					double wantedOffsetStart;
					double actualOffsetStart;
					double cellDistance;
					double controlDistance;
					double currentOffset;

					if (settings.Orientation == Orientation.Vertical)
					{
						wantedOffsetStart = cellPoint.X;
						cellDistance = wantedOffsetStart + cvp.ActualWidth;
						currentOffset = this.HorizontalOffset;
						controlDistance = ScrollingData._viewport.Width;
					}
					else
					{
						wantedOffsetStart = cellPoint.Y;
						cellDistance = wantedOffsetStart + cvp.ActualHeight;
						currentOffset = this.VerticalOffset;
						controlDistance = ScrollingData._viewport.Height;
					}

					if (wantedOffsetStart >= 0 && cellDistance <= controlDistance)
						return true;

					if (cell.IsInEditMode == false && ((IViewPanelInfo)this.DataPresenter).IsOkToScroll() == false)
						return false;


					if (wantedOffsetStart < 0)
					{
						actualOffsetStart = wantedOffsetStart + currentOffset;
					}
					else
					{
						// cell is out below view
						actualOffsetStart = cellDistance + currentOffset - controlDistance;
						double shift = actualOffsetStart - currentOffset;

						if (wantedOffsetStart - shift < 0)
							actualOffsetStart += wantedOffsetStart - shift;
					}

					if (settings.Orientation == Orientation.Vertical)
						this.SetHorizontalOffset(Math.Max(0d, actualOffsetStart));
					else
						this.SetVerticalOffset(Math.Max(0d, actualOffsetStart));

					return true;
				}
			}

			return false;
		}
		#endregion //EnsureCellIsVisible

				#region EnsureRecordIsVisible

		private bool EnsureRecordIsVisible(Record record)
		{
			if (record == null)
				throw new System.ArgumentNullException("record");

			if (this.IsRootPanel == false)
				return this.RootPanel.EnsureRecordIsVisible(record);

            if (!this.CanRecordsBeScrolled)
                return false;

			GridViewSettings settings = this.ViewSettings;

			if (settings == null)
				return false;

			if (record.VisibilityResolved == Visibility.Collapsed)
				return false;

			// Fixed root records are in view as long as their fixed area has not been scrolled
			if (record.ParentDataRecord == null &&
				record.IsFixed)
			{
				if (record.IsOnTopWhenFixed)
				{
					if (this._offsetWithinListForTopFixedRecords == 0)
						return true;
				}
				else
				{
					if (this._offsetWithinListForBottomFixedRecords == 0)
						return true;
				}
			}

			IViewPanelInfo viewPanelInfo = this.ViewPanelInfo;
			
			int estimatedTopRecordIndex = viewPanelInfo.GetOverallScrollPositionForRecord(record);

			// A negative position means the record has no overall scroll position, and it is
			// reported as visible without scrolling.
			if (estimatedTopRecordIndex < 0)
				return true;

			// compute the offset into the scroll collection
			int wantedOffset = estimatedTopRecordIndex;

			ViewableRecordCollection viewableRecords = this.ViewableRecords;

			if (viewableRecords == null)
				return false;

			// Overall scroll positions count the root's top fixed records first, so they are
			// subtracted to get a scroll offset. A record in a nested list also subtracts the
			// fixed-top count of its own list.
			wantedOffset -= viewableRecords.CountOfFixedRecordsOnTop;

			if (viewableRecords != record.ParentCollection.ViewableRecords)
				wantedOffset -= record.ParentCollection.ViewableRecords.CountOfFixedRecordsOnTop;

			wantedOffset = Math.Max(0, wantedOffset);

			int scrollPositionOfFirstRecordInViewport = 
				this.EffectiveScrollPosition;

			int scrollPositionOfLastRecordInViewport =
				this._scrollPositionOfLastVisibleRecord;

			// If the target record is the one just past the last visible record, the panel scrolls
			// one line at a time and re-runs layout until it comes into view. The loop stops as
			// soon as a line scroll no longer moves the first visible position, so it cannot spin
			// at the end of the list.
			while (estimatedTopRecordIndex == scrollPositionOfLastRecordInViewport + 1)
			{
				int priorScrollPosition = scrollPositionOfFirstRecordInViewport;

				if (settings.Orientation == Orientation.Vertical)
					this.LineDown();
				else
					this.LineRight();

				this.UpdateLayout();

				scrollPositionOfLastRecordInViewport = this._scrollPositionOfLastVisibleRecord;
				scrollPositionOfFirstRecordInViewport = this.EffectiveScrollPosition;

				// if the scroll position was not changed then get out.
				if (priorScrollPosition == scrollPositionOfFirstRecordInViewport)
					break;
			}

			// if the record is already in our viewport then no further action is required
			//
			if (wantedOffset >= scrollPositionOfFirstRecordInViewport &&
				estimatedTopRecordIndex <= scrollPositionOfLastRecordInViewport)
			{
				// Make sure the parent record is expanded as well.
				if (record.ParentRecord != null && record.ParentRecord.IsExpanded == false)
				{
					if (viewPanelInfo.IsOkToScroll() == false)
						return false;

					record.ParentRecord.IsExpanded = true;
				}

				return true;
			}

			if (viewPanelInfo.IsOkToScroll() == false)
				return false;

			// A record above the viewport is simply made the first scrolled record. A record below
			// it must instead become the last visible one, which needs the search that follows.
			if (wantedOffset < scrollPositionOfFirstRecordInViewport)
			{
				if (settings.Orientation == Orientation.Vertical)
					this.SetVerticalOffset(wantedOffset);
				else
					this.SetHorizontalOffset(wantedOffset);

				// Make sure the parent record is expanded as well.
				if (record.ParentRecord != null && record.ParentRecord.IsExpanded == false)
					record.ParentRecord.IsExpanded = true;

				return true;
			}
				
			Record topRecordInViewport = null;

			// The estimate starts from the wanted offset less the number of presenters measured
			// last time. DetermineTopRecordForGivenBottomRecordIndex then corrects it by probing
			// layouts.
			double estimatedBottomRecordIndex = wantedOffset - this._visibleItemCount;

			int actualBottomRecordIndex = wantedOffset;

			// we are trying to get the specified record at the last visible record
			// position so find the scroll position that results in it being the last visible record.
			this.DetermineTopRecordForGivenBottomRecordIndex(ref topRecordInViewport, ref estimatedBottomRecordIndex, actualBottomRecordIndex);

			if (settings.Orientation == Orientation.Vertical)
				this.SetVerticalOffset(estimatedBottomRecordIndex);
			else
				this.SetHorizontalOffset(estimatedBottomRecordIndex);

			// Make sure the parent record is expanded as well.
			if (record.ParentRecord != null && record.ParentRecord.IsExpanded == false)
				record.ParentRecord.IsExpanded = true;

			return true;
		} 
				#endregion //EnsureRecordIsVisble	

				#region FindSlotForNewlyRealizedRecordPresenter

		private int FindSlotForNewlyRealizedRecordPresenter(int newItemIndex)
		{
			IList children = this.ChildElements;
			int count = children.Count;

			if (count == 0)
				return 0;

			System.Windows.Controls.Primitives.IItemContainerGenerator generator = this.GetGenerator();

			for (int i = 0; i < count; i++)
			{
				int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));

				if (itemIndex >= newItemIndex)
					return i;
			}

			return count;
		}
		#endregion //FindSlotForNewlyRealizedRecordPresenter

				#region GetLastAbsoluteScrollableRecord
		private Record GetLastAbsoluteScrollableRecord()
		{
			ViewableRecordCollection records = this.ViewableRecords;

			if (records == null)
				return null;

			int totalRecords = records.ScrollCount;
			for (int i = totalRecords - 1; i >= 0; i--)
			{
				Record record = records.GetRecordAtScrollPosition(i);

				if (record != null && record.IsFixed == false)
					return record;
			}

			return null;
		} 
				#endregion //GetLastAbsoluteScrollableRecord	
    
				#region GetLastAbsoluteScrollableRecordScrollPos
		private int GetLastAbsoluteScrollableRecordScrollPos()
		{
			Record record = GetLastAbsoluteScrollableRecord();

			if (record == null)
				return -1;

			return record.OverallScrollPosition;
		}
				#endregion //GetLastAbsoluteScrollableRecordScrollPos

				#region GenerateRecordPresenters

		private Size GenerateRecordPresenters(Size adjustedConstraint,
			bool topFixedRecordsOnly,
			bool bottomFixedRecordsOnly,
			int rootTopFixedAdjustment,
			ref FieldLayout lastFieldLayout,
			ref int highestItemIndexProcessed,
			out int numberOfRecordsGenerated)
		{
			Size containerExtent = new Size();

			numberOfRecordsGenerated = 0;

			ViewableRecordCollection records = this.ViewableRecords;

			if (records == null)
				return containerExtent;

			int totalItemCount = records.Count;
			int itemIndex = 0;
			int lastIndex = -1;

			GridViewSettings settings = this.ViewSettings;

			if (settings == null)
				return containerExtent;

			if (topFixedRecordsOnly)
			{
				int topFixedRecordsCount = records.CountOfFixedRecordsOnTop;

				itemIndex = 0;

				if (topFixedRecordsCount > 0)
					lastIndex = itemIndex + topFixedRecordsCount - 1;
			}
			else if (bottomFixedRecordsOnly)
			{
				int bottomFixedRecordsCount = records.CountOfFixedRecordsOnBottom;

				itemIndex = records.Count - bottomFixedRecordsCount;

				if (bottomFixedRecordsCount > 0)
					lastIndex = itemIndex + bottomFixedRecordsCount - 1;
			}
			else 
			{

				int topFixedRecordsCount = records.CountOfFixedRecordsOnTop;
				int bottomFixedRecordsCount = records.CountOfFixedRecordsOnBottom;
				int nonFixedRecordCount = totalItemCount - (topFixedRecordsCount + bottomFixedRecordsCount);

				// An offset past the scrollable records leaves nothing to generate here.
				if (_offsetWithinListForScrollableRecords >= nonFixedRecordCount)
					return containerExtent;

				itemIndex = topFixedRecordsCount + _offsetWithinListForScrollableRecords;
				lastIndex = topFixedRecordsCount + nonFixedRecordCount - 1;
			}

			if (lastIndex < itemIndex)
				return containerExtent;

			int itemCount = 0;

			GeneratorPosition position = this.GetGeneratorPositionFromItemIndex(itemIndex, out itemCount);

			int reusableItemContainerCount = -1;

			int rootPanelMaxScrollPositionOfLastVisibleRecord = 0;

			GridViewPanel rootPanel = this.RootPanel;

			if (totalItemCount > 0)
			{
				IItemContainerGenerator generator = this.GetGenerator();

				using (generator.StartAt(position, GeneratorDirection.Forward, true))
				{
					int currentItemIndex = itemIndex;
					int childCount = this.ChildElements.Count;
					bool isVertical = settings.Orientation == Orientation.Vertical;

					double availableExtent;

					if (isVertical)
						availableExtent = adjustedConstraint.Height;
					else
						availableExtent = adjustedConstraint.Width;

					// For the scrollable records of the root panel, keep using the extent that was
					// available before the scroll bar was shown.
					//
					if (!topFixedRecordsOnly && !bottomFixedRecordsOnly && this == rootPanel)
					{
						Visibility scrollBarVisibility = Visibility.Hidden;
						ScrollViewer sv = this.ScrollOwner;

						if (sv != null)
						{
							if (isVertical)
								scrollBarVisibility = sv.ComputedHorizontalScrollBarVisibility;
							else
								scrollBarVisibility = sv.ComputedVerticalScrollBarVisibility;
						}

						if (scrollBarVisibility == Visibility.Visible &&
							availableExtent < this._lastScrollableExtentUsedInMeasureOnRootPanel)
						{
							availableExtent = this._lastScrollableExtentUsedInMeasureOnRootPanel;
						}
						else if (scrollBarVisibility == Visibility.Collapsed)
						{
							// The extent is only recorded while the scrollbar is collapsed, so it
							// reflects the full available space.
							this._lastScrollableExtentUsedInMeasureOnRootPanel = availableExtent;
						}
					}

					while (currentItemIndex < totalItemCount && currentItemIndex <= lastIndex)
					{
						double extentUsedByRecords = 0;

						bool newlyRealized;
						UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;

						if (child == null)
							break;

						if (newlyRealized)
						{
							// The insert slot is found once, for the first new container, and then
							// moves forward by one per record, so containers stay in item order.
							if (reusableItemContainerCount < 0)
								reusableItemContainerCount = this.FindSlotForNewlyRealizedRecordPresenter(currentItemIndex);

							if (reusableItemContainerCount >= childCount)
								this.AddInternalChild(child);
							else
								this.InsertInternalChild(reusableItemContainerCount, child);

							childCount++;
							generator.PrepareItemContainer(child);

						}

						RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(child);

						Record record;

						if (rp != null)
						{
							record = rp.Record;

							// We do not display records that are collapsed.
							//
							if (record == null || record.VisibilityResolved == Visibility.Collapsed)
								continue;

							// A record shows its own header only when its layout differs from the
							// previous record's layout, and that layout uses a separate header.
							bool isRecordInFieldLayout = rp.FieldLayout != lastFieldLayout && 
									  record.ParentCollection.RecordsType == RecordType.DataRecord &&
									  rp.Visibility == Visibility.Visible &&
									  rp.FieldLayout.LabelLocationResolved == LabelLocation.SeparateHeader;

							rp.InitializeHeaderContent(isRecordInFieldLayout);

							rp.TreatAsCollapsed = false;
							rp.IsArrangedInView = true;
						}

						numberOfRecordsGenerated++;

						if (rp != null)
						{
							// A record is a detail record when it is not the ancestor in this list
							// of the record at the top scroll position. Only detail records hide
							// their own content from the top.
							Record topVisibleRecordInLayoutDataSource = this.GetChildsAncestorRecordInCollection(this.EffectiveScrollPosition + rootTopFixedAdjustment, records);
							bool isDetailRecord = topVisibleRecordInLayoutDataSource != rp.Record;

							rp.InitializeRecordContentVisibility(isDetailRecord);
							rp.InitializeExpandableRecordContentVisibility( isDetailRecord );
							rp.InitializeGroupByRecordContentVisibility( isDetailRecord );

							// Recycled containers recompute their alternate-row state, because
							// they may now hold a record at another position.
							if (!newlyRealized)
								rp.InitializeIsAlternate(true);

							// The highest position of a detail record seen so far becomes the
							// root's last visible position, but only outside bottom fixed records.
							if (isDetailRecord && !bottomFixedRecordsOnly)
								rootPanelMaxScrollPositionOfLastVisibleRecord = Math.Max(rootPanelMaxScrollPositionOfLastVisibleRecord, rp.Record.OverallScrollPosition);
						}

						lastFieldLayout = rp.FieldLayout;

						if (reusableItemContainerCount >= 0)
							reusableItemContainerCount++;

						this._visibleItemCount++;

						// Recycled children need to update their layout based on our new orientation
						if (!newlyRealized && this._lastOrientationWasVertical != isVertical)
							child.InvalidateMeasure();

						child.Measure(adjustedConstraint);

						Size childDesiredSize = child.DesiredSize;

						// Determine the new extent taken up by this record from the desired size
						//
						if (isVertical)
						{
							extentUsedByRecords += childDesiredSize.Height;

							containerExtent.Width = Math.Max(containerExtent.Width, childDesiredSize.Width);
							containerExtent.Height += extentUsedByRecords;
						}
						else
						{
							extentUsedByRecords += childDesiredSize.Width;

							containerExtent.Width += extentUsedByRecords;
							containerExtent.Height = Math.Max(containerExtent.Height, childDesiredSize.Height);
						}

						// The remaining space shrinks by each record's size. For example, 300 less
						// records of 100, 120 and 90 is used up by the third record, and
						// generation stops after it.
						availableExtent -= extentUsedByRecords;
						availableExtent = Math.Max(0, availableExtent);

						if (availableExtent <= 0)
						{
							highestItemIndexProcessed = currentItemIndex;
							break;
						}

						currentItemIndex++;
					}
				}
			}

			// Update the scroll position of the last visible record in the root panel
			if (!bottomFixedRecordsOnly)
			{
				// The last visible position only grows during a measure. Any change invalidates
				// the root's arrange so it verifies the new value.
				int lastVisibleScrollPosition = Math.Max(rootPanel._scrollPositionOfLastVisibleRecord, rootPanelMaxScrollPositionOfLastVisibleRecord);

				if (lastVisibleScrollPosition != rootPanel._scrollPositionOfLastVisibleRecord)
				{
					rootPanel._scrollPositionOfLastVisibleRecord = lastVisibleScrollPosition;
					rootPanel.InvalidateArrange();
				}
			}

			return containerExtent;
		}
				#endregion //GenerateRecordPresenters

				#region GetChildsAncestorRecordInCollection

		private Record GetChildsAncestorRecordInCollection(int overallScrollPosition, ViewableRecordCollection collection)
		{
			if (collection == null)
				return null;

			IViewPanelInfo viewPanelInfo =
				this.ViewPanelInfo;

			Record parentRecordAtEffectiveScrollPosition =
				viewPanelInfo.GetRecordAtOverallScrollPosition(overallScrollPosition);

			if (parentRecordAtEffectiveScrollPosition == null)
				return null;

			Record child = collection.GetRecordInThisCollectionFromDescendant(parentRecordAtEffectiveScrollPosition);

			if (child == parentRecordAtEffectiveScrollPosition)
				return null;

			return child;
		}
				#endregion //GetChildsAncestorRecordInCollection

				#region GetDescendantDataRecord
		private DataRecord GetDescendantDataRecord(Record parent, bool getNext)
		{
			if (parent.CanExpand)
			{
				ViewableRecordCollection vrc = parent.ViewableChildRecords;

				int recordCount = vrc != null ? vrc.Count : 0;

				if (recordCount > 0)
				{
					Record child;
					int firstRecIndex;
					int increment;
					if (getNext)
					{
						firstRecIndex = 0;
						increment = 1;
					}
					else
					{
						firstRecIndex = recordCount - 1;
						increment = -1;
					}

					int i = firstRecIndex;
					while (getNext ? i < recordCount : i >= 0)
					{
						child = vrc[i];
						if (child is DataRecord)
							return child as DataRecord;

						child = this.GetDescendantDataRecord(child, getNext);
						if (child != null)
							return child as DataRecord;

						i += increment;
					}
				}
			}

			return null;
		}
		#endregion //GetDescendantDataRecord

				#region GetEffectiveGeneratedCount

		private int GetEffectiveGeneratedCount(UIElementCollection children)
		{
			if (this.IsItemsHost == false)
				return 0;

			return children.Count;
		} 
		
				#endregion //GetEffectiveGeneratedCount

				#region GetGeneratedIndexFromChildIndex

		private int GetGeneratedIndexFromChildIndex(int childIndex)
		{
			return this.GetGenerator().IndexFromGeneratorPosition(new GeneratorPosition(childIndex, 0));
		} 
				#endregion //GetGeneratedIndexFromChildIndex	

				#region GetGeneratorPositionFromItemIndex

		private GeneratorPosition GetGeneratorPositionFromItemIndex(int itemIndex, out int childIndex)
		{
			System.Windows.Controls.Primitives.IItemContainerGenerator generator = this.GetGenerator();

			GeneratorPosition pos = generator != null ? generator.GeneratorPositionFromIndex(itemIndex) : new GeneratorPosition( -1, itemIndex + 1 );

			// The child index points to the realized container, or to the slot just after the
			// realized container before the item.
			childIndex = ( pos.Offset == 0 ? pos.Index : pos.Index + 1 );

			return pos;
		} 
				#endregion //GetGeneratorPositionFromItemIndex	

				#region GetGenerator

		private System.Windows.Controls.Primitives.IItemContainerGenerator GetGenerator()
		{
			if (null == this.RecordListControl)
				throw new InvalidOperationException(SR.GetString("LE_InvalidOperationException_11"));

			return this.ActiveItemContainerGenerator;
		} 
				#endregion //GetGenerator	

				#region GetIsIndexOutOfRange

		bool GetIsIndexOutOfRange(int index, int minIndex, int maxIndex)
		{
			return (index < minIndex || index > maxIndex);
		} 
				#endregion //GetIsIndexOutOfRange	

				#region GetIsPreviousChildGenerated

		private bool GetIsPreviousChildGenerated(int childIndex)
		{
			GeneratorPosition position = new GeneratorPosition(childIndex, 0);

			// A previous index with offset 0 in its generator position means the item before this
			// child has a container.
			position = this.GetGenerator().GeneratorPositionFromIndex(this.GetGenerator().IndexFromGeneratorPosition(position) - 1);

			return position.Offset == 0;
		} 
				#endregion //GetIsPreviousChildGenerated	

				#region GetNavigationTargetRecord

		private Record GetNavigationTargetRecord(PanelNavigationDirection navigationDirection,
													Record currentRecord,
													PanelSiblingNavigationStyle siblingNavigationStyle,
													Type restrictToRecordType)
		{
			if (this.IsRootPanel == false)
				return this.RootPanel.GetNavigationTargetRecord(navigationDirection, currentRecord, siblingNavigationStyle, restrictToRecordType);

			GridViewSettings settings = this.ViewSettings;

			if (settings == null)
				return null;

			DataPresenterBase dataPresenter = this.DataPresenter;
			IViewPanelInfo viewPanelInfo = this.ViewPanelInfo;

			int viewableRecordCount = viewPanelInfo.OverallScrollCount;

			bool isVertOrientation = settings.Orientation == Orientation.Vertical;

			bool lookLeft = false;
			bool lookRight = false;

			switch (navigationDirection)
			{
				case PanelNavigationDirection.Above:
					if (isVertOrientation)
						lookLeft = true;
					else
						return null;

					break;
				case PanelNavigationDirection.Below:
					if (isVertOrientation)
						lookRight = true;
					else
						return null;
					break;
				case PanelNavigationDirection.Left:
					if (isVertOrientation)
						return null;

					// Horizontal orientation
					lookLeft = true;

					break;
				case PanelNavigationDirection.Right:
					if (isVertOrientation)
						return null;

					// Horizontal orientation
					lookRight = true;
					break;
				case PanelNavigationDirection.Next:
					lookRight = true;
					break;
				case PanelNavigationDirection.Previous:
					lookLeft = true;
					break;
			}

			// We may need to iterate several times as we skip over records of other types.
			Record localCurrentRecord = currentRecord;
			Record siblingRecord = null;

			do
			{
				// If we're supposed to wrap, then just bump around overall scroll position.  That way,
				// we can iterate through the entire list.
				//
				if (siblingNavigationStyle == PanelSiblingNavigationStyle.AcrossParentsAndWrap || siblingNavigationStyle == PanelSiblingNavigationStyle.WithinBand)
				{
					int overallScrollPosition = viewPanelInfo.GetOverallScrollPositionForRecord(localCurrentRecord);

					if (overallScrollPosition == -1)
						return null;

					// See if we're already at a boundary
					if (lookLeft == true && overallScrollPosition < 1)
					{
						if (siblingNavigationStyle == PanelSiblingNavigationStyle.WithinBand)
							return null;
						else
							siblingRecord = viewPanelInfo.GetRecordAtOverallScrollPosition(viewableRecordCount - 1);
					}
					// viewableRecordCount - 2 is the second to last position, so anything past it
					// is the last record.
					if (lookRight == true && overallScrollPosition > viewableRecordCount - 2)
					{
						if (siblingNavigationStyle == PanelSiblingNavigationStyle.WithinBand)
							return null;
						else
							siblingRecord = viewPanelInfo.GetRecordAtOverallScrollPosition(0);
					}

					if (siblingRecord == null && lookLeft)
						siblingRecord = viewPanelInfo.GetRecordAtOverallScrollPosition(overallScrollPosition - 1);
					else if (siblingRecord == null && lookRight)
						siblingRecord = viewPanelInfo.GetRecordAtOverallScrollPosition(overallScrollPosition + 1);
				}
				else
				{
					// Otherwise, don't wrap around and don't let the user navigate across records with different
					// parents.  Get the navigation target based on the index of the current record in the parent record
					// collection.
					IList parentRecordCollection = localCurrentRecord.ParentCollection;

					int recordCollectionIndex = parentRecordCollection.IndexOf(localCurrentRecord);

					if (recordCollectionIndex == -1)
						return null;

					// See if we're already at the boundary.
					if (lookLeft == true && recordCollectionIndex < 1)
					{
						if (siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentNoWrap)
							return null;
						else
							siblingRecord = parentRecordCollection[parentRecordCollection.Count - 1] as Record;
					}
					if (lookRight == true && recordCollectionIndex > parentRecordCollection.Count - 2)
					{
						if (siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentNoWrap)
							return null;
						else
							siblingRecord = parentRecordCollection[0] as Record;
					}

					if (siblingRecord == null && lookLeft)
						siblingRecord = parentRecordCollection[recordCollectionIndex - 1] as Record;
					else if (siblingRecord == null && lookRight)
						siblingRecord = parentRecordCollection[recordCollectionIndex + 1] as Record;
				}

				// If the record is of the requested type, it is a valid record to return.
				if (siblingRecord == null || restrictToRecordType.IsAssignableFrom(siblingRecord.GetType()))
					return siblingRecord;

				// Otherwise, keep looking for another record in the desired direction.
				localCurrentRecord = siblingRecord;
				siblingRecord = null;

				// If we're restricting the target record to data records and the found record is a group
				// or expandable field record, go into it and find a data record.
				if (restrictToRecordType == typeof(DataRecord))
				{
					if (localCurrentRecord.GetType() == typeof(GroupByRecord) || localCurrentRecord.GetType() == typeof(ExpandableFieldRecord))
					{
						// The record we are navigating to must not be an ancestor of the current record.
						//
						if (localCurrentRecord.IsAncestorOf(currentRecord))
							continue;

						DataRecord descendant = this.GetDescendantDataRecord(localCurrentRecord, lookRight);

						if (descendant != null)
						{
							descendant.ParentRecord.IsExpanded = true;
							return descendant;
						}
					}
				}
			}
			while (siblingRecord == null);

			return null;
		}
				#endregion //GetNavigationTargetRecord

				#region GetTopRecordFromScrollOffset

		private Record GetTopRecordFromScrollOffset(int scrollOffset)
		{
			IViewPanelInfo viewPanelInfo = this.ViewPanelInfo;
			GridViewPanel rootPanel = this.RootPanel;

			// if none of the records at the top are scrolled then we need to account for them in the offset
			if (rootPanel._offsetWithinListForTopFixedRecords == 0)
				scrollOffset += rootPanel.ViewableRecords.CountOfFixedRecordsOnTop;

			Record record = viewPanelInfo.GetRecordAtOverallScrollPosition(
									Math.Min(
											Math.Max(scrollOffset, 0),
											viewPanelInfo.OverallScrollCount - 1));

			return record;
		}
		#endregion //GetTopRecordFromScrollOffset	
    
				#region HorizontalPageDelta

		private double HorizontalPageDelta
		{
			get
			{
				if ( this.IsRootPanel == false )
					return this.RootPanel.HorizontalPageDelta;

				double viewportWidth = this.ScrollingData._viewport.Width;
				double scrollSmallChange;

				if ( this.LogicalOrientation == System.Windows.Controls.Orientation.Vertical )
				{
					scrollSmallChange = this.ScrollSmallChangeInNonOrientationDimension;
				}
				else
				{
					scrollSmallChange = this.ScrollSmallChangeInOrientationDimension;
				}

				// A page is never smaller than one small change. In the orientation a page is a
				// record count, and across it a page is in pixels.
				return Math.Max(scrollSmallChange, viewportWidth);
			}
		}
				#endregion //HorizontalPageDelta			

				#region InitializeAdorner
		private void InitializeAdorner()
		{
			if (this._gridViewPanelAdorner != null)
				return;

			this._gridViewPanelAdorner = new GridViewPanelAdorner(this);
			AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);

			if (adornerLayer != null)
				adornerLayer.Add(this._gridViewPanelAdorner);
		}
		#endregion //InitializeAdorner

				#region LocationsAreClose
		private static bool LocationsAreClose(double value1, double value2)
		{
			if (value1 == value2)
				return true;

			// Values within 1e-10 of each other count as the same location, to absorb
			// floating-point error.
			return Math.Abs(value1 - value2) < 1e-10;
		}
				#endregion //LocationsAreClose	

				#region NormalizeScrollOffset

		private int NormalizeScrollOffset(double scrollOffset, int maxNormalizedValue)
		{
			if (double.IsPositiveInfinity(scrollOffset))
				return maxNormalizedValue;

			if (double.IsNegativeInfinity(scrollOffset))
				return 0;

			return this.EnsureIntInRange((int)scrollOffset, 0, maxNormalizedValue);
		}		
				#endregion //NormalizeScrollOffset	

				#region OnLayoutUpdated
		private void OnLayoutUpdated(object sender, EventArgs e)
		{
			// Only do this the first time that we have a root panel.
			//
			EventHandler handler = new EventHandler(OnLayoutUpdated);
			this.LayoutUpdated -= handler;

			if (this.RootPanel != null)
				this.InvalidateMeasure();
		}
		#endregion //OnLayoutUpdated	

				#region OnScrollInfoChange
		private void OnScrollInfoChange()
		{
			if ( this.ScrollingData._scrollOwner != null )
			{
				this.ScrollingData._scrollOwner.InvalidateScrollInfo();
			}
		}
				#endregion // OnScrollInfoChange

				#region OnViewSettingsPropertyChanged

		private void OnViewSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Orientation":
					ScrollData sd = this.ScrollingData;
					
					sd._extent = new Size(0, 0);
					sd._viewport = new Size(0, 0);
					sd._extentForScrollbar = new Size(0, 0);
					sd._viewportForScrollbar = new Size(0, 0);

					sd._averageHeightOfRecords = 0;
					sd._highestRecordDisplayed = 0;

					// Preserve the scroll position by transposing the offset
					//
					if (this.ViewSettings.Orientation == Orientation.Horizontal)
					{
						// The record offset moves to the new orientation's axis and the pixel
						// offset starts again at 0, so the same records stay in view.
						sd._offset.X = sd._offset.Y;
						sd._offset.Y = 0;
						this.SetVerticalOffset(0);
					}
					else
					{
						sd._offset.Y = sd._offset.X;
						sd._offset.X = 0;
						this.SetHorizontalOffset(0);
					}

					this.InvalidateMeasure();

					UIElement parent = this.Parent as UIElement;

					if (parent != null)
					{
						parent.InvalidateMeasure();
					}

					break;
			}
		}
		#endregion //OnViewSettingsPropertyChanged	
    
				#region PostBottomRecordVerification

		private void PostBottomRecordVerification(Size availableScrollSize)
		{
			// At most one verification is queued at a time. It is only queued when the last record
			// appears fully in view, because that is the only case where the panel may be scrolled
			// too far.
			if (!this._useScrollPositionCandidate && this._isLastScrollableRecordFullyInView && this._queuedBottomRecordVerification == null)
				this._queuedBottomRecordVerification =
					this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
					new DispatcherOperationCallback(this.ProcessQueuedBottomRecordVerification), availableScrollSize);
		}
		#endregion //PostBottomRecordVerification	

				#region ProcessQueuedBottomRecordVerification

		private object ProcessQueuedBottomRecordVerification(object args)
		{
			try
			{
				// Verification runs only when the last record is known to be fully in view, the
				// panel is not probing a candidate, and the list is actually scrolled. Re-entry
				// while a verification is running is refused.
				if (this._isProcessingBottomRecordVerification ||
					!this._isLastScrollableRecordFullyInView ||
					this._useScrollPositionCandidate ||
					this._offsetWithinListForScrollableRecords == 0)
					return null;

				// Skip the verification if nothing has changed since the last one.
				if (((Size)args) == this._lastBottomRecordVerificationAvailableSize && EffectiveScrollPosition == this._lastBottomRecordVerificationScrollPos)
					return null;
				else
				{
					this._lastBottomRecordVerificationAvailableSize = (Size)args;
                    this._lastBottomRecordVerificationScrollPos = EffectiveScrollPosition;
				}

				// This flag makes MeasureOverride reset the last visible position, so each probe
				// in the loop below finds it afresh.
				this._isProcessingBottomRecordVerification = true;

				this._queuedBottomRecordVerification = null;

				ViewableRecordCollection records = this.ViewableRecords;

				bool verifiedLastScrollableRecord = this.VerifyScrollPositionOfLastVisibleRecord(new Size(this.ActualWidth, this.ActualHeight));

				int maxScrollPositionOfLastVisibleRecordFound = this._scrollPositionOfLastVisibleRecord;

				int bottomFixedRecordsCount = records.CountOfFixedRecordsOnBottom;

				int totalRecords = records.Count;

				int countOfTotalFixedRecordsOnBottom = Math.Max(0, bottomFixedRecordsCount - this._offsetWithinListForBottomFixedRecords);

				int maxScrollPositionOfLastVisibleRecordPossible;

				if (verifiedLastScrollableRecord)
				{
					if (bottomFixedRecordsCount > 0)
					{
						maxScrollPositionOfLastVisibleRecordPossible = records[totalRecords - (1 + countOfTotalFixedRecordsOnBottom)].OverallScrollPosition;
					}
					else
						maxScrollPositionOfLastVisibleRecordPossible = this.ViewPanelInfo.OverallScrollCount - 1;

					this._isLastScrollableRecordFullyInView = maxScrollPositionOfLastVisibleRecordFound >=
						 maxScrollPositionOfLastVisibleRecordPossible && !(maxScrollPositionOfLastVisibleRecordFound <
						 GetLastAbsoluteScrollableRecordScrollPos());
				}
				else
					this._isLastScrollableRecordFullyInView = false;

				if (!this._isLastScrollableRecordFullyInView)
				{
					ScrollData sd = this.ScrollingData;

					this.VerifyScrollData(sd._extent, sd._viewport, sd._offset, (Size)args);
					return null;
				}

				int startingOffset = this.EffectiveScrollPosition;
				int wantedOffset = startingOffset;

				// Find the smallest offset for which the last record is still fully visible
				for (int i = startingOffset; i >= 0 && this.WillLastRecordBeVisibleForGivenTopRecordIndex(i); i--)
				{
					if (!this.WillLastRecordBeVisibleForGivenTopRecordIndex(i))
						break;

					wantedOffset = i;
				}

				// Scrolling back only happens if a smaller offset still shows the last record.
				// Otherwise, the probe at the current offset is repeated so layout ends in the
				// state of that offset.
				if (startingOffset > wantedOffset)
				{
					if (this.LogicalOrientation == Orientation.Vertical)
						this.SetVerticalOffset(wantedOffset);
					else
						this.SetHorizontalOffset(wantedOffset);

					this.UpdateLayout();
				}
				else
					this.WillLastRecordBeVisibleForGivenTopRecordIndex(startingOffset);

				return null;
			}
			finally
			{
				this._queuedBottomRecordVerification = null;
				this._isProcessingBottomRecordVerification = false;
			}

		}
		#endregion //ProcessQueuedBottomRecordVerification 
    
				#region RemoveRangeOfChldren

		private void RemoveRangeOfChldren(GeneratorPosition position, int count)
		{
			// Nothing is removed for a zero count, or when the mode is Virtualize.
			if (count < 1)
				return;

			if (this.ItemContainerGenerationModeResolved == Infragistics.Windows.Controls.ItemContainerGenerationMode.Virtualize)
				return;

			int childIndex = position.Index;

			// A positive offset means the position lies after the realized container at Index, so
			// the first child to remove is shifted forward.
			if (position.Offset > 0)
				childIndex += position.Offset;

			if (childIndex < 0)
				return;

			int totalItemContainers = this.TotalGeneratedChildrenCount;

			if (childIndex < totalItemContainers)
				this.RemoveInternalChildRange(childIndex, Math.Min(count, totalItemContainers - childIndex));
		} 
				#endregion //RemoveRangeOfChldren	

				#region SetBoundaryRecordFlags
		private void SetBoundaryRecordFlags()
		{
			if (_visibleItemCount > 0)
			{
				ViewableRecordCollection collection = this.ViewableRecords;

				if (collection == null)
					return;

				int topFixedRecordsCount = collection.CountOfFixedRecordsOnTop;
				int bottomFixedRecordsCount = collection.CountOfFixedRecordsOnBottom;
				int scrollableRecordCount = collection.Count - (topFixedRecordsCount + bottomFixedRecordsCount);

				// The top boundary record is the first scrollable record in view, clamped to the
				// existing scrollable records.
				Record topScrollableRecord = collection[Math.Max(0, Math.Min(topFixedRecordsCount + scrollableRecordCount - 1, topFixedRecordsCount + this._offsetWithinListForScrollableRecords))];
				Record bottomScrollableRecord = null;

				// If the last record of the data has not been created yet, there is no bottom boundary record
				DataRecord dataRecord = topScrollableRecord as DataRecord;
				int bottomScrollableRecordIndex = Math.Max(0, topFixedRecordsCount + scrollableRecordCount - 1);

				if (dataRecord != null)
				{
					int count = dataRecord.ParentCollection.Count;

					// If the last record of the data has not been created yet, the end of the data
					// is unknown and there is no bottom boundary record.
					if (count > 0 && dataRecord.ParentCollection.SparseArray.GetItem(count - 1, false) == null)
						bottomScrollableRecordIndex = -1;
				}

				if (bottomScrollableRecordIndex >= 0)
					bottomScrollableRecord = collection[bottomScrollableRecordIndex];

				IList children = this.ChildElements;
				int recordPresentersCount = children.Count;
				for (int i = 0; i < recordPresentersCount; i++)
				{
					DependencyObject presenter = children[i] as DependencyObject;
					RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(presenter);

					if (rp != null)
					{
						Record record = rp.Record;

						if (record == topScrollableRecord || record == bottomScrollableRecord)
							rp.IsBoundaryRecord = true;
						else
							rp.IsBoundaryRecord = false;
					}
				}
			}
		}
		#endregion //SetBoundaryRecordFlags

				#region SetupRecordManagerWeakEventListener
		private void SetupRecordManagerWeakEventListener(RecordManager recordManager)
		{
			if (this._isRecordManagerWeakEventListenerHookedUp || recordManager == null)
				return;

			PropertyChangedEventManager.AddListener(recordManager, this, String.Empty);

			this._isRecordManagerWeakEventListenerHookedUp = true;
		} 
				#endregion //SetupRecordManagerWeakEventListener	

				#region VerifyScrollPositionOfLastVisibleRecord

		private bool VerifyScrollPositionOfLastVisibleRecord(Size panelSize)
		{
			IViewPanelInfo viewInfo = this.ViewPanelInfo;

			// Starting from the highest position found, this walks back until a record's far
			// corner lies inside the panel. A panel size of 0 accepts any shown record.
			while (this._scrollPositionOfLastVisibleRecord > 0)
			{
				Record record = viewInfo.GetRecordAtOverallScrollPosition(this._scrollPositionOfLastVisibleRecord);

				if ( record != null )
				{
					RecordPresenter rp = record.AssociatedRecordPresenter;
					if ( rp != null )
					{
						if (rp.IsVisible && rp.ShouldDisplayRecordContent)
						{
							FrameworkElement contentSite = rp.GetRecordContentSite();
							if (contentSite == null)
								contentSite = rp;

							Point point1 = contentSite.TranslatePoint(new Point(contentSite.ActualWidth, contentSite.ActualHeight), this);

							if (LogicalOrientation == Orientation.Vertical)
							{
								if (panelSize.Height == 0 || (point1.Y <= panelSize.Height && point1.Y >= 0))
									return true;
							}
							else
							{
								if (panelSize.Width == 0 || (point1.X <= panelSize.Width && point1.X >= 0))
									return true;
							}
						}
					}
				}

				// The position is lowered when its record has no presenter, is hidden, or extends
				// outside the panel.
				this._scrollPositionOfLastVisibleRecord--;
			}

			return false;
		}
				#endregion //VerifyScrollPositionOfLastVisibleRecord	

				#region VerifyScrollData
		private void VerifyScrollData(Size extent, Size viewport, Vector offset, Size availableScrollSize)
		{
			ScrollData sd = this.ScrollingData;

			// The scroll data is only rewritten and the owner only notified when something
			// differs. Otherwise every arrange would invalidate the ScrollViewer and start another
			// layout pass.
			if (this._recordsInViewChanged || sd._hasOffsetChanged || sd._extent != extent || sd._viewport != viewport || sd._offset != offset || sd._isLastRecordInView != this._isLastScrollableRecordFullyInView)
			{
				sd._hasOffsetChanged = false;
				bool isVertOrientation = LogicalOrientation == Orientation.Vertical;

				sd._isLastRecordInView = this._isLastScrollableRecordFullyInView;

				// Under autofit the extent across the orientation never exceeds the viewport, and
				// its offset is forced to 0, because the records are sized to the available width
				// or height.
				if (this.DataPresenter.AutoFitResolved)
				{
					if (isVertOrientation)
					{
						extent.Width = Math.Min(extent.Width, viewport.Width);
						offset.X = 0;
					}
					else
					{
						extent.Height = Math.Min(extent.Height, viewport.Height);
						offset.Y = 0;
					}
				}

				sd._extent = extent;
				sd._viewport = viewport;
				sd._offset = offset;
				sd._viewportForScrollbar = viewport;
				sd._extentForScrollbar = extent;

				// keep track of our average height so we can expand our extent as needed
				double offsetInOrientation;
				double viewPortInOrientation;
				double extentInOrientation;
				double renderedHeight;

				if ( isVertOrientation)
				{
					offsetInOrientation = offset.Y;
					viewPortInOrientation = viewport.Height;
					extentInOrientation = extent.Height;
					renderedHeight = availableScrollSize.Height;
				}
				else
				{
					offsetInOrientation = offset.X;
					viewPortInOrientation = viewport.Width;
					extentInOrientation = extent.Width;
					renderedHeight = availableScrollSize.Width;
				}

				// This estimates pixels per record for the current viewport. For example, 600
				// pixels over a viewport of 20 records gives 30. The divisor is at least 1, so an
				// empty viewport cannot divide by zero.
				double recordHeightInOrientation = renderedHeight / Math.Max( 1, viewPortInOrientation );

				if (offsetInOrientation == 0)
				{
					sd._highestRecordDisplayed = viewPortInOrientation;
					sd._averageHeightOfRecords = recordHeightInOrientation;
				}
				else
				{
					double orientationEmittingBottomRecord = offsetInOrientation + viewPortInOrientation - 1;

					if (orientationEmittingBottomRecord > sd._highestRecordDisplayed)
					{
						// The running average is weighted by how many records each sample covers.
						// With 40 records averaging 30 and 10 more seen at 20, it becomes (30*40 +
						// 10*20) / 50 = 28. That keeps a record size learned near the top from
						// being overwritten by one viewport further down.
						sd._averageHeightOfRecords = (sd._averageHeightOfRecords * sd._highestRecordDisplayed + (orientationEmittingBottomRecord - sd._highestRecordDisplayed) * recordHeightInOrientation) / Math.Max( 1, orientationEmittingBottomRecord );

						sd._highestRecordDisplayed = orientationEmittingBottomRecord;
					}
				}

				if ( sd._averageHeightOfRecords < 1 )
					sd._averageHeightOfRecords = 1;

				// Only need to extend if we don't know how many records to display
				if ( this._isLastScrollableRecordFullyInView )
				{
					if (isVertOrientation)
					{
						sd._viewportForScrollbar.Height = extent.Height - offset.Y;
					}
					else
					{
						sd._viewportForScrollbar.Width = extent.Width - offset.X;
					}
				}
				else
				{
					// While the last record is not known to be fully shown, the scrollbar viewport
					// comes from pixels over average record size, less one for a partial record.
					// It is never below 1. For example, 600 / 30 - 1 = 19.
					double dynamicViewPortHeight = Math.Max(1, renderedHeight / sd._averageHeightOfRecords - 1);

					// Limit the dynamic viewport height to the known extent amount
					dynamicViewPortHeight = Math.Min(dynamicViewPortHeight, Math.Max(1, extentInOrientation - (1 + offsetInOrientation)));

					if ( isVertOrientation )
					{
						sd._viewportForScrollbar.Height = dynamicViewPortHeight;

						// If we are changing the viewport then we also need to extend the extent
						// so the panel can show that there are more records coming
						if ( dynamicViewPortHeight < extentInOrientation )
						{
							// The scrollbar extent is padded by at most 2 and by no more than the
							// viewport. The thumb then never reaches the end while more records
							// may still follow.
							sd._extentForScrollbar.Height += Math.Min( Math.Min( 2, ( extentInOrientation - dynamicViewPortHeight) ), dynamicViewPortHeight );
						}
					}
					else
					{
						sd._viewportForScrollbar.Width = dynamicViewPortHeight;

						// If we are changing the viewport then we also need to extend the extent
						// so the panel can show that there are more records coming
						if ( dynamicViewPortHeight < extentInOrientation )
						{
							sd._extentForScrollbar.Width += Math.Min(Math.Min(2, (extentInOrientation - dynamicViewPortHeight)), dynamicViewPortHeight );
						}
					}
				}

				// If the records can't be scrolled then the scrollbar should be disabled.

				if (this.CanRecordsBeScrolled == false)
				{
					if (isVertOrientation)
					{
						sd._offset.Y = 0;
						sd._extent.Height = 1;
						sd._extentForScrollbar.Height = 1;
						sd._viewport.Height = 2;
						sd._viewportForScrollbar.Height = 2;
					}
					else
					{
						sd._offset.X = 0;
						sd._extent.Width = 1;
						sd._extentForScrollbar.Width = 1;
						sd._viewport.Width = 2;
						sd._viewportForScrollbar.Width = 2;
					}
				}

				this.OnScrollInfoChange();
			}
		}
		#endregion VerifyScrollData	
        
				#region VerticalPageDelta
		double VerticalPageDelta
		{
			get
			{
				if ( this.IsRootPanel == false )
					return this.RootPanel.VerticalPageDelta;

				double viewportHeight = this.ScrollingData._viewport.Height;
				double scrollSmallChange;

				if ( this.LogicalOrientation == System.Windows.Controls.Orientation.Horizontal )
					scrollSmallChange = this.ScrollSmallChangeInNonOrientationDimension;
				else
					scrollSmallChange = this.ScrollSmallChangeInOrientationDimension;

				return Math.Max(scrollSmallChange, viewportHeight);
			}
		}
		#endregion VerticalPageDelta	

				#region WillLastRecordBeVisibleForGivenTopRecordIndex

		/// <summary>
		/// This lays the panel out synchronously as if the given position were at the top. It
		/// reports whether the last scrollable record would then be fully visible, without moving
		/// the real scroll position.
		/// </summary>
		private bool WillLastRecordBeVisibleForGivenTopRecordIndex(int scrollPositionCandidateForFirstVisibleRecord)
		{
			try
			{
				this._useScrollPositionCandidate = true;
				this._isScrollPositionCandidateFullyInView = false;
				this._scrollPositionCandidate = scrollPositionCandidateForFirstVisibleRecord;
				this.DataPresenter.BumpRecordsInViewVersion();
				this.InvalidateMeasure();
				this.InvalidateArrange();

				this.UpdateLayout();

				return this._isScrollPositionCandidateFullyInView;				
			}
			finally
			{
				// The candidate mode is always turned off again so that normal layout resumes,
				// even if UpdateLayout throws.
				this._useScrollPositionCandidate = false;
			}
		}	
		#endregion //WillLastRecordBeVisibleForGivenTopRecordIndex

			#endregion //Private Methods

			#region Internal Methods
            /// <summary>
            /// Adds a logical child.
            /// </summary>
            /// <param name="child">The child</param>
			internal void AddLogicalChildInternal(DependencyObject child)
			{
				base.AddLogicalChild(child);
			}

            /// <summary>
            /// Invoked when the height or width of a header has changed. This call will invalidate the panel's 
            /// arrange if the field layout is the same as the field layout of the header shown in the panel's adorner.
            /// </summary>
            /// <param name="fl">The field layout which had it's header height or width changed</param>
            /// <param name="newExtent">The new desired size of the header.</param>
			internal void OnHeaderExtentChanged(FieldLayout fl, double newExtent)
			{
				if (this._fieldLayoutForHeaderRecordInAdorner == null ||
					this._fieldLayoutForHeaderRecordInAdorner != fl || 
					fl.LabelLocationResolved != LabelLocation.SeparateHeader)
					return;

				if (newExtent == this._extentUsedByHeaderRecords)
					return;

				this._extentUsedByHeaderRecords = newExtent;
				this.InvalidateArrange();
			}

            /// <summary>
            /// Removes a logical child.
            /// </summary>
            /// <param name="child">The child</param>
			internal void RemoveLogicalChildInternal(DependencyObject child)
			{
				base.RemoveLogicalChild(child);
			} 
			#endregion //Internal Methods
    
		#endregion //Methods

		#region Interface Implementations

			#region IScrollInfo

				#region SetHorizontalOffset
		/// <summary>
		/// Sets the amount of horizontal offset.        
		/// </summary>
		/// <param name="newOffset">The amount of horizontal offset.</param>
		/// <remarks>
		/// <para class="body">
		/// Values that are specified outside the range of <see cref="HorizontalOffset"/> and
		/// <see cref="HorizontalOffset"/> + <see cref="ViewportWidth"/> will be automatically 
		/// adjusted to fit the range.
		/// </para>
		/// </remarks>
		public void SetHorizontalOffset(double newOffset)
		{
			this.SetOffsetHelper(newOffset, this.HorizontalOffset, false);
		}
				#endregion SetHorizontalOffset

				#region SetVerticalOffset

		/// <summary>
		/// Sets the amount of vertical offset.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// Values that are specified outside the range of <see cref="VerticalOffset"/> and 
		/// <see cref="VerticalOffset"/> + the <see cref="ViewportHeight"/> will be automatically 
		/// adjusted to fit the range.
		/// </para>
		/// </remarks>
		/// <param name="newOffset">The amount of vertical offset.</param>
		public void SetVerticalOffset(double newOffset)
		{
			this.SetOffsetHelper( newOffset, this.VerticalOffset, true );
		}
				#endregion //SetVerticalOffset

				#region SetOffsetHelper
		private void SetOffsetHelper(double newOffset, double oldOffset, bool isSettingVerticalOffset)
		{
			try
			{
				ScrollData sd = this.ScrollingData;

				bool isVertOrientation = LogicalOrientation == Orientation.Vertical;

				bool isSettingOrientationOffset = isVertOrientation == isSettingVerticalOffset;

				double viewportSize;

				// In the orientation the offset is a record index, so one record is kept in range.
				// Across it the offset is in pixels, so a full viewport is kept in range.
				if (isSettingOrientationOffset)
					viewportSize = 1;
				else if (isSettingVerticalOffset)
					viewportSize = sd._viewport.Height;
				else
					viewportSize = sd._viewport.Width;

				double normalizedValue;

				// The offset is clamped between 0 and the extent less the viewport. With an extent
				// of 50 records, position 60 becomes 49.
				if (isSettingVerticalOffset)
					normalizedValue = Math.Min(Math.Max(0, newOffset), sd._extent.Height - viewportSize);
				else
					normalizedValue = Math.Min(Math.Max(0, newOffset), sd._extent.Width - viewportSize);

				if (normalizedValue < 0)
					normalizedValue = 0;

				// When the records fit in an infinite container, the offset in the orientation is
				// always 0.
				if (isSettingOrientationOffset == true && !this.CanRecordsBeScrolled)
					normalizedValue = 0;

				if (normalizedValue == oldOffset)
					return;

				// If we are asked to increment the offset and we are displaying the
				// last scrollable record then just return.
				if (isSettingOrientationOffset && normalizedValue > oldOffset && this._isLastScrollableRecordFullyInView == true)
					return;

				IViewPanelInfo viewInfo = this.ViewPanelInfo;

				if (viewInfo == null)
					return;

				// The DataPresenter may decide that it is not ok to scroll.
				if (viewInfo.IsOkToScroll() == false)
					return;

				bool isMovingForwardMoreThanOneRecord = isSettingOrientationOffset && normalizedValue > oldOffset + 1;

				Record topRecord = null;

				if (!isSettingOrientationOffset)
				{
					// Scrolling across the orientation is refused when measure found no overflow
					// in that direction.
					if (this._cachedScrollDataFromMeasure != null)
					{
						if (isSettingVerticalOffset)
						{
							if (this._cachedScrollDataFromMeasure._extent.Height <= this._cachedScrollDataFromMeasure._viewport.Height)
								return;
						}
						else
							if (this._cachedScrollDataFromMeasure._extent.Width <= this._cachedScrollDataFromMeasure._viewport.Width)
							return;
					}
				}

				// A page back puts the record just above the current top at the bottom of the
				// viewport, so the old top's predecessor stays visible.
				if (this._setOffsetTriggeredByPageBack)
				{
					if (isSettingOrientationOffset)
					{
						int overallScrollPosition = viewInfo.OverallScrollPosition;

						if (overallScrollPosition > 0)
							DetermineTopRecordForGivenBottomRecordIndex(ref topRecord, ref normalizedValue, overallScrollPosition - 1);
					}
				}

				if (isSettingOrientationOffset)
				{
					topRecord = this.GetTopRecordFromScrollOffset((int)normalizedValue);

					sd.InitializeScrollTip(topRecord);

					// During a deferred drag only the drag offset and the scroll tip change. The
					// real scroll waits until the drag completes.
					if (sd._isInDeferredDrag)
					{
						sd._deferredDragOffset = normalizedValue;
						return;
					}

					// No need to adjust anything if the offset hasn't changed
					if (normalizedValue == viewInfo.OverallScrollPosition)
						return;

					// Big forward jumps near the end are pulled back to the smallest top position
					// that still fills the panel. This estimates records per screen from half the
					// average size, with at least 15 pixels per record.
					if (isMovingForwardMoreThanOneRecord && normalizedValue > 0 && sd._averageHeightOfRecords >= 1)
					{
						double dimensionConstraint;

						if (isVertOrientation)
							dimensionConstraint = this.ActualHeight;
						else
							dimensionConstraint = this.ActualWidth;

						// For example, 600 pixels with an average of 40 gives 1 + 600 / 20 = 31
						// records.
						double totalVisibleRecordsPlusOnePartialRecord = 1 + dimensionConstraint / Math.Max( 15, sd._averageHeightOfRecords / 2 );

						int overallScrollCount = ViewPanelInfo.OverallScrollCount - 1;

						// Near the end, normalize the offset against the ability to display full records at the bottom
						if (overallScrollCount <= normalizedValue + totalVisibleRecordsPlusOnePartialRecord)
						{
							int normalizedIntValue = (int)normalizedValue;

							for (int i = normalizedIntValue; i >= 0; i--)
							{
								if (this.WillLastRecordBeVisibleForGivenTopRecordIndex(i))
									normalizedValue = i;
								else
									break;
							}

							if (normalizedIntValue > normalizedValue)
								topRecord = this.GetTopRecordFromScrollOffset((int)normalizedValue);
						}
					}

					this._recordsInViewChanged = true;
				}

				if (topRecord != null)
				{
					ViewableRecordCollection viewableRecords = this.ViewableRecords;

					if (viewableRecords == null)
						return;

					// The final position leaves room for the top fixed and special bottom records,
					// so it never goes past the last scrollable position.
					normalizedValue = Math.Max(0, Math.Min(normalizedValue, (double)(viewInfo.OverallScrollCount - (1 + viewableRecords.CountOfFixedRecordsOnTop + viewableRecords.CountOfSpecialRecordsOnBottom))));
				}

				// Guard against setting our state unecessarily
				if (isSettingVerticalOffset)
				{
					if (sd._offset.Y != normalizedValue)
					{
						sd._hasOffsetChanged = true;
						sd._offset.Y = normalizedValue;
					}
				}
				else
				{
					if (sd._offset.X != normalizedValue)
					{
						sd._hasOffsetChanged = true;
						sd._offset.X = normalizedValue;
					}
				}

				// Only moves in the orientation change the data presenter's scroll position.
				// Across the orientation only the pixel offset is stored.
				if (topRecord != null)
				{
					viewInfo.OverallScrollPosition = (int)normalizedValue;
				}

				
				this.OnScrollInfoChange();

				this.InvalidateMeasure();
			}
			finally
			{
				// The page-back flag applies to a single call and is always cleared.
				this._setOffsetTriggeredByPageBack = false;
			}
		}
		#endregion //SetOffsetHelper	

				#region DetermineTopRecordForGivenBottomRecordIndex

		private void DetermineTopRecordForGivenBottomRecordIndex(
			ref Record newTopRecord,
			ref double newOffsetNormalized,
			int targetScrollIndexForLastVisibleRecord)
		{
			int newBottomRecordIndex = -1;

			Record wantedTopRecord = GetTopRecordFromScrollOffset((int)newOffsetNormalized);

			DataPresenterBase dataPresenter = this.DataPresenter;
			IViewPanelInfo viewPanelInfo = this.ViewPanelInfo;

			int iterations = 0;
            
			GridViewPanel rootPanel = this.RootPanel;

			try
			{
				// While this flag is set, EffectiveScrollPosition reads the candidate instead of
				// the real scroll position. Measure and arrange then lay out the candidate without
				// changing the data presenter's scroll position.
				this._useScrollPositionCandidate = true;

				// Keep looking for the top record that results in the desired last
				// visible record (specified by targetScrollIndex).
				//
				Record prevWantedTopRecord = null;
				int prevTopRecordOverallScrollPosition = -1;
				int timesSameRecordEvaluated = 0;
				System.Nullable<bool> ascendingBottomRecordsFound = null;

				// This probes candidate top records with full synchronous layouts until the last
				// visible record equals the target. Each step moves the candidate one scroll
				// position up or down.
				while (newBottomRecordIndex != targetScrollIndexForLastVisibleRecord)
				{
					if (null != wantedTopRecord)
					{
						this._scrollPositionCandidate = wantedTopRecord.OverallScrollPosition;
						dataPresenter.BumpRecordsInViewVersion();
					}

					this.InvalidateMeasure();
					this.InvalidateArrange();

					this.UpdateLayout();

					int overallScrollPositionForWantedTopRecord =
						viewPanelInfo.GetOverallScrollPositionForRecord(wantedTopRecord);

					newBottomRecordIndex =
						rootPanel._scrollPositionOfLastVisibleRecord;

					// Look upwards if we are short of the target and downwards if we are over.
					//
					if (newBottomRecordIndex != targetScrollIndexForLastVisibleRecord)
					{
						// If the bottom record found is short of the target, the top moves down;
						// if it overshoots, the top moves up.
						bool bottomRecordsAreAscending = newBottomRecordIndex < targetScrollIndexForLastVisibleRecord;


						// When the search direction flips, the target lies between this candidate
						// and the previous one. The one whose bottom record was below the target
						// is chosen, so the target stays in view.
						if (ascendingBottomRecordsFound.HasValue && bottomRecordsAreAscending != ascendingBottomRecordsFound.Value)
						{
							if (ascendingBottomRecordsFound.Value)
							{
								newTopRecord = wantedTopRecord;
								newOffsetNormalized = (int)overallScrollPositionForWantedTopRecord;
							}
							else
							{
								newTopRecord = prevWantedTopRecord;
								newOffsetNormalized = prevTopRecordOverallScrollPosition;
							}

							break;
						}
						else
							ascendingBottomRecordsFound = bottomRecordsAreAscending;

						Record nextRecord;

						if (bottomRecordsAreAscending)
							nextRecord = viewPanelInfo.GetRecordAtOverallScrollPosition(overallScrollPositionForWantedTopRecord + 1);
						else if (overallScrollPositionForWantedTopRecord > 0)
							nextRecord = viewPanelInfo.GetRecordAtOverallScrollPosition(overallScrollPositionForWantedTopRecord - 1);
						else
							nextRecord = null;

						// No neighbouring record is left in the search direction, so the current
						// candidate is the best available.
						if (null == nextRecord)
						{
							newTopRecord = wantedTopRecord;
							newOffsetNormalized = overallScrollPositionForWantedTopRecord;

							break;
						}

						// The same record is being revisited, which means the search is
						// oscillating between two candidates. The one whose result is closer to
						// the target wins.
						if (nextRecord == prevWantedTopRecord && timesSameRecordEvaluated > 0)
						{
							if (Math.Abs(targetScrollIndexForLastVisibleRecord - newBottomRecordIndex) < Math.Abs(targetScrollIndexForLastVisibleRecord - prevTopRecordOverallScrollPosition))
							{
								newTopRecord = wantedTopRecord;
								newOffsetNormalized = overallScrollPositionForWantedTopRecord;
							}
							else
							{
								newTopRecord = prevWantedTopRecord;
								newOffsetNormalized = viewPanelInfo.GetOverallScrollPositionForRecord(prevWantedTopRecord);
							}

							break;
						}
						else if (nextRecord == prevWantedTopRecord)
							timesSameRecordEvaluated++;

						prevWantedTopRecord = wantedTopRecord;
						prevTopRecordOverallScrollPosition = overallScrollPositionForWantedTopRecord;

						wantedTopRecord = nextRecord;

						++iterations;
					}
					else
					{
						newTopRecord = wantedTopRecord;
						newOffsetNormalized = overallScrollPositionForWantedTopRecord;
						break;
					}
				}
			}
			finally
			{
				// The flag must always be cleared, even on an exception, or all later layouts
				// would keep using the stale candidate.
				this._useScrollPositionCandidate = false;
			}
		}
		#endregion //DetermineTopRecordForGivenBottomRecordIndex

				#region LineDown
		/// <summary>
		/// Scrolls down in the orientation direction by one logical unit.
		/// </summary>
		public void LineDown()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.LineDown();
				return;
			}

			// In vertical orientation one line is one record. Otherwise it is 20 pixels.
			this.SetVerticalOffset(this.VerticalOffset + ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInOrientationDimension : this.ScrollSmallChangeInNonOrientationDimension ));
		}
				#endregion //LineDown

				#region LineLeft
		/// <summary>
		/// Scrolls left in the orientation direction without moving an entire logical unit.
		/// </summary>
		public void LineLeft()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.LineLeft();
				return;
			}

			this.SetHorizontalOffset(this.HorizontalOffset - ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInNonOrientationDimension : this.ScrollSmallChangeInOrientationDimension ));
		}
				#endregion //LineLeft

				#region LineRight
		/// <summary>
		/// Scrolls right in the orientation direction without moving an entire logical unit.
		/// </summary>
		public void LineRight()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.LineRight();
				return;
			}

			this.SetHorizontalOffset(this.HorizontalOffset + ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInNonOrientationDimension : this.ScrollSmallChangeInOrientationDimension ));
		}
				#endregion //LineRight	
    
				#region LineUp
		/// <summary>
		/// Scrolls up in the orientation direction by one logical unit.
		/// </summary>
		public void LineUp()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.LineUp();
				return;
			}

			this.SetVerticalOffset(this.VerticalOffset - ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInOrientationDimension : this.ScrollSmallChangeInNonOrientationDimension ));
		}
				#endregion //LineUp

				#region MouseWheelDown
		/// <summary>
		/// Scrolls down in the orientation direction using the mouse wheel.
		/// </summary>
		public void MouseWheelDown()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.MouseWheelDown();
				return;
			}

			this.SetVerticalOffset(this.VerticalOffset + this.MouseWheelScrollMultiplier * ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInOrientationDimension : this.ScrollSmallChangeInNonOrientationDimension ));
		}
				#endregion //MouseWheelDown

				#region MouseWheelLeft
		/// <summary>
		/// Scrolls left in the orientation direction using the mouse wheel.
		/// </summary>
		public void MouseWheelLeft()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.MouseWheelLeft();
				return;
			}

			this.SetHorizontalOffset(this.HorizontalOffset - this.MouseWheelScrollMultiplier * ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInNonOrientationDimension : this.ScrollSmallChangeInOrientationDimension ));
		}
				#endregion //MouseWheelLeft

				#region MouseWheelRight
		/// <summary>
		/// Scrolls right in the orientation direction using the mouse wheel.
		/// </summary>
		public void MouseWheelRight()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.MouseWheelRight();
				return;
			}

			this.SetHorizontalOffset(this.HorizontalOffset + this.MouseWheelScrollMultiplier * ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInNonOrientationDimension : this.ScrollSmallChangeInOrientationDimension ));
		}
				#endregion //MouseWheelRight

				#region MouseWheelUp
		/// <summary>
		/// Scrolls up in the orientation direction using the mouse wheel.
		/// </summary>
		public void MouseWheelUp()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.MouseWheelUp();
				return;
			}

			this.SetVerticalOffset(this.VerticalOffset - this.MouseWheelScrollMultiplier * ( this.LogicalOrientation == Orientation.Vertical ? this.ScrollSmallChangeInOrientationDimension : this.ScrollSmallChangeInNonOrientationDimension ));
		} 
				#endregion //MouseWheelUp

				#region PageDown
		/// <summary>
		/// Scrolls down in the orientation direction by one viewport unit.
		/// </summary>
		public void PageDown()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.PageDown();
				return;
			}


			double delta = this.VerticalOffset + this.VerticalPageDelta;

			if (this.LogicalOrientation == System.Windows.Controls.Orientation.Horizontal)
			{
				double viewportSize = this.ScrollingData._viewport.Height;
				double extent = this.ScrollingData._extent.Height;

				// In horizontal orientation the vertical offset is in pixels, so a page down stops
				// at the end of the extent.
				if (delta + viewportSize > extent)
					delta = extent - viewportSize;
			}

			this.SetVerticalOffset(delta);
		}
				#endregion //PageDown

				#region PageLeft
		/// <summary>
		/// Scrolls left in the orientation direction by one viewport unit.
		/// </summary>
		public void PageLeft()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.PageLeft();
				return;
			}

			// PageUp and PageLeft set this flag so SetOffsetHelper keeps the previous record
			// visible at the bottom.
			this._setOffsetTriggeredByPageBack = true;

			this.SetHorizontalOffset(this.HorizontalOffset - this.HorizontalPageDelta);
		}
				#endregion //PageLeft

				#region PageRight
		/// <summary>
		/// Scrolls right in the orientation direction by one viewport unit.
		/// </summary>
		public void PageRight()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.PageRight();
				return;
			}

			double delta = this.HorizontalOffset + this.HorizontalPageDelta;

			if (LogicalOrientation == Orientation.Vertical)
			{
				double viewportSize = this.ScrollingData._viewport.Width;
				double extent = this.ScrollingData._extent.Width;

				if (delta + viewportSize > extent)
					delta = extent - viewportSize;
			}

			this.SetHorizontalOffset(delta);
		}
				#endregion //PageRight

				#region PageUp
		/// <summary>
		/// Scrolls up in the orientation direction by one viewport unit.
		/// </summary>
		public void PageUp()
		{
			if (!this.IsRootPanel)
			{
				this.RootPanel.PageUp();
				return;
			}

			this._setOffsetTriggeredByPageBack = true;

			this.SetVerticalOffset(this.VerticalOffset - this.VerticalPageDelta);
		}
				#endregion //PageUp

				#region ScrollOwner
		/// <summary>
		/// Returns or sets a <see cref="T:System.Windows.Controls.ScrollViewer"/> element that controls scrolling behavior.
		/// </summary>
		public ScrollViewer ScrollOwner
		{
			get
			{
				return this.ScrollingData._scrollOwner;
			}
			set
			{
				if (value != this.ScrollingData._scrollOwner)
				{
					// A new owner starts with clear scroll data, so extents and offsets from
					// another viewer are not reused.
					this.ScrollingData.Reset();
					this.ScrollingData._scrollOwner = value;
				}
			}
		}

				#endregion //ScrollOwner

				#region ViewportHeight
		/// <summary>
		/// Gets the physical height of the viewport.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// The viewport represents how much of the record list is visible vertically for scrolling purposes.
		/// If the window is maximized, the viewport height might represent all records vertically. Likewise,
		/// if the viewport is small, then the result may be only a portion of the overall record list displayed.
		/// </para>
		/// <para class="body">
		/// Note that the viewport height is not measured in physical units per se but logical units in the sense
		/// that items are the smallest measurable unit measured vertically.
		/// </para>
		/// </remarks>
		public double ViewportHeight
		{
			get
			{
				if (this.ScrollingData == null)
					return 0;

				return this.ScrollingData._viewportForScrollbar.Height;
			}
		} 
				#endregion //ViewportHeight	
    
				#region ViewportWidth
		/// <summary>
		/// Gets the physical width of the viewport.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// The viewport represents how much of the record list is visible horizontally for scrolling purposes.
		/// If the window is maximized, the viewport width might represent all records horizontally. Likewise,
		/// if the viewport is small, then the result may be only a portion of the overall record list displayed.
		/// </para>
		/// <para class="body">
		/// Note that the viewport width is not measured in physical units per se but logical units in the sense
		/// that items are the smallest measurable unit measured horizontally.
		/// </para>
		/// </remarks>
		public double ViewportWidth
		{
			get
			{
				if (this.ScrollingData == null)
					return 0;

				return this.ScrollingData._viewportForScrollbar.Width;
			}
		}
				#endregion //ViewportWidth	
    
				#region MakeVisible
        /// <summary>
        /// Bring record presenter or a visual descendent into view. 
        /// </summary>
        /// <param name="visual">The visual used to determine the rectangle to which the scrolling window is brought; 
        /// note that visual cannot be <see langword="null"/>. </param>
        /// <param name="rect">A <see cref="Rect"/> that is used to specify how much of the visual should be made visible.</param>
        /// <seealso cref="RecordPresenter"/>
		/// <returns>Returns the <see cref="Rect"/> that is visible.</returns>
		public Rect MakeVisible(Visual visual, Rect rect)
		{
			RecordPresenter rp = visual as RecordPresenter;

			if ( rp != null )
			{
				return this.EnsureRecordPresenterIsVisible( rp, rect );
			}

			// Look for a RecordPresenter in the visual's ancestors
			rp = Utilities.GetAncestorFromType(visual, typeof(RecordPresenter), true, this) as RecordPresenter;

			if (rp != null)
			{
				CellValuePresenter cvp = visual as CellValuePresenter;

				if (cvp == null)
				{
					cvp = Utilities.GetAncestorFromType(visual, typeof(CellValuePresenter), true, this) as CellValuePresenter;

					if (cvp == null)
					{
						DataPresenterBase dataPresenter = this.DataPresenter;

						if (dataPresenter != null)
						{
							Cell cell = dataPresenter.ActiveCell;

							if (cell != null && cell.Record == rp.Record)
								cvp = cell.AssociatedCellValuePresenterInternal;
						}
					}
				}

				if (cvp != null)
				{
					((IViewPanel)this).EnsureCellIsVisible(cvp.Cell);

					Point p = cvp.TranslatePoint(new Point(0,0), this);

					return new Rect(p, new Size(cvp.ActualWidth, cvp.ActualHeight));
				}
			}

			IList children = this.ChildElements;
			int count = children.Count;
			Rect returnRect = rect;

			// For a visual below a child, the rectangle is mapped into that child's coordinates.
			if ( children.IndexOf( (UIElement)visual ) == -1 )
			{
				for ( int i = 0; i < count; i++ )
				{
					UIElement parent = children[i] as UIElement;

					if ( parent.IsAncestorOf( visual ) == true )
					{
						returnRect = visual.TransformToAncestor( parent ).TransformBounds( rect );
						break;
					}
				}
			}

			return returnRect;
		}

		private Rect EnsureRecordPresenterIsVisible(RecordPresenter rp, Rect rect)
		{
			return rect;
		} 
				#endregion //MakeVisible	
    
				#region CanVerticallyScroll

		/// <summary>
		/// Gets or sets a value indicating whether vertical scrolling is enabled.
		/// </summary>
		public bool CanVerticallyScroll
		{
			get 
			{
				return this.ScrollingData._canVerticallyScroll;
			}
			set
			{
				if (this.ScrollingData._canVerticallyScroll != value)
				{
					this.ScrollingData._canVerticallyScroll = value;
					this.InvalidateMeasure();
				}
			}
		}
		#endregion //CanVerticallyScroll

				#region CanHorizontallyScroll

		/// <summary>
		/// Gets or sets a value indicating whether horizontal scrolling is enabled.
		/// </summary>
		public bool CanHorizontallyScroll
		{
			get
			{
				return this.ScrollingData._canHorizontallyScroll;
			}
			set
			{
				if (this.ScrollingData._canHorizontallyScroll != value)
				{
					this.ScrollingData._canHorizontallyScroll = value;
					this.InvalidateMeasure();
				}
			}
		}

				#endregion //CanHorizontallyScroll	
    
			#endregion //IScrollInfo

			#region IViewPanel

				#region IViewPanel.EnsureCellIsVisible
		bool IViewPanel.EnsureCellIsVisible(Cell cell)
		{
			// Use the root panel since the checks would fail in a nested panel
			return this.RootPanel.EnsureCellIsVisible(cell);
		}
				#endregion //IViewPanel.EnsureCellIsVisible

				#region IViewPanel.EnsureRecordIsVisible
		bool IViewPanel.EnsureRecordIsVisible(Record record)
		{
			// Use the root panel since the checks would fail in a nested panel
			return this.RootPanel.EnsureRecordIsVisible(record);
		} 
				#endregion //IViewPanel.EnsureRecordIsVisible	
    
				#region IViewPanel.GetFirstDisplayedRecord

		Record IViewPanel.GetFirstDisplayedRecord(Type recordType)
		{
			if (recordType == null)
				return null;

			Record scrollableRecord = this.FirstScrollableRecord;

			if (scrollableRecord == null)
				return null;

			if (recordType.IsAssignableFrom(scrollableRecord.GetType()))
				return scrollableRecord;

			DataPresenterBase dataPresenter = this.DataPresenter;
			IViewPanelInfo viewInfo = this.ViewPanelInfo;

			// The search starts just past the first scrollable record and runs to the root's last
			// visible position.
			int overallScrollPosition = viewInfo.GetOverallScrollPositionForRecord(scrollableRecord) + 1;

			int maxRecord = this.RootPanel._scrollPositionOfLastVisibleRecord;

			for (int i = overallScrollPosition; i <= maxRecord; i++)
			{
				Record record = viewInfo.GetRecordAtOverallScrollPosition(i);

				if ( record != null && recordType.IsAssignableFrom(record.GetType()))
					return record;
			}

			return null;
		}
				#endregion //IViewPanel.GetFirstDisplayedRecord

				#region IViewPanel.GetFirstOverallRecord

		Record IViewPanel.GetFirstOverallRecord(Type recordType)
		{
			if (recordType == null)
				return null;

			IViewPanelInfo viewInfo = this.ViewPanelInfo;

			int scrollCount = viewInfo.OverallScrollCount;

			for (int i = 0; i < scrollCount; i++)
			{
				Record record = viewInfo.GetRecordAtOverallScrollPosition(i);

				if (record != null && recordType.IsAssignableFrom(record.GetType()))
					return record;
			}

			return null;
		} 
				#endregion //IViewPanel.GetFirstOverallRecord	
    
				#region IViewPanel.GetLastDisplayedRecord

		Record IViewPanel.GetLastDisplayedRecord(Type recordType)
		{
			if (recordType == null)
				return null;

			int maxRecord = this.RootPanel._scrollPositionOfLastVisibleRecord;

			if (maxRecord < 0)
				return null;

			IViewPanelInfo viewInfo = this.ViewPanelInfo;

			Record lastVisibleRecord = viewInfo.GetRecordAtOverallScrollPosition(maxRecord);

			if (lastVisibleRecord == null)
				return null;

			if ( recordType.IsAssignableFrom(lastVisibleRecord.GetType()))
				return lastVisibleRecord;

			// The search continues backwards from the position before the last visible one.
			int lastRecord = maxRecord - 1;

			for (int i = lastRecord; i > -1; i--)
			{
				Record record = viewInfo.GetRecordAtOverallScrollPosition(i);

				if ( record != null && recordType.IsAssignableFrom(record.GetType()))
					return record;
			}

			// No record found
			return null;
		} 
				#endregion //IViewPanel.GetLastDisplayedRecord	
    
				#region IViewPanel.GetLastOverallRecord
		Record IViewPanel.GetLastOverallRecord(Type recordType)
		{
			if (recordType == null)
				return null;

			IViewPanelInfo viewInfo = this.ViewPanelInfo;

			int numberOfRecords = viewInfo.OverallScrollCount;

			for (int i = numberOfRecords - 1; i >= 0; i--)
			{
				Record record = viewInfo.GetRecordAtOverallScrollPosition(i);

				if ( record != null && recordType.IsAssignableFrom(record.GetType()))
					return record;
			}

			// No record found
			return null;
		} 
				#endregion //IViewPanel.GetLastOverallRecord	
    
				#region IViewPanel.GetNavigationTargetRecord
		Record IViewPanel.GetNavigationTargetRecord(
			Record currentRecord,
			PanelNavigationDirection navigationDirection,
			Infragistics.Windows.Selection.ISelectionHost selectionHost,
			bool shiftKeyDown,
			bool ctlKeyDown,
			PanelSiblingNavigationStyle siblingNavigationStyle,
			Type restrictToRecordType)
		{
			if (currentRecord == null)
				throw new System.ArgumentNullException("currentRecord");

			if (selectionHost == null)
				throw new System.ArgumentNullException("selectionHost");

			if (this.IsRootPanel == false)
				return ((IViewPanel)this.RootPanel).GetNavigationTargetRecord(
					currentRecord,
					navigationDirection,
					selectionHost,
					shiftKeyDown,
					ctlKeyDown,
					siblingNavigationStyle,
					restrictToRecordType);
			
			// Retrieve SelectionStrategy, to see if we can navigate there
			Infragistics.Windows.Selection.SelectionStrategyBase selectionStrategy =
				selectionHost.GetSelectionStrategyForItem(currentRecord);

			if (selectionStrategy == null)
				throw new InvalidOperationException(SR.GetString("LE_InvalidOperationException_4"));

			Record targetRecord;

			// If the navigation is supposed to wrap, go straight there.
			if (siblingNavigationStyle == PanelSiblingNavigationStyle.AcrossParentsAndWrap ||
				siblingNavigationStyle == PanelSiblingNavigationStyle.WithinBand)
			{
				targetRecord = this.GetNavigationTargetRecord(
					navigationDirection, 
					currentRecord, 
					siblingNavigationStyle,
					restrictToRecordType);

				if (targetRecord == null)
					return null;

				if (selectionStrategy.CanItemBeNavigatedTo(targetRecord, shiftKeyDown, ctlKeyDown))
					return targetRecord;
			}

			// Otherwise restrict the navigation to within the parent
			PanelSiblingNavigationStyle siblingNavStyleToUse =
				siblingNavigationStyle == PanelSiblingNavigationStyle.AcrossParentsAndWrap ? PanelSiblingNavigationStyle.StayWithinParentWrap : (siblingNavigationStyle == PanelSiblingNavigationStyle.WithinBand ? PanelSiblingNavigationStyle.StayWithinParentNoWrap : siblingNavigationStyle);

			targetRecord = this.GetNavigationTargetRecord(
				navigationDirection, 
				currentRecord, 
				siblingNavStyleToUse,
				restrictToRecordType);

			if (targetRecord == null)
				return null;

			if (selectionStrategy.CanItemBeNavigatedTo(targetRecord, shiftKeyDown, ctlKeyDown))
				return targetRecord;

			return null;
		}
				#endregion //IViewPanel.GetNavigationTargetRecord	

				#region IViewPanel.LayoutStyle

		PanelLayoutStyle IViewPanel.LayoutStyle
		{
			get
			{
				switch (LogicalOrientation)
				{
					case Orientation.Horizontal:
						return PanelLayoutStyle.GridViewHorizontal;
					case Orientation.Vertical:
						return PanelLayoutStyle.GridViewVertical;
					default:
						return PanelLayoutStyle.GridViewVertical;
				}
			}
		}
				#endregion //IViewPanel.LayoutStyle	

				#region IViewPanel.OnActiveRecordChanged

		void IViewPanel.OnActiveRecordChanged(Record record)
		{
			// No action needed for GridViewPanel
		}
				#endregion //IViewPanel.OnActiveRecordChanged	
    
				#region IViewPanel.OnSelectedItemsChanged
		void IViewPanel.OnSelectedItemsChanged()
		{
			// Do nothing.
		} 
				#endregion //IViewPanel.OnSelectedItemsChanged	
    
				#region IViewPanel.Scroll
		void IViewPanel.Scroll(PanelNavigationScrollType scrollType)
		{
			switch (scrollType)
			{
				case PanelNavigationScrollType.PageAbove:
					this.RootPanel.PageUp();
					break;
				case PanelNavigationScrollType.PageBelow:
					this.RootPanel.PageDown();
					break;
				case PanelNavigationScrollType.PageLeft:
					this.RootPanel.PageLeft();
					break;
				case PanelNavigationScrollType.PageRight:
					this.RootPanel.PageRight();
					break;
			}
		} 
				#endregion //IViewPanel.Scroll	
 
			#endregion //IViewPanel

			#region IWeakEventListener

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(PropertyChangedEventManager))
			{
				PropertyChangedEventArgs pea = e as PropertyChangedEventArgs;
				if (pea != null)
				{
					if (sender is GridViewSettings)
					{
						if (sender == this._viewSettings)
						{
							this.OnViewSettingsPropertyChanged(sender, pea);
							return true;
						}
					}
					else if (sender is RecordManager)
					{
						switch (pea.PropertyName)
						{
							case "UnderlyingDataVersion":
								{
									IViewPanelInfo viewInfo = this.ViewPanelInfo;

									int offset = this.EffectiveScrollPosition;

									// After the underlying data changes, the scroll position is
									// rewritten when it differs from the vertical offset or lies
									// past the new scroll count. Measure then runs again.
									if (offset != (int)this.VerticalOffset || offset >= viewInfo.OverallScrollCount)
										this.EffectiveScrollPosition = Math.Max(0, offset);

									this.InvalidateMeasure();
									return true;
								}
						}

						// All record manager property changes are reported as handled.
						return true;
					}

				}

				return false;
			}

			return false;
		}
				#endregion //IWeakEventListener

    
			#region IDeferredScrollPanel

		/// <summary>
		/// IDeferredScrollPanel Member
		/// </summary>
		/// <param name="cancelled"></param>
		void IDeferredScrollPanel.OnThumbDragComplete(bool cancelled)
		{
			if (this.ScrollingData._isInDeferredDrag)
			{
				// Ending the drag applies the deferred offset as a real scroll.
				this.ScrollingData._isInDeferredDrag = false;

				if (LogicalOrientation == Orientation.Vertical)
					this.SetVerticalOffset(this.ScrollingData._deferredDragOffset);
				else
					this.SetHorizontalOffset(this.ScrollingData._deferredDragOffset);
			}

			if (this.ScrollingData._scrollTip != null)
			{
				this.ScrollingData._scrollTip.IsOpen = false;
				this.ScrollingData._scrollTip = null;
			}
		}

		/// <summary>
		/// IDeferredScrollPanel Member
		/// </summary>
		/// <param name="thumb"></param>
		/// <param name="scrollBarOrientation"></param>
		void IDeferredScrollPanel.OnThumbDragStart(
			Thumb thumb,
			System.Windows.Controls.Orientation scrollBarOrientation)
		{
			// Deferred dragging applies in Default and Deferred modes. Only Default also shows the
			// record scroll tip.
			if (this.DataPresenter.ScrollingMode == ScrollingMode.Default || this.DataPresenter.ScrollingMode == ScrollingMode.Deferred)
			{
				this.ScrollingData._isInDeferredDrag = true;
				this.ScrollingData._deferredDragOffset = LogicalOrientation == Orientation.Vertical ? ScrollingData._offset.Y : ScrollingData._offset.X;
			}

			if (this.DataPresenter.ScrollingMode == ScrollingMode.Default)
			{
				RecordScrollTip st = new RecordScrollTip();

				// Keep track of the scroll tip so we can update
				// what's displayed to the user
				//
				this.ScrollingData._scrollTip = st;

				Point p = thumb.TranslatePoint(new Point(0, 0), this);

				Rect r = new Rect(p, thumb.RenderSize);

				// The thumb rectangle is widened by 5 across the drag, so the tip sits just beside
				// the thumb.
				if (LogicalOrientation == Orientation.Vertical)
					r.Inflate(5, 0);
				else
					r.Inflate(0, 5);

				st.PlacementRectangle = r;
				st.PlacementTarget = this;
				st.Placement = LogicalOrientation == Orientation.Vertical ? System.Windows.Controls.Primitives.PlacementMode.Left : System.Windows.Controls.Primitives.PlacementMode.Top;

				IViewPanelInfo viewInfo = this.ViewPanelInfo;

				Record record = this.GetTopRecordFromScrollOffset(viewInfo.OverallScrollPosition);

				this.ScrollingData.InitializeScrollTip(record);
			}
		}

		/// <summary>
		/// IDeferredScrollPanel Member
		/// </summary>
		/// <param name="scrollBarOrientation"></param>
		/// <param name="scrollViewer"></param>
		/// <returns></returns>
		bool IDeferredScrollPanel.SupportsDeferredScrolling(Orientation scrollBarOrientation, ScrollViewer scrollViewer)
		{
			// Deferred scrolling is offered only on the root panel, for the ScrollViewer of its
			// own RecordListControl, and along the direction records stack.
			return scrollViewer != null && 
				this.IsRootPanel && 
				(object)scrollViewer.TemplatedParent == (object)this.RecordListControl && 
				scrollBarOrientation == this.LogicalOrientation;
		}

			#endregion IDeferredScrollPanel	
    
		#endregion //Interface Implementations
	} 
	#endregion //GridViewPanel Class
}
