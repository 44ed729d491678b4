/*
 * Internal helpers of the data presenter that drive selection, activation of records and cells,
 * edit mode, sort and style versions, and theme resource lookup. A selection change is computed as
 * a new SelectedItemHolder by CalculateNewSelection or CalculateNewSelectionRange and then
 * committed by SelectNewSelection, which ends edit mode, raises a cancelable changing event,
 * applies the holder and raises the changed event. Activation is layered: SetActiveRecord first
 * runs OnActiveRecordCleared, which releases the active cell through ClearActiveCell and commits
 * pending data, and then OnActiveRecordChange raises the activating and activated events.
 * SetActiveCell may switch the active record before it activates the cell. The
 * _forceClearActiveRecord flag is set only while ClearActiveRecord runs and is read by
 * SetActiveRecord and SetActiveCell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Selection;
using Infragistics.Shared;
using Infragistics.Windows.DataPresenter.Events;
using System.Windows.Input;
using Infragistics.Windows.Commands;
using System.Windows.Threading;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase class

	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IEmbeddedVisualPaginatorFactory
	{
		#region Methods

        #region Internal

		/// <summary>
		/// Each call yields a new number, so a value cached against an older version no longer
		/// matches and is recomputed.
		/// </summary>
		internal void BumpScrollableRecordCountVersion()
		{
			this.ScrollableRecordCountVersion++;
		}

		internal void BumpSortVersion()
		{
			// the sort of every layout changes, so the overall sort version (OverallSortVersion) moves too
			this._overallSortVersion++;

			// The backing field is tested so that nothing is enumerated when no layouts exist; the
			// overall version has already moved in that case.
			if (_fieldLayouts == null || _fieldLayouts.Count < 1)
				return;

			foreach (FieldLayout fl in this.FieldLayouts)
			{
				fl.BumpSortVersion();
			}
		}

		/// <summary>
		/// Builds the selection that would result, without touching the current one. When the
		/// selection is kept, cells are copied unless the item is a Record, records unless it is a
		/// Cell, and fields always. For example, with 3 selected cells and 2 selected records,
		/// selecting a Record copies the 2 records and any fields but drops the cells before the
		/// record is added.
		/// </summary>
		internal SelectedItemHolder CalculateNewSelection(ISelectableItem item, bool clearExistingSelection, bool select)
		{
			SelectedItemHolder newSelectedItemHolder = new SelectedItemHolder(this);
            
			// keep the non table items in the selection
			if (clearExistingSelection == false)
			{
				if ((item is Record) == false && this.SelectedItems.Cells.Count > 0)
					newSelectedItemHolder.Cells.InternalAddRange(this.SelectedItems.Cells);

				if ((item is Cell) == false && this.SelectedItems.Records.Count > 0)
					newSelectedItemHolder.Records.InternalAddRange(this.SelectedItems.Records);

				if (this.SelectedItems.Fields.Count > 0 )
					newSelectedItemHolder.Fields.InternalAddRange(this.SelectedItems.Fields);
			}
			else
			{
				// When the selection is being replaced, holding Ctrl keeps the other kind:
				// selecting a cell or record keeps the selected fields, and selecting a field
				// keeps the selected cells and records. Without Ctrl the holder starts empty.
				bool identifyByField = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

				if (identifyByField == true)
				{
					if (item is Cell || item is Record)
					{
						if (this.SelectedItems.Fields.Count > 0)
							newSelectedItemHolder.SetFields(this.SelectedItems.Fields);
					}
				}

				if (identifyByField == true && item is Field)
				{
					if (this.SelectedItems.Cells.Count > 0)
						newSelectedItemHolder.SetCells(this.SelectedItems.Cells);
					if (this.SelectedItems.Records.Count > 0)
						newSelectedItemHolder.SetRecords(this.SelectedItems.Records);
				}
			}

			// The item is added to or removed from the holder built above, so a deselect works
			// against the copied items.
			if (select)
				this.AddToSelectedCollection(newSelectedItemHolder, item);
			else
				this.RemoveFromSelectedCollection(newSelectedItemHolder, item);

			// Only a select can grow the holder, so only then is it trimmed to the maximum number
			// of selected items.
			if (null != item)
			{
				if (select)
					this.EnsureItemsWithinMaxSelectedItemsBounds(item, newSelectedItemHolder);
			}

			return newSelectedItemHolder;
		}

		/// <summary>
		/// Dispatches on the item's runtime type to the matching range overload. Any other type
		/// leaves the holder empty. Unlike CalculateNewSelection, the bounds check runs for
		/// deselects too.
		/// </summary>
		internal SelectedItemHolder CalculateNewSelectionRange(ISelectableItem item, bool clearExistingSelection, bool select)
		{
			SelectedItemHolder newHolder = new SelectedItemHolder(this);
			
			if (item is Record)
				this.CalculateSelectionRange(item as Record, newHolder, clearExistingSelection, select);

			else if (item is Cell)
				this.CalculateSelectionRange(item as Cell, newHolder, clearExistingSelection, select);
			// Also handle field ranges
			else if (item is Field)
				this.CalculateSelectionRange(item as Field, newHolder, clearExistingSelection, select);
			EnsureItemsWithinMaxSelectedItemsBounds(item, newHolder);

			return newHolder;
		}

		internal bool ClearActiveCell()
		{
			return this.ClearActiveCell(false, false);
		}

		internal bool ClearActiveCell(bool shutdown)
		{
			return this.ClearActiveCell(shutdown, false);
		}

		/// <summary>
		/// Returns false when the cell cannot be released: edit mode did not end, a
		/// CellDeactivating handler canceled, or a handler already cleared the cell. With shutdown
		/// all of those checks and the event are skipped. No active cell counts as success.
		/// </summary>
		internal bool ClearActiveCell(bool shutdown, bool calledFromSetActiveCell)
		{
			if (_activeCell == null)
				return true;

			if (shutdown == false)
			{
				if (_activeCell.IsInEditMode)
				{
					_activeCell.EndEditMode();

					// The field is read again because ending edit mode runs other code that can
					// change the active cell.
					if (_activeCell != null && _activeCell.IsInEditMode)
						return false;
				}

				// fire CellDeactivating event
				CellDeactivatingEventArgs e = new CellDeactivatingEventArgs(_activeCell);
				this.RaiseCellDeactivating(e);

				if (e.Cancel)
					return false;

				// A handler may have cleared the active cell itself; this call then reports false
				// because it did not perform the clear.
				if (_activeCell == null)
					return false;
			}

			Cell oldActiveCell = _activeCell;

			try
			{
				// The flag is raised only around the assignment, and the finally block lowers it
				// even if the assignment throws.
				this._clearingActiveCell = true;

				// SetActiveCell is already in the middle of assigning the cell, so the field is
				// written directly instead of going through the ActiveCell property again.
				if (calledFromSetActiveCell)
					_activeCell = null;
				else
					this.ActiveCell = null;
			}
			finally
			{
				this._clearingActiveCell = false;

				// On shutdown the reference to the cell value presenter in edit mode is dropped as
				// well.
				if (shutdown)
					_cellValuePresenterInEditMode = null;
			}

			// When called from SetActiveCell, that method notifies the old cell itself, so
			// notifying here would do it twice.
			if (calledFromSetActiveCell == false)
				oldActiveCell.OnActiveCellChanged();

			return true;
		}

		internal void ClearActiveRecord()
		{
			this.ClearActiveRecord(false);
		}

		/// <summary>
		/// With force set, SetActiveRecord skips the deactivation events and data commit and just
		/// nulls both fields, and SetActiveCell clears the old cell as a shutdown. The cell is
		/// cleared before the record, and the flag is reset in finally.
		/// </summary>
		internal void ClearActiveRecord(bool force)
		{
			_forceClearActiveRecord = force;

			try
			{
                this.ActiveCell = null;
				this.ActiveRecord = null;
			}
			finally
			{
				_forceClearActiveRecord = false;
			}
		}

		/// <summary>
		/// The type of the first selected item, checked in the order cells, records, fields, is
		/// passed with an empty holder to SelectNewSelection for its events. Nothing selected
		/// returns true with no events; the pivots are reset only when the change was not canceled.
		/// </summary>
		internal bool ClearAllSelected()
		{
			System.Type type = null;

			if (this.SelectedItems.Cells != null && this.SelectedItems.Cells.Count > 0)
				type = this.SelectedItems.Cells[0].GetType();
			else if (this.SelectedItems.Records != null && this.SelectedItems.Records.Count > 0)
				type = this.SelectedItems.Records[0].GetType();
			else if (this.SelectedItems.Fields != null && this.SelectedItems.Fields.Count > 0)
				type = this.SelectedItems.Fields[0].GetType();
			else
				return true;

			SelectedItemHolder newSelectedItemHolder = new SelectedItemHolder(this);

			if (!this.SelectNewSelection(type, newSelectedItemHolder))
				return false;

			// reset pivots
			this._pivotRecord = null;
			this._pivotCell = null;
			this._pivotField = null;

			return true;
		}

		/// <summary>
		/// Any other item type clears nothing and returns false.
		/// </summary>
		internal bool ClearSelectedItemsOfType(ISelectableItem item)
		{
			if (item is Cell)
				return this.ClearSelectedCells();
			else if (item is Field)
				return this.ClearSelectedFields();
			else if (item is Record)
				return this.ClearSelectedRecords();

			return false;
		}		

		/// <summary>
		/// Only the default field layout is handled. All its sorted fields are cleared, not only
		/// the group-by ones, and the sort criteria are reprocessed.
		/// </summary>
		internal void ClearGroupBy()
		{
			if (null == this.DefaultFieldLayout)
				return;

			if (this.DefaultFieldLayout.HasGroupBySortFields)
			{
				this.DefaultFieldLayout.SortedFields.Clear();
				this.OnProcessSortCriteria(this.DefaultFieldLayout);
			}
		}

		internal void ClearItemsHost()
		{
			if (null != this._currentRecordListControl)
				SetPanelSettings(this._currentRecordListControl, null);
		}

		/// <summary>
		/// Returns true when there are no selected cells. After a successful clear both the record
		/// and cell pivots are reset, since a cell range pivot depends on both.
		/// </summary>
		internal bool ClearSelectedCells()
		{
			if (this.SelectedItems.Cells != null && this.SelectedItems.Cells.Count > 0)
			{
				SelectedItemHolder newSelectedItemHolder = new SelectedItemHolder(this);

				if (!this.SelectNewSelection(typeof(Cell), newSelectedItemHolder))
					return false;

				// reset pivot records
				this._pivotRecord = null;

				this._pivotCell = null;
			}
            return true;
		}

		internal bool ClearSelectedFields()
		{
			if (this.SelectedItems.Fields != null && this.SelectedItems.Fields.Count > 0)
			{
				SelectedItemHolder newSelectedItemHolder = new SelectedItemHolder(this);

				if (!this.SelectNewSelection(typeof(Field), newSelectedItemHolder))
					return false;

				// reset pivot field
				this._pivotField = null;
			}
            return true;
		}

		internal bool ClearSelectedRecords()
		{
			if (this.SelectedItems.Records != null && this.SelectedItems.Records.Count > 0)
			{
				SelectedItemHolder newHolder = new SelectedItemHolder(this);

				if (!this.SelectNewSelection(typeof(Record), newHolder))
					return false;

				// reset pivot records
				this._pivotRecord = null;
			}
            return true;
		}

		/// <summary>
		/// Clears any cached styles generated for data presenter style properties.
		/// </summary>
		internal void ClearStyleCache()
		{
		}

		/// <summary>
		/// Returns false without raising events when no selected record is a deletable DataRecord.
		/// Handlers of RecordsDeleting can cancel or switch the prompt on or off.
		/// </summary>
		internal bool DeleteSelectedRecords(bool displayPromptMessage)
		{
			if (this.SelectedItems.Records.Count == 0)
				return false;

			// Only selected DataRecords whose CanDelete is true are collected; other records stay
			// out of the event and the deletion.
			List<DataRecord> list = new List<DataRecord>();

			// Only selected data records are considered; other record types are skipped.
			foreach (Record selectedRecord in this.SelectedItems.Records)
			{
				DataRecord record = selectedRecord as DataRecord;

				if (record == null || record.CanDelete == false)
					continue;

				list.Add(record);
			}

			if (list.Count == 0)
				return false;

			DataRecord[] records = new DataRecord[list.Count];
			list.CopyTo(records, 0);

			// fire the event
			RecordsDeletingEventArgs e = new RecordsDeletingEventArgs( records, displayPromptMessage);
			this.RaiseRecordsDeleting(e);
			if (e.Cancel)
				return false;

			if (e.DisplayPromptMessage)
			{
				string msg;
				string caption;

				// More than one record gets the plural prompt, formatted with the record count;
				// one record gets the single prompt and title.
				if (e.Records.Count > 1)
				{
					msg = SR.GetString("DeleteMultipleRecordsPrompt", records.Length);
					caption = SR.GetString("DeleteRecordsMessageTitle");
				}
				else
				{
					msg = SR.GetString("DeleteSingleRecordPrompt");
					caption = SR.GetString("DeleteSingleRecordMessageTitle");
				}

				MessageBoxResult result = Utilities.ShowMessageBox(this,
					msg,
					caption,
					MessageBoxButton.YesNo,
					MessageBoxImage.Question);

				// Any answer other than Yes stops before any record is deleted.
				if (result != MessageBoxResult.Yes)
					return false;
			}

			RecordManager rm = null;

			// We need to track the index of the selected record so we can reselect it
			int selectedIndex = -1;

			// delete from 'the bottom up'
			for (int i = records.Length - 1; i >= 0; i--)
			{
				// Records are deleted from last to first in the array. A failure on one record
				// raises a data error through RaiseDataError and the loop moves on to the next.
				DataRecord record = records[i];
				try
				{
					// note whether the record is the active record and store off the manager
					// so a record can be reselected after this loop
					int thisIndex = -1;
					// Only the active record supplies the record manager and its sort index,
					// captured before deletion because they can no longer be read afterwards.
					if (record.IsActive)
					{
						rm = record.ParentCollection.ParentRecordManager;
						thisIndex = record.SortIndex;
					}

					record.DeleteHelper();

					// The index is stored only when DeleteHelper returned without throwing.
					if (thisIndex >= 0)
						selectedIndex = thisIndex;
				}
				catch (Exception exception)
				{
					RaiseDataError(record, null, exception, DataErrorOperation.RecordDelete, SR.GetString("DataErrorDeleteRecordUnableToDelete", exception.Message));
				}
			}

			// The selected records are cleared after the loop, including any whose deletion
			// failed.
			this.SelectedItems.Records.InternalClear();

			// reselect the record that inherits the deleted selected-record's sort index
			if (rm != null)
				rm.ReselectRecordAtSortedIndex(selectedIndex);

			// fire the RecordsDeleted event
			this.RaiseRecordsDeleted(new RecordsDeletedEventArgs( ));

			return true;
		}

		/// <summary>
		/// Returns true when there is no active cell or it is not editing; otherwise the cell's own
		/// EndEditMode decides.
		/// </summary>
		internal bool EndEditMode(bool acceptChanges, bool force)
		{
			Cell activeCell = this.ActiveCell;

			return activeCell == null || !activeCell.IsInEditMode || activeCell.EndEditMode(acceptChanges, force);
		}

		/// <summary>
		/// Returns a resource for the specified styling point from the registered theme resources, or from the resource chain of this control.
		/// </summary>
		/// <param name="elementType">Specifies the styling point to retrieve</param>
		/// <param name="walkResourceChain">Indicates whether the call will walk the logical resources</param>
		internal object FindResourceForStylingPoint(Type elementType, bool walkResourceChain)
		{
			// A key present in the theme set ends the search when its value is non-null or when
			// the chain is not walked, so a stored null with walkResourceChain false returns null.
			// Otherwise the lookup falls back to TryFindResource on this control, or returns null
			// when the chain is not walked.
			if (_themeRegistered_DP_ResourceSet != null && _themeRegistered_DP_ResourceSet.Contains(elementType))
			{
				// If we found the key and either have a resource or are not to walk
				// the resource chain then return what was found.
				object resource = _themeRegistered_DP_ResourceSet[elementType];

				if (null != resource || !walkResourceChain)
					return resource;
			}

			if (!walkResourceChain)
				return null;

			return this.TryFindResource(elementType);
		}

		/// <summary>
		/// When no theme resource set is registered, walkResourceChain is ignored and only the
		/// generic dictionaries are searched.
		/// </summary>
		internal object GetDefaultResource(Type key, bool walkResourceChain)
		{
            if (_themeRegistered_DP_ResourceSet != null)
                return this.FindResourceForStylingPoint(key, walkResourceChain);

            return DataPresenterBase.GetGenericResource(key);
		}

        /// <summary>
        /// Searches the data presenter, primitives and editors generic dictionaries in that order,
        /// and the first non-null value wins.
        /// </summary>
        internal static object GetGenericResource(Type key)
        {
            object value = Infragistics.Windows.Themes.DataPresenterGeneric.Instance.Contains(key) ? Infragistics.Windows.Themes.DataPresenterGeneric.Instance[key] : null;

            if (null == value)
                value = Infragistics.Windows.Themes.PrimitivesGeneric.Instance.Contains(key) ? Infragistics.Windows.Themes.PrimitivesGeneric.Instance[key] : null;

            if (null == value)
                value = Infragistics.Windows.Themes.EditorsGeneric.Instance.Contains(key) ? Infragistics.Windows.Themes.EditorsGeneric.Instance[key] : null;
            return value;
        }

        /// <summary>
        /// The layout's setting wins, then the control-level setting, and Default falls through to
        /// the layout's style generator. For example, a Default setting with a grid view generator
        /// yields false, while any other non-null generator yields true.
        /// </summary>
        internal bool GetHighlightPrimaryFieldResolved(FieldLayout layout)
        {
            HighlightPrimaryField highlightPrimaryField = HighlightPrimaryField.Default;

            if (layout != null && layout.HasSettings)
                highlightPrimaryField = layout.Settings.HighlightPrimaryField;

            if (highlightPrimaryField == HighlightPrimaryField.Default && this.HasFieldLayoutSettings)
                highlightPrimaryField = this.FieldLayoutSettings.HighlightPrimaryField;

            switch (highlightPrimaryField)
            {
                case HighlightPrimaryField.Highlight:
                    return true;
                case HighlightPrimaryField.SameAsOtherFields:
                    return false;
                default:
                    if (layout == null)
                        layout = this.DefaultFieldLayout;

                    // if we still don't have one then simply return false
                    if (layout != null)
                    {
                        FieldLayoutTemplateGenerator ftg = layout.StyleGenerator;

                        return ftg != null && ftg is GridViewFieldLayoutTemplateGenerator == false;
                    }

                    return false;
            }
        }

		/// <summary>
		/// The _logicalChildren list mirrors the logical children added here, so adding the same
		/// child twice has no effect.
		/// </summary>
		internal void InternalAddLogicalChild(System.Windows.IFrameworkInputElement child)
		{
			if (_logicalChildren.Contains(child) == false)
			{
				this.AddLogicalChild(child);
				_logicalChildren.Add(child);
			}
		}

		/// <summary>
		/// Does nothing until the content site grid exists. The view's panel type must be a
		/// concrete Panel subclass, otherwise an ArgumentException is thrown. A new
		/// RecordListControl and panel are built only when there is no panel yet or the view asks
		/// for a different panel type.
		/// </summary>
		internal void InitializeItemsPanel()
		{
			if (null == this._contentSiteGrid)
				return;

			ViewBase view = this.CurrentViewInternal;
			Type itemPanelType = view.ItemsPanelType;

			if (itemPanelType.IsAbstract || !typeof(System.Windows.Controls.Panel).IsAssignableFrom(itemPanelType))
				throw new ArgumentException(SR.GetString("LE_ArgumentException_8"));

			// check to see if we need to create a new items panel controller
			if (this._itemsPanel == null ||
				this._itemsPanel.VisualTree.Type != itemPanelType)
			{
				RecordListControl oldRlc = _rootRecordListControl;

				// Replacing an existing record list control clears grouping and bumps the group-by
				// area's style version so it regenerates.
				if (oldRlc != null)
				{
					this.ClearGroupBy();
					this.GroupByArea.StyleVersionNumber++;
				}

				// The new control becomes both the root and the current record list control, and
				// its panel and scroll bar visibility are bound one-way to this control's
				// properties.
				this._rootRecordListControl = this._currentRecordListControl = new RecordListControl(this);
				this._itemsPanel = this.InitializeRecordListControlPanel(_currentRecordListControl, itemPanelType);
				this.SetValue(ItemsPanelPropertyKey, this._itemsPanel);

				this._currentRecordListControl.SetBinding(ItemsControl.ItemsPanelProperty,
					Utilities.CreateBindingObject(ItemsPanelProperty, System.Windows.Data.BindingMode.OneWay, this));

				// This needs to be invoked every time we change views.
				this.UpdateScrollBarVisibility();

				this._currentRecordListControl.SetBinding(RecordListControl.HorizontalScrollBarVisibilityProperty,
					Utilities.CreateBindingObject(HorizontalScrollBarVisibilityProperty, System.Windows.Data.BindingMode.OneWay, this));

				this._currentRecordListControl.SetBinding(RecordListControl.VerticalScrollBarVisibilityProperty,
					Utilities.CreateBindingObject(VerticalScrollBarVisibilityProperty, System.Windows.Data.BindingMode.OneWay, this));
			}
		}

		/// <summary>
		/// RemoveLogicalChild is called even when the child is not in the tracking list.
		/// </summary>
		internal void InternalRemoveLogicalChild(System.Windows.IFrameworkInputElement child)
		{
			this.RemoveLogicalChild(child);

			if (_logicalChildren.Contains(child))
			{
				_logicalChildren.Remove(child);
			}
		}

		/// <summary>
		/// An unselectable item returns false; with clearExistingSelection it first clears the
		/// selected items of its type.
		/// </summary>
		internal bool InternalSelectItem(ISelectableItem item, bool clearExistingSelection, bool select)
		{
            if (item != null && !item.IsSelectable)
            {
                if (clearExistingSelection)
                    this.ClearSelectedItemsOfType(item);

                return false;
            }

            // If we are just trying to add an item to the selection and it is already selected, don't change the selection.
            if (clearExistingSelection == false)
            {
                if (select && item.IsSelected && this._selectedItems != null && this.SelectedItems.IsItemInCollection(item))
                    return true;
            }

			// When adding to the selection, an item that does not match the current selection, for
			// example a record from another layout or nesting depth, first clears the selected
			// items of its type.
			if (clearExistingSelection == false && this.IsItemSelectableWithCurrentSelection(item) == false)
				this.SelectedItems.ClearItemsOfType(item);

			SelectedItemHolder newSelectedItemHolder = this.CalculateNewSelection(item, clearExistingSelection, select);

			if (this._selectedItems != null &&
				this._selectedItems != null && 
				item != null)
			{
				// If the computed selection for this item type equals the current one, true is
				// returned without raising any selection events.
				if (this._selectedItems.IsSelectionSameForItemType(item.GetType(), newSelectedItemHolder))
					return true;
			}

			if (!this.SelectNewSelection(item.GetType(), newSelectedItemHolder))
				return false;

			return true;
		}

		/// <summary>
		/// Computes the range from the pivots through CalculateNewSelectionRange and commits it
		/// through SelectNewSelection, which returns false when ending edit mode fails or a handler
		/// cancels.
		/// </summary>
		internal bool InternalSelectRange(ISelectableItem item, bool clearExistingSelection, bool select)
		{
			SelectedItemHolder newSelectedItemHolder = this.CalculateNewSelectionRange(item, clearExistingSelection, select);

			if (!this.SelectNewSelection(item.GetType(), newSelectedItemHolder))
				return false;
 
			return true;
		}

		/// <summary>
		/// Edit mode is ended without accepting changes and forced, because the layouts are about
		/// to be reset.
		/// </summary>
		internal void InvalidateFormatSettings()
		{
			// exit edit mode
			this.EndEditMode(false, true);

			FieldLayout fieldLayout = this.DefaultFieldLayout;
			ViewBase view = this.CurrentViewInternal;

			if (fieldLayout != null)
			{
				fieldLayout.Reset();

				Panel panel = this.CurrentPanel;

				// The default layout's IsInitialized is read after Reset. If a template generator
				// reinitializes the layout, no version bump is needed; otherwise a layout that
				// still reports initialized gets its InternalVersion bumped.
				bool incrementInternalVersion = fieldLayout.IsInitialized;

				if (panel != null)
				{
					panel.InvalidateMeasure();

					FieldLayoutTemplateGenerator ftg = view.GetFieldLayoutTemplateGenerator(fieldLayout);

					if (ftg != null)
					{
						fieldLayout.Initialize(ftg);
						incrementInternalVersion = false;
					}
				}

				if (incrementInternalVersion)
				{
					fieldLayout.InternalVersion++;
				}

				// The other layouts are reset and reinitialized only when the view supplies a
				// generator for them; they never get a version bump.
				if (this.FieldLayouts.Count > 1)
				{
					foreach(FieldLayout fl2 in this.FieldLayouts)
					{
						if (fl2 != fieldLayout)
						{
							fl2.Reset();

							FieldLayoutTemplateGenerator ftg = view.GetFieldLayoutTemplateGenerator(fl2);

							if (ftg != null)
							{
								fl2.Initialize(ftg);
							}
						}
					}
				}
			}
			// Group-by sort fields are cleared on every layout at the end, even when there is no
			// default layout.
			this.ResetGroupBySettings();
		}

		/// <summary>
		/// Invalidates the styles generated for the field layouts.
		/// </summary>
		/// <param name="bumpVersion">Indicates whether the version generation should be bumped on the field layouts</param>
		/// <param name="clearGroupBy">Indicates whether the grouping should be cleared when invalidating the generated styles.</param>
		internal void InvalidateGeneratedStyles(bool bumpVersion, bool clearGroupBy)
		{
			if (!this.HasFieldLayouts)
				return;

			if (clearGroupBy)
			{
				this.ClearGroupBy();
			}

			// Make sure we don't edit while things are being generated since we need to adjust the layout.
			this.EndEditMode(false, true);

            this.FieldLayouts.InvalidateGeneratedStyles(bumpVersion);

			Panel panel = this.CurrentPanel;

			if (panel != null)
			{
				panel.InvalidateMeasure();

				this.BumpRecordsInViewVersion();
			}
		}

        // asynchronously calls the InvalidateGeneratedStyles method
        internal void InvalidateGeneratedStylesAsync()
        {
			// Nothing is queued until a template generator has been created, as recorded by
			// OnFieldLayoutTemplateGeneration.
			if (!_haveAnyTemplatesBeenGenerated)
				return;

            // The pending flag keeps a second request from being queued while one is outstanding.
            if (_invalidateGeneratedStylesPending)
                return;

            // These operations must be synchronous if nothing is pumping messages for us.
            if (this.IsReportControl)
            {
                // A report control runs the invalidation at once instead of posting it to the
                // dispatcher.
                this.InvalidateGeneratedStyles(true, false);
                return;
            }

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new MethodDelegate(this.OnInvalidateGeneratedStyles));

            this._invalidateGeneratedStylesPending = true;
        }

		internal void InvalidateItemsHost()
		{
			Panel panel = this.CurrentPanel;

			if (null != panel)
				panel.InvalidateMeasure();
		}

		/// <summary>
		/// Compatibility is judged against the first selected item of the same kind only. Records
		/// need the same FieldLayout and nesting depth, cells the same field owner and record
		/// depth, and fields the same owner. An empty selection of that kind, or any other item
		/// type, is compatible.
		/// </summary>
		internal bool IsItemSelectableWithCurrentSelection(ISelectableItem item)
		{
			Record newItemRecord = item as Record;

			if (newItemRecord != null)
			{
				if (this.SelectedItems.Records.Count < 1)
					return true;

				if (this.SelectedItems.Records[0].FieldLayout != newItemRecord.FieldLayout)
					return false;

				return this.SelectedItems.Records[0].NestingDepth == newItemRecord.NestingDepth;
			}

			Cell newItemCell = item as Cell;

			if (newItemCell != null)
			{
				if (this.SelectedItems.Cells.Count < 1)
					return true;

				if (this.SelectedItems.Cells[0].Field.Owner != newItemCell.Field.Owner)
					return false;

				return this.SelectedItems.Cells[0].Record.NestingDepth == newItemCell.Record.NestingDepth;
			}

			Field newItemField = item as Field;

			if (newItemField != null)
			{
				if (this.SelectedItems.Fields.Count < 1)
					return true;

				return this.SelectedItems.Fields[0].Owner == newItemField.Owner;
			}

			return true;
		}

		/// <summary>
		/// A null record returns false without raising events. A canceled RecordActivating leaves
		/// the active record unchanged. The field is set before the record is notified and
		/// RecordActivated is raised.
		/// </summary>
		internal bool OnActiveRecordChange(Record newActiveRecord, bool scrollIntoView)
		{
            if (newActiveRecord == null)
                return false;

			RecordActivatingEventArgs e = new RecordActivatingEventArgs(newActiveRecord);
			this.RaiseRecordActivating(e);
			if (e.Cancel)
				return false;

			this._activeRecord = newActiveRecord;

			if (null != _activeRecord)
				_activeRecord.OnActiveRecordChanged();

			RecordActivatedEventArgs e2 = new RecordActivatedEventArgs( newActiveRecord );
			this.RaiseRecordActivated(e2);

			if (null != this._activeRecord)
			{
				if (scrollIntoView)
				{
					this.BringRecordIntoView(this._activeRecord);

					// A layout pass runs after bringing the record into view so that its record
					// presenter can be looked up and focused.
					this.UpdateLayout();

					// tell the record presenter (if there is one) to
					// gain focus if appropriate.
					RecordPresenter recordPresenter = _activeRecord.AssociatedRecordPresenter;

					if (recordPresenter != null)
						recordPresenter.FocusIfAppropriate();
				}

                IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

                if (viewPanel != null)
                    viewPanel.OnActiveRecordChanged(_activeRecord);
            }

			return true;
		}

        /// <summary>
        /// The active cell is released first, and a refusal keeps the record active.
        /// RecordDeactivating can cancel. Changed data is committed unless UpdateMode is OnUpdate,
        /// and a failed Update also keeps the record active. The field is nulled before the old
        /// record is notified.
        /// </summary>
        internal bool OnActiveRecordCleared(bool update)
        {
            // If we are going to clear the active record then we need to
            // stop edit mode first.
			if (!this.ClearActiveCell())
				return false;

            // only do the deactivating and data update stuff if
            // there is an activeRecord
			if ( _activeRecord != null )
			{
				Record oldActiveRecord = this._activeRecord;

				if ( null != oldActiveRecord )
				{
					RecordDeactivatingEventArgs e = new RecordDeactivatingEventArgs( this._activeRecord );
					this.RaiseRecordDeactivating(e);
					if (e.Cancel)
						return false;

					DataRecord oldDataRecord = oldActiveRecord as DataRecord;
					if (null != oldDataRecord && oldDataRecord.IsDataChanged)
					{
                        // Updates are not committed here when UpdateMode is OnUpdate.
                        if(this.UpdateMode != UpdateMode.OnUpdate)
						    if (!oldDataRecord.Update())
							    return false;
					}
				}

				Record oldRecord = this._activeRecord;
				this._activeRecord = null;
				if (null != oldRecord)
					oldRecord.OnActiveRecordChanged();
			}
            return true;
        }
        
        internal void OnAfterApplyCustomizations()
        {
            // regenerate the styles for the new customization
            this.InvalidateGeneratedStyles(true, false);
        }

        internal void OnBeforeApplyCustomizations()
        {
        }

        /// <summary>
        /// Only a change of exactly one added item activates it, and only exactly one removed item
        /// with none added clears the active record. Changes involving several items are ignored.
        /// </summary>
        internal void OnCurrentRecordListControlSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if ( e.AddedItems.Count == 1 )
            {
                this.SetActiveRecord(e.AddedItems[0] as Record, false);
            }
            else
            {
                if ( e.RemovedItems.Count == 1 )
                    this.SetActiveRecord(null, false);
            }
        }

		/// <summary>
		/// Called when a field layout template generator has been created.
		/// </summary>
		internal void OnFieldLayoutTemplateGeneration()
		{
			_haveAnyTemplatesBeenGenerated = true;
		}

        // Consolidates all the places where changes can result in needing
        // the format settings invalidated.
        //
        internal void OnFormatSettingsInvalidated()
        {
			if (null == this.DefaultFieldLayout)
				return;

			this.InvalidateFormatSettings();
			this.ClearGroupBy();
        }

		/// <summary>
		/// On losing focus, edit mode ends accepting changes and is forced only when the control is
		/// not visible. In the two lost-focus update modes, the active data record is committed if
		/// it changed since the last commit attempt.
		/// </summary>
		internal void OnIsFocusWithinChanged(bool gotFocus)
		{

			if (gotFocus == false)
			{
				// If the control has lost focus then we need to force
				// it to commit the edited value.
				this.EndEditMode(true, !this.IsVisible);

				// Commit pending changes
				switch (this.UpdateMode)
				{
					case UpdateMode.OnRecordChangeOrLostFocus:
					case UpdateMode.OnCellChangeOrLostFocus:
						DataRecord dr = this.ActiveRecord as DataRecord;

						if (null != dr && dr.IsDataChangedSinceLastCommitAttempt)
							dr.Update();
						break;
				}
			}
			else
			{
				// Focus is forwarded only when this control itself is the focused element of its
				// scope: to the active cell's presenter if one exists, otherwise to the active
				// record's presenter.
				DependencyObject focusScope = FocusManager.GetFocusScope(this);

				if (null != focusScope && FocusManager.GetFocusedElement(focusScope) == this)
				{
					Cell cell = this.ActiveCell;
					CellValuePresenter cvp = cell != null ? cell.AssociatedCellValuePresenter : null;

					if (null != cvp)
					{
						cvp.FocusIfAppropriate();
					}
					else
					{
						Record r = this.ActiveRecord;
						RecordPresenter rp = r != null ? r.AssociatedRecordPresenter : null;

						if (null != rp)
							rp.FocusIfAppropriate();
					}
				}
			}
		}

        /// <summary>
        /// Called by the <see cref="Record"/> in response to its expanded state being changed.
        /// </summary>
        internal bool OnRecordExpandStateChanged(Record record, bool isExpanded)
        {
            // The before event is cancelable. If SetIsExpanded does not take effect, false is
            // returned and no after event is raised.
            if ( isExpanded )
            {
                RecordExpandingEventArgs e1= new RecordExpandingEventArgs( record );
                this.RaiseRecordExpanding(e1);
                if (e1.Cancel)
                    return false;
            }
            else
            {
                RecordCollapsingEventArgs e2= new RecordCollapsingEventArgs( record );
                this.RaiseRecordCollapsing(e2);
                if (e2.Cancel)
                    return false;
            }

            // finish off the change in expansion state
            record.SetIsExpanded(isExpanded);

            // if we failed then don't fire the after event
            if ( record.IsExpanded != isExpanded )
                return false;

            if ( isExpanded )
            {
                RecordExpandedEventArgs e3= new RecordExpandedEventArgs( record );
                this.RaiseRecordExpanded(e3);
            }
            else
            {
                RecordCollapsedEventArgs e4= new RecordCollapsedEventArgs( record );
                this.RaiseRecordCollapsed(e4);
            }
            return true;
        }

        /// <summary>
        /// On the owning thread the DataSourceInternal property is coerced and the pending
        /// operation cleared. From another thread a report control waits for a synchronous call at
        /// Send priority; otherwise a single call is posted at DataBind priority, and
        /// _asyncChangePending holds it so repeated calls queue only one.
        /// </summary>
        internal void OnRootCollectionChanged()
        {
			if (this.CheckAccess())
			{
				this.CoerceValue(DataSourceInternalProperty);
				this._asyncChangePending = null;
			}
            else
            {
                // When generating a report wait for the call rather than
                // queuing it.
                //
                if (this.IsReportControl)
                {
                    // In report mode the call is made synchronously on the dispatcher's thread.
                    this.Dispatcher.Invoke(DispatcherPriority.Send, new MethodDelegate(this.OnRootCollectionChanged));
                    return;
                }

				if (this._asyncChangePending == null)
					this._asyncChangePending = this.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new MethodDelegate(this.OnRootCollectionChanged));
			}
        }

		/// <summary>
		/// Clears the sorted fields of every layout that has group-by sort fields, which also drops
		/// the plain sort fields of that layout.
		/// </summary>
		internal void ResetGroupBySettings()
		{
			if (this.FieldLayouts != null)
				foreach (FieldLayout fieldLayout in this.FieldLayouts)
					if (fieldLayout.HasGroupBySortFields)
						fieldLayout.SortedFields.Clear();
		}

		/// <summary>
		/// The panel settings are cleared only when a current panel exists, but the default layout
		/// is reset either way.
		/// </summary>
		internal void ResetItemsPanel()
		{
			Panel panel = this.CurrentPanel;

			if (null != panel)
			{
				panel.InvalidateMeasure();
				SetPanelSettings(this._currentRecordListControl, null);
			}

			if (null != this.DefaultFieldLayout)
				this.DefaultFieldLayout.Reset();
		}

		/// <summary>
		/// Edit mode is ended first so that a refusal leaves the selection untouched. Handlers of
		/// SelectedItemsChanging can cancel before UpdateSelectedItems applies the holder, and
		/// SelectedItemsChanged is raised only after it is applied.
		/// </summary>
		internal bool SelectNewSelection(System.Type type, SelectedItemHolder selected)
		{
			// make sure that we complete edit mode
			if ( null != this.ActiveCell )
				if ( !ActiveCell.EndEditMode())
					return false;

			SelectedItemsChangingEventArgs e = new SelectedItemsChangingEventArgs(type, selected);
			this.RaiseSelectedItemsChanging(e);
			if (e.Cancel)
				return false;

			// make the changes the user did not cancel
			this.UpdateSelectedItems( selected );
            
            // fire the SelectedItemsChanged event
			SelectedItemsChangedEventArgs e2 = new SelectedItemsChangedEventArgs(type);
			this.RaiseSelectedItemsChanged(e2);
            return true;
		}
		
        #endregion //Internal

		#region Private

		/// <summary>
		/// Assigning the current cell does nothing, and a cell owned by another data presenter
		/// throws. If the cell's record is not active, it is activated first; when that is refused,
		/// the field is resynced from ActiveCell and the change is abandoned.
		/// </summary>
		private void SetActiveCell(Cell newValue)
		{
			if (newValue == _activeCell)
			{
				return;
			}

			if (null != newValue && (newValue.Record.DataPresenter as DataPresenterBase) != this)
			{
				throw new ArgumentException(SR.GetString("LE_ArgumentException_9"));
			}

			if (null != newValue && newValue.Record != this.ActiveRecord)
			{
				this.ActiveRecord = newValue.Record;

				if (newValue.Record != this.ActiveRecord)
				{
					_activeCell = this.ActiveCell;
					return;
				}
			}

			Cell oldValue = _activeCell;

            if (oldValue != null)
            {
				// The old cell is cleared as a shutdown when a forced record clear is in progress.
				// If it stays set, it could not be released and remains active.
				this.ClearActiveCell(this._forceClearActiveRecord, true);

                // If the active cell could not be cleared then leave it active.
                if (_activeCell != null)
                    return;
            }

			// fire the ActiveCellChanging event
			if (newValue != null)
			{
				// The old cell is already cleared at this point, so a canceled CellActivating
				// leaves no active cell.
				CellActivatingEventArgs eChanging = new CellActivatingEventArgs(newValue);
				this.RaiseCellActivating(eChanging);
				if (eChanging.Cancel)
					return;
			}

			this._activeCell = newValue;

			if (this._activeCell != null)
			{
				// A cell value presenter is associated with the cell only when the active record
				// currently has a record presenter.
				RecordPresenter rp = this._activeRecord.AssociatedRecordPresenter;

				if ( null != rp )
				{
					Field f = this._activeCell.Field;

					CellValuePresenter cvp = CellValuePresenter.FromRecordAndField(this._activeCell.Record, f);

					if (null != cvp)
						this._activeCell.AssociatedCellValuePresenterInternal = cvp;
				}

                this._activeCell.OnActiveCellChanged();
			}

			// The new cell is notified before the old one, and CellActivated is raised last.
			if (null != oldValue)
				oldValue.OnActiveCellChanged();

			// fire the ActiveCellChanged event
			if (this._activeCell != null)
			{
				CellActivatedEventArgs eChanged = new CellActivatedEventArgs(this._activeCell);
				this.RaiseCellActivated(eChanged);
			}
		}

		#endregion // Private

		/// <summary>
		/// The same record or a disabled record is ignored. A forced clear nulls both fields with
		/// no events, a record owned by another data presenter throws, and otherwise the old record
		/// must be cleared before the new one is activated.
		/// </summary>
		internal void SetActiveRecord(Record record, bool scrollIntoView)
		{
			if (record == this._activeRecord)
				return;

			if (record != null && record.Enabled == false)
				return;

			if (record == null && _forceClearActiveRecord)
			{
				_activeRecord = null;
				_activeCell = null;
				return;
			}

			if (null != record && (record.DataPresenter as DataPresenterBase) != this)
			{
				throw new ArgumentException(SR.GetString("LE_ArgumentException_10"));
			}

			if (this.OnActiveRecordCleared(true))
			{
				this.OnActiveRecordChange(record, scrollIntoView);
			}
		}

		#endregion //Methods
	}

	#endregion //DataPresenterBase class
}
