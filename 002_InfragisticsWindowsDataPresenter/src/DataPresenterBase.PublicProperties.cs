using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Shared;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase class

    /// <summary>
    /// Abstract base class for Infragistics DataPresenter controls.
    /// </summary>
    /// <remarks>
    /// <p class="body">The <b>DataPresenterBase</b> class is the abstract base class from which all Infragistics DataPresenter controls are derived.</p>
    /// </remarks>
    public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IEmbeddedVisualPaginatorFactory
	{
		#region Events

        #region RecordCollapsing

        /// <summary>
        /// Raised for a <see cref="Record"/> that is about to be collapsed.
        /// </summary>
        public event EventHandler<RecordCollapsingEventArgs> RecordCollapsing
        {
            add
            {
                // Handlers are stored with the routed event system, not in a delegate field, so
                // they are also reached when the event is routed through the tree.
                base.AddHandler(RecordCollapsingEvent, value);
            }
            remove
            {
                base.RemoveHandler(RecordCollapsingEvent, value);
            }
        }

        internal void RaiseRecordCollapsing(RecordCollapsingEventArgs args)
        {
            // The routed event and source are set here, before the virtual On method runs. An
            // override therefore sees complete args, and base.RaiseEvent can route them. Every
            // Raise method in this class follows the same pattern.
            args.RoutedEvent = RecordCollapsingEvent;
            args.Source = this;

            this.OnRecordCollapsing(args);
        }


        #endregion //RecordCollapsing

		#region RecordDeactivating

		/// <summary>
		/// Raised when a record is about to be exited when it contains an edited cell.
		/// </summary>
		public event EventHandler<RecordDeactivatingEventArgs> RecordDeactivating
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordDeactivatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordDeactivatingEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordDeactivating"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnRecordDeactivating(RecordDeactivatingEventArgs args)
		{
			// The base implementation is what actually raises the routed event. An override that
			// skips the base call suppresses the event for all listeners.
			base.RaiseEvent(args);
		}

		internal void RaiseRecordDeactivating(RecordDeactivatingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordDeactivatingEvent;
			args.Source = this;

			OnRecordDeactivating(args);
		}
		#endregion //RecordDeactivating

		#region RecordsDeleted

		/// <summary>
		/// Raised when records have been deleted.
		/// </summary>
		public event EventHandler<RecordsDeletedEventArgs> RecordsDeleted
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordsDeletedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordsDeletedEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordsDeleted"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnRecordsDeleted(RecordsDeletedEventArgs args)
		{
			base.RaiseEvent(args);
		}

		internal void RaiseRecordsDeleted(RecordsDeletedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordsDeletedEvent;
			args.Source = this;

			OnRecordsDeleted(args);
		}

		#endregion //RecordsDeleted

		#region RecordsDeleting

		/// <summary>
		/// Raised before records are deleted.
		/// </summary>
		public event EventHandler<RecordsDeletingEventArgs> RecordsDeleting
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordsDeletingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordsDeletingEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordsDeleting"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnRecordsDeleting(RecordsDeletingEventArgs args)
		{
			base.RaiseEvent(args);
		}

		internal void RaiseRecordsDeleting(RecordsDeletingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordsDeletingEvent;
			args.Source = this;

			OnRecordsDeleting(args);
		}
		#endregion //RecordsDeleting

		#region RecordExpanded

		/// <summary>
		/// Raised for a <see cref="Record"/> that has been expanded
		/// </summary>
		public event EventHandler<RecordExpandedEventArgs> RecordExpanded
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordExpandedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordExpandedEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordExpanded"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnRecordExpanded(RecordExpandedEventArgs args)
		{
			base.RaiseEvent(args);
		}

		internal void RaiseRecordExpanded(RecordExpandedEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordExpandedEvent;
			args.Source = this;

			OnRecordExpanded( args );
		}
		#endregion //RecordExpanded

		#region RecordExpanding

		/// <summary>
		/// Raised for a <see cref="Record"/> that is about to be expanded.
		/// </summary>
		public event EventHandler<RecordExpandingEventArgs> RecordExpanding
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordExpandingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordExpandingEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordExpanding"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnRecordExpanding(RecordExpandingEventArgs args)
		{
			base.RaiseEvent(args);
		}

		internal void RaiseRecordExpanding(RecordExpandingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.RecordExpandingEvent;
			args.Source = this;


            OnRecordExpanding( args );
		}
		#endregion //RecordExpanding

        #region RecordsInViewChanged

        /// <summary>
        /// Raised whenever the records in view change for the presenter.
        /// </summary>
        public event EventHandler<RecordsInViewChangedEventArgs> RecordsInViewChanged
        {
            add
            {
                this.AddHandler(DataPresenterBase.RecordsInViewChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(DataPresenterBase.RecordsInViewChangedEvent, value);
            }
        }

        /// <summary>
        /// Called after <see cref="RecordsInViewChanged"/> is raised.
        /// </summary>
        /// <param name="args">Provides  information about the event.</param>
        protected virtual void OnRecordsInViewChanged(RecordsInViewChangedEventArgs args)
        {
            base.RaiseEvent(args);
        }

        private void ProcessPostedRecordsInViewChanged()
        {
            // Clear the pending operation before raising, so a handler that changes the records in
            // view can post a new notification instead of being dropped.
            _postRecordsInViewChangedOperation = null;

            this.RaiseRecordsInViewChanged(new RecordsInViewChangedEventArgs());
        }

        internal void RaiseRecordsInViewChanged(RecordsInViewChangedEventArgs args)
        {
            args.RoutedEvent = DataPresenterBase.RecordsInViewChangedEvent;
            args.Source = this;

            OnRecordsInViewChanged(args);
        }
        #endregion //RecordsInViewChanged

		#region RecordUpdateCanceling

		/// <summary>
		/// Raised when updates are about to be canceled.
		/// </summary>
		public event EventHandler<RecordUpdateCancelingEventArgs> RecordUpdateCanceling
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordUpdateCancelingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordUpdateCancelingEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordUpdateCanceling"/> is raised.
		/// </summary>
		/// <param name="args">Provides  information about the event.</param>
		protected virtual void OnRecordUpdateCanceling(RecordUpdateCancelingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		internal void RaiseRecordUpdateCanceling(RecordUpdateCancelingEventArgs args)
		{
			args.RoutedEvent = RecordUpdateCancelingEvent;
			args.Source = this;

			this.OnRecordUpdateCanceling(args);
		}

		#endregion //RecordUpdateCanceling

		#region RecordUpdateCanceled

		/// <summary>
		/// Raised when updates have been canceled.
		/// </summary>
		public event EventHandler<RecordUpdateCanceledEventArgs> RecordUpdateCanceled
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordUpdateCanceledEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordUpdateCanceledEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordUpdateCanceled"/> is raised.
		/// </summary>
		/// <param name="args">Provides  information about the event.</param>
		protected virtual void OnRecordUpdateCanceled(RecordUpdateCanceledEventArgs args)
		{
			base.RaiseEvent(args);
		}

		internal void RaiseRecordUpdateCanceled(RecordUpdateCanceledEventArgs args)
		{
			args.RoutedEvent = RecordUpdateCanceledEvent;
			args.Source = this;

			this.OnRecordUpdateCanceled(args);
		}

		#endregion //RecordUpdateCanceled

		#region RecordUpdating

		/// <summary>
		/// Raised before a record is about to be updated.
		/// </summary>
		public event EventHandler<RecordUpdatingEventArgs> RecordUpdating
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordUpdatingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordUpdatingEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="RecordUpdating"/> is raised.
		/// </summary>
		/// <param name="args">Provides  information about the event.</param>
		protected virtual void OnRecordUpdating(RecordUpdatingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		internal void RaiseRecordUpdating(RecordUpdatingEventArgs args)
		{
			args.RoutedEvent = RecordUpdatingEvent;
			args.Source = this;

			this.OnRecordUpdating(args);
		}

		#endregion //RecordUpdating

		#region RecordUpdated

		/// <summary>
		/// Raised when a record has been updated.
		/// </summary>
		public event EventHandler<RecordUpdatedEventArgs> RecordUpdated
		{
			add
			{
				this.AddHandler(DataPresenterBase.RecordUpdatedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.RecordUpdatedEvent, value);
			}
		}

		/// <summary>
		/// Called when the <see cref="RecordUpdated"/> event is fired.
		/// </summary>
		/// <param name="args">Provides  information about the event.</param>
		protected virtual void OnRecordUpdated(RecordUpdatedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		internal void RaiseRecordUpdated(RecordUpdatedEventArgs args)
		{
			args.RoutedEvent = RecordUpdatedEvent;
			args.Source = this;

			this.OnRecordUpdated(args);
		}

        #endregion //RecordUpdated

        #region SelectedItemsChanged

        /// <summary>
        /// Raised after the <see cref="SelectedItems"/> in the presenter have changed.
        /// </summary>
        public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged
        {
            add
            {
                this.AddHandler(DataPresenterBase.SelectedItemsChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(DataPresenterBase.SelectedItemsChangedEvent, value);
            }
        }

        /// <summary>
        /// Called after <see cref="SelectedItemsChanged"/> is raised.
        /// </summary>
        /// <param name="args">Provides  information about the event.</param>
        protected virtual void OnSelectedItemsChanged(SelectedItemsChangedEventArgs args)
        {
            base.RaiseEvent(args);
        }

        internal void RaiseSelectedItemsChanged(SelectedItemsChangedEventArgs args)
        {
            args.RoutedEvent = SelectedItemsChangedEvent;
            args.Source = this;

            // Handlers run first. The panel is told about the new selection only after they
            // return.
            this.OnSelectedItemsChanged(args);

            // Notify the current panel that the selection has changed.
            //
            IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

            // The current panel may not implement IViewPanel, or may not exist yet. In that case
            // only the routed event is raised.
            if (viewPanel != null)
                viewPanel.OnSelectedItemsChanged(); 
        }
        #endregion //SelectedItemsChanged

        #region SelectedItemsChanging

		/// <summary>
		/// Raised before the <see cref="SelectedItems"/> in the presenter are changed.
		/// </summary>
		public event EventHandler<SelectedItemsChangingEventArgs> SelectedItemsChanging
		{
			add
			{
				this.AddHandler(DataPresenterBase.SelectedItemsChangingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.SelectedItemsChangingEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="SelectedItemsChanging"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnSelectedItemsChanging(SelectedItemsChangingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		internal void RaiseSelectedItemsChanging(SelectedItemsChangingEventArgs args)
		{
			args.RoutedEvent = DataPresenterBase.SelectedItemsChangingEvent;
			args.Source = this;
			
			this.OnSelectedItemsChanging( args );
		}
		#endregion //SelectedItemsChanging

		#region Sorting

		/// <summary>
		/// Raised before the sorted fields in the presenter are changed.
		/// </summary>
		public event EventHandler<SortingEventArgs> Sorting
		{
			add
			{
				this.AddHandler(DataPresenterBase.SortingEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.SortingEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="Sorting"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnSorting(SortingEventArgs args)
		{
			this.RaiseEvent(args);
		}

		internal void RaiseSorting(SortingEventArgs args)
		{
			args.RoutedEvent = SortingEvent;
			args.Source = this;

			this.OnSorting(args);
		}
		#endregion //Sorting

		#region Sorted

		/// <summary>
		/// Raised after the sorted fields in the presenter have changed.
		/// </summary>
		public event EventHandler<SortedEventArgs> Sorted
		{
			add
			{
				this.AddHandler(DataPresenterBase.SortedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.SortedEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="Sorted"/> is raised.
		/// </summary>
		/// <param name="args">Provides  information about the event.</param>
		protected virtual void OnSorted(SortedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		internal void RaiseSorted(SortedEventArgs args)
		{
			args.RoutedEvent = SortedEvent;
			args.Source = this;

			this.OnSorted(args);
		}
		#endregion //Sorted

		#region SummaryResultChanged

		/// <summary>
		/// Raised when the result of a summary has changed.
		/// </summary>
		public event EventHandler<SummaryResultChangedEventArgs> SummaryResultChanged
		{
			add
			{
				this.AddHandler(DataPresenterBase.SummaryResultChangedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.SummaryResultChangedEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="SummaryResultChanged"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnSummaryResultChanged(SummaryResultChangedEventArgs args)
		{
			this.RaiseEvent(args);
		}

		internal void RaiseSummaryResultChanged(SummaryResultChangedEventArgs args)
		{
			args.RoutedEvent = SummaryResultChangedEvent;
			args.Source = this;

			this.OnSummaryResultChanged( args );
		}

		#endregion //SummaryResultChanged

		#region SummarySelectionControlClosed

		/// <summary>
		/// Raised when the summary selection control has been closed.
		/// </summary>
		public event EventHandler<SummarySelectionControlClosedEventArgs> SummarySelectionControlClosed
		{
			add
			{
				this.AddHandler(DataPresenterBase.SummarySelectionControlClosedEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.SummarySelectionControlClosedEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="SummarySelectionControlClosed"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnSummarySelectionControlClosed(SummarySelectionControlClosedEventArgs args)
		{
			base.RaiseEvent(args);
		}

		internal void RaiseSummarySelectionControlClosed(SummarySelectionControlClosedEventArgs args)
		{
			args.RoutedEvent = SummarySelectionControlClosedEvent;
			args.Source = this;

			this.OnSummarySelectionControlClosed(args);
		}
		#endregion //SummarySelectionControlClosed

		#region SummarySelectionControlOpening

		/// <summary>
		/// Raised before the summary selection control is opened.
		/// </summary>
		/// <remarks>
		/// <p class="body">This event provides an opportunity to customize the data associated with the control before the control has opened.</p>
		/// </remarks>
		public event EventHandler<SummarySelectionControlOpeningEventArgs> SummarySelectionControlOpening
		{
			add
			{
				this.AddHandler(DataPresenterBase.SummarySelectionControlOpeningEvent, value);
			}
			remove
			{
				this.RemoveHandler(DataPresenterBase.SummarySelectionControlOpeningEvent, value);
			}
		}

		/// <summary>
		/// Called before <see cref="SummarySelectionControlOpening"/> is raised.
		/// </summary>
		/// <param name="args">The arguments associated with the event.</param>
		protected virtual void OnSummarySelectionControlOpening(SummarySelectionControlOpeningEventArgs args)
		{
			base.RaiseEvent(args);
		}

		internal void RaiseSummarySelectionControlOpening(SummarySelectionControlOpeningEventArgs args)
		{
			args.RoutedEvent = SummarySelectionControlOpeningEvent;
			args.Source = this;

			this.OnSummarySelectionControlOpening(args);
		}

		#endregion //SummarySelectionControlOpening
		#endregion //Events

		#region Properties

		#region Public Properties

		#region ActiveCell

		private static void OnActiveCellChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase instance = (DataPresenterBase)dependencyObject;

			Cell value = (Cell)e.NewValue;

			// If the value is null then invalidate the internal value. This is
			// needed because the use coerce value to reassign the internal value
			// if the new value is null. If the property is clearing the value then
			// there should be no internal value.
			//
			if (null == value && instance.ReadLocalValue(DataPresenterBase.ActiveCellProperty) == DependencyProperty.UnsetValue)
			{
				// The property was cleared, not set to null locally, so coercion has to run by
				// hand to reset the internal cell. Passing null here calls SetActiveCell unless
				// the clearing flag is set.
				OnCoerceActiveCell(instance, null);

				// If the internal cell survived the clear, for example because deactivation was
				// refused, push it back into the property so the two stay in sync.
				if (null != instance._activeCell)
					instance.ActiveCell = instance._activeCell;
			}
		}

		private static object OnCoerceActiveCell(DependencyObject target, object value)
		{
			DataPresenterBase instance = target as DataPresenterBase;

			if (null != instance)
			{
				// then we want to clear the internal reference
				if (null == value && instance._clearingActiveCell)
				{
					// Teardown path. A null only counts as "clear" while _clearingActiveCell is
					// set. Any other null goes through SetActiveCell like a normal value.
					instance._activeCell = null;

					return null;
				}

                //  If the SetActiveCell method call fails (due to a Canceling event
                //  handler for example) then we should retain whatever the internal
                //  _activeCell value is which should be the last ActiveCell. That's
                //  because the SetActiveCell method reverts the dependency property 
                //  value to the last internal value in such cases. That works fine
                //  in the teardown case (ClearActiveCell - defined below) but not in
                //  the ActiveCell = {some value} case. In that case we should revert 
                //  back to whatever _activeCell was as opposed to returning the DependencyProperty.UnsetValue 
                //  (formerly used for the fail scenario
                instance._cachedLastActiveCell = instance._activeCell;
				// Keep the current internal cell while SetActiveCell runs. If the change is
				// cancelled, for example by a Canceling handler, SetActiveCell puts the property
				// back to that last value. The cache is cleared right after the call.
				instance.SetActiveCell(value as Cell);
                instance._cachedLastActiveCell = null;

                // return whatever the internal value is. if we are not tearing down then it should be
                // the last activecell regardless of whether the attempt to change the ActiveCell got 
                // canceled
				return instance._activeCell;
			}

			return null;
		}

		/// <summary>
		/// Returns or sets the <see cref="Cell"/> whose cell value editor currently has focus.
		/// </summary>
		/// <seealso cref="ActiveRecord"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Cell ActiveCell
		{
			get
			{
                // Check that the active record has not been deleted before the cached field is
                // handed out.
                this.VerifyActiveRecordNotDeleted();

				return _activeCell;
			}
			set
			{
				// Goes through the dependency property so that OnCoerceActiveCell runs. The getter
				// reads the coerced internal field, not GetValue.
				this.SetValue(DataPresenterBase.ActiveCellProperty, value);
			}
		}

		#endregion //ActiveCell

		#region ActiveRecord

		private static void OnActiveRecordChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase instance = (DataPresenterBase)dependencyObject;

			Record value = (Record)e.NewValue;

			// If the value is null then invalidate the internal value. This is
			// needed because the use coerce value to reassign the internal value
			// if the new value is null. If the property is clearing the value then
			// there should be no internal value.
			//
			if (null == value && instance.ReadLocalValue(DataPresenterBase.ActiveRecordProperty) == DependencyProperty.UnsetValue)
			{
				// Same as for the active cell: a cleared property forces a coerce with null so the
				// internal record is reset.
				OnCoerceActiveRecord(instance, null);

				// If the record could not be deactivated, the internal record is still set.
				// Reassigning it brings the dependency property back in line with it.
				if (null != instance._activeRecord)
					instance.ActiveRecord = instance._activeRecord;
			}
		}

		private static object OnCoerceActiveRecord(DependencyObject target, object value)
		{
			DataPresenterBase instance = target as DataPresenterBase;

			if (null != instance)
			{
				// The coerce callback does the actual activation. The property value then becomes
				// whatever SetActiveRecord left in _activeRecord, so a refused change keeps the
				// old record.
				instance.SetActiveRecord(value as Record, true);

				return instance._activeRecord;
			}

			return null;
		}

		/// <summary>
		/// Returns or sets the <see cref="Record"/> that has been set as active or whose cell currently has focus.
		/// </summary>
		/// <seealso cref="SelectedItems"/>
		/// <seealso cref="ActiveCell"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Record ActiveRecord
		{
			get
			{
                // Same deletion check as ActiveCell, run before returning the cached record.
                this.VerifyActiveRecordNotDeleted();

				return _activeRecord;
			}
			set
			{
				// Goes through the dependency property so that OnCoerceActiveRecord performs the
				// activation.
				this.SetValue(DataPresenterBase.ActiveRecordProperty, value);
			}
		}
		#endregion //ActiveRecord

		#region AutoFit

		private static void OnAutoFitChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase instance = target as DataPresenterBase;

			if (null != instance)
			{
				bool? value = (bool?)e.NewValue;

				// Cache the nullable value so the AutoFit getter and AutoFitResolved do not need
				// GetValue. Null means "use the view's default".
				instance._cachedAutoFit = value;

				// Auto-fit changes the content size, so the scroll bar visibility and the
				// generated styles both depend on it.
				instance.UpdateScrollBarVisibility();
				instance.InvalidateGeneratedStylesAsync();
			}
		}

		/// <summary>
		/// Returns or sets whether the view should size its content to fit the available area.
		/// </summary>
		/// <remarks>
		/// <p class="body">When left unset, the default of the current view is used.</p>
		/// </remarks>
		/// <seealso cref="AutoFitResolved"/>
		[Bindable(true), TypeConverter(typeof(Infragistics.Windows.Helpers.NullableConverter<bool>))]
		public bool? AutoFit
		{
			get
			{
				// Reads the cache kept by OnAutoFitChanged, not the dependency property. Both
				// return the same value once the change callback has run.
				return this._cachedAutoFit;
			}
			set
			{
				this.SetValue(DataPresenterBase.AutoFitProperty, value);
			}
		}

		/// <summary>
		/// Returns the effective setting for <see cref="AutoFit"/>.
		/// </summary>
		/// <seealso cref="AutoFit"/>
		public bool AutoFitResolved
		{
			get
			{
				// Unset falls back to the current view's DefaultAutoFit. For example, null with a
				// view default of true resolves to true, while false stays false whatever the view
				// says.
				if (false == this._cachedAutoFit.HasValue)
					return this.CurrentViewInternal.DefaultAutoFit;

				return this._cachedAutoFit.Value;
			}
		}
		#endregion //AutoFit

		#region BindToSampleData

		private static void OnBindToSampleDataChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase instance = target as DataPresenterBase;

			if (null != instance)
			{
				// bind to the sample data when turned on, otherwise release it
				// if it is still the current data source
				if ((bool)e.NewValue)
					instance.DataSource = DataBindingUtilities.GetSampleData();
				else if (instance.DataSource == DataBindingUtilities.GetSampleData())
					instance.DataSource = null;
			}
		}

		/// <summary>
		/// Returns or sets whether the presenter is bound to sample data.
		/// </summary>
		/// <seealso cref="DataSource"/>
		[DefaultValue(false)]
		public bool BindToSampleData
		{
			get
			{
				return (bool)this.GetValue(DataPresenterBase.BindToSampleDataProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.BindToSampleDataProperty, value);
			}
		}

		#endregion //BindToSampleData

        #region CellContainerGenerationMode

        private static void OnCellContainerGenerationModeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            DataPresenterBase dataPresenter = (DataPresenterBase)dependencyObject;
            CellContainerGenerationMode newCellContainerGenerationMode = (CellContainerGenerationMode)e.NewValue;
            // cache the cell container generation mode
            dataPresenter._cachedCellContainerGenerationMode = newCellContainerGenerationMode;
            dataPresenter.InvalidateGeneratedStyles(true, false);
        }

		/// <summary>
		/// Returns or sets the mode controlling the generation of cells in each <see cref="FieldLayout"/> used by a record presenter. 
		/// </summary>
		/// <seealso cref="CellContainerGenerationMode"/>
		public CellContainerGenerationMode CellContainerGenerationMode
		{
			get
			{
				return (CellContainerGenerationMode)this.GetValue(DataPresenterBase.CellContainerGenerationModeProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.CellContainerGenerationModeProperty, value);
			}
		}

        #endregion //CellContainerGenerationMode

		#region CurrentView


		/// <summary>
		/// Returns the attached property used to track the current view on an element that can have an associated <see cref="ViewBase"/> object associated to it.
		/// </summary>
		/// <remarks>
		/// <p class="note"><b>Note:</b> The attached property will only be set <see cref="UIElement"/> objects that are generated by the framework.</p>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ViewBase GetCurrentView(DependencyObject d)
		{
			return (ViewBase)d.GetValue(CurrentViewProperty);
		}

		/// <summary>
		/// Sets the attached property used to track the current view on an element that can have an associated <see cref="ViewBase"/> object associated to it.
		/// </summary>
		/// <remarks>
		/// <p class="note"><b>Note:</b> The attached property will only be set <see cref="UIElement"/> objects that are generated by the framework.</p>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetCurrentView(DependencyObject d, ViewBase value)
		{
            d.SetValue(DataPresenterBase.CurrentViewProperty, value);
		}
		#endregion //CurrentView

		#region DataItems
		/// <summary>
		/// Returns the collection of user defined data items
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataItemsCollection DataItems
		{
			get
			{
				if (this._dataItems == null)
				{
					// Created on first access and kept for the life of the presenter.
					this._dataItems = new DataItemsCollection(this);
				}
				return this._dataItems;
			}
		}
		#endregion DataItems

		#region DataSource

		/// <summary>
		/// Returns or sets a collection used to generate the records in the presenter.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(true)]
		public IEnumerable DataSource
		{
			get
			{
				return (IEnumerable)this.GetValue(DataPresenterBase.DataSourceProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.DataSourceProperty, value);
			}
		}
		#endregion //DataSource

		#region DefaultFieldLayout

		/// <summary>
		/// Returns or sets the default <see cref="FieldLayout"/> used if the <see cref="Record"/> doesn't reference a specific <see cref="FieldLayout"/> to use.
		/// </summary>
		/// <remarks>
		/// <p class="body">The value must be contained in the <see cref="FieldLayouts"/> collection.</p>
		/// </remarks>
		/// <seealso cref="DataPresenterBase.FieldLayouts"/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FieldLayout DefaultFieldLayout
		{
			get
			{
				// Without an explicit default, fall back to the collection's own default. This
				// only happens when at least one layout exists. The collection is not allocated by
				// this read, and the result may be null.
				if (this._defaultLayout == null && this._fieldLayouts != null && this._fieldLayouts.Count > 0)
				{
					return this._fieldLayouts.GetDefaultFieldLayout();
				}

				return this._defaultLayout;
			}

			set
			{
				// Null is allowed and clears the explicit default. Any other layout must already
				// belong to FieldLayouts. Note that reading FieldLayouts here allocates the
				// collection.
				if (null != value &&
					false == this.FieldLayouts.Contains(value))
				{
					throw new ArgumentException(SR.GetString("LE_ArgumentException_3"));
				}

				this._defaultLayout = value;
			}
		}
		#endregion //DefaultFieldLayout

		#region FieldLayouts

		/// <summary>
		/// Returns the collection of <see cref="FieldLayout"/> objects used to define the definitions of the <see cref="Field"/> objects used to present the data in the presenter.
		/// </summary>
		/// <seealso cref="DefaultFieldLayout"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FieldLayoutCollection FieldLayouts
		{
			get
			{
				if (this._fieldLayouts == null)
				{
					// Created on first access. Use FieldLayoutsIfAllocated where creating it is
					// not wanted.
					this._fieldLayouts = new FieldLayoutCollection(this);
				}

				return this._fieldLayouts;
			}
		}

		/// <summary>
		/// Read the collection without creating it, for callers that must not force allocation.
		/// </summary>
		internal FieldLayoutCollection FieldLayoutsIfAllocated
		{
			get
			{
				return this._fieldLayouts;
			}
		}

		/// <summary>
		/// Returns true if the <see cref="FieldLayouts"/> collection contains items that should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFieldLayouts()
		{
			// Nothing is serialized while the collection has never been created, and checking does
			// not create it.
			return this._fieldLayouts != null && this._fieldLayouts.ShouldSerialize();
		}

		/// <summary>
		/// Clears the <see cref="FieldLayouts"/> collection
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFieldLayouts()
		{
			// Only clear when there is something to serialize. An unallocated collection stays
			// unallocated.
			if (this.ShouldSerializeFieldLayouts())
			{
				this._fieldLayouts.Clear();
			}
		}
		#endregion //FieldLayouts

		#region FieldLayoutSettings

		private void OnFieldLayoutSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (null != this._fieldLayouts)
			{
				// Pass the change to every existing layout first, as non-presenter-level, and then
				// once at presenter level with no layout. Each layout is processed before the
				// presenter-level step.
				foreach (FieldLayout fieldLayout in this._fieldLayouts)
				{
					FieldLayout.ProcessFieldLayoutSettingsPropertyChanged(e,
						this._x_FieldLayoutSettings, this, false, fieldLayout, this);
				}
			}

			FieldLayout.ProcessFieldLayoutSettingsPropertyChanged(e,
						this._x_FieldLayoutSettings, this, true, null, this);
		}

		/// <summary>
		/// Returns or sets a <see cref="FieldLayoutSettings"/> instance whose properties provide default property values used when generating <see cref="Field"/> objects.
		/// </summary>
		public FieldLayoutSettings FieldLayoutSettings
		{
			get
			{
				// Created lazily with the change handler attached. In design mode the getter never
				// creates an instance and can return null.
				if (this._x_FieldLayoutSettings == null && !DesignerProperties.GetIsInDesignMode(this))
				{
					this._x_FieldLayoutSettings = new FieldLayoutSettings();
					this._x_FieldLayoutSettings.PropertyChanged += new PropertyChangedEventHandler(OnFieldLayoutSettingsPropertyChanged);
				}

				return this._x_FieldLayoutSettings;
			}
			set
			{
				// Assignment goes through the dependency property. Lazy creation only happens in
				// the getter.
				this.SetValue(DataPresenterBase.FieldLayoutSettingsProperty, value);
			}
		}

		internal FieldLayoutSettings FieldLayoutSettingsIfAllocated
		{
			get
			{
				return this._x_FieldLayoutSettings;
			}
		}

		/// <summary>
		/// Returns true if the <see cref="FieldLayoutSettings"/> property contains items that should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFieldLayoutSettings()
		{
			return this._x_FieldLayoutSettings != null && this._x_FieldLayoutSettings.ShouldSerialize();
		}

		/// <summary>
		/// Resets the <see cref="FieldLayoutSettings"/> property to its default
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFieldLayoutSettings()
		{
			// Only reset when the current settings hold something to serialize.
			if (this.ShouldSerializeFieldLayoutSettings())
			{
				// clear the local value if in design mode
				if ( DesignerProperties.GetIsInDesignMode( this ) )
				{
					// clear the local value
					this.ClearValue( DataPresenterBase.FieldLayoutSettingsProperty );
				}
				else
					this.FieldLayoutSettings = new FieldLayoutSettings();
			}
		}

		#endregion //FieldLayoutSettings	
    
		#region FieldSettings

		private void OnFieldSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (null != this._fieldLayouts)
			{
				// Pass the change down three levels in order: each allocated field, then each
				// layout as a whole, and finally the presenter level with no field or layout.
				foreach (FieldLayout fieldLayout in this._fieldLayouts)
				{
                    // Only proceed if there are any instanciated 
                    // fields that are local
                    //
                    FieldCollection fields = fieldLayout.FieldsIfAllocated;
					// Fields that were never allocated are skipped, and the property is not read
					// in a way that would create them.
					if (fields != null)
					{
						foreach (Field field in fields)
						{
							Field.ProcessFieldSettingsPropertyChanged(e,
								this._x_FieldSettings, this, false, false, field, fieldLayout, this);
						}
					}

					Field.ProcessFieldSettingsPropertyChanged(e,
						this._x_FieldSettings, this, false, true, null, fieldLayout, this);
				}
			}

			Field.ProcessFieldSettingsPropertyChanged(e,
						this._x_FieldSettings, this, true, false, null, null, this);
		}

		/// <summary>
		/// Returns or sets a <see cref="FieldSettings"/> instance whose properties provide default property values used when generating <see cref="Field"/> objects.
		/// </summary>
		public FieldSettings FieldSettings
		{
			get
			{
                // Same lazy rule as FieldLayoutSettings: no instance is created in design mode, so
                // the getter may return null there.
                if (this._x_FieldSettings == null && !DesignerProperties.GetIsInDesignMode(this))
				{
					this._x_FieldSettings = new FieldSettings();
					this._x_FieldSettings.PropertyChanged += new PropertyChangedEventHandler(OnFieldSettingsPropertyChanged);
				}

				return this._x_FieldSettings;
			}
			set
			{
				this.SetValue(DataPresenterBase.FieldSettingsProperty, value);
			}
		}

		internal FieldSettings FieldSettingsIfAllocated
		{
			get
			{
				return this._x_FieldSettings;
			}
		}

		/// <summary>
		/// Returns true if the <see cref="FieldSettings"/> property contains items that should be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFieldSettings()
		{
            return this._x_FieldSettings != null &&
                this._x_FieldSettings.ShouldSerialize();
		}

		/// <summary>
		/// Resets the <see cref="FieldSettings"/> property to its default
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFieldSettings()
		{
			// Only reset when the current settings hold something to serialize. In design mode the
			// local value is cleared; otherwise a new empty instance is assigned.
			if (this.ShouldSerializeFieldSettings())
			{
				// clear the local value if in design mode
				if ( DesignerProperties.GetIsInDesignMode( this ) )
				{
					// clear the local value
					this.ClearValue( DataPresenterBase.FieldSettingsProperty );
				}
				else
					this.FieldSettings = new FieldSettings();
			}
		}

		#endregion //FieldSettings	
  
		#region GroupByArea

		/// <summary>
		/// Returns the area used to group records by <see cref="Field"/> values.
		/// </summary>
		/// <remarks>
		/// <p class="body">The element is created on first access, even if it doesn't appear in the user interface.</p>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ReadOnly(true)]
		public GroupByArea GroupByArea
		{
			get
			{
				// The area is created on the first read, even if it never appears in the UI. Its
				// style is applied right away, so an existing GroupByAreaStyle takes effect on
				// that first read.
				if ( null == _groupByArea )
				{
					_groupByArea = new GroupByArea( this );

					this.SetGroupByAreaStyle();
				}

				return _groupByArea;
			}
		}

		private void SetGroupByAreaStyle()
		{
			// Nothing to style before the area has been created. The GroupByArea getter applies
			// the style once it does exist.
			if (null == _groupByArea)
				return;

			// see if we have a default style
			Style style = this.GroupByAreaStyle;

			// if we don't then clear out the Style
			if (null == style)
				_groupByArea.ClearValue(FrameworkElement.StyleProperty);
			else
				_groupByArea.Style = style;
		}
		#endregion //GroupByArea

		#region GroupByAreaFieldLabelStyle

        /// <summary>
        /// Returns or sets the style that is applied to the <see cref="GroupByAreaFieldLabel"/>
        /// elements in the <see cref="GroupByArea"/>.
        /// </summary>
		/// <seealso cref="GroupByAreaFieldLabel"/>
		/// <seealso cref="GroupByAreaFieldLabelStyleSelector"/>
		[Bindable(true), System.ComponentModel.DefaultValue((string)null)]
		public Style GroupByAreaFieldLabelStyle
		{
			get
			{
				return (Style)this.GetValue(DataPresenterBase.GroupByAreaFieldLabelStyleProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaFieldLabelStyleProperty, value);
			}
		}
		#endregion //GroupByAreaFieldLabelStyle

		#region GroupByAreaFieldLabelStyleSelector

		/// <summary>
		/// Returns or sets the <see cref="StyleSelector"/> used to choose the style of each <see cref="GroupByAreaFieldLabel"/>.
		/// </summary>
		/// <seealso cref="GroupByAreaFieldLabel"/>
		/// <seealso cref="GroupByAreaFieldLabelStyle"/>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleSelector GroupByAreaFieldLabelStyleSelector
		{
			get
			{
				return (StyleSelector)this.GetValue(DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty, value);
			}
		}
		#endregion //GroupByAreaFieldLabelStyleSelector

		#region GroupByAreaLocation
        /// <summary>
        /// Returns or sets the location, relative to the <see cref="DataPresenterBase"/>, of the <see cref="GroupByArea"/>.
        /// </summary>
		/// <seealso cref="IsGroupByAreaExpanded"/>
		[DefaultValue(Infragistics.Windows.DataPresenter.GroupByAreaLocation.AboveDataArea)]
		[Bindable(true)]
		public GroupByAreaLocation GroupByAreaLocation
		{
			get
			{
				return (GroupByAreaLocation)this.GetValue(DataPresenterBase.GroupByAreaLocationProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaLocationProperty, value);
			}
		}
		#endregion //GroupByAreaLocation

		#region GroupByAreaStyle
		/// <summary>
		/// Returns or sets the style that is applied to the <see cref="GroupByArea"/> in the presenter.
		/// </summary>
		[Bindable(true), System.ComponentModel.DefaultValue(null)]
		public Style GroupByAreaStyle
		{
			get
			{
				return (Style)this.GetValue(DataPresenterBase.GroupByAreaStyleProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.GroupByAreaStyleProperty, value);
			}
		}
		#endregion //GroupByAreaStyle

		#region IsGroupByAreaExpanded

		/// <summary>
		/// Returns or sets whether the <see cref="GroupByArea"/> is expanded.
		/// </summary>
		/// <seealso cref="GroupByArea"/>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsGroupByAreaExpanded
		{
			get
			{
				return (bool)this.GetValue(DataPresenterBase.IsGroupByAreaExpandedProperty);
			}
			set
			{
				this.SetValue(DataPresenterBase.IsGroupByAreaExpandedProperty, value);
			}
		}
		#endregion //IsGroupByAreaExpanded

		#endregion //Public Properties
        #endregion //Properties
    }
	#endregion //DataPresenterBase class
}
