/*
 * Handles field and record resizing for the data presenter, along with the Loaded/Unloaded cycle,
 * sort refreshes, selection replacement, group-by area placement and change listening on the data
 * source root list. A resize request enters through IResizeHost.Resize, which calls ProcessResize
 * twice: first to clamp the drag delta against the item's minimum extent, then to apply that
 * clamped delta through ResizeField. ResizeField passes the change to a size-holder manager, or
 * under auto-fit hands it to ResizeFieldAutoFit, which rewrites the matching row or column
 * definition in the cell, header and summary areas. VerifyContentSiteGrid builds the two-row
 * content grid that VerifyGroupByAreaLocation later rearranges, so it must run first. The Loaded
 * and Unloaded handlers swap subscriptions so only one is attached at a time, and the Wire/Unwire
 * pair keeps at most one listener on the current root list.
 */
namespace Infragistics.Windows.DataPresenter
{
    #region Using directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Resources;
    using System.Windows.Controls.Primitives;
    using System.ComponentModel;
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.Commands;
    using Infragistics.Windows.Editors.Events;
    using Infragistics.Windows.Helpers;
    using System.Collections.Specialized;
    using Infragistics.Windows.Internal;
    using Infragistics.Windows.Resizing;
    using Infragistics.Windows.Virtualization;
    using System.Windows.Automation.Peers;
    using Infragistics.Windows.Selection;
    using System.Reflection;
    using Infragistics.Windows.Scrolling;
    using Infragistics.Shared;
    using System.Windows.Threading;
    using Infragistics.Collections;


    #endregion Using directives

    /// <summary>
    /// Base implementation of a control used to display <see cref="ViewBase">views</see> of <see cref="Record">records</see>.
    /// </summary>
    /// <remarks>
    /// <para class="body"><see cref="DataPresenterBase"/> control
    /// is a bindable WPF control that serves as a base class to build DataPresenter in WPF framework.
    /// As a base class <see cref="DataPresenterBase"/> contains code associated with multiple-view data binding 
    /// including extension, editing and manipulation of records in the bound source etc.
    /// </para>
    /// <para class="body">
    /// You can utilize the flexibility, extensibility, grouping, sorting and high performance 
    /// scrollling capabilities of the DataPresenter control without worrying about format and scrolling performance when it comes to very large data masses.
    /// </para>
    /// <seealso cref="ViewBase"/>
    /// <seealso cref="ViewBase.FieldLayoutSettings"/>
    /// <seealso cref="Records"/>
    /// </remarks>
    public abstract partial class DataPresenterBase 
        : IGControlBase
        , IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo
        , Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory
    {
        #region Private Methods

		#region OnUnloaded

		/// <summary>
		/// Releases recycled record containers when the presenter leaves the tree, and re-arms the
		/// Loaded handler so the next load refreshes the field layout.
		/// </summary>
		private void OnUnloaded( object sender, RoutedEventArgs e )
		{
			// Unsubscribing here and subscribing to Loaded keeps exactly one of the two handlers
			// attached, so repeated load/unload cycles never stack duplicate handlers.
			this.Unloaded -= new RoutedEventHandler( OnUnloaded );
			this.Loaded += new RoutedEventHandler( OnLoaded );

			if ( null != _currentRecordListControl )
			{
				RecyclingItemsPanel panel = _currentRecordListControl.Panel as RecyclingItemsPanel;

				if ( null != panel )
				{
					// Containers are deactivated before removal so the recycling panel treats
					// every container, including active ones, as removable in the following call.
					panel.DeactivateAllContainers( );
					panel.RemoveAllDeactivatedContainers( );
				}
			}
		}

		#endregion // OnUnloaded

		#region OnLoaded
		/// <summary>
		/// Mirror of OnUnloaded: swaps back to listening for Unloaded and then forces the default
		/// field layout to re-evaluate its sort or grouping.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.Loaded -= new RoutedEventHandler(OnLoaded);
			this.Unloaded += new RoutedEventHandler(OnUnloaded);

			// Bumping a version on the field layout is what makes pending sort or group-by work
			// run again after the control is reattached.
			this.RefreshFieldLayout();
		} 
		#endregion // OnLoaded

        #region OnProcessSortCriteria

        /// <summary>
        /// Re-applies sorting through the record manager, resetting the scroll position first when
        /// the default layout's group-by version has changed since the last call.
        /// </summary>
        private void OnProcessSortCriteria(FieldLayout fieldLayout)
        {
            // With no record list control, no record manager, or an empty unsorted list, there is
            // nothing to sort, so the method exits.
            if (null == _currentRecordListControl || null == _recordManager || _recordManager.Unsorted.Count < 1)
                return;

            // Stays 0 when there is no default layout or it has no sorted fields, so removing
            // every sort field also counts as a change if the stored version was non-zero.
            int groupByVersion = 0;
            if (null != this.DefaultFieldLayout && this.DefaultFieldLayout.HasSortedFields)
                groupByVersion = DefaultFieldLayout.SortedFields.GroupbyVersion;

            if (groupByVersion != this._groupbyVersion)
            {
                // The new version is stored before sorting so a re-entrant call sees no change;
                // the scroll offset is reset because regrouping rebuilds the record list and old
                // positions no longer apply.
                this._groupbyVersion = groupByVersion;

                //Anything generating groups needs to refresh...
                //
                ((IViewPanelInfo)this).OverallScrollPosition = 0;

                this._recordManager.VerifySort();       // Will refresh
            }
            else
                this._recordManager.VerifySort(); // This call will refresh if there is any new pending criteria...
        }

        #endregion //OnProcessSortCriteria

        #region OnScrollViewerScrollChanged

        /// <summary>
        /// Static routed handler; any scroll change on the presenter bumps ScrollVersion so code
        /// caching scroll-dependent state can tell that it is stale.
        /// </summary>
        private static void OnScrollViewerScrollChanged(object sender, RoutedEventArgs e)
        {
            DataPresenterBase presenter = sender as DataPresenterBase;

            if (presenter != null)
                presenter.ScrollVersion++;
        }

