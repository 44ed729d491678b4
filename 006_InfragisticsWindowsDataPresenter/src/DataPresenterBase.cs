using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Infragistics.Shared;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase
	/// <summary>
	/// The DataPresenterBase class is designed to provide fundamental tabular presentation of data.
	/// </summary>
    public abstract partial class DataPresenterBase : IGControlBase, 
	#region Base Class Overrides
        IResizeHost,
        Infragistics.Windows.Selection.ISelectionHost,
        ICommandHost,
        IDeferredScrollHost,
        IViewPanelInfo
	#endregion //Base Class Overrides
	{       
		#region Base class overrides

		#region Commands

        /// <summary>
        /// Called to execute a specific routed command.
        /// </summary>
        /// <param name="commandWrapper">The routed command, its source, and associated parameter for this execution.</param>
        /// <returns>True if command was executed, false otherwise.</returns>        
		public bool ExecuteCommand(CommandWrapper commandWrapper)
		{
			// A null wrapper is rejected because its Command is needed to run anything.
			if ( null == commandWrapper )
				throw new ArgumentNullException( "commandWrapper" );

			// The wrapper's own parameter is not passed on; the command runs with a null
			// parameter.
			return this.ExecuteCommandImpl( commandWrapper.Command, null, true );
		}

        /// <summary>
        /// Called to execute a specific routed command.
        /// </summary>
        /// <param name="command">The routed command that should be executed in this context.</param>
        /// <returns>True if command was canceled, false otherwise.</returns>
		public bool ExecuteCommand(RoutedCommand command)
		{
			return this.ExecuteCommandImpl( command, null, true );
		}

        /// <summary>
        /// Called to execute a specific routed command.
        /// </summary>
        /// <param name="command">The routed command that should be executed in this context.</param>
        /// <param name="parameter">The parameter for this command, associated with the Command property.</param>
        /// <returns>True if command was canceled, false otherwise.</returns>
		public bool ExecuteCommand(RoutedCommand command, object parameter)
		{
			return this.ExecuteCommandImpl( command, parameter, true );
		}

		#endregion //Commands

		#endregion //Base class overrides

		#region Properties

		#region Internal Properties

		/// <summary>
		/// Internal StyleSelector for Prefix Area within the record presenters.
		/// Delegates back to the GroupByRecord/FieldLayout for the Style.
		/// </summary>
		internal StyleSelector InternalHeaderPrefixAreaStyleSelector
		{
			get
			{
				// Each style selector is created on first request and then shared, so every record
				// presenter receives the same instance.
				if (this._internalHeaderPrefixAreaStyleSelector == null)
				{
					this._internalHeaderPrefixAreaStyleSelector = new DataPresenterBase.DPHeaderPrefixAreaStyleSelector(this);
				}

				return this._internalHeaderPrefixAreaStyleSelector;
			}
		}

		/// <summary>
		/// Internal StyleSelector for labelpresenters within the record presenters.
		/// Delegates back to the GroupByRecord/FieldLayout for the Style.
		/// </summary>
		internal StyleSelector InternalLabelPresenterStyleSelector
		{
			get
			{
				if (this._internalLabelPresenterStyleSelector == null)
				{
					this._internalLabelPresenterStyleSelector = new DataPresenterBase.DPLabelPresenterStyleSelector(this);
				}

				return this._internalLabelPresenterStyleSelector;
			}
		}

		/// <summary>
		/// Internal StyleSelector for Record presenters associated with the source Panel.
		/// </summary>
		internal StyleSelector InternalRecordCellAreaStyleSelector
		{
			get
			{
				if (this._internalRecordCellAreaStyleSelector == null)
				{
					this._internalRecordCellAreaStyleSelector = new DataPresenterBase.DPRecordCellAreaStyleSelector(this);
				}

				return this._internalRecordCellAreaStyleSelector;
			}
		}

		/// <summary>
		/// Internal StyleSelector for Record presenters associated with the source Panel.
		/// </summary>
		internal StyleSelector InternalRecordStyleSelector
		{
			get
			{
				if (this._internalRecordStyleSelector == null)
				{
					this._internalRecordStyleSelector = new DataPresenterBase.DPRecordPresenterStyleSelector(this);
				}

				return this._internalRecordStyleSelector;
			}
		}

        /// <summary>
        /// Internal StyleSelector for the record selectors that delegates to <see cref="ViewBase.RecordSelectorStyle"/>.
        /// </summary>
        internal StyleSelector InternalRecordSelectorStyleSelector
        {
            get
            {
                if (this._internalRecordSelectorStyleSelector == null)
                {
                    this._internalRecordSelectorStyleSelector = new DataPresenterBase.DPRecordSelectorStyleSelector(this);
                }

                return this._internalRecordSelectorStyleSelector;
            }
        }

		internal IList InternalRecords
		{
			get
			{
                return (IList)this.GetValue(DataPresenterBase.InternalRecordsProperty);
			}
		}

		internal bool IsAutoFitHeight
		{
			get
			{
				// When auto fit is not resolved, height auto fit is off regardless of what the
				// current view supports.
				if (this.AutoFitResolved == false)
					return false;

				return this.CurrentViewInternal.IsAutoFitHeightSupported;
			} 
		}	

		internal bool IsAutoFitWidth
		{
			get
			{
				// When auto fit is not resolved, width auto fit is off regardless of what the
				// current view supports.
				if (this.AutoFitResolved == false)
					return false;

				return this.CurrentViewInternal.IsAutoFitWidthSupported;
			}
		}

		internal bool IsReportControl
		{
			get 
			{
				return false;
			}
		}

		internal bool IsApplyingCustomizations
		{
			get 
			{
				return this._isLoadingCustomizations;
			}
			set 
			{ 
				this._isLoadingCustomizations = value; 
			}
		}

        internal ItemsPanelTemplate ItemsPanel
        {
            get
            {
                return (ItemsPanelTemplate)this.GetValue(DataPresenterBase.ItemsPanelProperty);
            }
        }

		internal int OverallSortVersion
		{
			get { return this._overallSortVersion; }
		}

        private static ListBoxPanelSettings GetPanelSettings(DependencyObject d)
        {
            return (ListBoxPanelSettings)d.GetValue(PanelSettingsProperty);
        }

        private static void SetPanelSettings(DependencyObject d, ListBoxPanelSettings value)
        {
            d.SetValue(PanelSettingsProperty, value);
        }

        #region PendingActiveRecordPresenter

        internal RecordPresenter PendingActiveRecordPresenter
        {
            get { return this._pendingActiveRecordPresenter; }
            set { this._pendingActiveRecordPresenter = value; }
        }

        #endregion //PendingActiveRecordPresenter	

		internal int RecordsInViewVersion
		{
			get
			{
				return (int)this.GetValue(RecordsInViewVersionProperty);
			}
		}

		internal int RenderVersion
		{
			get { return this._renderVersion; }
		}

		internal RecordListControl RootRecordListControl
		{
			get { return this._rootRecordListControl; }
		}

		internal int ScrollableRecordCountVersion
		{
			get { return (int)this.GetValue(ScrollableRecordCountVersionProperty); }
			set { this.SetValue(ScrollableRecordCountVersionProperty, value); }
		}

		internal int ScrollCountRecalcVersion
		{
			get { return this._cachedScrollCountRecalcVersion; }
            // The setter writes only the dependency property; the cached field the getter reads is
            // updated by OnScrollCountRecalcVersionChanged, so the getter reflects a new value
            // only after that change callback has run.
            set { this.SetValue(ScrollCountRecalcVersionProperty, value); }
		}

        internal void BumpScrollCountRecalcVersion()
        {
            // Reads the cached field and writes the dependency property, so each call moves the
            // version one step past the last value the change callback recorded, for example from
            // 4 to 5.
            this.ScrollCountRecalcVersion++;
        }

        private static void OnScrollCountRecalcVersionChanged(DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            DataPresenterBase dp = (DataPresenterBase)dependencyObject;

            // PERFORMANCE - record in this._cachedScrollCountRecalcVersion to
            // avoid the overhead of dependency property changes
            dp._cachedScrollCountRecalcVersion = (int)e.NewValue;
        }

		internal int ScrollVersion
		{
			get { return (int)this.GetValue(ScrollVersionProperty); }
			set { this.SetValue(ScrollVersionProperty, value); }
		}

		private SelectedItemHolder SelectionSnapshot
		{
			get 
			{ 
				// Created on first use and then reused for the life of this control.
				if (this._selectionSnapshot == null)
					this._selectionSnapshot = new SelectedItemHolder(this);

				return this._selectionSnapshot;
			}
		}

		#region FirstOverallDataRecord

        private DataRecord FirstOverallDataRecord
		{
			get 
			{
                Record viewableRecord;

                ViewableRecordCollection viewableRecords = this.ViewableRecords;
                // ScrollCount bounds the search, so only records reachable by scrolling are
                // considered; an empty collection gives null.
                int recordCount = viewableRecords.ScrollCount;

                for (int i = 0; i < recordCount; ++i)
                {
                    viewableRecord = viewableRecords.GetRecordAtScrollPosition(i);

                    // Non-data records in the scroll order, such as other record types, are
                    // skipped until the first data record is found.
                    if (GridUtilities.IsRecordOfType(viewableRecord, RecordType.DataRecord))
                        return viewableRecord as DataRecord;
                }

                return null;
			}
		}

		#endregion //FirstOverallDataRecord

		#region HorizontalScrollBarVisibility

		private ScrollBarVisibility HorizontalScrollBarVisibility
		{
			get { return (ScrollBarVisibility)this.GetValue(HorizontalScrollBarVisibilityProperty); }
		}

		#endregion //HorizontalScrollBarVisibility

		#region LastOverallDataRecord

        private DataRecord LastOverallDataRecord
		{
			get 
			{ 
                Record viewableRecord;

                ViewableRecordCollection viewableRecords = this.ViewableRecords;
                int recordCount = viewableRecords.ScrollCount;

                // Walks scroll positions from the end, so the result is the data record nearest
                // the bottom, or null when there is none.
                for (int i = recordCount - 1; i >= 0; --i)
                {
                    viewableRecord = viewableRecords.GetRecordAtScrollPosition(i);

                    if (GridUtilities.IsRecordOfType(viewableRecord, RecordType.DataRecord))
                        return viewableRecord as DataRecord;
                }

                return null;
			}
		}

		#endregion //LastOverallDataRecord

		#region VerticalScrollBarVisibility

		private ScrollBarVisibility VerticalScrollBarVisibility
		{
			get { return (ScrollBarVisibility)this.GetValue(VerticalScrollBarVisibilityProperty); }
		}

		#endregion //VerticalScrollBarVisibility	
    
		#endregion Internal Properties	
    
		#endregion Properties    
		
		#region Methods
        #region Public Methods

        #region BringCellIntoView

        /// <summary>
        /// Scrolls into view the cell in the data area of the grid
        /// </summary>
        /// <param name="cell"><see cref="Cell"/> object to bring into view.</param>
        /// <exception cref="ArgumentNullException">cell is null.</exception>
        /// <exception cref="ArgumentException">The specified cell does not have a valid Record or Field.</exception>
        /// <exception cref="ArgumentException">Specified cell does not belong to this data presenter.</exception>
        public void BringCellIntoView(Cell cell)
        {
            if (cell == null)
                throw new ArgumentNullException("cell");

            // A cell without a record, field or field owner cannot be located in any layout, so it
            // is rejected before any scrolling happens.
            if (cell.Field == null || cell.Record == null || cell.Field.Owner == null)            
                throw new ArgumentException(SR.GetString("LE_ArgumentException_4"));

            // Cells from another data presenter are rejected because their records are not present
            // in this presenter's panels.
            if (cell.DataPresenter != this)            
                throw new ArgumentException(SR.GetString("LE_ArgumentException_5"));
            

            // Bring record containing the cell into view
            this.BringRecordIntoView(cell.Record);

            // Now update layout to ensure panel is created
            this.UpdateLayout();

            DataRecordPresenter recordPresenter = cell.Record.AssociatedRecordPresenter as DataRecordPresenter;

            // Now we need to ensure the panel knows to include the cell in it's
            // generated cell collection. We need to do this manually since
            // the record may not be actually visible and won't get the
            // OnRecordChanged notification.
            if (recordPresenter != null && recordPresenter.ShouldDisplayRecordContent)
            {
                DataRecordCellArea area = (DataRecordCellArea)Utilities.GetDescendantFromType(recordPresenter, typeof(DataRecordCellArea), true);

                // A cell area whose content is not a virtualizing cell panel yields null here and
                // is skipped, leaving the view panel to make the cell visible.
                VirtualizingDataRecordCellPanel panel = area != null ? area.Content as VirtualizingDataRecordCellPanel : null;

                if ( panel != null )
                    panel.EnsureCellIsCreated(cell);
            }

            // Now bring cell into view, which works for virtualizing panels, loaded and scrollable panels
            IViewPanel iViewPanel = this.CurrentPanel as IViewPanel;
            if (iViewPanel != null)
			    {
                iViewPanel.EnsureCellIsVisible(cell);
			    }
        }

        #endregion //BringCellIntoView	
    
		#region BringDataItemIntoView

		/// <summary>
		/// Ensures that the visual container representing the specified data item is fully visible in the <see cref="DataPresenterBase"/>.
		/// </summary>
		/// <param name="dataItem">The logical item in the ItemsSource.</param>
		/// <param name="recursive">A boolean value specifying whether to search child records.</param>
		/// <exception cref="ArgumentNullException">dataItem is null.</exception>
		public void BringDataItemIntoView(object dataItem, bool recursive)
		{
			if (dataItem == null)
				throw new ArgumentNullException("dataItem");

            // The recursive flag decides whether child records are searched as well; a data item
            // with no matching record makes this method return without scrolling or throwing.
            DataRecord record = this.GetRecordFromDataItem(dataItem, recursive);

			if (record == null)
				return;

            // Now bring record into view
            this.BringRecordIntoView(record);
		}

		#endregion //BringDataItemIntoView

        #region BringRecordIntoView

		/// <summary>
        /// Ensures that the specified record is fully visible within the datapresenter.
		/// </summary>
		/// <param name="record"><see cref="Record"/> object to bring into view.</param>
		/// <exception cref="ArgumentNullException">record is null.</exception>
        /// <exception cref="ArgumentException">Specified record is not associated with this data presenter.</exception>
        public void BringRecordIntoView(Record record)
		{
            if (record == null)
                throw new ArgumentNullException("record");

            if (record.DataPresenter != this)
                throw new ArgumentException(SR.GetString("LE_ArgumentException_6"));

            // Pending generated style invalidation is applied before the layout update so the
            // record is positioned using the current styles.
            if (_invalidateGeneratedStylesPending)
                this.OnInvalidateGeneratedStyles();

            // Layout is updated before asking the panel, so the panel works from current
            // measurements.
            this.UpdateLayout();

			IViewPanel iViewPanel = this.CurrentPanel as IViewPanel;
			// When the current panel is not an IViewPanel the call does nothing after the layout
			// update.
			if (iViewPanel != null)
			{
				iViewPanel.EnsureRecordIsVisible(record);
			}
		}        
        
        #endregion //BringRecordIntoView	
   
        #region ClearCustomizations

        /// <summary>
        /// Clears customization changes made either by the user or programmatically
        /// </summary>
        /// <param name="customizations">Specifies which customizations to clear.</param>
        /// <seealso cref="CustomizationType"/>
        public void ClearCustomizations(CustomizationType customizations)
        {
            this.CustomizationsManager.ClearCustomizations(customizations);
        }

        #endregion //ClearCustomizations	
          
        #endregion Public Methods        
		#endregion Methods
}
	#endregion DataPresenterBase
}
