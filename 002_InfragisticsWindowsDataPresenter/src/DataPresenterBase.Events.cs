using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

using Infragistics.Windows.Licensing;

using System.ComponentModel;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Resizing;
using Infragistics.Shared;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Reporting;
using System.Text;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class


	/// <summary>
	/// The base class used by the <see cref="XamDataGrid"/> and the <see cref="XamDataCarousel"/> controls.
	/// </summary>
	/// <seealso cref="XamDataGrid"/>
	/// <seealso cref="XamDataCarousel"/>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IEmbeddedVisualPaginatorFactory
	{

		#region Base Class Overrides

		#region OnMouseLeftButtonUp

		/// <summary>
		/// Called before the MouseLeftButtonUp event occurs.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			// A field drag in progress captured the mouse. The drag is ended and the manager
			// dropped before capture is released, because releasing capture raises
			// LostMouseCapture, and that must not find a live drag manager.
			if (_fieldDragManager != null)
			{
				// false is passed so the drag ends normally on button release, not as a
				// cancellation.
				_fieldDragManager.OnDragEnd(e, false);

				_fieldDragManager = null;

				base.ReleaseMouseCapture();
			}

			// The base handler runs last, so MouseLeftButtonUp listeners see the drag already
			// finished.
			base.OnMouseLeftButtonUp(e);
		}

		#endregion //OnMouseLeftButtonUp	
 
		#region OnRenderSizeChanged

		/// <summary>
		/// Invoked when the RenderSize of the object is changed.
		/// </summary>
		/// <param name="info"></param>
		protected override void OnRenderSizeChanged(SizeChangedInfo info)
		{
			base.OnRenderSizeChanged(info);

			// The counter is pushed into a dependency property so that elements bound to
			// RenderVersion re-evaluate after every size change. Because it only ever increases,
			// each resize produces a new value even when the final size repeats an earlier one.
			_renderVersion++;
			this.SetValue(RenderVersionPropertyKey, _renderVersion);
		}
	
		#endregion //OnRenderSizeChanged

		#region OnPropertyChanged

        /// <summary>
        /// Raised when the value of a dependency property changes.
        /// </summary>
        /// <param name="e"></param>
		protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
			base.OnPropertyChanged( e );

			DependencyProperty property = e.Property;

            // Bumping the sort version makes sorted fields sort again and refreshes their cached
            // formatting under the new data-type comparison.
            if (property == SortRecordsByDataTypeProperty)
            {
                //	Changing the SortRecordsByDataType property setting needs to 
                //	bump the sortversion number so that we cause the sorted fields
                //	to be resorted and format to be recached
                this.BumpSortVersion();
            }
			else if ( property == DataPresenterBase.DataSourceProperty )
			{
				// DataSource is forwarded to a read-only internal property, and all of the
				// rebinding work happens in the DataSourceInternal branch below. Code that sets
				// the internal key directly therefore goes through the same path.
				this.SetValue( DataPresenterBase.DataSourceInternalPropertyKey, e.NewValue );
			}
			else if ( property == DataPresenterBase.DataSourceInternalProperty )
			{
                // Items added directly through _addChildCacheItemsControl and a separate data
                // source cannot coexist. Assigning any non-null source other than that Items
                // collection while it holds items throws. Assigning null, or assigning the Items
                // collection itself, is allowed.
                if (e.NewValue != null && _addChildCacheItemsControl != null &&
					_addChildCacheItemsControl.Items.Count > 0 && e.NewValue != _addChildCacheItemsControl.Items)
                    throw new InvalidOperationException(SR.GetString("LE_InvalidOperationException_7"));


                FieldLayout oldFieldLayout = null;

                if( e.OldValue != null )
				{
					// The default layout must be read before the record manager is given the new
					// source, because afterwards DefaultFieldLayout may already reflect the new
					// data.
					oldFieldLayout = this.DefaultFieldLayout;

					if (oldFieldLayout != null)
						oldFieldLayout.IsDefault = false;

                    // Set here and cleared only after a replacement default layout has been chosen
                    // from the new records. If the new source is empty, the flag stays set until a
                    // later source change finds records.
                    _dataSourceHasBeenCleared = true;
				}

				// Call the OnDataSourceChanged method for each field layout
				// to give it the option to update its cached data
				this.FieldLayouts.OnDataSourceChanged();

                // Must run after FieldLayouts.OnDataSourceChanged so that the layouts have updated
                // their cached data before records are created from the new source.
                InitializeRecordManagerDataSource();

				// If old data source field layout data was cleared then look up it's replacement from the unsorted data, it contains the updated FL
				if (_dataSourceHasBeenCleared && this.RecordManager.Unsorted.Count > 0)
				{

					// The first unsorted record decides which field layout becomes the new
					// default. The Count check above guarantees index 0 exists, but the entry can
					// still be null.
					DataRecord record = this.RecordManager.Unsorted[0];
					if (record != null)
						record.FieldLayout.IsDefault = true;

					// Cause elements to bind to groupby area
					this.GroupByArea.StyleVersionNumber++;
					// Cleared only after the new default is chosen, so a later source change
					// without an old value does not repeat this lookup.
					_dataSourceHasBeenCleared = false;
				}

				// re-sort the records
				if (this.DefaultFieldLayout != null)
					this.OnProcessSortCriteria(this.DefaultFieldLayout);

				// Null our cache of the data source root child lists if the new data source does 
				// not have the associative list. This will allow us to check for collection 
				// change later on to see if we need to do additional cleanup.
				//
				if (_dataSourceRootChildListWrappers != null && e.NewValue != _dataSourceRootChildListWrappers)
					_dataSourceRootChildListWrappers = null;
			}
			else if ( property == DataPresenterBase.GroupByAreaLocationProperty )
			{
				this.VerifyGroupByAreaLocation();
			}
			else if ( property == DataPresenterBase.GroupByAreaStyleProperty )
			{
				this.SetGroupByAreaStyle();
			}
			else if( property == DataPresenterBase.GroupByAreaFieldLabelStyleProperty ||
					 property == DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty )
			{
				// Cause the group by are to import changes to the default group by field label style.
				this.GroupByArea.StyleVersionNumber++;
			}
			else if ( property == DataPresenterBase.FieldSettingsProperty )
			{
                // Unhook the PropertyChanged event from the previous FieldsSettings object.
                if (_x_FieldSettings != null)
                {
                    // The handler is detached from the old settings object before the field is
                    // replaced. Otherwise a shared FieldSettings instance would keep calling into
                    // this grid, and keep it reachable, after it was swapped out.
                    _x_FieldSettings.PropertyChanged -= new PropertyChangedEventHandler(OnFieldSettingsPropertyChanged);
                }

				_x_FieldSettings = e.NewValue as FieldSettings;

				// Hookup the PropertyChanged event
				if (_x_FieldSettings != null)
				{
					_x_FieldSettings.PropertyChanged += new PropertyChangedEventHandler(OnFieldSettingsPropertyChanged);
				}				

				// Generated styles depend on these settings. They are invalidated asynchronously,
				// so several property changes in a row can be absorbed before the styles are
				// rebuilt.
				InvalidateGeneratedStylesAsync();
			}
			else if ( property == DataPresenterBase.FieldLayoutSettingsProperty )
			{
                // Unhook the PropertyChanged event from the previous FieldLayoutSettings object.
                if (_x_FieldLayoutSettings != null)
                {
                    // Same detach-before-replace rule as for FieldSettings. A FieldLayoutSettings
                    // object that is no longer assigned must not keep raising changes into this
                    // grid.
                    _x_FieldLayoutSettings.PropertyChanged -= new PropertyChangedEventHandler(OnFieldLayoutSettingsPropertyChanged);
                }

				_x_FieldLayoutSettings = e.NewValue as FieldLayoutSettings;

				// Hookup the PropertyChanged event
				if (_x_FieldLayoutSettings != null)
				{
					// A null new value leaves nothing attached, and the grid then runs without
					// control-level layout settings.
					_x_FieldLayoutSettings.PropertyChanged += new PropertyChangedEventHandler(OnFieldLayoutSettingsPropertyChanged);
				}	

                
				InvalidateGeneratedStylesAsync();
			}
			else if ( property == DataPresenterBase.CurrentViewProperty )
			{
				if (_rootRecordListControl != null)
				{
					// Changing the view changes the structure exposed to UI Automation, so the
					// root list's peer is told to rebuild its children. This is skipped when no
					// root list control exists yet or no peer has been created for it.
					AutomationPeer peer = UIElementAutomationPeer.FromElement(_rootRecordListControl);

					if (peer != null)
						peer.InvalidatePeer();
				}
			}
            else if (e.Property == Helpers.FocusWithinManager.IsFocusWithinProperty)
            {
                // Focus moving into or out of the grid is forwarded as a plain bool, so the cast
                // relies on the property's value type being bool.
                OnIsFocusWithinChanged((bool)e.NewValue);
            }
            else if (e.Property == FrameworkElement.LanguageProperty)
            {
                // Cleared so that the converter culture is derived again from the new Language on
                // the next request, instead of reusing one built for the old language.
                _defaultConverterCulture = null;

                FieldLayout fl = this.DefaultFieldLayout;

                if (fl != null)
                {
                    // Sorting and grouping can depend on culture, so only a layout that actually
                    // has sorted fields needs its order rebuilt. Grouped layouts bump the group-by
                    // version and the others bump the sort version, and VerifySort then applies
                    // whichever version changed.
                    if (fl.HasSortedFields)
                    {
                        if (fl.HasGroupBySortFields)
                        {
                            fl.BumpGroupByVersion();
                            
                        }
                        else
                            fl.BumpSortVersion();

                        this.RecordManager.VerifySort();
                    }

                    // Text formatted under the old culture can change size, so both the grid and
                    // the current panel are re-measured. This happens only when a default field
                    // layout exists.
                    this.InvalidateMeasure();

                    if (this.CurrentPanel != null)
                        this.CurrentPanel.InvalidateMeasure();
                }
            }
                      
		}

		#endregion OnPropertyChanged	
    
		#endregion //Base Class Overrides

        #region Event Handling

        #region AssigningFieldLayoutToItem


        /// <summary>
		/// Called after AssigningFieldLayoutToItem event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnAssigningFieldLayoutToItem(AssigningFieldLayoutToItemEventArgs args)
		{
			RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnAssigningFieldLayoutToItem method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseAssigningFieldLayoutToItem(AssigningFieldLayoutToItemEventArgs args)
		{
			// Every Raise method follows the same order: set RoutedEvent and Source, then call the
			// virtual On method. An override of the On method that skips the base call suppresses
			// the routed event entirely.
			args.RoutedEvent = AssigningFieldLayoutToItemEvent;
			args.Source = this;
			this.OnAssigningFieldLayoutToItem(args);
		}

		/// <summary>
		/// Event fired when a field layout is assigned to an item
		/// </summary>
		/// <remarks>
		/// <para class="body">The <b>AssigningFieldLayoutToItem</b> event is fired when a field layout is being calculated for an item.</para>
		/// </remarks>
		public event EventHandler<AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItem
		{
			// Handlers are stored through the routed event system, not in a delegate field, so
			// they also receive the event when it is raised through RaiseEvent and when they are
			// attached in XAML.
			add
			{
				this.AddHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.AssigningFieldLayoutToItemEvent, value);
			}
		}

		#endregion //AssigningFieldLayoutToItem	

        #region CellActivated

        /// <summary>
        /// Called after CellActivated event occurs.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnCellActivated(CellActivatedEventArgs args)
        {
            RaiseEvent(args);
        }

        /// <summary>
        /// Invokes the OnCellActivated method.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        internal void RaiseCellActivated(CellActivatedEventArgs args)
        {
            args.RoutedEvent = CellActivatedEvent;
            args.Source = this;
            this.OnCellActivated(args);
        }

        /// <summary>
        /// Event fired after a cell has been activated.
        /// </summary>
        /// <remarks>
        /// <para class="body">The <b>CellActivated</b> event is generated immediately after a cell has been activated.</para>
        /// </remarks>
        public event EventHandler<CellActivatedEventArgs> CellActivated
        {
            add
            {
                this.AddHandler(DataPresenterBase.CellActivatedEvent, value);
            }
            remove
            {
                this.RemoveHandler(DataPresenterBase.CellActivatedEvent, value);
            }
        }

        #endregion //CellActivated	
    
		#region CellActivating


		/// <summary>
		/// Called before CellActivating event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnCellActivating(CellActivatingEventArgs args)
		{
			RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnCellActivating method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseCellActivating(CellActivatingEventArgs args)
		{
			args.RoutedEvent = CellActivatingEvent;
			args.Source = this;
			this.OnCellActivating(args);
		}

		/// <summary>
		/// Event fired before a cell is activated
		/// </summary>
		/// <remarks>
		/// <para class="body">The <b>CellActivating</b> event is fired when a new cell is about to be activated.</para>
		/// </remarks>
		public event EventHandler<CellActivatingEventArgs> CellActivating
		{
			add
			{
				this.AddHandler(DataPresenterBase.CellActivatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.CellActivatingEvent, value);
			}
		}

		#endregion //CellActivating	

        #region CellChanged

        /// <summary>
        /// Called after CellChanged event occurs.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnCellChanged(Events.CellChangedEventArgs args)
        {
            RaiseEvent(args);
        }

        /// <summary>
        /// Invokes the OnCellChanged method.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        internal void RaiseCellChanged(CellChangedEventArgs args)
        {
            args.RoutedEvent = CellChangedEvent;
            args.Source = this;
            this.OnCellChanged(args);
        }

        /// <summary>
        /// Event fired when a field within a record has had its value changed.
        /// </summary>
        /// <remarks>
        /// <para class="body">The <b>CellChanged</b> event is fired when the value of a <see cref="Field"/> has been changed within a <see cref="Record"/>.</para>
        /// </remarks>
        public event EventHandler<CellChangedEventArgs> CellChanged
        {
            add
            {
                this.AddHandler(DataPresenterBase.CellChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(DataPresenterBase.CellChangedEvent, value);
            }
        }

        #endregion //CellChanged

        #region CellDeactivating


        /// <summary>
        /// Called before CellDeactivating event occurs.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnCellDeactivating(CellDeactivatingEventArgs args)
        {
            RaiseEvent(args);
        }

		/// <summary>
		/// Invokes the OnCellDeactivating method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
        internal void RaiseCellDeactivating(CellDeactivatingEventArgs args)
        {
            args.RoutedEvent = CellDeactivatingEvent;
            args.Source = this;
            this.OnCellDeactivating(args);
        }

        /// <summary>
        /// Event fired before the current cell is deactivated
        /// </summary>
        /// <remarks>
        /// <para class="body">The <b>CellDeactivating</b> event is fired before the current active cell is deactivated.</para>
        /// </remarks>
        public event EventHandler<CellDeactivatingEventArgs> CellDeactivating
        {
            add
            {
                this.AddHandler(DataPresenterBase.CellDeactivatingEvent, value);
            }
            remove
            {
                this.RemoveHandler(DataPresenterBase.CellDeactivatingEvent, value);
            }
        }

        #endregion //CellDeactivating	
    
		#region CellUpdating

		/// <summary>
		/// Called before CellUpdating event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnCellUpdating(CellUpdatingEventArgs args)
		{
			this.RaiseEvent(args);
		}

        /// <summary>
        /// Invokes the OnCellUpdating method.
        /// </summary>
        /// <param name="args">Event arguments.</param>
		internal void RaiseCellUpdating(CellUpdatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.CellUpdatingEvent;
			args.Source = this;
			this.OnCellUpdating(args);
		}
        
		/// <summary>
		/// Event fired when a Cell's value is about to updated
		/// </summary>
		/// <remarks>
		/// <para class="body">The <b>CellUpdating</b> event is fired before changes to a record's cell is applied to the underlying record.</para>
		/// </remarks>
		public event EventHandler<CellUpdatingEventArgs> CellUpdating
		{
			add
			{
				this.AddHandler(DataPresenterBase.CellUpdatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.CellUpdatingEvent, value);
			}
		}

		#endregion //CellUpdating	
    
        #region CellUpdated

        /// <summary>
        /// Called after CellUpdated event occurs.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnCellUpdated(CellUpdatedEventArgs args)
        {
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Invokes the OnCellUpdated method.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        internal void RaiseCellUpdated(CellUpdatedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.CellUpdatedEvent;
            args.Source = this;
            this.OnCellUpdated(args);
        }

        /// <summary>
        /// Event fired after a Cell's value is updated
        /// </summary>
        public event EventHandler<CellUpdatedEventArgs> CellUpdated
        {
            add
            {
                this.AddHandler(DataPresenterBase.CellUpdatedEvent, value);
            }
            remove
            {
                this.RemoveHandler(DataPresenterBase.CellUpdatedEvent, value);
            }
        }

        #endregion //CellUpdated	
    
		#region OnDataError

		/// <summary>
		/// Called after DataError event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnDataError(DataErrorEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Convenience overload that leaves Cancel false by default, so the message box is shown
		/// unless a handler cancels it.
		/// </summary>
		internal void RaiseDataError(DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message)
		{
            this.RaiseDataError(record, field, exception, operation, message, false);
        }

        /// <summary>
        /// Builds the DataError routed event, lets handlers see it, then reports the error to the
        /// user unless the args end up cancelled.
        /// </summary>
        internal void RaiseDataError(DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message, bool defaultCancelValue)
        {
            DataErrorEventArgs args = new DataErrorEventArgs(record, field, exception, operation, message);
            // Cancel is preset before handlers run. A caller passing true suppresses the message
            // box by default, and a handler can still set Cancel back to false to get it shown.
            args.Cancel = defaultCancelValue;
			args.RoutedEvent = DataPresenterBase.DataErrorEvent;
			args.Source = this;
			this.OnDataError(args);

			// A handler that sets Cancel to true has taken over reporting the error, so no message
			// box is shown in that case.
			if (args.Cancel)
				return;

            // The message comes from args.Message rather than the original message parameter, so a
            // handler can replace the text the user sees without cancelling.
            this.DisplayDataError(args.Message, SR.GetString("DataErrorMessageTitle"), MessageBoxButton.OK, MessageBoxImage.Asterisk, true);
		}

		// Refactored in a method so that it could be easily called asyncronously
		private void DisplayDataError(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool processAsyncOnException )
		{
			// An exception from showing the message box, for example while the element is not yet
			// in a window or during layout, is caught so that a data error never turns into an
			// unhandled exception inside the grid.
			try
			{
				Utilities.ShowMessageBox(this, message, title, buttons, image);
			}
			catch (Exception)
			{
				// If an exception occured invoking the messagebox and asyncOnException flag was passed in
				// then invoke another messagebox asynchronously
				if ( processAsyncOnException && !this.Dispatcher.HasShutdownStarted )
				{
					// The retry runs once at Render priority and passes false for
					// processAsyncOnException, so a second failure is swallowed and does not queue
					// another retry. No retry is queued once the dispatcher has begun shutting
					// down, because the callback would never run.
					this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new DataErrorMessageDelegate(this.DisplayDataError), message, title, buttons, image, false);
				}
			}
		}

		///<summary>
		///Event fired when a Field's value being edited is invalid
		///</summary>
		///<remarks>
		///<para class="body">The <b>DataError</b> event is fired when an update to a record's value fails. Setting Cancel to true suppresses the default error message.</para>
		///</remarks>
		public event EventHandler<DataErrorEventArgs> DataError
		{
			add
			{
				this.AddHandler(DataPresenterBase.DataErrorEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.DataErrorEvent, value);
			}
		}

		#endregion //OnDataError

		#region EditModeEnded


		/// <summary>
		/// Called after EditModeEnded event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnEditModeEnded(EditModeEndedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnEditModeEnded method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseEditModeEnded(EditModeEndedEventArgs args)
		{
			args.RoutedEvent = EditModeEndedEvent;
			args.Source = this;
			this.OnEditModeEnded(args);
		}

		/// <summary>
		/// Event fired when an item is no longer in edit mode
		/// </summary>
		public event EventHandler<EditModeEndedEventArgs> EditModeEnded
		{
			add
			{
				this.AddHandler(DataPresenterBase.EditModeEndedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.EditModeEndedEvent, value);
			}
		}

		#endregion //EditModeEnded	
    
		#region EditModeEnding


		/// <summary>
		/// Called before EditModeEnding event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnEditModeEnding(EditModeEndingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnEditModeEnding method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseEditModeEnding(EditModeEndingEventArgs args)
		{
			args.RoutedEvent = EditModeEndingEvent;
			args.Source = this;
			this.OnEditModeEnding(args);
		}

		/// <summary>
		/// Event fired before an item leaves edit mode
		/// </summary>
		public event EventHandler<EditModeEndingEventArgs> EditModeEnding
		{
			add
			{
				this.AddHandler(DataPresenterBase.EditModeEndingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.EditModeEndingEvent, value);
			}
		}

		#endregion //EditModeEnding	
    
		#region EditModeStarted


		/// <summary>
		/// Called after EditModeStarted event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnEditModeStarted(EditModeStartedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnEditModeStarted method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseEditModeStarted(EditModeStartedEventArgs args)
		{
			args.RoutedEvent = EditModeStartedEvent;
			args.Source = this;
			this.OnEditModeStarted(args);
		}

		/// <summary>
		/// Event fired when an item has entered edit mode
		/// </summary>
		public event EventHandler<EditModeStartedEventArgs> EditModeStarted
		{
			add
			{
				this.AddHandler(DataPresenterBase.EditModeStartedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.EditModeStartedEvent, value);
			}
		}

		#endregion //EditModeStarted	
    
		#region EditModeStarting


		/// <summary>
		/// Called before EditModeStarting event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnEditModeStarting(EditModeStartingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnEditModeStarting method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseEditModeStarting(EditModeStartingEventArgs args)
		{
			args.RoutedEvent = EditModeStartingEvent;
			args.Source = this;
			this.OnEditModeStarting(args);
		}

		/// <summary>
		/// Event fired before an item is placed into edit mode
		/// </summary>
		public event EventHandler<EditModeStartingEventArgs> EditModeStarting
		{
			add
			{
				this.AddHandler(DataPresenterBase.EditModeStartingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.EditModeStartingEvent, value);
			}
		}

		#endregion //EditModeStarting	
    
		#region EditModeValidationError


		/// <summary>
		/// Called before EditModeValidationError event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnEditModeValidationError(EditModeValidationErrorEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnEditModeValidationError method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseEditModeValidationError(EditModeValidationErrorEventArgs args)
		{
			args.RoutedEvent = EditModeValidationErrorEvent;
			args.Source = this;
			this.OnEditModeValidationError(args);
		}

		/// <summary>
		/// Event fired when item in edit mode got a validation error
		/// </summary>
		public event EventHandler<EditModeValidationErrorEventArgs> EditModeValidationError
		{
			add
			{
				this.AddHandler(DataPresenterBase.EditModeValidationErrorEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.EditModeValidationErrorEvent, value);
			}
		}

		#endregion //EditModeValidationError	
    
		#region ExecutingCommand

		/// <summary>
		/// Called before the ExecutingCommand event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
        protected virtual void OnExecutingCommand(ExecutingCommandEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnExecutingCommand method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal bool RaiseExecutingCommand(ExecutingCommandEventArgs args)
		{
			args.RoutedEvent = ExecutingCommandEvent;
			args.Source = this;
			this.OnExecutingCommand(args);

			// The result is true when the command may proceed. Any handler that set Cancel stops
			// the command, and the caller is expected to skip execution.
			return !args.Cancel;
		}
        
		/// <summary>
		/// Event fired when an associated command is executing.
		/// </summary>
        public event EventHandler<ExecutingCommandEventArgs> ExecutingCommand
		{
			add
			{
				this.AddHandler(DataPresenterBase.ExecutingCommandEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.ExecutingCommandEvent, value);
			}
		}

		#endregion //ExecutingCommand

		#region ExecutedCommand

		/// <summary>
		/// Called after the ExecutedCommand event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
        protected virtual void OnExecutedCommand(ExecutedCommandEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnExecutedCommand method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseExecutedCommand(ExecutedCommandEventArgs args)
		{
			args.RoutedEvent = ExecutedCommandEvent;
			args.Source = this;
			this.OnExecutedCommand(args);
		}
        
		/// <summary>
		/// Event fired when an associated command has been executed.
		/// </summary>
        public event EventHandler<ExecutedCommandEventArgs> ExecutedCommand
		{
			add
			{
				this.AddHandler(DataPresenterBase.ExecutedCommandEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.ExecutedCommandEvent, value);
			}
		}

		#endregion //ExecutedCommand

		#region FieldLayoutInitializing

		/// <summary>
		/// The args are created here from the layout, so handlers see the layout before its fields
		/// are generated from the data source.
		/// </summary>
		internal void RaiseFieldLayoutInitializingEvent(FieldLayout layout)
		{
			FieldLayoutInitializingEventArgs args = new FieldLayoutInitializingEventArgs(layout);
			args.RoutedEvent = DataPresenterBase.FieldLayoutInitializingEvent;
			args.Source = this;
			this.OnFieldLayoutInitializing(args);
		}

		/// <summary>
		/// Called after the FieldLayoutInitializing event occurs.
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnFieldLayoutInitializing(FieldLayoutInitializingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Event fired when a field layout is about to be initialized from the data source
		/// </summary>
		public event EventHandler<FieldLayoutInitializingEventArgs> FieldLayoutInitializing
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldLayoutInitializingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldLayoutInitializingEvent, value);
			}
		}


		#endregion //FieldLayoutInitializing

		#region FieldLayoutInitialized

		/// <summary>
		/// Raised after the layout's fields have been generated, so handlers can adjust the fields
		/// that were created.
		/// </summary>
		internal void RaiseFieldLayoutInitializedEvent(FieldLayout layout)
		{
			FieldLayoutInitializedEventArgs args = new FieldLayoutInitializedEventArgs( layout );
			args.RoutedEvent = FieldLayoutInitializedEvent;
			args.Source = this;
			this.OnFieldLayoutInitialized( args );
		}

		/// <summary>
		/// Called after the FieldLayoutInitialized event occurs.
		/// </summary>
		/// <param name="args">Event arguments</param>
		protected virtual void OnFieldLayoutInitialized(FieldLayoutInitializedEventArgs args)
		{
			this.RaiseEvent( args );
		}

		/// <summary>
		/// Event fired when a field layout has initialized fields from the data source
		/// </summary>
		public event EventHandler<FieldLayoutInitializedEventArgs> FieldLayoutInitialized
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldLayoutInitializedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldLayoutInitializedEvent, value);
			}
		}


		#endregion //FieldLayoutInitialized

		#region FieldPositionChanged

		/// <summary>
		/// Called after the FieldPositionChanged event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnFieldPositionChanged( FieldPositionChangedEventArgs args )
		{
			this.RaiseEvent( args );
		}

		/// <summary>
		/// Invokes the OnFieldPositionChanged method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseFieldPositionChanged(FieldPositionChangedEventArgs args)
		{
			args.RoutedEvent = FieldPositionChangedEvent;
			args.Source = this;
			this.OnFieldPositionChanged( args );
		}
        
		/// <summary>
		/// Event fired when a field has been successfully moved
		/// </summary>
		public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldPositionChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldPositionChangedEvent, value);
			}
		}

		#endregion //FieldPositionChanged

		#region FieldPositionChanging

		/// <summary>
		/// Called before the FieldPositionChanging event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnFieldPositionChanging( FieldPositionChangingEventArgs args )
		{
			this.RaiseEvent( args );
		}

		/// <summary>
		/// Invokes the OnFieldPositionChanging method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseFieldPositionChanging(FieldPositionChangingEventArgs args)
		{ 
			args.RoutedEvent = FieldPositionChangingEvent;
			args.Source = this;
			this.OnFieldPositionChanging( args );
		}
        
		/// <summary>
		/// Event fired when a field is about to be moved
		/// </summary>
		public event EventHandler<FieldPositionChangingEventArgs> FieldPositionChanging
		{
			add
			{
				this.AddHandler(DataPresenterBase.FieldPositionChangingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.FieldPositionChangingEvent, value);
			}
		}

		#endregion //FieldPositionChanging

		#region Grouping	

		/// <summary>
		/// Called before the Grouping event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnGrouping(GroupingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnGrouping method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseGrouping(GroupingEventArgs args)
		{
			// Grouping is raised before the change is applied. The caller decides from the
			// returned args whether the grouping goes ahead.
			args.RoutedEvent = GroupingEvent;
			args.Source = this;
			this.OnGrouping(args);
		}
        
		/// <summary>
		/// Event fired when a field is about to be grouped, changed group sort direction or is about to be ungrouped.
		/// </summary>
		public event EventHandler<GroupingEventArgs> Grouping
		{
			add
			{
				this.AddHandler(DataPresenterBase.GroupingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.GroupingEvent, value);
			}
		}

		#endregion //Grouping	
    
		#region Grouped	

		/// <summary>
		/// Called after the Grouped event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnGrouped(GroupedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnGrouped method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseGrouped(GroupedEventArgs args)
		{
			args.RoutedEvent = GroupedEvent;
			args.Source = this;
			this.OnGrouped(args);
		}
        
		/// <summary>
		/// Event fired when a field is either grouped, changed group sort direction or is ungrouped.
		/// </summary>
		/// <remarks><see cref="Grouping"/></remarks>
		public event EventHandler<GroupedEventArgs> Grouped
		{
			add
			{
				this.AddHandler(DataPresenterBase.GroupedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.GroupedEvent, value);
			}
		}

		#endregion //Grouped	

		#region InitializeRecord

		/// <summary>
		/// Called after the InitializeRecord event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected internal virtual void OnInitializeRecord(InitializeRecordEventArgs args)
		{
			RaiseEvent(args);
		}

		///<summary>
		///Event fired when a record has been initialized
		///</summary>
		///<remarks>
		///<para class="body">The <see cref="InitializeRecord"/> event is to provide the developer with an opportunity to prepare a record.</para>
		///</remarks>
		public event EventHandler<InitializeRecordEventArgs> InitializeRecord
		{
			add
			{
				this.AddHandler(DataPresenterBase.InitializeRecordEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.InitializeRecordEvent, value);
			}
		}

		/// <summary>
		/// Invokes the OnInitializeRecord method.
		/// </summary>
		/// <param name="record">The record being initialized.</param>
		internal void RaiseInitializeRecord(Record record)
		{
			// A new args object is built for each record, so state a handler stores on it does not
			// carry over to other records.
			InitializeRecordEventArgs args = new InitializeRecordEventArgs(record);
			args.RoutedEvent = DataPresenterBase.InitializeRecordEvent;
			args.Source = this;
			OnInitializeRecord( args );
		}
       
		#endregion //InitializeRecord	

		#region InitializeTemplateAddRecord

		/// <summary>
		/// Called after the InitializeTemplateAddRecord event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected internal virtual void OnInitializeTemplateAddRecord(InitializeTemplateAddRecordEventArgs args)
		{
			RaiseEvent(args);
		}

		/// <summary>
		/// Fired when a template add record is being initialized.
		/// </summary>
		public event EventHandler<InitializeTemplateAddRecordEventArgs> InitializeTemplateAddRecord
		{
			add
			{
				this.AddHandler(DataPresenterBase.InitializeTemplateAddRecordEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.InitializeTemplateAddRecordEvent, value);
			}
		}

		internal void RaiseInitializeTemplateAddRecord(DataRecord record)
		{
			// The template add record is the placeholder row used for entering new data. Handlers
			// get it here to set initial values before the user edits it.
			InitializeTemplateAddRecordEventArgs args = new InitializeTemplateAddRecordEventArgs(record);
			args.RoutedEvent = DataPresenterBase.InitializeTemplateAddRecordEvent;
			args.Source = this;
			OnInitializeTemplateAddRecord(args);
		}

		#endregion //InitializeTemplateAddRecord	
    
		#region RecordActivated


		/// <summary>
		/// Called after RecordActivated event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnRecordActivated(RecordActivatedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnRecordActivated method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseRecordActivated(RecordActivatedEventArgs args)
		{
			args.RoutedEvent = RecordActivatedEvent;
			args.Source = this;
			this.OnRecordActivated(args);
		}

		/// <summary>
		/// Event fired when a record has been successfully activated.
		/// </summary>
		public event EventHandler<RecordActivatedEventArgs> RecordActivated
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordActivatedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordActivatedEvent, value);
			}
		}

		#endregion //RecordActivated	
    
		#region RecordActivating


		/// <summary>
		/// Called before RecordActivating event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnRecordActivating(RecordActivatingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnRecordActivating method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseRecordActivating(RecordActivatingEventArgs args)
		{
			args.RoutedEvent = RecordActivatingEvent;
			args.Source = this;
			this.OnRecordActivating(args);
		}

		/// <summary>
		/// Event fired before a new record is activated.
		/// </summary>
		public event EventHandler<RecordActivatingEventArgs> RecordActivating
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordActivatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordActivatingEvent, value);
			}
		}

		#endregion //RecordActivating	
    
		#region RecordAdding

		/// <summary>
		/// Called before the RecordAdding event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnRecordAdding(RecordAddingEventArgs args)
		{
            this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnRecordAdding method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseRecordAdding(RecordAddingEventArgs args)
		{
			// RecordAdding is raised before the record is committed, so cancellation by a handler
			// has to be checked by the caller after this returns.
			args.RoutedEvent = RecordAddingEvent;
			args.Source = this;
			this.OnRecordAdding(args);
		}
        
		/// <summary>
		/// Event fired when a new record is about to be added to the grid.
		/// </summary>
		public event EventHandler<RecordAddingEventArgs> RecordAdding
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordAddingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordAddingEvent, value);
			}
		}

		#endregion //RecordAdding

		#region RecordAdded

		/// <summary>
		/// Called after the RecordAdded event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnRecordAdded(RecordAddedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnRecordAdded method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseRecordAdded(RecordAddedEventArgs args)
		{
			args.RoutedEvent = RecordAddedEvent;
			args.Source = this;
			this.OnRecordAdded(args);
		}
        
		/// <summary>
		/// Event fired when a new record has been added to the grid.
		/// </summary>
		public event EventHandler<RecordAddedEventArgs> RecordAdded
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordAddedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordAddedEvent, value);
			}
		}

		#endregion //RecordAdded

		#region RecordCollapsed	

		/// <summary>
		/// Called after the RecordCollapsed event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnRecordCollapsed(RecordCollapsedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Invokes the OnRecordCollapsed method.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		internal void RaiseRecordCollapsed(RecordCollapsedEventArgs args)
		{
			args.RoutedEvent = RecordCollapsedEvent;
			args.Source = this;
			this.OnRecordCollapsed(args);
		}
        
		/// <summary>
		/// Event fired when a record has been successfully collapsed.
		/// </summary>
		public event EventHandler<RecordCollapsedEventArgs> RecordCollapsed
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordCollapsedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordCollapsedEvent, value);
			}
		}

		#endregion //RecordCollapsed	
    
		#region RecordCollapsing


		/// <summary>
		/// Called before RecordCollapsing event occurs.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		protected virtual void OnRecordCollapsing(RecordCollapsingEventArgs args)
		{
			// Only the protected hook is defined here. RecordCollapsingEvent is raised through
			// RaiseEvent with whatever args the caller has prepared.
			this.RaiseEvent(args);
		}

		#endregion //RecordCollapsing	
    
        #endregion //Event Handling
	}
	#endregion // DataPresenterBase Class
}