        #endregion //OnScrollViewerScrollChanged

        #region ProcessResize

		// The calculateOnly parameter allows calculating the delta before resizing.
		// 
        private double ProcessResize( FrameworkElement resizableItem, Field targetField, bool resizeInXAxis,
                                      bool resizeLabel, bool resizeRecord, double delta, bool calculateOnly )
        {
            // The minimum comes from the item and field along the chosen axis; the new extent is
            // never allowed below it.
            double minExtent = this.GetMinExtent(resizableItem, targetField, resizeInXAxis, resizeLabel);

            double currentExtent = resizeInXAxis ? resizableItem.ActualWidth : resizableItem.ActualHeight;            
            // Example: current width 100, delta -80, minimum 30 gives new extent 30, so the
            // effective delta becomes -70 rather than -80.
            double newExtent = Math.Max(currentExtent + delta, minExtent);
            delta = newExtent - currentExtent;

            // A zero result means the item is already at its minimum (or the request was zero);
            // callers use this to skip the apply pass.
            if ( 0 == delta )
                return delta;

            // In calculate-only mode nothing is changed and only the clamped delta is returned,
            // which IResizeHost.Resize feeds back in for the real pass.
            if ( !calculateOnly )
                this.ResizeField( resizableItem, targetField, resizeInXAxis, resizeLabel, resizeRecord, newExtent, currentExtent );

            return delta;
        }

        #endregion //ProcessResize        

        #region RefreshFieldLayout
        /// <summary>
        /// Grouped layouts bump the group-by version, which OnProcessSortCriteria detects to reset
        /// scrolling; otherwise only the sort version is bumped. Nothing happens without a default
        /// layout.
        /// </summary>
        private void RefreshFieldLayout()
        {
            FieldLayout fl = this.DefaultFieldLayout;
            if (null != fl)
            {
                if (fl.HasGroupBySortFields)
                    fl.BumpGroupByVersion();
                else
                    fl.BumpSortVersion();
            }
        }
        #endregion // RefreshFieldLayout

        #region RemoveFromSelectedCollection

        /// <summary>
        /// Dispatches on the runtime type; items that are not a Record, Cell or Field are ignored.
        /// </summary>
        private void RemoveFromSelectedCollection(SelectedItemHolder selected, ISelectableItem item)
        {
            if (item is Record)
                selected.Records.Remove(item as Record);
            else if (item is Cell)
                selected.Cells.Remove(item as Cell);
            else if (item is Field)
                selected.Fields.Remove(item as Field);
        }

        #endregion //RemoveFromSelectedCollection

        #region ReplaceDataAreaContent

        /// <summary>
        /// Swaps the data area element while keeping its slot in the grid's child order.
        /// </summary>
        private void ReplaceDataAreaContent( FrameworkElement newDataAreaContent )
        {
            int idx = _dataAreaGrid.Children.IndexOf( _contentSiteDataAreaContent );

            // If the old content was not in the grid, only the field is updated and the new
            // element is not inserted here.
            if ( idx >= 0 )
                _dataAreaGrid.Children.Remove( _contentSiteDataAreaContent );
            
            this._contentSiteDataAreaContent = newDataAreaContent;

            if ( idx >= 0 )
                _dataAreaGrid.Children.Insert( idx, _contentSiteDataAreaContent );
        }       

        #endregion //ReplaceDataAreaContent

        #region ResizeField

        /// <summary>
        /// Applies a resize by choosing a size manager: per record or synchronized for record
        /// resizing, auto-fit definitions when auto-fit is on, otherwise the layout's logical
        /// column manager.
        /// </summary>
        private void ResizeField( FrameworkElement resizableItem, Field targetField, bool resizeInXAxis,
            bool resizeLabel, bool resizeRecord, double newExtent, double oldExtent )
        {
            FieldLayout.SizeHolderManager logicalColSizeMgr;

            bool isIndividuallySizedRecord = false;

            // resizeRecord is true when the drag runs along the record axis, so the change alters
            // record extent rather than field width.
            if ( resizeRecord )
            {
                // Record resizing of labels isn't supported when the labels
                // are displayed in a separate header.
                //
				if ( resizeLabel && targetField.Owner.HasSeparateHeader )
					return;

				// Synchronized sizing shares one manager across all records; the two individual
				// modes use a manager tied to the record containing the resized item.
				switch ( targetField.Owner.DataRecordSizingModeResolved )
				{
					case DataRecordSizingMode.SizableSynchronized:
						logicalColSizeMgr = targetField.Owner.CellAreaRecordSizeManager;
						break;
					case DataRecordSizingMode.IndividuallySizable:
					case DataRecordSizingMode.SizedToContentAndIndividuallySizable:
						// Remembered so the owning DataRecordPresenter can be told to re-layout
						// after the manager changes this record's sizes.
						logicalColSizeMgr = Record.GetRecordResizeManager( resizableItem, targetField );
						isIndividuallySizedRecord = true;
						break;
					default:
						// These shouldn't even be encountered because these modes don't allow
						// resizing record heights.
						return;
				}
            }
            else if ( this.AutoFitResolved )
            {
                // No need to resize the logical row col sizes if auto-fit is 
                // enabled (for all records) because the widths/heights of the
                // cells will be *-sized.
                //
                this.ResizeFieldAutoFit( resizableItem, targetField, resizeInXAxis, resizeLabel, newExtent );
                return;
            }
            else
            {
                // Normal case: the layout-wide logical column manager, so the change applies to
                // every record using this layout.
                logicalColSizeMgr = targetField.Owner.LogicalColumnSizeManager;
            }

            if ( null == logicalColSizeMgr )
                return;

            int startIdx;
            int span;

            // The grid position supplies the starting index and span along the resize axis; for
            // example a field in column 2 spanning 3 columns passes start 2, span 3.
            Field.FieldGridPosition gridPosition = targetField.GridPosition;
            if ( resizeInXAxis )
            {
                startIdx = gridPosition.Column;
                span = gridPosition.ColumnSpan;
            }
            else
            {
                startIdx = gridPosition.Row;
                span = gridPosition.RowSpan;
            }

            if ( null != logicalColSizeMgr )
            {
                // The manager receives the pixel difference rather than the new extent, e.g. old
                // 120 and new 150 gives 30.
                logicalColSizeMgr.Resize( startIdx, span, newExtent - oldExtent, targetField, resizeInXAxis,
                    resizeLabel, true );

                // If it's an individually sized record, notify the DataRecordPresenter
                // so it can process the passed in resizableItem
                //
                if ( isIndividuallySizedRecord )
                {
                    // The ancestor search starts at the resized element and stops at
                    // RecordListControl so it only finds a presenter inside this control's record
                    // list.
                    DataRecordPresenter drp = Utilities.GetAncestorFromType( resizableItem, 
                        typeof( DataRecordPresenter ), true, this, typeof( RecordListControl ) )
                        as DataRecordPresenter;
                    if ( null != drp )
                        drp.OnRecordResized( );
                }
            }
        }

