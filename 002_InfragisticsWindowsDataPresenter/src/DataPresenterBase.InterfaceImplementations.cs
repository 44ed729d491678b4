using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Shared;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The <see cref="DataPresenterBase"/> class is an abstract class from which the <see cref="XamDataPresenter"/> and <see cref="XamHierarchicalDataPresenter"/> classes derive.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// The <b>DataPresenterBase</b> class is an abstract class which provides the implementation of the functionality of both the <see cref="XamDataPresenter"/> and the <see cref="XamHierarchicalDataPresenter"/>. 
	/// Please refer to the derived classes for information about the operational differences resulting from binding to either a regular, "flat" data source, or to a hierarchical data source.
	/// </para>
	/// <para class="body">
	/// For more detailed information refer to the documentation of the <see cref="XamDataPresenter"/> and <see cref="XamHierarchicalDataPresenter"/> classes.
	/// </para>
	/// </remarks>
	/// <seealso cref="XamDataPresenter"/>
	/// <seealso cref="XamHierarchicalDataPresenter"/>
	public abstract partial class DataPresenterBase : IGControlBase,
												IResizeHost,
												ISelectionHost,
												ICommandHost,
												IDeferredScrollHost,
												IViewPanelInfo,
												Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory
	{
		#region IViewPanelInfo Members

		int IViewPanelInfo.OverallScrollCount
		{
			get { return _overallScrollCount; }
		}

		int IViewPanelInfo.OverallScrollPosition
		{
			get
			{
				// make sure we return a valid value
				return Math.Min(_overallScrollPosition, _overallScrollCount - 1);
			}
			set
			{
				if (value != _overallScrollPosition)
				{
					// clamp the new position
					_overallScrollPosition = Math.Max(0, Math.Min(value, ((IViewPanelInfo)this).OverallScrollCount - 1));

					this.BumpRecordsInViewVersion();
				}
			}
		}

		/// <summary>
		/// Called when a scroll operation is performed on the view panel.
		/// </summary>
		/// <returns>False if the operation should be canceled.</returns>
		bool IViewPanelInfo.IsOkToScroll()
		{
			Cell active = this.ActiveCell;

			// Scrolling first ends the edit of the active cell. If the cell is still editing
			// afterwards, for example because validation refused the value, the scroll is
			// cancelled.
			if (null != active && active.IsInEditMode)
			{
				active.EndEditMode(true, false);

				if (active.IsInEditMode)
					return false;
			}

			return true;
		}

		int IViewPanelInfo.GetOverallScrollPositionForRecord(Record record)
		{
			if (record == null)
				throw new ArgumentNullException("record");

			if (record.DataPresenter != this)
				throw new ArgumentException(SR.GetString("LE_ArgumentException_13"), "record");

			return record.OverallScrollPosition;
		}

		Record IViewPanelInfo.GetRecordAtOverallScrollPosition(int scrollPosition)
		{
			// if the value is negative return null
			if (scrollPosition < 0)
				return null;

			int newCount = ((IViewPanelInfo)this).OverallScrollCount;

			// if the position is at or greater than the count then return null
			if (scrollPosition >= newCount)
				return null;

			return this.ViewableRecords.GetRecordAtScrollPosition(scrollPosition);
		}

		void IViewPanelInfo.OnRecordsInViewChanged()
		{
			// bump the in view version
			this.BumpRecordsInViewVersion();
			
			// A report control handles the change at once. An interactive control posts a single
			// pending operation at Render priority, so several changes in one pass are coalesced
			// into one.
			if (this.IsReportControl)
			{
				this.ProcessPostedRecordsInViewChanged();
				return;
			}

			if (null == _postRecordsInViewChangedOperation)
			{
				// gets into some reentrancy problems when doing so synchronously
				_postRecordsInViewChangedOperation = this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new MethodDelegate(ProcessPostedRecordsInViewChanged));
			}
		}

		#endregion //IViewPanelInfo Members

		#region IEmbeddedVisualPaginatorFactory Members

		Infragistics.Windows.Reporting.IEmbeddedVisualPaginator Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory.Create()
		{
			DataPresenterReportControl reportControl = new DataPresenterReportControl(this);
			return reportControl;
		}

		#endregion //IEmbeddedVisualPaginatorFactory Members

		#region ISelectionHost

		#region ActivateItem
		bool ISelectionHost.ActivateItem(ISelectableItem item)
		{
			if (item is Cell)
			{
				Cell cell = (Cell)item;

				if (cell.DataPresenter != this)
					return false;

				// make sure the record is activated
				if (cell.Record != this.ActiveRecord)
					this.ActiveRecord = cell.Record;

				// only set the active cell if we set the active record
				if (cell.Record == this.ActiveRecord)
					this.ActiveCell = cell;

				return this.ActiveCell == cell;
			}
			else if (item is Record)
			{
				Record record = (Record)item;

				if (record.DataPresenter != this)
					return false;

				this.ActiveRecord = record;
				return this.ActiveRecord == record;
			}
			else if (item is Field)
			{
				// If we pick field item we have to deal with the fact that the existing
				// current horizontal position may prevent the field from being displayed.
				// as a result we should try to ensure that a cell for the field is in view
				//
				// Records in our recordsinview list are those that are currently needed.
				// An example is on an unloaded isntance or when the containing sibling 
				// parents are collapsed. In that case we don't have instances to ensure
				// are visible so bring in the records and then perform the ensure visible.
				//
				Record[] records = this.GetRecordsInView(true);
				Field field = (Field)item;
				FieldLayout fl = field.Owner;

				// Only the first data record of the field's layout is used. Bringing one cell of
				// the field into view is enough to scroll the field's position into view.
				foreach (Record r in records)
				{
					// we only care about data records in the same field layout
					if (r is DataRecord && r.FieldLayout == fl)
					{
						IViewPanel ivp = this.CurrentPanel as IViewPanel;

						if (ivp == null)
							break;

						// create a cell instance if it doesn't already exist for this
						// field and then ensure it is in view
						ivp.EnsureCellIsVisible(((DataRecord)r).Cells[field]);
						break;
					}
				}

				// A field counts as activated even when no matching record or panel exists.
				return true;
			}
			return false;
		} 
		#endregion //ActivateItem	
    
		#region ClearSnapshot
		void ISelectionHost.ClearSnapshot()
		{
			this.SelectionSnapshot.SetCells(null);
			this.SelectionSnapshot.SetFields(null);
			this.SelectionSnapshot.SetRecords(null);
		} 
		#endregion //ClearSnapshot

		#region DeselectItem
		bool ISelectionHost.DeselectItem(ISelectableItem item)
		{
			return this.InternalSelectItem(item, false, false);
		} 
		#endregion //DeselectItem

		#region DeselectRange
		bool ISelectionHost.DeselectRange(ISelectableItem item)
		{
			return this.InternalSelectRange(item, false, false);
		} 
		#endregion //DeselectRange

		#region DoAutoScrollHorizontal
		void ISelectionHost.DoAutoScrollHorizontal(ISelectableItem item, ScrollDirection direction, ScrollSpeed speed)
		{
			IScrollInfo scrollInfo = this.CurrentPanel as IScrollInfo;

			// if we don't have a scrollable panel then bail out
			if (scrollInfo == null)
				return;

			ViewBase currentView = this.CurrentViewInternal;

			// if we don't have a logical orientation, there's nothing to do.
			if (false == currentView.HasLogicalOrientation)
				return;

			// get the offset delta
			double delta;

			// Along the logical orientation the scroll offset counts records, and across it the
			// offset counts pixels. This is why the delta is computed in different units.
			if (currentView.LogicalOrientation == Orientation.Horizontal)
				delta = this.CalculateScrollOffsetFactorInRecords(speed, scrollInfo.ViewportWidth);
			else
				delta = this.CalculateScrollOffsetFactorInPixels(speed, scrollInfo.ViewportWidth);

			if (direction == ScrollDirection.Increment)
				delta = 1.0 * delta;
			else
				delta = -1.0 * delta;

			// figure out the resulting offset
			scrollInfo.SetHorizontalOffset(Math.Max(0.0d, Math.Min(scrollInfo.HorizontalOffset + delta, scrollInfo.ExtentWidth - scrollInfo.ViewportWidth)));
		}
		#endregion //DoAutoScrollHorizontal	
   
		#region DoAutoScrollVertical
		void ISelectionHost.DoAutoScrollVertical(ISelectableItem item, ScrollDirection direction, ScrollSpeed speed)
		{
			IScrollInfo scrollInfo = this.CurrentPanel as IScrollInfo;

			// if we don't have a scrollable panel then bail out
			if (scrollInfo == null)
				return;

			ViewBase currentView = this.CurrentViewInternal;

			// if we don't have a logical orientation, there's nothing to do.
			if (false == currentView.HasLogicalOrientation)
				return;

			// get the offset delta
			double delta;

			// Vertical orientation is the record axis here, the mirror of the horizontal case.
			if (currentView.LogicalOrientation == Orientation.Vertical)
				delta = this.CalculateScrollOffsetFactorInRecords(speed, scrollInfo.ViewportHeight);
			else
				delta = this.CalculateScrollOffsetFactorInPixels(speed, scrollInfo.ViewportHeight);

			if (direction == ScrollDirection.Increment)
				delta = 1.0 * delta;
			else
				delta = -1.0 * delta;

			// figure out the resulting offset
			scrollInfo.SetVerticalOffset(Math.Max(0.0d, Math.Min(scrollInfo.VerticalOffset + delta, scrollInfo.ExtentHeight - scrollInfo.ViewportHeight)));
		} 
		#endregion //DoAutoScrollVertical

		#region EnterSnakingMode
		// we need to determine whether to enter snaking mode - we'll do that if the 
		// item is of the same type as the pivot item and on a separate "tier". in 
		// the case of selecting records in a vertical view they would have to be 
		// at different horizontal positions (and vice versa).
		void ISelectionHost.EnterSnakingMode(ISelectableItem item)
		{
			Cell cell = item as Cell;

			if (cell == null)
				return;

			ISelectableItem pivotItem = ((ISelectionHost)this).GetPivotItem(item);

			Cell pivotCell = pivotItem as Cell;

			if (pivotCell == null)
				return;

			if (this.CurrentViewInternal == null)
				return;

			// Snaking applies only when the cell and the pivot cell lie on different tiers for the
			// current orientation. For records in a vertical view, that means different horizontal
			// positions.
			if (pivotCell.IsOnSameTier(cell, this.CurrentViewInternal.LogicalOrientation))
			{
				_snaking = false;
			}
			else
			{
				_snaking = true;	
			}
		} 
		#endregion //EnterSnakingMode

		#region GetAutoScrollInfo
		AutoScrollInfo ISelectionHost.GetAutoScrollInfo(ISelectableItem item)
		{
			IScrollInfo scrollInfo = this.CurrentPanel as IScrollInfo;
			ViewBase currentView = this.CurrentViewInternal;

			// if we don't have scrollable panel (such as a card view) or don't have
			// a current view we can't scroll. also if the panel doesn't have a logical
			// orientation then we don't know how to determine an autoscroll. they
			// can be set on a per view basis
			if (scrollInfo == null || !currentView.HasLogicalOrientation)
				return new AutoScrollInfo(this, false, false, false, false);

			// see if the panel can scroll and whether we're at the end or beginning already
			bool canScrollVertically = scrollInfo.CanVerticallyScroll && scrollInfo.VerticalOffset + scrollInfo.ViewportHeight < scrollInfo.ExtentHeight;
			bool canScrollVerticallyReverse = scrollInfo.CanVerticallyScroll && scrollInfo.VerticalOffset > 0;
			bool canScrollHorizontally = scrollInfo.CanHorizontallyScroll && scrollInfo.HorizontalOffset + scrollInfo.ViewportWidth < scrollInfo.ExtentWidth;
			bool canScrollHorizontallyReverse = scrollInfo.CanHorizontallyScroll && scrollInfo.HorizontalOffset > 0;

			// a vertical view can only scroll horizontally if the item is a field and
			// a horizontal view can only scroll vertically if the item is a record. it
			// may not be possible in the future that we'll support this depending upon
			// whether we can snake when a band is removed/re-added
			if (currentView.LogicalOrientation == Orientation.Vertical)
			{
				if (item is Record)
				{
					canScrollHorizontallyReverse = canScrollHorizontally = false;
				}
				else if (item is Field)
				{
					canScrollVerticallyReverse = canScrollVertically = false;
				}
			}
			else
			{
				if (item is Record)
				{
					canScrollVerticallyReverse = canScrollVertically = false;
				}
				else if (item is Field)
				{
					canScrollHorizontallyReverse = canScrollHorizontally = false;
				}
			}

			// The argument order is vertical, horizontal-reverse, horizontal, vertical-reverse,
			// which matches the AutoScrollInfo constructor as called here.
			return new AutoScrollInfo(this, canScrollVertically, canScrollHorizontallyReverse, canScrollHorizontally, canScrollVerticallyReverse);
		} 
		#endregion //GetAutoScrollInfo	
    
		#region GetNearestCompatibleItem
		ISelectableItem ISelectionHost.GetNearestCompatibleItem(ISelectableItem item, MouseEventArgs e)
		{
			if (item == null)
				return null;

			Point p = e.MouseDevice.GetPosition(this);

			// cache the point if we don't already have a point for the drag
			if (_selectionPoint.HasValue == false)
				_selectionPoint = p;

			// get the element at that position
			DependencyObject originalElement = this.InputHitTest(p) as DependencyObject;

			RecordPresenter rp = null;

			// determine the record presenter and selectable element, if any
			if (originalElement != null)
			{
				ISelectableElement element = this.GetCompatibleSelectableElement(item, originalElement);

				// If we found an element (which can be a cellvaluepresenter, column header, etc.) return it.
				if (element != null)
					return element.SelectableItem;

				// get the record presenter for this element
				rp = Utilities.GetAncestorFromType(originalElement as Visual, typeof(RecordPresenter), true, this) as RecordPresenter;

				if (rp != null)
				{
					// If the item is for the same record as the original element then there is
					// nothing to do. If we have a cell here then we might be dragging across
					// fields while still within the drag threshold. As a result we might not
					// select a new cell so assume that we have something to remove from the
					// selection.
					//
					if (item is Record && item == rp.Record)
						return null;
					else if (item is Cell && !((Cell)item).Record.IsSiblingOf(rp.Record))
						return this.GetNearestCompatibleCell(item, p);
					else if (item is Field && ((Field)item).Owner != rp.Record.FieldLayout)
						return null;
				}

				// otherwise, get the closest compatible record presenter
				rp = this.GetCompatibleRecordPresenter(item, originalElement);
			}

			// if it's a cell we have to use the nearest compatible cell algorithm
			if (item is Cell)
				return this.GetNearestCompatibleCell(item, p);

			if (rp == null)
				rp = this.GetNearestCompatibleRecordPresenter(item, p);

			// if we still didnt find one, they've left the DP
			if (rp == null)
				return null;

			if (item is Record)
				return rp.Record;

			// Fields that reach here return null. Fields are only returned through a hit
			// selectable element.
			return null;
		} 
		#endregion //GetNearestCompatibleItem	
    
		#region GetPivotItem
		ISelectableItem ISelectionHost.GetPivotItem(ISelectableItem item)
		{
			if (item is Cell)
				return _pivotCell;

			if (item is Record)
				return _pivotRecord;

			if (item is Field)
				return _pivotField;

			return null;
		} 
		#endregion //GetPivotItem

		#region GetSelectionStrategyForItem
		SelectionStrategyBase ISelectionHost.GetSelectionStrategyForItem(ISelectableItem item)
		{
			SelectionStrategyBase strategy = null;

			if (_selectionStrategyFilter != null)
			{
				strategy = _selectionStrategyFilter.GetSelectionStrategyForItem(item);

				if (strategy != null)
					return strategy;
			}

			FieldLayout fl = GetFieldLayoutForSelectableItem(item);

			if (fl != null)
				return fl.GetSelectionStrategyForItem(item);

			return null;
		} 
		#endregion //GetSelectionStrategyForItem

		#region IsItemSelectableWithCurrentSelection
		bool ISelectionHost.IsItemSelectableWithCurrentSelection(ISelectableItem item)
		{
			if (item == null)
				return false;

			// there's no need to go any further if the item is not selectable
			if (item.IsSelectable == false)
				return false;

			return this.IsItemSelectableWithCurrentSelection(item);
		} 
		#endregion //IsItemSelectableWithCurrentSelection	
   
		#region IsMaxSelectedItemsReached
		bool ISelectionHost.IsMaxSelectedItemsReached(ISelectableItem item)
		{
			Record record = item as Record;

			// check whether the maximum number of records are selected already
			if (record != null)
			{
				FieldLayout fl = record.FieldLayout;

				if (fl == null)
					return false;

				// get the maximum number of records that can be selected
				int maxRecords = fl.MaxSelectedRecordsResolved;

				// check to see if the max has already been reached
				if (_selectedItems != null && _selectedItems.HasRecords && _selectedItems.Records.Count >= maxRecords)
				{
					return true;
				}
			}
			else
			{
				Cell cell = item as Cell;

				// check whether the maximum number of cells are selected already
				if (cell != null)
				{
					FieldLayout fl = cell.Field.Owner;

					if (fl == null)
						return false;

					// get the maximum number of cells that can be selected
					int maxRecords = fl.MaxSelectedCellsResolved;

					// check to see if the max has already been reached
					if (_selectedItems != null &&  _selectedItems.HasCells && _selectedItems.Cells.Count >= maxRecords)
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion //IsMaxSelectedItemsReached

		#region OnDragStart

		bool ISelectionHost.OnDragStart(ISelectableItem item, MouseEventArgs e)
		{
			return false;
		} 
		#endregion //OnDragStart

		#region OnDragMove

		void ISelectionHost.OnDragMove(MouseEventArgs e)
		{
		} 
		#endregion //OnDragMove

		#region OnDragEnd

		void ISelectionHost.OnDragEnd(bool canceled)
		{
		} 
		#endregion //OnDragEnd

		#region OnMouseUp
		void ISelectionHost.OnMouseUp(MouseEventArgs e)
		{
		}
		#endregion //OnMouseUp

		#region SelectItem
		bool ISelectionHost.SelectItem(ISelectableItem item, bool clearExistingSelection)
		{
			// A single-item select always leaves snaking mode.
			_snaking = false;

			return this.InternalSelectItem(item, clearExistingSelection, true);
		}
		#endregion //SelectItem	
   
		#region SelectRange
		bool ISelectionHost.SelectRange(ISelectableItem item, bool clearExistingSelection)
		{
			bool result = this.InternalSelectRange(item, clearExistingSelection, true);

			// if the pivot is in the current tier then we're done. this can occur when the
			// range leads to the item being removed from the snaking tier.
			if (_snaking && _pivotCell != null)
			{
				Cell cell = item as Cell;
				ViewBase view = this.CurrentViewInternal;

				if (cell != null && view != null && _pivotCell.IsOnSameTier(cell, view.LogicalOrientation))
					_snaking = false;
			}

			return result;
		}
		#endregion //SelectRange	
   
		#region SetPivotItem
		void ISelectionHost.SetPivotItem(ISelectableItem item, bool isRangeSelect)
		{
			ISelectableItem existingPivotItem = ((ISelectionHost)this).GetPivotItem(item);

			// The cached drag start point is always cleared, even when the pivot is kept.
			_selectionPoint = null;

			// if this is a subsequent update during dragging and we already established the
			// anchor point we don't need to update again
			if (isRangeSelect && existingPivotItem != null)
				return;

			if (item is Cell)
			{
				_pivotCell = item as Cell;
			}
			else if (item is Record)
			{
				_pivotRecord = item as Record;
			}
			else if (item is Field)
			{
				_pivotField = item as Field;
			}


		} 
		#endregion //SetPivotItem

		#region SnapshotSelection
		void ISelectionHost.SnapshotSelection(ISelectableItem item)
		{
			if (item is Record)
			{
				if (this.SelectedItems.Records.Count > 0)
					this.SelectionSnapshot.Records.InternalAddRange(this.SelectedItems.Records);
			}
			else if (item is Cell)
			{
				if (this.SelectedItems.Cells.Count > 0)
					this.SelectionSnapshot.Cells.InternalAddRange(this.SelectedItems.Cells);
			}
			else if (item is Field)
			{
				if (this.SelectedItems.Fields.Count > 0)
					this.SelectionSnapshot.Fields.InternalAddRange(this.SelectedItems.Fields);
			}
		} 
		#endregion //SnapshotSelection	
    
		#region TranslateItem
		ISelectableItem ISelectionHost.TranslateItem(ISelectableItem item)
		{
			Cell cell = item as Cell;

			// With SelectRecord as the click action, clicking a cell acts on its record.
			if (cell != null && cell.Field.CellClickActionResolved == CellClickAction.SelectRecord)
				return cell.Record;

			return item;
		}
		#endregion //TranslateItem

		#endregion // ISelectionHost

		#region ICommandHost

		#region CurrentState
		long ICommandHost.CurrentState
		{
			get
			{
				States state = States.None;

				if (this.SelectedItems.HasCells || this.SelectedItems.HasFields || this.SelectedItems.HasRecords)
				{
					state |= States.ItemsSelected;

					// Only the first selected record is tested. The flag assumes all selected
					// records are of that record's kind.
					if (this.SelectedItems.HasRecords && this.SelectedItems.Records[0] is DataRecord)
						state |= States.DataRecordsSelected;
				}

				if (this.RecordManager.ViewableRecords.Count > 0)
					state |= States.Records;

				IViewPanel panel = this.CurrentPanel as IViewPanel;

				Record record = this.ActiveRecord;

				if (record != null)
				{
					state |= States.Record;

					DataRecord dataRecord = record as DataRecord;

					if (record.ExpansionIndicatorVisibility == Visibility.Visible)
						state |= States.RecordExpandable;

					if (dataRecord != null && dataRecord.IsDataChanged)
						state |= States.RecordHasPendingChanges;

					if (record.IsExpanded)
						state |= States.RecordExpanded;

					if (record is GroupByRecord)
						state |= States.GroupByRecord;

					if (record is ExpandableFieldRecord)
						state |= States.ExpandableFieldRecord;

					if (panel != null)
					{
						if (record == panel.GetFirstDisplayedRecord(typeof(Record)))
							state |= States.RecordFirstDisplayed;

						if (record == panel.GetLastDisplayedRecord(typeof(Record)))
							state |= States.RecordLastDisplayed;

						if (record == panel.GetFirstOverallRecord(typeof(Record)))
							state |= States.RecordFirstOverall;

						if (record == panel.GetLastOverallRecord(typeof(Record)))
							state |= States.RecordLastOverall;
					}

					Cell cell = this.ActiveCell;

					if (cell != null)
					{
						state |= States.Cell;

						if (this.CellValuePresenterInEdit != null)
							state |= States.IsInEditMode;

						if (panel != null)
						{
							DataRecord first = panel.GetFirstDisplayedRecord(typeof(DataRecord)) as DataRecord;

							if (first != null && cell == first.FirstDisplayedCell)
								state |= States.CellFirstDisplayed;

							DataRecord last = panel.GetLastDisplayedRecord(typeof(DataRecord)) as DataRecord;

							if (last != null && cell == last.LastDisplayedCell)
								state |= States.CellLastDisplayed;
						}

						DataRecord firstOverall = this.FirstOverallDataRecord;

						if (firstOverall != null && cell == firstOverall.FirstDisplayedCell)
							state |= States.CellFirstOverall;

						DataRecord lastOverall = this.LastOverallDataRecord;

						if (lastOverall != null && cell == lastOverall.LastDisplayedCell)
							state |= States.CellLastOverall;

						if (dataRecord != null)
						{
							// The first/last-in-record flags are independent. The only displayed cell
							// of a record reports both.
							if (cell == dataRecord.FirstDisplayedCell)
								state |= States.CellFirstInRecord;
							if (cell == dataRecord.LastDisplayedCell)
								state |= States.CellLastInRecord;

						}
					}
				}

				if (panel != null)
				{
					if (panel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal)
						state |= States.NavigationLayoutStyleGridViewHorizontal;
					else if (panel.LayoutStyle == PanelLayoutStyle.GridViewVertical)
						state |= States.NavigationLayoutStyleGridViewVertical;
				}

				return (long)state;
			}
		} 
		#endregion //CurrentState

		#region CanExecute

		bool ICommandHost.CanExecute(ExecuteCommandInfo commandInfo)
		{
			RoutedCommand cmd = commandInfo.RoutedCommand;
			// Only commands owned by DataPresenterCommands are accepted, and there is no state
			// check here.
			return cmd != null && cmd.OwnerType == typeof(DataPresenterCommands);
		}
		#endregion //CanExecute	

		#region Execute

		bool ICommandHost.Execute(ExecuteCommandInfo commandInfo)
		{
			RoutedCommand cmd = commandInfo.RoutedCommand;

			return cmd != null && this.ExecuteCommandImpl(cmd, commandInfo.Parameter, true);
		}
		#endregion //Execute

		#endregion //ICommandHost

		#region IDeferredScrollHost Members

		IDeferredScrollPanel IDeferredScrollHost.ScrollPanel
		{
			get { return this.CurrentPanel as IDeferredScrollPanel; }
		}

		#endregion


		#region DataItemsCollection - Nested Class

        /// <summary>
        /// A collection of data items
        /// </summary>
        public class DataItemsCollection : System.Collections.ObjectModel.ObservableCollection< object >
		{
			#region Member Variables

			private DataPresenterBase _dp;

			#endregion //Member Variables

			#region Constructor

			internal DataItemsCollection( DataPresenterBase dp )
			{
				this._dp = dp;
			}
			#endregion //Constructor

			#region Base class overrides

			#region ClearItems
			/// <summary>
			/// Removes all items from an item's collection
			/// </summary>
			protected override void ClearItems()
			{
				base.ClearItems();

				this.VerifyChildCacheItemsControl();

				this._dp._addChildCacheItemsControl.Items.Clear();
			}
			#endregion //ClearItems

			#region InsertItem
			/// <summary>
			/// Inserts an item into the list at a specified index
			/// </summary>
			/// <param name="index">The zero-based index at which the item should be inserted</param>
			/// <param name="item">The item to be added</param>
			protected override void InsertItem(int index, object item)
			{
				// Items cannot be added while a DataSource is set, because the two sources would
				// compete.
				if ( this._dp.DataSource != null)
					throw new InvalidOperationException( SR.GetString("LE_InvalidOperationException_8") );

				this.VerifyChildCacheItemsControl();

				this._dp._addChildCacheItemsControl.Items.Insert( index, item );

				// The record manager is re-pointed only when the mirror is not already the
				// internal data source, which avoids reinitializing on every insert.
				if ( this._dp.DataSourceInternal != this._dp._addChildCacheItemsControl.Items )
					this._dp.InitializeRecordManagerDataSource();

				base.InsertItem( index, item );
			}
			#endregion //InsertItem

			#region MoveItem
			/// <summary>
			/// Moves an item inside the list from a specified index to a new one
			/// </summary>
			/// <param name="oldIndex">The zero-based index indicating the item to be moved</param>
			/// <param name="newIndex">The zero-based index indicating the new location of the item.</param>
			protected override void MoveItem(int oldIndex, int newIndex)
			{
				// The base move runs first. The mirror uses the same indexes and must stay in step
				// with this collection.
				base.MoveItem(oldIndex, newIndex);

				this.VerifyChildCacheItemsControl();

				object item = this._dp._addChildCacheItemsControl.Items[oldIndex];
				this._dp._addChildCacheItemsControl.Items.RemoveAt(oldIndex);
				this._dp._addChildCacheItemsControl.Items.Insert(newIndex, item);
			}
			#endregion //MoveItem

			#region RemoveItem
			/// <summary>
			/// Removes the item at a specified index
			/// </summary>
			/// <param name="index">The zero-based index of the item to be removed</param>
			protected override void RemoveItem(int index)
			{
				base.RemoveItem(index);

				this.VerifyChildCacheItemsControl();
				this._dp._addChildCacheItemsControl.Items.RemoveAt(index);
			}
			#endregion //RemoveItem

			#region SetItem
			/// <summary>
			/// Replaces an item at the specified index
			/// </summary>
			/// <param name="index">The zero-based index of the item to be replaced</param>
			/// <param name="item">The item to replace at the specified index</param>
			protected override void SetItem(int index, object item)
			{
				base.SetItem(index, item);

				this.VerifyChildCacheItemsControl();

				this._dp._addChildCacheItemsControl.Items[index] = item;
			}
			#endregion //SetItem

			#region VerifyChildCacheItemsControl
			private void VerifyChildCacheItemsControl()
			{
				if ( null == this._dp._addChildCacheItemsControl )
				{
					// The ItemsControl is created lazily and added as a logical child, so that the
					// items take part in the logical tree.
					this._dp._addChildCacheItemsControl = new ItemsControl();

					this._dp.AddLogicalChild( this._dp._addChildCacheItemsControl );
				}

			}
			#endregion //VerifyChildCacheItemsControl

			#endregion //Base class overrides
			

		}
		#endregion // DataItemsCollection - Nested Class

		#region DataSourceRootListChangeListener - Nested Class
		/// <summary>
		/// A weak event listener, so that the data source does not keep the presenter alive. Both
		/// collection-change and list-change events trigger the same root refresh.
		/// </summary>
		private class DataSourceRootListChangeListener : System.Windows.IWeakEventListener
		{
			private DataPresenterBase _dataPresenter;

			internal DataSourceRootListChangeListener(DataPresenterBase dataPresenter)
			{
				_dataPresenter = dataPresenter;
			}

			bool System.Windows.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
			{
				if (managerType == typeof(System.Collections.Specialized.CollectionChangedEventManager) && e is System.Collections.Specialized.NotifyCollectionChangedEventArgs)
				{
					_dataPresenter.OnRootCollectionChanged();
					return true;
				}
				else if (managerType == typeof(Infragistics.Windows.Helpers.BindingListChangedEventManager) && e is System.ComponentModel.ListChangedEventArgs)
				{
					_dataPresenter.OnRootCollectionChanged();
					return true;
				}

				// Returning false for unexpected events tells the weak event manager that the
				// event was not handled.
				return false;
			}
		} 
		#endregion // DataSourceRootListChangeListener
 
		#region RangeSelectionEvaluator - Nested Class

		/// <summary>
		/// used to evaluate a range selection
		/// </summary>
		// Since we may be doing multiple selections when doing a hit test select,
		// we need to move away fromk the static utility class so we can cache off
		// information used when processing each selection operation.
		//
		private partial class RangeSelectionEvaluator
		{
			#region Member Variables

			private Record	_pivotRecord;
			private Cell	_pivotCell;
			private Field	_pivotField;

			private Record	_endOfRangeRecord;
			private Cell	_endOfRangeCell;
			private Field	_endOfRangeField;

			private bool	_snaking;

			private bool	_isPivotLessThanEnd;

			
			// added for better perf
			private bool	_isGridView;
			private Orientation _gridViewOrientation;
			private long _pivotRecordPosition;
			private long _endOfRangeRecordPosition;
			private Field.FieldGridPosition _pivotFieldPosition;
			private Field.FieldGridPosition _endOfRangeFieldPosition;
			#endregion
 
			#region Constructors
			/// <summary>
			/// The record form leaves the pivot and end fields null, so IsRangeOfRecords is true
			/// and IsRangeOfCells is false.
			/// </summary>
			internal RangeSelectionEvaluator(Record pivotRecord, Record record, bool snaking)
			{
				if (pivotRecord == null)
					throw new ArgumentNullException("pivotRecord", SR.GetString("LE_ArgumentNullException_2"));

				if (record == null)
					throw new ArgumentNullException("Record", SR.GetString("LE_ArgumentNullException_2"));

				_pivotRecord = pivotRecord;
				_endOfRangeRecord = record;
				_snaking = snaking;

				Initialize();
			}

			/// <summary>
			/// The cell form also fills the record and field of both ends, because cell ranges are
			/// evaluated by record order plus field position.
			/// </summary>
			internal RangeSelectionEvaluator(Cell pivotCell, Cell cell, bool snaking)
			{
				if (pivotCell == null)
					throw new ArgumentNullException("pivotCell", SR.GetString("LE_ArgumentNullException_2"));

				if (cell == null)
					throw new ArgumentNullException("Cell", SR.GetString("LE_ArgumentNullException_2"));

				_pivotCell		= pivotCell;
				_pivotRecord	= pivotCell.Record;
				_pivotField		= pivotCell.Field;

				_endOfRangeCell		= cell;
				_endOfRangeRecord	= cell.Record;
				_endOfRangeField	= cell.Field;

				_snaking = snaking;

				Initialize();
			}

			internal RangeSelectionEvaluator(Field pivotField, Field field, bool snaking)
			{
				if (pivotField == null)
					throw new ArgumentNullException("pivotField", SR.GetString("LE_ArgumentNullException_2"));

				if (field == null)
					throw new ArgumentNullException("Field", SR.GetString("LE_ArgumentNullException_2"));

				_pivotField = pivotField;
				_endOfRangeField = field;
				_snaking = snaking;

				Initialize();
			}
			#endregion //Constructors

			#region Properties

			#region EndOfRangeCell
			internal Cell EndOfRangeCell
			{
				get { return _endOfRangeCell; }
			}
			#endregion // EndOfRangeCell

			#region EndOfRangeField

			internal Field EndOfRangeField
			{
				get { return _endOfRangeField; }
			}
			#endregion // EndOfRangeField

			#region EndOfRangeRecord

			internal Record EndOfRangeRecord
			{
				get { return _endOfRangeRecord; }
			}
			#endregion // EndOfRangeRecord

			#region IsRangeOfCells

			internal bool IsRangeOfCells
			{
				get { return _pivotCell != null; }
			}
			#endregion // IsRangeOfCells

			#region IsRangeOfFields

			internal bool IsRangeOfFields
			{
				// A cell range also sets _pivotField and _pivotRecord, so the field and record
				// range kinds must exclude the cell range.
				get { return _pivotField != null && IsRangeOfCells == false; }
			}
			#endregion // IsRangeOfFields

			#region IsRangeOfRecords

			internal bool IsRangeOfRecords
			{
				get { return _pivotRecord != null && IsRangeOfCells == false; }
			}
			#endregion // IsRangeOfRecords

			#region PivotCell

			internal Cell PivotCell
			{
				get { return _pivotCell; }
			}
			#endregion // PivotCell

			#region PivotField

			internal Field PivotField
			{
				get { return _pivotField; }
			}
			#endregion // PivotField

			#region PivotRecord

			internal Record PivotRecord
			{
				get { return _pivotRecord; }
			}
			#endregion // PivotRecord

			#endregion //Properties

			#region Methods

			#region CompareFieldPositions (static)

			/// <summary>
			/// The result is 0 for an identical row and column, 1 when position1 comes earlier and
			/// -1 when it comes later. This is the reverse of the usual comparer sign convention.
			/// Spans are ignored.
			/// </summary>
			internal static int CompareFieldPositions(ref Field.FieldGridPosition position1, ref Field.FieldGridPosition position2)
			{
				// if they are equal then return 0
				if (position1.Row == position2.Row)
				{
					// if the columns are also equal then return 0
					if (position1.Column == position2.Column)
						return 0;

					// return the comparison of the column
					if (position1.Column < position2.Column)
						return 1;

					// This test can only fail when the columns are equal, and that case already
					// returned 0.
					if (position1.Column > position2.Column)
						return -1;
				}

				// return the comparison of the row
				if (position1.Row < position2.Row)
					return 1;

				return -1;
			}
			#endregion //CompareFieldPositions

			#region IsPositionInFieldRectangle (static)

			/// <summary>
			/// The bounding rectangle is taken from both corners, and their spans are included
			/// through exclusive ends. The test position must lie entirely inside it, so a spanning
			/// field that pokes out is excluded.
			/// </summary>
			internal static bool IsPositionInFieldRectangle(ref Field.FieldGridPosition fromPosition, ref Field.FieldGridPosition thruPosition, ref Field.FieldGridPosition testPosition)
			{
				int row1 = Math.Min( fromPosition.Row, thruPosition.Row );
				int row2 = Math.Max( fromPosition.Row + fromPosition.RowSpan, thruPosition.Row + thruPosition.RowSpan );

				int col1 = Math.Min( fromPosition.Column, thruPosition.Column );
				int col2 = Math.Max( fromPosition.Column + fromPosition.ColumnSpan, thruPosition.Column + thruPosition.ColumnSpan );

				return testPosition.Row >= row1 &&
					testPosition.Row + testPosition.RowSpan<= row2 &&
					testPosition.Column >= col1 &&
					testPosition.Column + testPosition.ColumnSpan <= col2;
			} 
			#endregion //IsPositionInFieldRectangle

			#region IsPositionInRectangularCellSlice

			/// <summary>
			/// Decides whether a cell lies in a rectangular cell range. The field axis across
			/// records is tested against the rectangle first. Only the pivot and end-of-range
			/// records then clip the other axis, so interior records include every field inside the
			/// rectangle.
			/// </summary>
			internal bool IsPositionInRectangularCellSlice( Record record, Field field )
			{
				int pivotFieldFrom;
				int pivotFieldSpan;
				int endOfRangeFieldFrom;
				int endOfRangeFieldSpan;
				int testFieldFrom;
				int testFieldSpan;

				Field.FieldGridPosition positionTest = field.GridPosition;

				// In a vertical grid view records stack vertically, so columns are the field axis
				// shared across records. Otherwise rows are used.
				if (_gridViewOrientation == Orientation.Vertical)
				{
					pivotFieldFrom			= _pivotFieldPosition.Column;
					pivotFieldSpan			= _pivotFieldPosition.ColumnSpan;
					endOfRangeFieldFrom		= _endOfRangeFieldPosition.Column;
					endOfRangeFieldSpan		= _endOfRangeFieldPosition.ColumnSpan;
					testFieldFrom			= positionTest.Column;
					testFieldSpan			= positionTest.ColumnSpan;
				}
				else
				{
					pivotFieldFrom			= _pivotFieldPosition.Row;
					pivotFieldSpan			= _pivotFieldPosition.RowSpan;
					endOfRangeFieldFrom		= _endOfRangeFieldPosition.Row;
					endOfRangeFieldSpan		= _endOfRangeFieldPosition.RowSpan;
					testFieldFrom			= positionTest.Row;
					testFieldSpan			= positionTest.RowSpan;
				}

				// "Thru" is exclusive: a field at column 2 with span 3 covers columns 2, 3 and 4,
				// and its thru is 5.
				int pivotFieldThru = pivotFieldFrom + pivotFieldSpan;
				int endOfRangeFieldThru = endOfRangeFieldFrom + endOfRangeFieldSpan;

				// The rectangle spans from the smaller start to the larger exclusive end. For
				// example, pivot column 1 span 1 and end column 4 span 2 give the range 1..6, so
				// column 3 span 1 is inside.
				int rectangleFieldMax = Math.Max(pivotFieldThru, endOfRangeFieldThru);

				int rectangleFieldMin;

				if (pivotFieldFrom <= endOfRangeFieldFrom)
					rectangleFieldMin = pivotFieldFrom;
				else
					rectangleFieldMin = endOfRangeFieldFrom;

				// return false if it's not in the field rectangle
				if (testFieldFrom < rectangleFieldMin ||
					testFieldFrom + testFieldSpan > rectangleFieldMax)
				{
					return false;
				}

				// if it's in the field rectangle and it's on the pivot and/or end of range 
				// records, we have to do a little more work
				if (record == _pivotRecord || record == _endOfRangeRecord)
				{
					// The axes swap from the first pass. Here the position within a single
					// record's own layout is compared.
					if (_gridViewOrientation == Orientation.Vertical)
					{
						pivotFieldFrom			= _pivotFieldPosition.Row;
						pivotFieldSpan			= _pivotFieldPosition.RowSpan;
						endOfRangeFieldFrom		= _endOfRangeFieldPosition.Row;
						endOfRangeFieldSpan		= _endOfRangeFieldPosition.RowSpan;
						testFieldFrom			= positionTest.Row;
						testFieldSpan			= positionTest.RowSpan;
					}
					else
					{
						pivotFieldFrom			= _pivotFieldPosition.Column;
						pivotFieldSpan			= _pivotFieldPosition.ColumnSpan;
						endOfRangeFieldFrom		= _endOfRangeFieldPosition.Column;
						endOfRangeFieldSpan		= _endOfRangeFieldPosition.ColumnSpan;
						testFieldFrom			= positionTest.Column;
						testFieldSpan			= positionTest.ColumnSpan;
					}
					
					// When the record is both pivot and end, only the pivot test runs, because
					// this branch returns first.
					if (record == _pivotRecord)
					{
						// With the pivot ordered first, the pivot record keeps fields from the
						// pivot onward. Otherwise it keeps fields up to and including the pivot.
						if (_isPivotLessThanEnd)
						{
							return testFieldFrom >= pivotFieldFrom;
						}
						else
						{
							return testFieldFrom + testFieldSpan <= pivotFieldFrom + pivotFieldSpan;
						}
					}
					else if (record == _endOfRangeRecord)
					{
						// The end record mirrors the pivot. When the pivot is first it keeps
						// fields up to the end field, otherwise fields from the end field onward.
						if (_isPivotLessThanEnd)
						{
							return testFieldFrom + testFieldSpan <= endOfRangeFieldFrom + endOfRangeFieldSpan;
						}
						else
						{
							return testFieldFrom >= endOfRangeFieldFrom;
						}
					}
				}

				return true;
			}
            #endregion //IsPositionInRectangularCellSlice 

			#endregion //Methods 
		} 
		#endregion // RangeSelectionEvaluator - Nested Class

	}
}
