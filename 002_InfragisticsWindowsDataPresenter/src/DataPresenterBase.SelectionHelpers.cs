using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using System.Collections;
using System.Linq;
using System.Diagnostics;
using System.Windows.Markup;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Reporting;

using Infragistics.Shared;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.Automation;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Selection;
using System.Windows.Threading;
using System.Windows.Documents;
using Infragistics.Windows.Resizing;
using System.Collections.Generic;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase class

	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IEmbeddedVisualPaginatorFactory
	{
		#region Methods		

		#region Internal

		internal static bool SetDefaultValue(DataPresenterBase dp, FrameworkElement target, DependencyProperty targetProperty,
			DependencyProperty sourceProperty, bool extractTargetPropifSourceNotFound )
		{
			Style defaultStyle;

			if (dp != null)
				defaultStyle = dp.GetDefaultResource(target.GetType(), false) as Style;
			else
				defaultStyle = DataPresenterBase.GetGenericResource(target.GetType()) as Style;

			bool result = false;
			
			if (null != defaultStyle)
			{
				// The source property is tried first. The target property in the same style is
				// tried only if the caller asks for it. Returns false when no default style is
				// found.
				result = Utilities.SetPropertyFromStyle(target, targetProperty, defaultStyle, sourceProperty, true);

				if (!result)
				{
					if (extractTargetPropifSourceNotFound)
						result = Utilities.SetPropertyFromStyle(target, targetProperty, defaultStyle, targetProperty, true);
				}
			}

			return result;
		}
		
		
		internal System.Windows.Controls.Panel VerifyCurrentPanel()
		{
			if(this._currentRecordListControl == null)
				return null;

			ListBoxPanelSettings lps = GetPanelSettings(this._currentRecordListControl);
			Panel currentPanel = this._currentRecordListControl.Panel;

			if (currentPanel != null)
			{
				// Settings are cached again only when the list control's panel has changed since
				// the last cache.
				if (lps != null && lps.Panel == currentPanel)
					return currentPanel;

				if (currentPanel != null)
					CachePanelSettings(currentPanel, this._currentRecordListControl);

			}

			return currentPanel;
		}

		internal void VerifyCurrentPanel(object item, DependencyObject container)
		{
			// Panel settings are cached only once. Later container calls return early after a
			// panel is known.
			if (this.CurrentPanel != null)
				return;

			// First try to find a Visual in the itemContainer. This may return null so
			// if it does look for a Visual in the item.
			Visual visual = container as Visual;
			if (null == visual)
				visual = item as Visual;

			Panel panel = null;
			if (null != visual)
			{
				// Instead of walking the visual tree call the GetItemsHostFromItem
				// method. If that returns null then we are dealing with a CLR
				// virtualized container in which case we can't get the Panel from
				// the container.
				panel = Utilities.GetItemsHostFromItem(visual) as Panel; 
			}

			if (panel != null)
			{
				ListBoxPanelSettings osp = null;
				ItemsControl itemsControl = ItemsControl.GetItemsOwner(panel);
				if (itemsControl != null)
				{
					osp = GetPanelSettings(itemsControl);
					// Settings are cached only when the items control has none yet or has no panel
					// in them.
					if (osp == null || osp.Panel == null)
						CachePanelSettings(panel, itemsControl);
				}
			}
		}


		internal void VerifyRecordManagerDataSource()
		{
			if (this.IsInitialized == false)
				return;

			// If there is a child cache items control with items but we don't have 
			// a data source then set the data source to the items in that cache.
			if (this.DataSource == null && _addChildCacheItemsControl != null && _addChildCacheItemsControl.Items.Count > 0)
				this.SetValue(DataPresenterBase.DataSourceInternalPropertyKey, _addChildCacheItemsControl.Items);

			this.RecordManager.DataSource = this.DataSourceInternal as IEnumerable;

			// Let the initialization of the items panel occur when there's an actual data source.
			if (this.RecordManager.DataSource != null)
				_isRecordManagerDataSourceInitialized = true;
		}

		#endregion //Internal

		#region Protected

		#region GetRecordListControlStyle

		/// <summary>
		/// Returns the <see cref="Style"/>  instance to be applied to <see cref="RecordListControl"/>.
		/// </summary>
		/// <remarks>
		/// <p class="body">This method is called when all <see cref="Record"/>(s)
		/// tracked by the underlying <see cref="RecordCollectionBase"/> are added and the related
		/// <see cref="RecordListControl"/> is being initialized. Its purpose is to determine which
		/// <see cref="Style"/> object should be applied to the <see cref="RecordListControl"/>.
		/// The standard rule of thumb is to check <see cref="FieldLayout.RecordListControlStyle"/> first
		/// and if not found check <see cref="DataPresenterBase.FieldLayoutSettings"/> or implicit
		/// <see cref="Style"/> defined in XamlRuntime/DataPresenter/Generic.xaml</p>
		/// </remarks>
		/// <param name="fieldLayout">The <see cref="FieldLayout"/> instance which manages the structure
		/// of records described by the underlying RecordCollectionBase.</param>
		/// <returns>The style instance to be applied to <see cref="RecordListControl"/>.</returns>
		protected internal virtual Style GetRecordListControlStyle(FieldLayout fieldLayout)
		{
			Style style = null;
			// Lookup order: field layout settings, then presenter-level settings, then the generic
			// resource keyed by the RecordListControl type.
			if (fieldLayout != null && fieldLayout.HasSettings)	//defined at the FieldLayout level
				style = fieldLayout.Settings.RecordListControlStyle;
			if (null == style &&
				this.HasFieldLayoutSettings)	//defined at the DataPresenterBase level
				style = this.FieldLayoutSettings.RecordListControlStyle;
			if (null != style)
				return style;
			//defined at the Generic.xaml level (see DataPresenterBase.DefaultStyleKey as well)
			return base.FindResource(typeof(RecordListControl)) as Style;
		}

		#endregion //GetRecordListControlStyle

		#region OnSortCriteriaChanged

		/// <summary>
		/// Receives notification of a change in the sort criteria of a FieldLayout. 
		/// </summary>
		/// <param name="fieldLayout">The <see cref="FieldLayout"/> whose sort criteria has been changed.</param>
		protected internal virtual void OnSortCriteriaChanged(FieldLayout fieldLayout)
		{
			// Synchronize the sort operation with the layout system.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ProcessSortCriteria(this.OnProcessSortCriteria), fieldLayout);
		}
		#endregion //OnSortCriteriaChanged
    
		#endregion //Protected

		#region Private

		private void AddToSelectedCollection(SelectedItemHolder selected, ISelectableItem item)
		{
			if (item is Record)
			{
				selected.Records.InternalAdd(item as Record);
			}
			else if (item is Cell)
			{
				selected.Cells.InternalAdd(item as Cell);
			}
			else if (item is Field)
			{
				selected.Fields.InternalAdd(item as Field);
			}
		}

		private void CachePanelSettings(Panel panel, ItemsControl ic)
		{
			if (panel == null || ic == null)
				return;

			ListBoxPanelSettings p = new ListBoxPanelSettings();
			p.Panel = panel;

			SetPanelSettings(ic, p);
		}


		private void CalculateSelectionRange(Cell cell, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
		{
			// We shouldn't do anything if there is no pivot cell
			if (null == this._pivotCell || cell == null)
				return;

			// First, create a new collection that will contain the selected items
			Record endOfRangeRecord = cell.Record;
			Record pivotRecord = this._pivotCell.Record;
			if (null == endOfRangeRecord || null == pivotRecord)
				return;

			// Create Range Selection Evaluator
			RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(this._pivotCell, cell, this._snaking);

			// First, iterate through the records
			SelectedRecordCollection records = GetRecordsForSelection(select, evaluator);

			// Now, get fields
			SelectedFieldCollection fields = GetFieldsForSelection(select, evaluator);

			// Both loops run over the full record and field lists, so the work grows with records
			// times fields. Records that are not DataRecords, such as group-by records, have no
			// cells and are skipped.
			for (int n = 0; n < records.Count; n++)
			{
				for (int i = 0; i < fields.Count; i++)
				{
					Record record = records[n];
					DataRecord cellOwnerRecord = record as DataRecord;
					if (cellOwnerRecord == null)
						continue;

					Field field = fields[i];
					if (evaluator.IsCellInRange(cellOwnerRecord, field, false, false))
					{
						Cell rangeCell = cellOwnerRecord.Cells[field];
						if (rangeCell != null && ((ISelectableItem)rangeCell).IsSelectable)
							newSelection.Cells.InternalAdd(rangeCell);
					}
				}
			}

			if (!clearExistingSelection)
			{
				// In extended mode, any selected items that fall outside of the currently
				// calculated range should retain their selected state. To account for this, the selection snapshot
				// should be iterated and checked against the rangeCalculator and select settings to 
				// see if its position should be rendered to the selected range.
				foreach (Cell snapshotCell in this.SelectionSnapshot.Cells)
				{
					// Passing !select widens or narrows the in-range test. Snapshot cells the
					// current drag no longer covers keep their earlier selected state, so
					// shrinking a range in extended mode restores what was selected before.
					if (!evaluator.IsCellInRange(snapshotCell.Record, snapshotCell.Field, !select, false))
					{
						// The snapshot cell is not in the selected range, re-select it
						newSelection.Cells.InternalAdd(snapshotCell);
					}
				}
				// Cell range selection keeps the current field selection but drops the current
				// record selection, because only fields are copied over.
				newSelection.Fields.InternalAddRange(this.SelectedItems.Fields);
			}
		}

		private void CalculateSelectionRange(Field field, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
		{
			if (null == this._pivotField)
			{
				((ISelectionHost)this).SetPivotItem(field, false);
			}

			// Create Range Selection Evaluator
			RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(this._pivotField, field, this._snaking);

			newSelection.Fields.InternalAddRange(GetFieldsForSelection(select, evaluator));

			if (!clearExistingSelection)
			{
				// In extended mode, any selected items that fall outside of the currently
				// calculated range should retain their selected state. To account for this, the selection snapshot
				// should be iterated and checked against the rangeCalculator and select settings to 
				// see if its position should be rendered to the selected range.
				foreach (Field snapshotField in this.SelectionSnapshot.Fields)
				{
					if (!evaluator.IsFieldInRange(snapshotField, !select, false))
					{
						// The snapshot field is not in the selected range, re-select it
						newSelection.Fields.InternalAdd(snapshotField);
					}
				}
				// Field range selection keeps the current cells and records as well as the
				// snapshot fields. The record and cell variants copy only fields.
				newSelection.Cells.InternalAddRange(this.SelectedItems.Cells);
				newSelection.Records.InternalAddRange(this.SelectedItems.Records);
			}
		}

		private void CalculateSelectionRange(Record record, SelectedItemHolder newSelection, bool clearExistingSelection, bool select)
		{
			// If the pivot record is not set, then set it to the record. Otherwise
			// we will not be highlight the current record with shift-click.
			// 
			if (null == _pivotRecord)
				((ISelectionHost)this).SetPivotItem(record, false);

			// Create Range Selection Evaluator
			RangeSelectionEvaluator evaluator = new RangeSelectionEvaluator(this._pivotRecord, record, this._snaking);

			newSelection.Records.InternalAddRange(GetRecordsForSelection(select, evaluator));

			if (!clearExistingSelection)
			{
				// In extended mode, any selected items that fall outside of the currently
				// calculated range should retain their selected state. To account for this, the selection snapshot
				// should be iterated and checked against the rangeCalculator and select settings to 
				// see if its position should be rendered to the selected range.
				foreach (Record snapshotRecord in this.SelectionSnapshot.Records)
				{
					if (!evaluator.IsRecordInRange(snapshotRecord, !select, false))
					{
						// The snapshot record is not in the selected range, re-select it
						newSelection.Records.InternalAdd(snapshotRecord);
					}
				}
				newSelection.Fields.InternalAddRange(this.SelectedItems.Fields);
			}
		}

		private double CalculateScrollOffsetFactorInRecords(ScrollSpeed speed, double viewportExtent)
		{
			// Scrolling by records steps two records at Fast, Faster and Fastest and one at the
			// slower speeds. The viewport extent is not used here.
			switch (speed)
			{
				case ScrollSpeed.Fast:
				case ScrollSpeed.Faster:
				case ScrollSpeed.Fastest:
					return 2;
				default:
					return 1;
			}
		}

		private double CalculateScrollOffsetFactorInPixels(ScrollSpeed speed, double viewportExtent)
		{
			switch (speed)
			{
				case ScrollSpeed.Slowest:
					return 2;
				case ScrollSpeed.Slower:
					return 8;
				case ScrollSpeed.Slow:
					return 16;
				case ScrollSpeed.Medium:
					return 30;
				case ScrollSpeed.Fast:
					// Fast, Faster and Fastest scale with the viewport but are clamped. Example: a
					// 300 pixel viewport at Fast gives 300/5 = 60, clamped to 50. A 100 pixel
					// viewport gives 20, raised to 35.
					return Math.Max(35, Math.Min(50, viewportExtent / 5));
				case ScrollSpeed.Faster:
					return Math.Max(40, Math.Min(100, viewportExtent / 4));
				case ScrollSpeed.Fastest:
				default:
					// Any speed not listed above falls through to the Fastest rule, 50 to 200
					// pixels. Example: 900/3 = 300, clamped to 200.
					return Math.Max(50, Math.Min(200, viewportExtent / 3));
			}
		}

		private void CommitChangesToRecord(DataRecord record)
		{
			if (record == null || !record.IsDataChanged )
				return;

			// This is read before Update, because a successful update may stop the record from
			// being an add record. The add-record template itself is excluded.
			bool addRecord = record.IsAddRecord && record.IsAddRecordTemplate == false;

			if (record.Update())
			{
				if (addRecord)
				{
					// Pending generated styles are applied and layout is forced before the scroll,
					// so EnsureRecordIsVisible sees presenters for the newly added record.
					if (this._invalidateGeneratedStylesPending)
						OnInvalidateGeneratedStyles();
				
					this.UpdateLayout();

					// Call EnsureRecordIsVisible to scroll into view if necessary
					IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

					if (viewPanel != null)
						viewPanel.EnsureRecordIsVisible(record);
				}
			}
		}

		private void EnsureItemsWithinMaxSelectedItemsBounds(ISelectableItem item, SelectedItemHolder newSelection)
		{
			if (item is Record)
			{
				FieldLayout fl = ((Record)item).FieldLayout;
				int maxSelection = fl.MaxSelectedRecordsResolved;

				if (newSelection.Records.Count > maxSelection)
				{
					// Items are trimmed from the end, so the earliest added ones are kept, for
					// example the pivot inserted at index 0. A maximum of 0 clears the collection.
					// Fields are never trimmed.
					for(int i = newSelection.Records.Count - 1; i >= maxSelection; i--)
						newSelection.Records.RemoveAt(i);
				}
			}
			else if (item is Cell)
			{
				FieldLayout fl = ((Cell)item).Record.FieldLayout;
				int maxSelection = fl.MaxSelectedCellsResolved;

				if (newSelection.Cells.Count > maxSelection)
				{
					for(int i = newSelection.Cells.Count - 1; i >= maxSelection; i--)
						newSelection.Cells.RemoveAt(i);
				}
			}		
		}

		private ISelectableElement GetCompatibleSelectableElement(ISelectableItem item, DependencyObject element)
		{
			if (element is ISelectableElement)
			{
				ISelectableItem selectableItem = ((ISelectableElement)element).SelectableItem;

				// Check only explicitly disabled items and not ones that don't match the filter.
				if (!((ISelectionHost)this).IsItemSelectableWithCurrentSelection(selectableItem))
				{
					if (item is Record)
					{
						return null;
					}
				}
				else if (item is Record)
				{
					if (selectableItem is Record)
					{
						return element as ISelectableElement;
					}
				}
				else if (item is Field)
				{
					if (selectableItem is Field)
					{
						return (ISelectableElement)element;
					}
				}
				else if (item is Cell)
				{
					if (selectableItem is Cell)
					{
						return (ISelectableElement)element;
					}
				}
			}

			// The walk up the tree stops at this control or at the root, so elements outside the
			// presenter are never matched.
			if (element == this)
				return null;

			DependencyObject parent = Utilities.GetParent(element);

			if (parent == null)
				return null;

			return GetCompatibleSelectableElement(item, parent);
		}

		private RecordPresenter GetCompatibleRecordPresenter(ISelectableItem item, DependencyObject element)
		{
			// We can't actually get a FieldPresenter.
			if (item is Field)
				return null;

			RecordPresenter presenter = element as RecordPresenter;
			if (presenter == null)
				presenter = Utilities.GetAncestorFromType(element as Visual, typeof(RecordPresenter), true, this) as RecordPresenter;
			if (presenter != null && presenter.Record != null)
			{
				if (item is Record)
				{
					// Only a presenter whose record is a sibling of the target, in the same
					// collection, counts as compatible. Drags across collections therefore find
					// nothing.
					if (presenter.Record.IsSiblingOf((Record)item))
						return presenter;
				}
				else if (item is Cell)
				{
					if (presenter.Record.IsSiblingOf(((Cell)item).Record))
						return presenter;
				}
			}

			return null;
		}

		private Style GetDefaultStyle(System.Type type)
		{
			return null;
		}

		private SelectedFieldCollection GetFieldsForSelection(bool select, RangeSelectionEvaluator evaluator)
		{
			SelectedFieldCollection fields = new SelectedFieldCollection(this);
			if (evaluator.IsRangeOfCells)
			{
				// For a cell range every field of the pivot's layout is returned, whether
				// selectable or not. Cell selectability is checked later, per cell.
				fields.InternalAddRange(evaluator.PivotField.Owner.Fields);
				return fields;
			}


			// include all fields within the range.
			bool includeFieldsWithinRange = (evaluator.IsRangeOfFields && !select);
			foreach (Field field in evaluator.PivotField.Owner.Fields)
			{
				if (evaluator.IsFieldInRange(field, includeFieldsWithinRange, false))
				{
					if (evaluator.IsRangeOfCells || ((ISelectableItem)field).IsSelectable)
					{
						fields.InternalAdd(field);
					}
				}
			}
			return fields;
		}

		private static FieldLayout GetFieldLayoutForSelectableItem(ISelectableItem item)
		{
			if (item is Record)
				return ((Record)item).FieldLayout;
			if (item is Cell)
				return ((Cell)item).Record.FieldLayout;
			if (item is Field)
				return ((Field)item).Owner;

			return null;
		}

		private void GetGroupByAndDataAreaRows(ref int groupByAreaRow, ref int dataAreaRow)
		{
			// The group-by area and data area swap grid rows 0 and 1. Any other location keeps the
			// group-by area above.
			if (this.GroupByAreaLocation == GroupByAreaLocation.BelowDataArea)
			{
				groupByAreaRow = 1;
				dataAreaRow = 0;

				return;
			}

			groupByAreaRow = 0;
			dataAreaRow = 1;
		}

		// Check to see that the target cell is compatible with the arrow key.
		// For example, pivot cell is in a sibling record, but the arrow key is pointing to
		// a record in a child record collection
		private Cell GetNavigationTargetCell(Cell currentCell, PanelNavigationDirection navigationDirection,
			ISelectionHost selectionHost, bool shiftKeyDown, bool ctlKeyDown, PanelSiblingNavigationStyle siblingNavigationStyle)
		{
			// The exception names "currentRecord", although the argument checked is currentCell.
			if (null == currentCell)
				throw new ArgumentNullException("currentRecord");

			if (null == selectionHost)
				throw new ArgumentNullException("selectionHost");

			// This will make it possible to select cells across a `DataPresenterRecordSelectionStrategy` 
			// border with shift key. 
			// 
			SelectionStrategyBase strategy = selectionHost.GetSelectionStrategyForItem( currentCell );
			if ( null == strategy )
				throw new InvalidOperationException(SR.GetString( "LE_InvalidOperationException_4" ) );
			
			FieldLayoutTemplateGenerator gen = currentCell.Record.FieldLayout.StyleGenerator;

			Cell newActiveCell = gen.GridFieldMap.GetNavigationTargetCell(currentCell, navigationDirection, this.CurrentPanel as IViewPanel,
				selectionHost, shiftKeyDown, ctlKeyDown, siblingNavigationStyle);

			// The map's target is dropped if the strategy for the current cell refuses navigation
			// with these modifier keys, so the caller gets null and not a different cell.
			if (newActiveCell != null && 
				strategy.CanItemBeNavigatedTo( newActiveCell, shiftKeyDown, ctlKeyDown ) )
			{
				return newActiveCell;
			}

			return null;
		}

		private Cell GetNearestCompatibleCell(ISelectableItem item, Point pt)
		{
			// If there's no pivot cell, we won't be able to proceed.
			if (this._pivotCell == null)
				return null;

			// If the incoming item is not a cell, we obviously can't proceed.
			if (!(item is Cell))
				return null;

			// Give us a RecordPresenter that is what we believe to be compatible with the mouse click.
			DataRecordPresenter presenterFromMouse = this.GetNearestCompatibleRecordPresenter(item, pt) as DataRecordPresenter;
			if (presenterFromMouse == null)
				return null;

			CellValuePresenter[] cellValuePresentersFromMouseRow = presenterFromMouse.GetChildCellValuePresenters();

			if (cellValuePresentersFromMouseRow.Length < 1)
				return null;

			// When the mouse is over a different record than the pivot, the pixel test for
			// direction is replaced below by the records' scroll order along the view's
			// orientation.
			bool differentiateRecords = this._pivotCell.Record != presenterFromMouse.Record;
			
			CellValuePresenter firstCell = null;
			foreach (CellValuePresenter cell in cellValuePresentersFromMouseRow)
			{
				if (cell.Field == this._pivotCell.Field)
				{
					firstCell = cell;
					break;
				}
			}

			// The search is anchored on the cell in the mouse record that shows the pivot's field.
			// Without one there is no reference rectangle.
			if (firstCell == null)
				return null;

			Point cellTopLeft = firstCell.TranslatePoint(new Point(0, 0), this);
			Point cellBottomRight = firstCell.TranslatePoint(
				new Point(firstCell.ActualWidth, firstCell.ActualHeight), this);
			int horz, vert;

			if (pt.X < cellTopLeft.X)
				horz = -1;
			else if (pt.X > cellBottomRight.X)
				horz = 1;
			else
				horz = 0;

			if (pt.Y < cellTopLeft.Y)
				vert = -1;
			else if (pt.Y > cellBottomRight.Y)
				vert = 1;
			else
				vert = 0;

			// We are making decisions regarding up and down based on the layout of the fields. This becomes tricky
			// in horizontal card view since the CVPs are laid out left-to-right, and when the user is dragging between
			// records and animates to the pivot cell's record, we need to tweak these values to get up and down to
			// be drawn.
			ViewBase view = this.CurrentViewInternal;
			if (differentiateRecords && view.HasLogicalOrientation)
			{
				if (view.LogicalOrientation == Orientation.Vertical)
				{
					// These records are stacked vertically. We can figure out what the mouse location should be
					// based on the relative position of the pivot record's position to the other record.
					if (this._pivotCell.Record.OverallScrollPosition < presenterFromMouse.Record.OverallScrollPosition)
						vert = 1;
					else
						vert = -1;
				}
				else
				{
					if (this._pivotCell.Record.OverallScrollPosition < presenterFromMouse.Record.OverallScrollPosition)
						horz = 1;
					else
						horz = -1;
				}
			}

			int desiredRow = -1;
			if (vert == 0)
			{
				// If the values coming back indicate that we are on the same level as the cell, we don't bother with all
				// this hoopla, and have a special case that just uses the pivot cell's row.
				desiredRow = firstCell.Field.GridPosition.Row;
			}
			else
			{
				// Get a row near the mouse. Start with a row that should be equal to or beyond the actual mouse position.
				if (vert > 0)
					desiredRow = 0;
				else
					desiredRow = this._pivotCell.Field.Owner.TotalRowsGenerated;

				foreach (CellValuePresenter cell in cellValuePresentersFromMouseRow)
				{
					Field.FieldGridPosition position = cell.Field.GridPosition;
					if (vert > 0)
					{
						if (desiredRow < 0 || desiredRow < position.Row)
						{
							Point pointOfCell = cell.TranslatePoint(new Point(0, 0), this);
							if (pointOfCell.Y < pt.Y) desiredRow = position.Row;
						}
					}
					else
					{
						// When moving up, rows are compared by their bottom edge (Row + RowSpan).
						// The match below uses the same edge, so spanning cells line up.
						if (desiredRow < 0 || desiredRow > position.Row + position.RowSpan)
						{
							Point pointOfCell = cell.TranslatePoint(new Point(cell.ActualWidth, cell.ActualHeight), this);
							if (pointOfCell.Y > pt.Y) desiredRow = position.Row + position.RowSpan;
						}
					}
				}
			}

			if (desiredRow < 0)
				return null;

			int desiredColumn = -1;
			if (horz == 0)
			{
				// If the values coming back indicate that we are on the same level as the cell, we don't bother with all
				// this hoopla, and have a special case that just uses the pivot cell's column.
				desiredColumn = firstCell.Field.GridPosition.Column;
			}
			else
			{
				// Get a column near the mouse. Start with a column that should be equal to or beyond the actual mouse position.
				if (horz > 0)
					desiredColumn = 0;
				else
					desiredColumn = this._pivotCell.Field.Owner.TotalColumnsGenerated;

				foreach (CellValuePresenter cell in cellValuePresentersFromMouseRow)
				{
					Field.FieldGridPosition position = cell.Field.GridPosition;
					if (horz > 0)
					{
						if (desiredColumn < 0 || desiredColumn < position.Column)
						{
							Point pointOfCell = cell.TranslatePoint(new Point(0, 0), this);
							if (pointOfCell.X < pt.X) desiredColumn = position.Column;
						}
					}
					else
					{
						if (desiredColumn < 0 || desiredColumn > position.Column + position.ColumnSpan)
						{
							Point pointOfCell = cell.TranslatePoint(new Point(cell.ActualWidth, cell.ActualHeight), this);
							if (pointOfCell.X > pt.X) desiredColumn = position.Column + position.ColumnSpan;
						}
					}
				}
			}

			// This should not really happen.
			if (desiredColumn < 0)
				return null;

			// We _definitely_ don't want to forget about which record we're talking about, so let's create a
			// list of cell value presenters that match the target record by original Y position.
			List<CellValuePresenter> allMatchingRowCells = new List<CellValuePresenter>(cellValuePresentersFromMouseRow.Length);
			foreach (CellValuePresenter cell in cellValuePresentersFromMouseRow)
			{
				Field.FieldGridPosition position = cell.Field.GridPosition;
				if (vert < 0)
				{
					if (position.Row + position.RowSpan == desiredRow)
						allMatchingRowCells.Add(cell);
				}
				else
				{
					if (position.Row == desiredRow)
						allMatchingRowCells.Add(cell);
				}
			}

			// Now, for the moment of truth...
			CellValuePresenter nearestCell = null;
			foreach (CellValuePresenter cell in allMatchingRowCells)
			{
				Field.FieldGridPosition position = cell.Field.GridPosition;
				// Columns follow the same rule as rows: a leftward move matches on the right edge
				// (Column + ColumnSpan), otherwise on the left column. If several cells match, the
				// last one wins.
				if (horz < 0)
				{
					if (position.Column + position.ColumnSpan == desiredColumn)
						nearestCell = cell;
				}
				else
				{
					if (position.Column == desiredColumn)
						nearestCell = cell;
				}
			}

			if (nearestCell == null)
				return null;

			return nearestCell.Record.Cells[nearestCell.Field];
		}

		private RecordPresenter GetNearestCompatibleRecordPresenter(ISelectableItem item, Point pt)
		{
			RecordPresenter owningPresenter = null;
			Record owningRecord = this._pivotRecord;

			// The owning record is the parent or lineal of the item we're dealing with.
			if (item is Cell)
			{
				if (this._pivotCell != null)
					owningRecord = this._pivotCell.Record;
			}
			else if (item is Field)
			{
				// Well, since we're here, we know we probably will have a cell, so we'd actually better find
				// the RecordPresenter that owns the cell.
				if (this._pivotField != null)
				{
					owningPresenter = Utilities.GetAncestorFromType(this._pivotField.LastFieldLabelAccessed, typeof(RecordPresenter), true, this) as RecordPresenter;
					if (owningPresenter != null)
						owningRecord = owningPresenter.Record;
				}
			}

			// For field items only the presenter of the record under the pivot field's last
			// accessed label is used. No search by position is done.
			if (item is Field)
			{
				if (owningRecord != null)
					return owningRecord.AssociatedRecordPresenter;

				return null;
			}

			// Bail if we don't have an owning record. This probably shouldn't happen.
			if (owningRecord == null)
				return null;

			// The IViewPanelInfo interface, which is basically the Records collection,
			// should be sufficient here.
			IViewPanelInfo info = this as IViewPanelInfo;

			// Let's use the top-most presenter from which to search. May return a null.
			Record topRecord = info.GetRecordAtOverallScrollPosition(info.OverallScrollPosition);

			// Bail if (somehow) there are no records.
			if (topRecord == null)
				return null;

			// Find out the record that contains this record in the collection to which
			// the pivot record belongs to.
			// 
			Record targetRecord = topRecord.GetRecordInParentChainContainedInCollection(owningRecord.ParentCollection);

			// It is possible the topRecord is in a parent chain that is no longer expanded so
			// we need to start searching ahead of time for a record that is visible and whose
			// parent chain is expanded.
			if (targetRecord == null)
			{
				ViewableRecordCollection records = this.ViewableRecords;
				int max = records.ScrollCount;

				// If the top record sits in a collapsed branch, later scroll positions are tried.
				// The search stops at the first record with no presenter, which is taken to mark
				// the end of the visible area.
				for (int i = topRecord.OverallScrollPosition + 1; targetRecord == null && i < max; i++)
				{
					Record r = records.GetRecordAtScrollPosition(i);

					if (r != null)
					{
						// If the record doesn't currently have an AssociatedRecordPresenter
						// we can assume it isn't visible so just break out of the loop
						if (r.AssociatedRecordPresenter == null)
							break;

						// try to find a record in the parent chain of the r
						// that is in the same collection as the owning record
						// whose presenter we are trying to find
						targetRecord = r.GetRecordInParentChainContainedInCollection(owningRecord.ParentCollection);
					}

				}
			}

			if (targetRecord == null)
				return null;

			owningPresenter = targetRecord.AssociatedRecordPresenter;

			if (owningPresenter == null)
				return null;

			double lowestDelta = double.NaN;
			RecordPresenter nearestPresenter = null;
			ViewBase view = this.CurrentViewInternal;
			// Without a logical orientation the first compatible presenter is returned with no
			// distance test.
			if (view.HasLogicalOrientation)
			{
				nearestPresenter = owningPresenter;

				ViewableRecordCollection records = this.ViewableRecords;

				int max = records.ScrollCount;
				// Presenters are walked in scroll order from the target. The walk returns at once
				// when the point lies inside one along the logical axis; otherwise it keeps the
				// one at the smallest distance. Example: edges 10 and 40 pixels away pick the
				// first.
				for (int i = targetRecord.OverallScrollPosition + 1; owningPresenter != null && i <= max; i++)
				{
					Point topLeft = owningPresenter.TranslatePoint(new Point(0, 0), this);
					Point bottomRight = owningPresenter.TranslatePoint(
						new Point(owningPresenter.ActualWidth, owningPresenter.ActualHeight), this);

					double currentDelta;
					if (view.LogicalOrientation == Orientation.Vertical)
					{
						if (pt.Y >= topLeft.Y && pt.Y <= bottomRight.Y)
						{
							return owningPresenter;
						}
						else
						{
							if (pt.Y < topLeft.Y)
							{
								currentDelta = topLeft.Y - pt.Y;
							}
							else
							{
								currentDelta = pt.Y - bottomRight.Y;
							}
						}
					}
					else
					{
						if (pt.X >= topLeft.X && pt.X <= bottomRight.X)
						{
							return owningPresenter;
						}
						else
						{
							if (pt.X < topLeft.X)
							{
								currentDelta = topLeft.X - pt.X;
							}
							else
							{
								currentDelta = pt.X - bottomRight.X;
							}
						}
					}

					if (double.IsNaN(lowestDelta) || currentDelta < lowestDelta)
					{
						lowestDelta = currentDelta;
						nearestPresenter = owningPresenter;
					}

					// Break when we reach the max index which is relative to the number
					// of visible records.
					if (i == max)
						break;

					Record next = records.GetRecordAtScrollPosition(i);

					if (next == null || next.AssociatedRecordPresenter == null)
						break;

					// Find out the record that contains this record in the collection to which
					// the pivot record belongs to.
					// 
					targetRecord = next.GetRecordInParentChainContainedInCollection(owningRecord.ParentCollection);

					if (targetRecord != null)
						owningPresenter = targetRecord.AssociatedRecordPresenter;
					else
						owningPresenter = null;
				}
			}

			return nearestPresenter;
		}


		private SelectedRecordCollection GetRecordsForSelection(bool select, RangeSelectionEvaluator evaluator)
		{
			SelectedRecordCollection records = new SelectedRecordCollection(this);
			Record pivotRecord = evaluator.PivotRecord;
			Record endOfRangeRecord = evaluator.EndOfRangeRecord;

			long endOfRangeOverallPosition = endOfRangeRecord.OverallSelectionPosition;
			long pivotRecordOverallPosition = pivotRecord.OverallSelectionPosition;


			if (endOfRangeOverallPosition != pivotRecordOverallPosition)
			{
				// include all records within the range
				if (select)
				{
					int startIndex = pivotRecord.Index;
					int endIndex = endOfRangeRecord.Index;
					int incrementIndex;

					// The walk starts one step past the pivot because the pivot is inserted
					// separately at position 0 below. Direction follows overall selection
					// position, but the walk itself uses Index within the pivot's parent
					// collection.
					if (endOfRangeOverallPosition > pivotRecordOverallPosition)
					{
						startIndex += 1;
						endIndex += 1;
						incrementIndex = 1;
					}
					else
					{
						startIndex -= 1;
						endIndex -= 1;
						incrementIndex = -1;
					}

					// if ParentCollection is non-null add all the records within that collection
					// that fall within the range.
					RecordCollectionBase parentCollection = pivotRecord.ParentCollection;
					int count = parentCollection.Count;
					// The loop stops on i != endIndex, where endIndex was shifted one step past
					// the end record in the walk direction, so the end record is included.
					// Example: pivot index 2, end index 5 gives i = 3, 4, 5.
					for (int i = startIndex; i != endIndex; i += incrementIndex)
					{
						// An index outside the parent collection ends the walk early instead of
						// throwing, so a range that crosses collections yields only the records
						// reached so far.
						if (i < 0 || i >= count)
						{
							Debug.Fail("Was not expecting to get any index outside.");
							break;
						}

						Record r = parentCollection[i];
						if (((ISelectableItem)r).IsSelectable)
							records.InternalAdd(r);

						if (r == endOfRangeRecord)
							break;
					}
				}
			}

			// Always add the pivot record.
			if (select || evaluator.IsRangeOfCells)
				records.InternalInsert(0, pivotRecord);

			return records;
		}

		private double GetMinExtent(FrameworkElement resizableItem, Field targetField, bool resizeInXAxis, bool resizeLabel)
		{
			double extent;
			if (resizeInXAxis)
			{
				if (resizeLabel)
					extent = targetField.LabelMinWidthResolved;
				else
					extent = targetField.CellMinWidthResolved;
			}
			else
			{
				if (resizeLabel)
					extent = targetField.LabelMinHeightResolved;
				else
					extent = targetField.CellMinHeightResolved;
			}

			return extent;
		}
		
		private void InitializeRecordManagerDataSource()
		{
			// This does nothing before the content grid exists, unless a data source was already
			// initialized.
			if (this._contentSiteGrid == null && !_isRecordManagerDataSourceInitialized)
				return;

			this.VerifyRecordManagerDataSource();

			this.InitializeItemsPanel();
		
		}

		private ItemsPanelTemplate InitializeRecordListControlPanel(RecordListControl rlc, Type panelType)
		{
			Debug.Assert(panelType != null, "panelType not set");

			ItemsPanelTemplate itemsPanel = new ItemsPanelTemplate();
			FrameworkElementFactory panelFactory = new FrameworkElementFactory(panelType);
			itemsPanel.VisualTree = panelFactory;

			// Set the properties on the FrameworkElementFactory  
			// for the ItemsPresenter.
			panelFactory.SetBinding(DataPresenterBase.DataPresenterProperty, Utilities.CreateBindingObject("", BindingMode.OneTime, this));
			panelFactory.SetBinding(Panel.BackgroundProperty, Utilities.CreateBindingObject(System.Windows.Controls.Control.BackgroundProperty, BindingMode.OneWay, this));
			panelFactory.SetBinding(DataPresenterBase.CurrentViewProperty, Utilities.CreateBindingObject("", BindingMode.OneTime, this.CurrentViewInternal));

			int groupByAreaRow = 0, dataAreaRow = 1;
			this.GetGroupByAndDataAreaRows(ref groupByAreaRow, ref dataAreaRow);

			Grid.SetRow(rlc, dataAreaRow);
			rlc.SetBinding(System.Windows.Controls.Control.BackgroundProperty, Utilities.CreateBindingObject(System.Windows.Controls.Control.BackgroundProperty, BindingMode.OneWay, this));

			Style rlcStyle = this.GetRecordListControlStyle(this.DefaultFieldLayout);
			if (rlcStyle != null)
				rlc.Style = rlcStyle;

			if (null != this.ViewableRecords)
			{
				int count = this.RecordManager.ViewableRecords.Count;
			}

            // A report control is laid out and printed whole (its pages draw parts of it), so its record
            // list shows the records as in any data presenter.
			rlc.SetBinding(ItemsControl.ItemsSourceProperty, Utilities.CreateBindingObject(DataPresenterBase.ViewableRecordsProperty, BindingMode.OneWay, this));

			this.ReplaceDataAreaContent(rlc);
			return itemsPanel;
		}


		private void OnCurrentViewStateChanged(object sender, ViewStateChangedEventArgs e)
		{
			switch (e.Action)
			{
				case ViewStateChangedAction.InvalidateArrange:
					this.InvalidateArrange();
					break;
				case ViewStateChangedAction.InvalidateFieldLayouts:
					this.OnFormatSettingsInvalidated();
					break;
				case ViewStateChangedAction.InvalidateMeasure:
					this.InvalidateMeasure();
					break;
				case ViewStateChangedAction.InvalidateRender:
					this.InvalidateVisual();
					break;
			}

			// Scroll bar visibility is refreshed after every view state change, including actions
			// not handled above.
			this.UpdateScrollBarVisibility();
		}

		private void OnInvalidateGeneratedStyles()
		{
			// Only invalidate these values if we absolutely have to
			if (this._invalidateGeneratedStylesPending)
			{
				this.InvalidateGeneratedStyles(true, false);
				// The flag is cleared only after the invalidation runs, so if it throws the styles
				// stay pending.
				this._invalidateGeneratedStylesPending = false; 
			}
		}


		#endregion //Private

		#endregion //Methods
	}

	#endregion //DataPresenterBase class
}