        #endregion //ResizeField

		#region ResizeFieldAutoFit

		/// <summary>
		/// Under auto-fit, cell widths are star-sized, so resizing rewrites the layout's row or
		/// column definition for the field's last spanned index and mirrors it to the header and
		/// summary definitions.
		/// </summary>
		private void ResizeFieldAutoFit( FrameworkElement resizableItem, Field targetField, bool resizeInXAxis,
			bool resizeLabel, double newExtent )
		{
			FieldLayout fl = targetField.Owner;

			if ( null == fl )
				return;


			// The grid whose live definitions are measured depends on where the field is shown: a
			// separate header label, the shared virtualized cell template, or the parent grid of
			// the actual cell presenter.
			Grid cellAreaGrid = null;
			if ( resizeLabel && fl.HasSeparateHeader )
			{
				// For label presenter, we need to get the LabelPresenter
				LabelPresenter labelPresenter = resizableItem as LabelPresenter;
				if ( labelPresenter == null )
					labelPresenter = Utilities.GetAncestorFromType( resizableItem, typeof( LabelPresenter ), 
						true, null, typeof( DataRecordPresenter ) ) as LabelPresenter;

				if ( null == labelPresenter )
					return;

				// The label's visual parent is expected to be the header Grid; any other parent
				// leaves cellAreaGrid null and the method exits.
				cellAreaGrid = VisualTreeHelper.GetParent( labelPresenter ) as Grid;
			}
			else if ( fl.CanUseVirtualizedCellAreaTemplate )
				cellAreaGrid = fl.TemplateDataRecordCache.GetCellGrid( );
			else
			{
				// For non-label fields, the resizableItem should be the CellPresenter.. if not 
				// look up the tree for the CellPresenter.
				Type cellPresenterType;
				// Layouts that use CellPresenters put those in the cell grid; otherwise
				// CellValuePresenters are direct children, so the search type follows that
				// setting.
				if (fl.UseCellPresenters)
					cellPresenterType = typeof( CellPresenter );
				else
					cellPresenterType = typeof( CellValuePresenter );

				Control cellControl = null;
				// The resized element is used directly if it already is the cell control;
				// otherwise its ancestors are searched.
				if ( resizableItem != null && cellPresenterType.IsAssignableFrom( resizableItem.GetType( ) ) )
					cellControl = resizableItem as Control;
				else
					cellControl = Utilities.GetAncestorFromType( resizableItem, cellPresenterType, 
						true, null, typeof( DataRecordPresenter ) ) as Control;

				if ( cellControl == null ) 
					return;

				// The cell control's visual parent is taken as the cell area Grid whose
				// definitions are measured below.
				cellAreaGrid = VisualTreeHelper.GetParent( cellControl ) as Grid;
			}

			if ( cellAreaGrid == null )
				return;

			ColumnDefinition[] cellAreaColumnDefs = null;
			ColumnDefinition[] headerAreaColumnDefs = null;
			RowDefinition[] cellAreaRowDefs = null;
			RowDefinition[] headerAreaRowDefs = null;

			Field.FieldGridPosition fieldGridPosition = targetField.GridPosition;
			int equalColumnIndex = -1, equalRowIndex = -1;

			if ( resizeInXAxis )
			{
				// The last spanned index is resized, e.g. column 2 with span 3 gives index 4, so
				// the field's right edge follows the drag.
				equalColumnIndex = fieldGridPosition.Column + fieldGridPosition.ColumnSpan - 1;
				cellAreaColumnDefs = fl.GetCellAreaColumnDefinitions( );
				headerAreaColumnDefs = fl.GetHeaderAreaColumnDefinitions( );

                // The live grid must have the same number of definitions as the layout's arrays;
                // otherwise indexes would not correspond and nothing is changed.
                if (cellAreaGrid.ColumnDefinitions.Count != cellAreaColumnDefs.Length)
                    return;
			}
			else
			{
				equalRowIndex = fieldGridPosition.Row + fieldGridPosition.RowSpan - 1;
				cellAreaRowDefs = fl.GetCellAreaRowDefinitions( );
				headerAreaRowDefs = fl.GetHeaderAreaRowDefinitions( );

                if (cellAreaGrid.RowDefinitions.Count != cellAreaRowDefs.Length)
                    return;
			}

			// Now we'll calculate the sum of extents of the all the row/col definitions. We use the
			// actual width/height of the columns to determine the total combined star size that we
			// can distribute to the star sized definition being resized.
			//
			GridLength sizingGridLength = new GridLength( );

			double sizeToBeResized = 0;
			double totalCell = 0;
			double totalStar = 0;
			double totalStarCell = 0;

			double totalPegCell = 0;

			int pegCount = 0;
			int starCount = 0;

			// Measures the live grid, keeping the target's actual size and, if star-sized, its
			// GridLength, and summing star values and actual sizes of star-sized definitions.
			int j = resizeInXAxis ? cellAreaGrid.ColumnDefinitions.Count : cellAreaGrid.RowDefinitions.Count;

			if ( resizeInXAxis )
			{
				for ( int i = 0; i < j; i++ )
				{
					ColumnDefinition colDef = cellAreaGrid.ColumnDefinitions[ i ];

					double cellSize = colDef.ActualWidth;

					totalCell += cellSize;

					GridLength gridLength = colDef.Width;

					if ( i == equalColumnIndex )
					{
						sizeToBeResized = cellSize;

						if ( gridLength.IsStar )
							sizingGridLength = gridLength;
					}
					else if ( i < equalColumnIndex )
					{
						if ( gridLength.IsStar )
						{
							starCount++;
							totalStar += gridLength.Value;
							totalStarCell += cellSize;
						}
						else if ( gridLength.IsAbsolute )
						{
							pegCount++;
							totalPegCell += cellSize;
						}
					}

					// Definitions left of the target were counted above, so this block covers the
					// target and those after it; like the row loop below, each is counted once.
					if ( i < equalColumnIndex )
						continue;

					if ( gridLength.IsStar )
					{
						starCount++;

						totalStar += gridLength.Value;
						totalStarCell += cellSize;
					}
					else if ( gridLength.IsAbsolute )
					{
						pegCount++;
						totalPegCell += cellSize;
					}
				}
			}
			else
			{
				for ( int i = 0; i < j; i++ )
				{
					RowDefinition rowDef = cellAreaGrid.RowDefinitions[ i ];
					double cellSize = rowDef.ActualHeight;
					totalCell += cellSize;

					GridLength gridLength = rowDef.Height;
					if ( i == equalRowIndex )
					{
						sizeToBeResized = cellSize;

						if ( gridLength.IsStar )
							sizingGridLength = gridLength;
					}

					if ( gridLength.IsStar )
					{
						starCount++;

						totalStar += gridLength.Value;
						totalStarCell += rowDef.ActualHeight;
					}
					else if ( gridLength.IsAbsolute )
					{
						pegCount++;
						totalPegCell += cellSize;
					}
				}
			}

			// Pixel change requested for the target definition, based on its measured actual size
			// rather than on the item's extent.
			double delta = newExtent - sizeToBeResized;
			GridLength newLength;

			if ( sizingGridLength.IsStar )
			{
				// Adjust the star value in proportion to the star sizes of the definitions.
				double starValue = sizingGridLength.Value;
				// Scales the delta by star units per pixel. Example: two 1* columns at 100 px each
				// give totalStar 2 and totalStarCell 200; growing one to 150 gives delta 50,
				// starDelta 2/250*50 = 0.4, new value 1.4*.
				double starDelta = Math.Abs( totalStar / ( totalStarCell + delta ) ) * delta;
				starValue += starDelta;
				newLength = new GridLength( Math.Max( 0.1, starValue ), GridUnitType.Star );
			}
			else if ( sizingGridLength.IsAbsolute )
			{
				// sizingGridLength is only assigned from a star definition, otherwise it keeps its
				// default value; a pixel result is floored at 6, and any other unit leaves the
				// definitions unchanged.
				newLength = new GridLength( Math.Max( 6, newExtent ), GridUnitType.Pixel );
			}
			else
				return;

			if ( resizeInXAxis )
			{
				// The layout's definition array is updated, not the measured grid's own
				// collection; the header and summary copies then take the same value so their
				// columns stay aligned with the cells.
				cellAreaColumnDefs[ equalColumnIndex ].Width = newLength;

				if ( null != headerAreaColumnDefs && equalColumnIndex < headerAreaColumnDefs.Length )
					if ( null != headerAreaColumnDefs[ equalColumnIndex ] )
						headerAreaColumnDefs[ equalColumnIndex ].Width =
							cellAreaColumnDefs[ equalColumnIndex ].Width;

				// Summary rows get the same width when they have a definition at this index;
				// shorter or missing arrays are skipped.
				ColumnDefinition[] summaryColDefs = fl.GetSummaryCellAreaColumnDefinitions( );
				if ( null != summaryColDefs && equalColumnIndex < summaryColDefs.Length )
					if ( null != summaryColDefs[ equalColumnIndex ] )
						summaryColDefs[ equalColumnIndex ].Width =
							cellAreaColumnDefs[ equalColumnIndex ].Width;
            }
			else
			{
				// Row counterpart of the column update: cell, header and summary row heights are
				// kept equal at the target index.
				cellAreaRowDefs[ equalRowIndex ].Height = newLength;

				if ( null != headerAreaRowDefs && equalRowIndex < headerAreaRowDefs.Length )
					if ( null != headerAreaRowDefs[ equalRowIndex ] )
						headerAreaRowDefs[ equalRowIndex ].Height =
							cellAreaRowDefs[ equalRowIndex ].Height;

				RowDefinition[] summaryRowDefs = fl.GetSummaryCellAreaRowDefinitions( );
			    
			    if( null != summaryRowDefs && equalRowIndex < summaryRowDefs.Length )
					if ( null != summaryRowDefs[ equalRowIndex ] )
						summaryRowDefs[ equalRowIndex ].Height =
							cellAreaRowDefs[ equalRowIndex ].Height;
			}
        }
        #endregion //ResizeFieldAutoFit

        #region ShouldResizeSiblingField

        /// <summary>
        /// Decides whether a sibling cell should follow the target's resize: siblings sharing the
        /// target's trailing edge always do, and siblings spanning past it only if they physically
        /// cover the resized element along the axis.
        /// </summary>
        private bool ShouldResizeSiblingField( FrameworkElement resizableItem, DataItemPresenter siblingFieldItem, 
            bool resizeInXAxis, ref Field.FieldGridPosition targetPosition, ref Field.FieldGridPosition siblingPosition )
        {
            bool flag = false;
            bool checkSiblingRecordSize = false;

            if ( resizeInXAxis )
			{
				// Same end index, e.g. target column 1 span 1 and sibling column 0 span 2 both end
				// at 2, so the sibling's edge moves with the target.
				if ( siblingPosition.Column + siblingPosition.ColumnSpan == targetPosition.Column + targetPosition.ColumnSpan )
				{
					flag = true;
				}
				else if ( siblingPosition.Column <= targetPosition.Column
					&& siblingPosition.Column + siblingPosition.ColumnSpan > targetPosition.Column + targetPosition.ColumnSpan )
				{
					flag = true;
					checkSiblingRecordSize = true;
				}
			}
            else
			{
				if ( siblingPosition.Row + siblingPosition.RowSpan == targetPosition.Row + targetPosition.RowSpan )
				{
					flag = true;
				}
				else if ( siblingPosition.Row <= targetPosition.Row
					&& siblingPosition.Row + siblingPosition.RowSpan > targetPosition.Row + targetPosition.RowSpan )
				{
					flag = true;
					checkSiblingRecordSize = true;
				}
			}

            if ( flag )
            {
                // A sibling that starts at or before the target and ends beyond it is checked
                // visually: its corners are mapped into the resized element's coordinates.
                if ( checkSiblingRecordSize )
                {
                    Point itemLocation = new Point( 0, 0 );
                    Point resizableItemSize = new Point( resizableItem.ActualWidth, resizableItem.ActualHeight );

                    // siblingSize is the translated far corner, not a size, so the test is that
                    // the sibling starts at or before the item's origin and ends at or past its
                    // far edge.
                    Point siblingLocation = siblingFieldItem.TranslatePoint( new Point( 0, 0 ), resizableItem );
                    Point siblingSize = siblingFieldItem.TranslatePoint( new Point( siblingFieldItem.ActualWidth, siblingFieldItem.ActualHeight ), resizableItem );

                    if ( resizeInXAxis )
                        return siblingLocation.X <= itemLocation.X && siblingSize.X >= resizableItemSize.X;
                    else
                        return siblingLocation.Y <= itemLocation.Y && siblingSize.Y >= resizableItemSize.Y;
                }
                else
                    return true;
            }

            // Reached when the sibling neither shares the trailing edge nor spans across the
            // target.
            return false;
        }
        #endregion //ShouldResizeSiblingField

        #region UnwireDataSourceRootList

        /// <summary>
        /// Detaches the shared listener from the current root list through the weak event managers;
        /// the listener object itself is kept for reuse by WireDataSourceRootList.
        /// </summary>
        private void UnwireDataSourceRootList()
        {
            if ( null == _dataSourceRootList || null == _dataSourceRootListChangeListener )
                return;

            // A list can implement both interfaces, so both checks run independently, matching the
            // registration in WireDataSourceRootList.
            if (this._dataSourceRootList is INotifyCollectionChanged)
                CollectionChangedEventManager.RemoveListener(this._dataSourceRootList as INotifyCollectionChanged, this._dataSourceRootListChangeListener);

            if (this._dataSourceRootList is IBindingList)
                BindingListChangedEventManager.RemoveListener(this._dataSourceRootList as IBindingList, this._dataSourceRootListChangeListener);

            this._dataSourceRootList = null;
        }

        #endregion // UnwireDataSourceRootList

		#region UpdateScrollBarVisibility

		/// <summary>
		/// Computes the effective scroll bar visibilities from the current view and stores them in
		/// the presenter's read-only visibility properties.
		/// </summary>
		private void UpdateScrollBarVisibility()
		{
			ViewBase view = this.CurrentViewInternal;

			if ( null == view )
				return;

            System.Windows.Controls.ScrollBarVisibility hscrollVis = view.HorizontalScrollBarVisibility;
			System.Windows.Controls.ScrollBarVisibility vscrollVis = view.VerticalScrollBarVisibility;

            // No point in showing the scroll bar if we are going to be AutoFit-ing to all the records.
            //
            if ( ! view.AutoFitToRecord )
            {
                // When auto-fit width or height is in effect, Auto is turned into Hidden; explicit
                // settings such as Visible or Disabled pass through.
                if ( System.Windows.Controls.ScrollBarVisibility.Auto == hscrollVis && this.IsAutoFitWidth )
                {
                    hscrollVis = System.Windows.Controls.ScrollBarVisibility.Hidden;
                }

                if ( System.Windows.Controls.ScrollBarVisibility.Auto == vscrollVis && this.IsAutoFitHeight )
                {
                    vscrollVis = System.Windows.Controls.ScrollBarVisibility.Hidden;
                }
            }
            
            DependencyObject presenter = this;

			// The values are written through property keys because the public visibility
			// properties are read-only; KnownBoxes supplies the boxed enum values.
			presenter.SetValue( DataPresenterBase.HorizontalScrollBarVisibilityPropertyKey, KnownBoxes.FromValue( hscrollVis ) );
            presenter.SetValue( DataPresenterBase.VerticalScrollBarVisibilityPropertyKey, KnownBoxes.FromValue( vscrollVis ) );
		}

		#endregion//UpdateScrollBarVisibility

        #region UpdateSelectedItems

        /// <summary>
        /// Replaces the current selection with the given holder: items missing from the target are
        /// deselected, target items are selected, then the collections are swapped wholesale and
        /// automation events are raised if anyone listens.
        /// </summary>
        private void UpdateSelectedItems(SelectedItemHolder selected)
        {
            // Only create a copy of the current selection when there are automation listeners.
            SelectedItemHolder preselected = null;

			// A snapshot of the old selection is only needed to raise automation events, so it is
			// built only when some automation selection listener exists.
			if ( System.Windows.Automation.Peers.AutomationPeer.ListenerExists( System.Windows.Automation.Peers.AutomationEvents.SelectionPatternOnInvalidated ) ||
				System.Windows.Automation.Peers.AutomationPeer.ListenerExists( System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementAddedToSelection ) ||
				System.Windows.Automation.Peers.AutomationPeer.ListenerExists( System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection ) ||
				System.Windows.Automation.Peers.AutomationPeer.ListenerExists( System.Windows.Automation.Peers.AutomationEvents.SelectionItemPatternOnElementSelected ) )
			{
				preselected = new SelectedItemHolder( this );

				// prepopulate the current selection holder with the
				// current selections in each SelectedXXXCollection
				//
				if ( this.SelectedItems.HasCells )
				{
					preselected.Cells.InternalAddRange( this.SelectedItems.Cells );
				}
				if ( this.SelectedItems.HasRecords )
				{
					preselected.Records.InternalAddRange( this.SelectedItems.Records );
				}

                if (this.SelectedItems.HasFields)
				{
                    preselected.Fields.InternalAddRange( this.SelectedItems.Fields );
				}
            }

			#region Handle Cells

			// unselect all the cells that are not currently in our
			// desired selection holder.
			//			
			if ( this.SelectedItems.HasCells )
			{
				// Reads the still-current selection; the collections are replaced only at the end,
				// so this loop relies on SelectedItems still holding the old items.
				SelectedCellCollection cells = this.SelectedItems.Cells;
				for ( int i = 0; i < cells.Count; i++ )
				{
					Cell cell = cells[i];
					if ( false == selected.HasCells || ! selected.Cells.Contains( cell ) )
					{
						cell.InternalSelect( false );
					}
				}
			}

			// call internal select on each cell contained in our
			// desired collection.
			//
			if ( selected.HasCells )
			{
				// Every target cell is selected, including ones already selected.
				foreach ( Cell cell in selected.Cells )
				{
					cell.InternalSelect( true );
				}
			}

			#endregion //Handle Cells			

			#region Handle Records
			
			// unselect all the records that are not currently in our
			// desired selection holder
			//
			if ( this.SelectedItems.HasRecords )
			{
				// Same pattern as cells: records absent from the target lose their selected state
				// before the collections are replaced.
				SelectedRecordCollection records = this.SelectedItems.Records;
				for ( int i = 0; i < records.Count; i++ )
				{
					Record record = this.SelectedItems.Records[i];
					if ( false == selected.HasRecords || ! selected.Records.Contains( record ) )
					{
						record.InternalSelect( false );
					}
				}
			}

			// call internal select on each record contained in our
			// desired collection.
			//
			if ( selected.HasRecords )
			{
				foreach ( Record record in selected.Records )
				{
                    record.InternalSelect( true );
				}
			}

			#endregion //Handle Records

			#region Handle Fields

			#region UnSelect Fields
			// Fields are handled as a set: if the field selection differs in any way, every
			// currently selected field is deselected and the target fields are then selected.
			if (this.SelectedItems.HasFields && !this.SelectedItems.IsSelectionSameForItemType(typeof(Field), selected))
			{
				for (int i = 0; i < this.SelectedItems.Fields.Count; i++)
				{
					Field field = this.SelectedItems.Fields[i];
					field.InternalSelect(false);
				}
			}
			#endregion //UnSelect Fields

			#region Select Fields
			if (selected.HasFields)
			{
				for (int i = 0; i < selected.Fields.Count; i++)
				{
					Field field = selected.Fields[i];
					field.InternalSelect(true);
				}
			}
			#endregion //Select Fields           

			#endregion //Handle Fields

            // Swapping the lists after the per-item select calls keeps the collections in step
            // with each item's own selected state.
            this.SelectedItems.Records.InternalSetList( selected.Records );
            this.SelectedItems.Cells.InternalSetList( selected.Cells );
            this.SelectedItems.Fields.InternalSetList( selected.Fields );

            // Compares the old snapshot with the new selection to tell automation clients what
            // changed.
            if ( preselected != null )
				Infragistics.Windows.Automation.Peers.DataPresenter.RecordListControlAutomationPeer.RaiseAutomationSelectionEvents( preselected, this.SelectedItems );
        }
        #endregion //UpdateSelectedItems                 
 
        #region VerifyActiveRecordNotDeleted

        /// <summary>
        /// Clears the active cell and record when the active record is a DataRecord that has been
        /// deleted; other record types are left alone.
        /// </summary>
        private void VerifyActiveRecordNotDeleted( )
        {
            DataRecord data = _activeRecord as DataRecord;
            if ( data != null && data.IsDeleted )
            {
                // The active cell is cleared before the record, since the cell belongs to the
                // record being cleared; both the field and the property are reset so property
                // change handling runs.
                if ( null != this._activeCell )
                {
                    this._activeCell = null;
                    this.ActiveCell = null;
                }

                this._activeRecord = null;
                this.ActiveRecord = null;
            }
        }

        #endregion // VerifyActiveRecordNotDeleted

        #region VerifyContentSiteGrid

        /// <summary>
        /// Builds the content area from the PART_ContentSiteGrid template part: two rows, one for
        /// the group-by area sized Auto and one for the data area sized 1*, with the record list
        /// hosted in a new data area Grid.
        /// </summary>
        private void VerifyContentSiteGrid( )
        {
            // The previous content grid is dropped from the logical children first, since a new
            // template may supply a different Grid.
            if (null != this._contentSiteGrid)
            {
                this._logicalChildren.Remove(_contentSiteGrid);
            }

            // The template part must be a Grid, otherwise we can't perform the expected layout.
            DependencyObject templateChild = this.GetTemplateChild( "PART_ContentSiteGrid" );

            // A template without this part is allowed and leaves the content grid unset; a part of
            // any other type throws NotSupportedException.
            if ( templateChild == null )
                return;

            Grid templateAsGrid = templateChild as Grid;
            if ( templateAsGrid == null )
            {
                string message = Infragistics.Shared.SR.GetString( "LE_NotSupportedException_4",
                    "Grid", "PART_ContentSiteGrid", "DataPresenterBase",
                    templateChild.GetType( ).Name );

                throw new NotSupportedException( message );
            }

            this._contentSiteGrid = templateAsGrid;
            this._logicalChildren.Add( templateAsGrid );

            // Existing rows are cleared so calling this again never accumulates definitions.
            _contentSiteGrid.RowDefinitions.Clear( );
            int groupByRow = 0, dataRow = 1;
            this.GetGroupByAndDataAreaRows( ref groupByRow, ref dataRow );

            // create a definition for the groupby area
            RowDefinition rd = new RowDefinition( );
            // Whichever row holds the group-by area is Auto and the other is star: groupByRow 0
            // gives row 0 Auto and row 1 1*, groupByRow 1 the reverse.
            rd.Height = 0 == groupByRow ? GridLength.Auto : new GridLength( 1, GridUnitType.Star );
            _contentSiteGrid.RowDefinitions.Add( rd );

            // create a definition for the dataarea
            rd = new RowDefinition( );
            rd.Height = 1 == groupByRow ? GridLength.Auto : new GridLength( 1, GridUnitType.Star );
            _contentSiteGrid.RowDefinitions.Add( rd );

            // A fresh data area Grid is created on each call and placed in the data row; the
            // record list control, if any, becomes its content.
            _dataAreaGrid = new Grid( );
            Grid.SetRow( _dataAreaGrid, dataRow );
            _contentSiteGrid.Children.Add( _dataAreaGrid );

            RecordListControl rlc = this.CurrentRecordListControl;

			if (null != rlc)
				this._dataAreaGrid.Children.Add(rlc);

			_contentSiteDataAreaContent = rlc;

            ViewBase view = this.CurrentViewInternal;
            // The group-by area is only added when the view supports grouping and a location other
            // than None is set.
            if ( null != view && view.IsGroupBySupported && GroupByAreaLocation.None != this.GroupByAreaLocation )
            {
                GroupByArea gba = this.GroupByArea;

                Grid.SetRow(gba, groupByRow);

                // WPF allows an element only one parent, so the group-by area is removed from any
                // other Grid before being added here.
                Grid gbaParent = gba.Parent as Grid;

                if (null != gbaParent && gbaParent != _contentSiteGrid)
                    gbaParent.Children.Remove(gba);

                this._contentSiteGrid.Children.Add(gba);
            }

            // Parsed as DataSource set, or cached child items present; either means there are
            // records to load now that the content grid exists.
            if ( null != this.DataSource || _addChildCacheItemsControl != null && _addChildCacheItemsControl.Items.Count > 0 )
            {
                this.InitializeRecordManagerDataSource( );
            }
        }
        
        #endregion // VerifyContentSiteGrid

        #region VerifyGroupByAreaLocation

        /// <summary>
        /// Re-applies the group-by location to an existing content grid: removes the area when
        /// hidden, otherwise adds it if missing, swaps which row is Auto, and reassigns the rows.
        /// </summary>
        private void VerifyGroupByAreaLocation( )
        {
            ViewBase view = this.CurrentViewInternal;
            // Without the content grid there is nothing to arrange; this relies on
            // VerifyContentSiteGrid having built exactly two row definitions.
            if ( null == _contentSiteGrid || null == view )
                return;

            // The area is hidden when the view cannot group or the location is None.
            bool hideGroupByArea = ! view.IsGroupBySupported 
                || GroupByAreaLocation.None == this.GroupByAreaLocation;

            if ( hideGroupByArea )
            {
                if ( null != this.GroupByArea )
                    this._contentSiteGrid.Children.Remove( this.GroupByArea );
            }
            else
            {
                int groupByRow = 0, dataRow = 1; 
                this.GetGroupByAndDataAreaRows( ref groupByRow, ref dataRow );

                if ( ! _contentSiteGrid.Children.Contains( this.GroupByArea ) )
                    this._contentSiteGrid.Children.Add( this.GroupByArea );

                // Above the data area the first row is Auto and the data row fills the rest; any
                // other location uses the reverse.
                if ( GroupByAreaLocation.AboveDataArea == this.GroupByAreaLocation )
                {
                    this._contentSiteGrid.RowDefinitions[0].Height = GridLength.Auto;
                    this._contentSiteGrid.RowDefinitions[1].Height = new GridLength( 1, GridUnitType.Star );
                }
                else
                {
                    this._contentSiteGrid.RowDefinitions[0].Height = new GridLength( 1, GridUnitType.Star );
                    this._contentSiteGrid.RowDefinitions[1].Height = GridLength.Auto;
                }

                if ( null != this._groupByArea )
                    Grid.SetRow( this._groupByArea, groupByRow );

                if ( null != this._dataAreaGrid )
                    Grid.SetRow( this._dataAreaGrid, dataRow );
            }
        }
        
        #endregion // VerifyGroupByAreaLocation 

        #region WireDataSourceRootList

        /// <summary>
        /// Points change notifications at a new root list: the old list is unwired, one listener is
        /// lazily created and reused, and it is registered with whichever notification interfaces
        /// the new list implements.
        /// </summary>
        private void WireDataSourceRootList(System.Collections.IEnumerable rootList)
        {
            // Re-wiring the same list is skipped so the listener is never registered twice on it.
            if (this._dataSourceRootList == rootList)
                return;

            this.UnwireDataSourceRootList();

            this._dataSourceRootList = rootList;

            // The listener is created once and kept across lists, so Unwire and Wire always work
            // with the same instance.
            if (null == this._dataSourceRootListChangeListener)
                this._dataSourceRootListChangeListener = new DataSourceRootListChangeListener(this);

            // Registration goes through the weak event managers, so the list does not hold a
            // strong reference to the listener.
            if (this._dataSourceRootList is INotifyCollectionChanged)
                CollectionChangedEventManager.AddListener(this._dataSourceRootList as INotifyCollectionChanged, this._dataSourceRootListChangeListener);

            if (this._dataSourceRootList is IBindingList)
                BindingListChangedEventManager.AddListener(this._dataSourceRootList as IBindingList, this._dataSourceRootListChangeListener); 
        }

        #endregion // WireDataSourceRootList

        #endregion //Private Methods
        
        #region IResizeHost interface implementation

        //IResizeHost
        void IResizeHost.AddResizerBar(System.Windows.FrameworkElement resizerBar)
        {
            // Resizer bars are added as visual children of the presenter, so they render within
            // it.
            this.AddVisualChild(resizerBar);
        }

        //IResizeHost
        ResizeController IResizeHost.Controller
        {
            get 
            {
                // Created on first use and then reused for the control's lifetime.
                if ( null == _resizeController )
                    _resizeController = new ResizeController( this );
                
                return _resizeController; 
            }            
        }

        //IResizeHost
        bool IResizeHost.CanResize(System.Windows.FrameworkElement resizableItem, bool resizeInXAxis)
        {
            // Only IResizableElement items whose ResizeContext is a Field with an owning layout
            // can be resized; anything else returns false.
            if ( null == resizableItem )
                return false;

            ViewBase currentView = this.CurrentViewInternal;

            if ( null == currentView )
                return false;

            // cast the passed in resizableItem to IResizableElement interface type.
            //
            IResizableElement re = resizableItem as IResizableElement;

            // if this element is not an IResizableElement return false
            //
            if ( re == null )
                return false;
                        
            // IResizableElement's ResizeContext reflects the Field to which the
            // cell belongs where the resizable element lives. Get the target field
            //
            Field field = re.ResizeContext as Field;

            // verify targetField and its FieldLayout are not null
            if ( null == field || null == field.Owner)
                return false;

            // if resizing in xaxis...
            bool canResizeInCurrentLabelLocation = resizeInXAxis ? field.Owner.IsHorizontal : !field.Owner.IsHorizontal;
            // Dragging along the record axis resizes record height, which labels in a separate
            // header cannot do and which the record sizing mode must allow.
            if (canResizeInCurrentLabelLocation)
            {
                // Record-axis drags need the view to allow logical field height resizing, a label
                // not in a separate header, and a sizing mode that allows resizing.
                if (currentView.IsLogicalFieldHeightResizingAllowed == false)
                    return false;

                if (resizableItem is LabelPresenter && field.Owner.HasSeparateHeader)
                    return false;

                // The three resizable modes return true; fixed or size-to-content-only modes
                // return false.
                switch ( field.Owner.DataRecordSizingModeResolved )
                {
                    case DataRecordSizingMode.IndividuallySizable:
                    case DataRecordSizingMode.SizedToContentAndIndividuallySizable:
                    case DataRecordSizingMode.SizableSynchronized:
                        return true;
                    case DataRecordSizingMode.SizedToContentAndFixed:
                    default:
                        return false;
                }
            }
            else
            {
                if (currentView.IsLogicalFieldWidthResizingAllowed == false)
                    return false;

                // Drags across the record axis change field width, which the view and then the
                // field's resolved setting must allow.
                return field.AllowResizeResolved;
            }
        }

        //IResizeHost
        FrameworkElement IResizeHost.GetResizeAreaForItem(System.Windows.FrameworkElement resizableItem)
        {
            // The whole presenter serves as the resize area for every item.
            return this;
        }

        //IResizeHost
        Cursor IResizeHost.GetResizeCursor(System.Windows.FrameworkElement resizableItem, bool resizeInXAxis, Cursor cursor)
        {
            // The cursor suggested by the controller is returned unchanged.
            return cursor;
        }

        //IResizeHost
        void IResizeHost.InitializeResizeConstraints(System.Windows.FrameworkElement resizeArea, System.Windows.FrameworkElement resizableItem, ResizeConstraints constraints)
        {
            // Deferred resizing is the default; only ResizingMode.Immediate on the target field's
            // layout turns on live resizing while dragging.
            constraints.ResizeWhileDragging = false;

            ResizingMode resizingMode = ResizingMode.Default;

            if ( resizableItem is IResizableElement )
            {
                Field targetField = ( resizableItem as IResizableElement ).ResizeContext as Field;

                if ( null != targetField )
                    resizingMode = targetField.Owner.ResizingModeResolved;
            }

            // Default and any other modes leave the earlier false value in place.
            switch ( resizingMode )
            {
                case ResizingMode.Deferred:
                    constraints.ResizeWhileDragging = false;
                    break;
                case ResizingMode.Immediate:
                    constraints.ResizeWhileDragging = true;
                    break;
            }
        }

        /// <summary>
        /// DataPresenter root element.
        /// </summary>
        FrameworkElement IResizeHost.RootElement
        {
            get { return this; }
        }

        //IResizeHost
        void IResizeHost.RemoveResizerBar(System.Windows.FrameworkElement resizerBar)
        {
            // Counterpart of AddResizerBar; removes the bar from the presenter's visual children.
            this.RemoveVisualChild(resizerBar);
        }

        //IResizeHost
        void IResizeHost.Resize(FrameworkElement resizableItem, bool resizeInXAxis, double delta)
        {
            // Zero deltas and null items are ignored, so no resize work runs for a no-op drag.
            if ( null == resizableItem || 
				 0 == delta )
                return;

            IResizableElement re = resizableItem as IResizableElement;

            // if this element is not an IResizableElement return
            //
            if ( null == re )
                return;

            // IResizableElement's ResizeContext reflects the Field to which the
            // cell belongs where the resizable element lives. Get the target field
            //
            Field field = re.ResizeContext as Field;

            // verify targetField and its FieldLayout are not null
            if ( null == field || null == field.Owner )
                return;

            bool resizeLabel = resizableItem is LabelPresenter;
            // Dragging along the record axis (X for horizontal layouts, Y otherwise) resizes the
            // record rather than the field width.
            bool resizeRecord = resizeInXAxis ? field.Owner.IsHorizontal : !field.Owner.IsHorizontal;

			// First calculate the delta with calculateOnly = true and then resize
			// with calculateOnly = false using the calculated delta.
			// 
            delta = this.ProcessResize( resizableItem, field, resizeInXAxis, resizeLabel, resizeRecord, delta, true );
            // The clamped delta is reused so the apply pass computes the same new extent; a zero
            // result means the minimum was already reached and nothing changes.
            if ( 0 != delta )
                this.ProcessResize( resizableItem, field, resizeInXAxis, resizeLabel, resizeRecord, delta, false );
        }

        /// <summary>
        /// For <see cref="ISelectionHost"/> interface.
        /// </summary>
        FrameworkElement ISelectionHost.RootElement
        {
            get { return this; }
        }

        #endregion //IResizeHost interface implementation
    } // DataPresenterBase
} // namespace
