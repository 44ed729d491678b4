/*
 * Keeps one level of data presenter records in step with a bound data source, holding the records
 * in source order, in sorted order and, when grouping applies, as group-by records. SetDataSource
 * attaches weak listeners to the source's collection-changed, list-changed and currency events.
 * ReceiveWeakEvent routes them to OnChangeNotification, which handles each one at once on the
 * dispatcher thread or, from another thread, queues it for ProcessQueuedChangeNotifications. Adds,
 * removes, moves and replaces are applied in place, while resets go through PostDelayedReset and
 * OnSourceCollectionReset, which rebuild the records and reuse those whose data items are still
 * present. VerifySort compares the stored sort and group-by versions with the field layout's and
 * re-sorts with the nested comparers only when they differ; for a report control, records are
 * paired with those of the source presenter's matching manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Threading;
using Infragistics.Shared;
using Infragistics.Windows;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Controls;


namespace Infragistics.Windows.DataPresenter
{
    #region RecordManager Class

    /// <summary>
    /// Provides an abstract collection of records. 
    /// </summary>
    public class RecordManager : PropertyChangeNotifier, IWeakEventListener
	{
        #region Member Vars

		/// <summary>
		/// Owning presenter; it supplies the dispatcher, the current view, the selection and the
		/// active record that the change handlers below work with.
		/// </summary>
		private DataPresenterBase			_dataPresenter;

        /// <summary>
        /// Null for the root manager. Several methods branch on it: field-layout sort changes are
        /// posted only for child managers, and only the root scrolls back to the top after a reset.
        /// </summary>
        private ExpandableFieldRecord		_parentRecord					= null;
        /// <summary>
        /// Records in data-source order. OnSourceCollectionReset puts the same record object at the
        /// same index in both this collection and the sorted one before any sort is applied.
        /// </summary>
        private DataRecordCollection		_unsortedRecords				= null;
        private DataRecordCollection		_sortedRecords					= null;
        /// <summary>
        /// Created on the first read of Groups and null until then. HasGroups reads this field
        /// directly, so checking for groups never allocates them.
        /// </summary>
        private GroupByRecordCollection		_groups							= null;

		/// <summary>
		/// The value given to SetDataSource, replaced by IListSource.GetList() when that value is
		/// an IListSource. The collection-changed listener and the reset enumeration both use this
		/// value.
		/// </summary>
		private IEnumerable					_sourceItems;
		/// <summary>
		/// Result of DataBindingUtilities.GetUnderlyingItemSource for the assigned value. The
		/// DataSource setter compares against it, so assigning a new wrapper around the same source
		/// causes no rebinding; the IList and IBindingList casts are taken from it.
		/// </summary>
		private IEnumerable					_underlyingSourceItems;
		private IBindingList				_bindingList;
		private IList						_list;
		private ICollectionView				_collectionView;


        /// <summary>
        /// Defines the definition of the layout corresponding to data represented by this item collection.
        /// </summary>
        private FieldLayout					_fieldLayout					= null;
        private Field _field;

		/// <summary>
		/// Dispatcher operation of a posted reset; it is non-null while a reset is queued.
		/// OnSourceCollectionReset clears it, so an OnDelayedReset that runs after a synchronous
		/// reset does nothing.
		/// </summary>
		private DispatcherOperation			_resetOperationPending			= null;

		private bool						_isSorted						= false;
		private bool						_hasSourceBeenSetAtLeastOnce	= false;
        private bool                        _hasMultipleFieldLayouts        = false;
		/// <summary>
		/// Set by a reset, or by a change in group-by support, so that the next VerifySort skips
		/// its version checks and rebuilds.
		/// </summary>
		private bool						_unsortedRecordsDirty			= false;
		/// <summary>
		/// False until the first reset after a source is assigned. Until then
		/// OnSourceCollectionChanged handles every collection-changed event; afterwards it drops
		/// them when the binding list raises its own notifications.
		/// </summary>
		private bool						_firstResetProcessed			= false;
        /// <summary>
        /// Records whether the collection-changed listener was added to _sourceItems, so
        /// SetDataSource removes that listener only when it was actually added.
        /// </summary>
        private bool                        _notifyCollectionChangedHooked  = false;
		/// <summary>
		/// True only while AddNew runs, so the add notification raised from inside
		/// IBindingList.AddNew is mapped onto the current add record instead of creating a new
		/// record.
		/// </summary>
		private bool						_inAddNew						= false;
        private bool                        _isInReset                      = false;
		/// <summary>
		/// Set by CommitRecord for the duration of the commit. The add branch of
		/// OnSourceCollectionAddOrRemove also clears it when it absorbs a deferred add
		/// notification.
		/// </summary>
		private DataRecord					_recordBeingCommitted			= null;
		/// <summary>
		/// SortVersion and GroupByVersion of the field layout as stored by the last full or
		/// sort-only verification; VerifySort returns early while both still match the layout.
		/// </summary>
		private int							_sortVersion;
		private int							_groupByVersion;
		/// <summary>
		/// Incremented by BumpUnderlyingDataVersion on each reset, add, remove and move, and on
		/// each new add record; every increment is published as an UnderlyingDataVersion property
		/// change.
		/// </summary>
		private int							_underlyingDataVersion			= 0;
		private DataRecord					_currentAddRecord				= null;
        /// <summary>
        /// Set while DeleteRecord removes a record from the list. The remove notification that
        /// results then skips reselecting a record at the deleted position.
        /// </summary>
        private DataRecord                  _recordBeingDeleted             = null;

		/// <summary>
		/// Values per field entered into the add record; allocated by the first
		/// SetAddRecordCellData call and emptied by PrepareForNewCurrentAddRecord.
		/// </summary>
		private System.Collections.Specialized.HybridDictionary _addRecordCellDataDictionary = null;

		/// <summary>
		/// Group-by support of the view as seen by the last VerifySort; a change in either
		/// direction can force a rebuild there.
		/// </summary>
		private bool						_isGroupBySupported				= false;
		private bool						_dataSourceRaisesCellValueChangeEvents = false;

		/// <summary>
		/// Change notifications raised off the dispatcher thread, kept in arrival order. Its
		/// SyncRoot also keeps resets and queuing from running at the same time.
		/// </summary>
		private ArrayList					_asyncChangeList;
		/// <summary>
		/// The one OnDelayedChange operation that is posted; while it is non-null, further queued
		/// changes do not post another.
		/// </summary>
		private DispatcherOperation			_asyncChangePending;

        /// <summary>
        /// Lookup used by a report control, from this manager's records to the matching records of
        /// the source presenter. It is rebuilt when the report version changes.
        /// </summary>
        private Dictionary<Record, Record>  _associatedRecordMap;
        private RecordManager               _associatedRecordManager;
        /// <summary>
        /// Report version for which the cached associated manager was resolved.
        /// </summary>
        private int                         _reportVersion;

		#endregion //Member Vars

		#region Constructor

        /// <summary>
        /// The field layout is still null here, so both record collections start without one until
        /// InitializeFieldLayout assigns it. For a root manager or an expandable field,
        /// PostDelayedReset then runs: with no records yet it calls OnSourceCollectionReset
        /// synchronously, and with no source that call only clears the empty collections.
        /// </summary>
        internal RecordManager( DataPresenterBase dataPresenter, ExpandableFieldRecord parentRecord, Field field )
		{
			_dataPresenter = dataPresenter;
            _field = field;

			if ( parentRecord != null )
			{
				_parentRecord = parentRecord;
			}

			_sortedRecords	 = new DataRecordCollection( _parentRecord, this, _fieldLayout, false );
			_unsortedRecords = new DataRecordCollection( _parentRecord, this, _fieldLayout, true );

            _asyncChangeList = new ArrayList();

            if (field == null || field.IsExpandableByDefault)
            {
                this.PostDelayedReset();
            }
		}

		#endregion //Constructor	

        #region Public Properties

        #region Current

        /// <summary>
        /// Gets an object that represents the current view of the underlying data.
        /// If <see cref="HasGroups"/> is true, returns <see cref="Groups"/>,
        /// otherwise returns <see cref="Sorted"/>
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RecordCollectionBase Current
        {
            // Picks the group-by records only when at least one group exists. HasGroups does not
            // allocate Groups, so an ungrouped manager returns Sorted without ever creating the
            // group collection.
            get
            {
                return this.HasGroups ? (RecordCollectionBase) this.Groups : this.Sorted;
            }
        }

        #endregion //Current

		#region CurrentAddRecord

		/// <summary>
		/// Gets the record used to represent an item that will be added to the underlying data source (read-only).
		/// </summary>
		[Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public DataRecord CurrentAddRecord
		{
			// Created on the first read, against the sorted collection, with no data item and a
			// data item index of -1; it is not inserted into the unsorted or sorted records.
			// Without a field layout or a data source it returns null. Setting a new source or
			// calling PrepareForNewCurrentAddRecord drops it, so the next read makes a fresh one.
			get
			{
                // the add record is not available before a field layout has been established
                if(null == _fieldLayout)
                    return null;

				if ( _currentAddRecord == null && this.DataSource != null )
					_currentAddRecord = DataRecord.Create( _sortedRecords, null, true, -1 );

				return _currentAddRecord;
			}
		} 

		#endregion //CurrentAddRecord	

		#region DataPresenter

		/// <summary>
		/// Gets the <see cref="DataPresenterBase"/> that owns this item collection (read-only).
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public DataPresenterBase DataPresenter
		{
			get
			{
				return _dataPresenter;
			}
		} 

		#endregion // DataPresenter

        #region DataSourceAllowsAddNew

        /// <summary>
        /// Returns true if the underlying data source supports IBindingList.AllowNew and returns true from its 
        /// IsAllowNew property, otherwise returns false (read-only).
        /// </summary>
        /// <seealso cref="DataSourceAllowsDelete"/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public bool DataSourceAllowsAddNew
        {
            // Only an IBindingList can report AllowNew, so a plain IList source never allows
            // adding through the presenter.
            get
            {
                IBindingList bindingList = this.BindingList;

                return bindingList != null && bindingList.AllowNew;
            }
        } 

        #endregion //DataSourceAllowsAddNew

        #region DataSourceAllowsDelete

        /// <summary>
        /// Returns true if the underlying data source supports IBindingList.AllowRemove and returns true from its 
        /// IsAllowRemove property, otherwise returns false (read-only).
        /// </summary>
        /// <seealso cref="DataSourceAllowsAddNew"/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public bool DataSourceAllowsDelete
        {
            // A binding list decides through AllowRemove. Otherwise a plain list can be deleted
            // from when it is neither read-only nor fixed-size: an array, being fixed-size, gives
            // false, and a resizable list gives true. A source with no IList at all gives false.
            get
            {
                IBindingList bindingList = this.BindingList;

                if ( bindingList != null )
                    return bindingList.AllowRemove;

                return _list != null && !_list.IsReadOnly && !_list.IsFixedSize;
            }
        } 

        #endregion //DataSourceAllowsDelete

		#region DataSourceAllowsEdit

		/// <summary>
		/// Returns true if the underlying data source that the ItemCollection exposes data for allows edits (read-only).
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool DataSourceAllowsEdit
		{
			// With no binding list, edits are allowed by default; only a binding list whose
			// AllowEdit is false forbids them.
			get
			{
				IBindingList bindingList = this.BindingList;

				return bindingList == null || bindingList.AllowEdit;
			}
		}

		#endregion // DataSourceAllowsEdit

        #region Groups

        /// <summary>
        /// Returns a collection of <see cref="GroupByRecord"/> instances that represent items with each group corresponding
        /// to a specific <see cref="Field"/>. (read-only)
        /// </summary>
        /// <seealso cref="Sorted"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupByRecordCollection Groups
        {
            // VerifyRootDataSource runs first, so a root manager asks the presenter for its data
            // source before handing out groups. InitializeFieldLayout updates only the unsorted
            // and sorted collections, so an existing group collection is brought up to the current
            // layout here when the two differ.
            get
            {
                this.VerifyRootDataSource();

                if (_groups == null)
                {
                    _groups = new GroupByRecordCollection(this.ParentRecord, this, _fieldLayout);
                }
                else
                {
                    if (null != _fieldLayout && _fieldLayout != _groups.FieldLayout)
                        _groups.InitializeFieldLayout(_fieldLayout);
                }

                return _groups;
            }
        }

        #endregion //Groups

        #region HasGroups

        /// <summary>
        /// Property used to determine if the <see cref="ItemCollection"/> has grouped records.
        /// </summary>
        /// <seealso cref="Groups"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasGroups
        {
            get
            {
                return _groups != null && _groups.Count > 0;
            }
        }

        #endregion //HasGroups

        #region Field

        /// <summary>
        /// Returns the <see cref="Field"/> instance that this collection aggregates records for.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Field Field 
        {
            get { return _field; }
        }

        #endregion //Field

        #region HasMultipleFieldLayouts

        /// <summary>
        /// Returns a boolean indicating if the records represented by the <see cref="RecordCollectionBase"/> are associated with
        /// multiple <see cref="FieldLayout"/> instances.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasMultipleFieldLayouts
        {
            get { return _hasMultipleFieldLayouts; }
        }

        #endregion //HasMultipleFieldLayouts	

		#region IsSorted

		/// <summary>
		/// Returns true if the items in the <see cref="ItemCollection"/> are sorted.
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsSorted
		{
			get
			{
				return _isSorted;
			}
		} 

		#endregion //IsSorted

        #region ParentRecord

        /// <summary>
        /// Returns the <see cref="ExpandableFieldRecord"/> that holds this item collection (read-only).
        /// </summary>
        /// <remarks>
        /// <p class="body">If the collection is the <b>Root</b> collection (that is, the collection
        /// of items specified in the <see cref="DataPresenterBase.ItemsSource"/>) then this
        /// property will be null. If the ItemsSource is bound to a relational data source, and one 
        /// or more fields in the records in ItemsSource is a relational field, then this property 
        /// value of a record's ItemCollection is set to a relational record of that field.	</p>
        /// </remarks>
        /// <seealso cref="ParentDataRecord"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExpandableFieldRecord ParentRecord
        {
            get
            {
                return _parentRecord;
            }
        }

        #endregion //ParentRecord

        #region ParentDataRecord

        /// <summary>
        /// Returns the <see cref="DataRecord"/> that holds this item collection (read-only).
        /// </summary>
        /// <remarks>
        /// <p class="body">If the collection is the <b>Root</b> collection (that is, the collection
        /// of items specified in the <see cref="DataPresenterBase.ItemsSource"/>) then this
        /// property will be null. If the ItemsSource is bound to a relational data source, and one 
        /// or more fields in the records in ItemsSource is a relational field, then this property 
        /// value of a record's ItemCollection is set to a relational record of that field.	</p>
        /// </remarks>
        /// <seealso cref="ParentRecord"/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DataRecord ParentDataRecord
        {
            get
            {
                if (_parentRecord != null)
                    return _parentRecord.ParentDataRecord;

                return null;
            }
        }

        #endregion //ParentDataRecord

		#region Sorted

		/// <summary>
        /// Returns a sorted collection of <see cref="DataRecord"/> instances that represents the viewable data.
		/// </summary>
        /// <remarks>
        /// <p class="body">Note that this collection (or any sort order applied to it) does not take into account the effects of grouping records (using the <see cref="Groups"/> collection.</p>
        /// </remarks>
        /// <seealso cref="Unsorted"/>
        /// <seealso cref="Groups"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataRecordCollection Sorted
		{
			get
			{
				// A root manager pulls in the presenter's data source before the records are
				// returned, so the first read can cause binding.
				this.VerifyRootDataSource();
				return _sortedRecords;
			}
		} 

		#endregion //Sorted

        #region Unsorted

        /// <summary>
        /// Returns a collection of <see cref="DataRecord"/> instances that represents the viewable data in the initial sort order.
        /// </summary>
        /// <remarks>
        ///  <p class="body">This collection is not affectd by any sorting of any fields.</p>
        /// </remarks>
        /// <seealso cref="Sorted"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<DataRecord> Unsorted
		{
			get
			{
				this.VerifyRootDataSource();
				return _unsortedRecords;
			}
		} 

		#endregion //Unsorted	

        #endregion //Public Properties	

		#region Internal Properties

			#region AssociatedRecordManager

            /// <summary>
            /// Resolved only for a report control. The cache is dropped when the report's
            /// ReportVersion differs from the stored one. The root maps to the source presenter's
            /// root manager, and a child maps to the child manager of the record associated with
            /// its parent record. If the parent has no associated expandable record, null is
            /// returned and nothing is cached, so the lookup is tried again on the next read.
            /// </summary>
            internal RecordManager AssociatedRecordManager
            {
                get
                {
                    DataPresenterReportControl reportPresenter = _dataPresenter as DataPresenterReportControl;

                    if (null == reportPresenter)
                        return null;

                    if (reportPresenter.ReportVersion != _reportVersion)
                    {
                        _reportVersion = reportPresenter.ReportVersion;
                        _associatedRecordManager = null;
                    }

                    if (null == _associatedRecordManager)
                    {
                        if (null == _parentRecord)
                        {
                            _associatedRecordManager = reportPresenter.SourceDataPresenter.RecordManager;
                        }
                        else
                        {
                            ExpandableFieldRecord associatedParent = _parentRecord.GetAssociatedRecord() as ExpandableFieldRecord;

                            if (null == associatedParent)
                                return null;

                            _associatedRecordManager = associatedParent.ChildRecordManager;
                        }
                    }

                    return _associatedRecordManager;
                }
            }

            #endregion //AssociatedRecordManager	
    
			#region BindingList

			/// <summary>
			/// Returns the object that is to be used to update the underlying data source.
			/// </summary>
			internal IBindingList BindingList
			{
				get
				{
					return _bindingList;
				}
			}

			#endregion //BindingList	

            #region CurrentAddRecordInternal

            internal DataRecord CurrentAddRecordInternal
            {
                get
                {
                    return _currentAddRecord;
                }
            }

            #endregion //CurrentAddRecordInternal	

			#region DataSource

			/// <summary>
			/// Gets/sets the source for creating records.
			/// </summary>
			internal IEnumerable DataSource
			{
				get
				{
					return _sourceItems;
				}
				set
				{
					// Assigning a value whose underlying source matches the current one does
					// nothing. The first assignment passes postReset as true and later ones as
					// false. No records exist at the first assignment, so PostDelayedReset resets
					// at once then as well, and replacing a source also rebuilds synchronously.
					if ( DataBindingUtilities.GetUnderlyingItemSource( value ) != _underlyingSourceItems )
						this.SetDataSource( value, !_hasSourceBeenSetAtLeastOnce );
				}
			} 

			/// <summary>
			/// Listeners on the previous source are removed first, so stale notifications no longer
			/// reach this manager, and any current add record is dropped because it belongs to the
			/// old source. The same weak-event managers are then attached to the new value:
			/// currency events on an ICollectionView, list-changed on the underlying IBindingList,
			/// and collection-changed on the source items. postReset true goes through
			/// PostDelayedReset; false rebuilds the records at once.
			/// </summary>
			private void SetDataSource( IEnumerable currentValue, bool postReset )
			{
				if ( _collectionView != null )
				{
					CurrentChangingEventManager.RemoveListener( _collectionView, this );
					CurrentChangedEventManager.RemoveListener( _collectionView, this );
				}

				if ( _bindingList != null )
					BindingListChangedEventManager.RemoveListener( _bindingList, this );

                if (_sourceItems != null && _notifyCollectionChangedHooked)
                {
                    INotifyCollectionChanged notifyCollectionChanged = _sourceItems as INotifyCollectionChanged;

                    if (notifyCollectionChanged != null)
                    {
                        CollectionChangedEventManager.RemoveListener(notifyCollectionChanged, this);
                        _notifyCollectionChangedHooked = false;
                    }
                }

				if ( _currentAddRecord != null )
				{
					ViewableRecordCollection viewableRecords = _sortedRecords.ViewableRecords;

					_currentAddRecord = null;

					if ( viewableRecords != null )
						viewableRecords.DirtySpecialRecords( false );
				}

				_firstResetProcessed = false;
				_sourceItems		 = currentValue;

				// An IListSource is replaced by its list, so enumeration and the
				// collection-changed hook see the real items, while _underlyingSourceItems is
				// still derived from the value as it was given.
				if ( _sourceItems is IListSource  )
					_sourceItems = ((IListSource)_sourceItems).GetList();

				_underlyingSourceItems = DataBindingUtilities.GetUnderlyingItemSource( currentValue );
				_hasSourceBeenSetAtLeastOnce = true;

				_collectionView = currentValue as ICollectionView;

				if ( _collectionView != null )
				{
					CurrentChangingEventManager.AddListener( _collectionView, this );
					CurrentChangedEventManager.AddListener( _collectionView, this );
				}

				// IList and IBindingList come from the underlying source. When that source is not
				// a list, the collection view itself serves as the list if it implements IList.
				_list			= _underlyingSourceItems  as IList;
				_bindingList	= _underlyingSourceItems  as IBindingList;

				if ( _list == null )
					_list = _collectionView as IList;

				_dataSourceRaisesCellValueChangeEvents = false;

                if (_bindingList != null)
                {
	                IRaiseItemChangedEvents raiseEvents = _underlyingSourceItems as IRaiseItemChangedEvents;

	                // A binding list that does not implement IRaiseItemChangedEvents counts as
	                // raising item changes; one that implements it is taken at its
	                // RaisesItemChangedEvents value.
	                _dataSourceRaisesCellValueChangeEvents = raiseEvents == null || raiseEvents.RaisesItemChangedEvents;

					BindingListChangedEventManager.AddListener( _bindingList, this );
                }

				INotifyCollectionChanged notifyChanged = _sourceItems as INotifyCollectionChanged;

				if ( notifyChanged != null )
				{
                    _notifyCollectionChangedHooked = true;
					CollectionChangedEventManager.AddListener( notifyChanged, this );
				}
                else
                {
                    _notifyCollectionChangedHooked = false;
                }

                // The viewable records' special records are marked dirty, as was done above when
                // the add record was dropped, so they are evaluated again against the new source.
                if (this.ViewableRecords != null)
                    this.ViewableRecords.DirtySpecialRecords(false);

                if (postReset)
                    this.PostDelayedReset();
                else
                    this.OnSourceCollectionReset();
			}

			#endregion //DataSource	
    
            #region DataSourceRaisesCellValueChangeEvents

            /// <summary>
            /// Returns true if records raise cell value change events / change notifications
            /// for properties being changed.
            /// </summary>
            internal bool DataSourceRaisesCellValueChangeEvents
            {
                get { return _dataSourceRaisesCellValueChangeEvents; }
            }

            #endregion //DataSourceRaisesCellValueChangeEvents	
        
            #region FieldLayout

            /// <summary>
            /// Gets the <see cref="FieldLayout"/> instance that defines the layout of the records exposed by this <see cref="RecordManager"/>
            /// </summary>
            internal FieldLayout FieldLayout
            {
                get { return _fieldLayout; }
            }

            #endregion //FieldLayout	
    
			#region IsAddRecordOnTop

			internal bool IsAddRecordOnTop
			{
				get
				{
					AddNewRecordLocation loc = this.AddNewRecordLocation;
					return loc == AddNewRecordLocation.OnTop || loc == AddNewRecordLocation.OnTopFixed;
				}
			} 

			#endregion //IsAddRecordOnTop	

			#region IsInReset

			/// <summary>
			/// True only while OnSourceCollectionReset rebuilds the records, including the
			/// VerifySort and OnDataChanged calls made during that rebuild.
			/// </summary>
			internal bool IsInReset
			{
				get
				{
					return _isInReset;
				}
			} 

			#endregion //IsInReset	
    
            #region IsCurrentAddRecordAllocated

            internal bool IsCurrentAddRecordAllocated
            {
                get
                {
                    return _currentAddRecord != null;
                }
            }

            #endregion //IsCurrentAddRecordAllocated

            #region List

            /// <summary>
            /// Gets an IList implementation that represents the data source.
            /// </summary>
            internal System.Collections.IList List
            {
                get { return _list; }
            }

            #endregion //List	
    
			#region UnderlyingDataVersion

			internal int UnderlyingDataVersion 
			{
				get
				{
					return _underlyingDataVersion;
				}
			}

			#endregion //UnderlyingDataVersion	

            #region ViewableRecords

            /// <summary>
            /// A grouped manager exposes the groups' viewable records and any other manager exposes
            /// the sorted collection's, so callers such as RecordsInsertedAtTop follow whichever
            /// view is current.
            /// </summary>
            internal ViewableRecordCollection ViewableRecords
            {
                get 
                {
                    if (this.HasGroups)
                        return this.Groups.ViewableRecords;

                    return _sortedRecords.ViewableRecords; 
                }
            }

            #endregion //ViewableRecords	

        #endregion //Internal Properties

        #region Private Properties

            #region IsResetPending

            private bool IsResetPending
            {
                get { return _resetOperationPending != null; }
            }

            #endregion //IsResetPending	

			#region RecordsInsertedAtTop
    
			private List<DataRecord> RecordsInsertedAtTop 
			{
				get
				{
					return this.ViewableRecords.RecordsInsertedAtTop;
				}
			}
			#endregion //RecordsInsertedAtTop	
    
        #endregion //Private Properties

        #region Internal Methods

            #region AccessAllRecords

            /// <summary>
            /// A posted reset that is still pending is applied first, so the count reflects the
            /// source. Each record is read through the unsorted collection's indexer, unlike the
            /// GetItem(index, false) reads elsewhere. With recursive set, the walk continues into
            /// the child record manager of every expandable child record of each record.
            /// </summary>
            internal void AccessAllRecords( bool recursive )
            {
				if ( this.IsResetPending )
					this.OnSourceCollectionReset();

                int count = this.Unsorted.Count;
                for ( int i = 0; i < count; i++ )
                {
                    DataRecord record = _unsortedRecords[i];

                    if (null != record)
                    {
                        if (recursive)
                        {
                            ExpandableFieldRecordCollection childRecords = record.ChildRecords;

                            if (null != childRecords)
                            {
                                int recordCount = childRecords.Count;
                                for (int j = 0; j < recordCount; j++)
                                {
                                    ExpandableFieldRecord childRecord = childRecords[j];

                                    if (null != childRecord)
                                    {
                                        RecordManager childRecordManager = childRecord.ChildRecordManager;

                                        if (null != childRecordManager)
                                        {
                                            childRecordManager.AccessAllRecords(true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion //AccessAllRecords	
    
            #region AddNew

            /// <summary>
            /// Returns null unless the binding list allows new items. CurrentAddRecord is read
            /// before IBindingList.AddNew, so the add record exists when the synchronous add
            /// notification arrives, and _inAddNew makes OnSourceCollectionAddOrRemove, or a reset,
            /// use that record for the new item. An add record shown on top is also listed in
            /// RecordsInsertedAtTop. The flag is cleared in finally even when AddNew throws, and
            /// the exception then propagates.
            /// </summary>
            internal object AddNew()
            {
                IBindingList bindingList = this.BindingList;

                if (bindingList == null || !bindingList.AllowNew)
                    return null;

                _inAddNew = true;

                try
                {
					DataRecord currentAddRecord = this.CurrentAddRecord;

                    object o = bindingList.AddNew();

					if ( this.IsAddRecordOnTop )
						this.RecordsInsertedAtTop.Add( currentAddRecord );
                    
					return o;
                }
                finally
                {
                    _inAddNew = false;
                }
            }

            #endregion //AddNew	
    
			#region AddNewRecordLocation

			/// <summary>
			/// Returns the location of the add record
			/// </summary>
			internal AddNewRecordLocation AddNewRecordLocation
			{
				// Falls back to Default when the source cannot add, when there is no presenter or
				// view, when the view has no add record, or when the records are grouped.
				get
				{
					if ( !this.DataSourceAllowsAddNew )
						return AddNewRecordLocation.Default;

					DataPresenterBase dp = this.DataPresenter;

					if ( dp == null )
						return AddNewRecordLocation.Default;

					ViewBase view = dp.CurrentViewInternal;

					if ( view == null || !view.IsAddNewRecordSupported ) 
						return AddNewRecordLocation.Default;

					// if a recordcollectionbase is grouped by then don't support addnew. this is
					// because we'll end up having the record appear in the group by area where we
					// don't expect it
					if ( this.HasGroups)
						return AddNewRecordLocation.Default;

					// it may be that we no longer have a field layout because our initial data was empty and an item
					// has actually been added. in that case, we'll get the default field layout for the item
					if ( _fieldLayout == null )
					{
						this.InitializeFieldLayout( dp.FieldLayouts.GetDefaultLayoutForItem( null, _sourceItems ) );

						if ( _fieldLayout != null && !_fieldLayout.AreFieldsInitialized )
							_fieldLayout.InitializeFields( null, _sourceItems );
					}

					// Only a layout that allows adding gives its resolved location; otherwise the
					// result is Default. Example: OnTopFixed in a view without fixed records is
					// returned as OnTop.
					if ( _fieldLayout != null && _fieldLayout.AllowAddNewResolved )
					{
						AddNewRecordLocation location = _fieldLayout.AddNewRecordLocationResolved;
						if ( !view.IsFixedRecordsSupported )
						{
							// if the view doesn't support fixed records then change the fixed locations to their
							// corresponding non-fixed values
							if ( location == AddNewRecordLocation.OnTopFixed )
								location = AddNewRecordLocation.OnTop;
							else if ( location == AddNewRecordLocation.OnBottomFixed )
								location = AddNewRecordLocation.OnBottom;
						}

						return location;
					}

					return AddNewRecordLocation.Default;
				}
			}

			#endregion //AddNewRecordLocation	

            #region Clear

            internal void Clear()
            {
                this.Clear( true );
            }

            /// <summary>
            /// Cached records on top are dropped first. With notifyListeners true, each non-empty
            /// collection is cleared through its own Clear and a property change is raised. With
            /// false, only the sparse arrays are emptied and nothing is raised;
            /// OnSourceCollectionReset uses this because it raises its own events after rebuilding.
            /// Empty collections are left as they are.
            /// </summary>
            private void Clear(bool notifyListeners)
            {
                this.ClearCachedRecordsOnTop();

                if (_unsortedRecords.Count > 0)
                {
					if (notifyListeners)
					{
						_unsortedRecords.Clear();
						this.RaisePropertyChangedEvent("Unsorted");
					}
					else
						_unsortedRecords.SparseArray.Clear();
                }

                if (_sortedRecords != null && _sortedRecords.Count > 0)
                {
					if (notifyListeners)
					{
						_sortedRecords.Clear();
						this.RaisePropertyChangedEvent("Sorted");
					}
					else
						_sortedRecords.SparseArray.Clear();
                }

                if (_groups != null && _groups.Count > 0)
                {
					if (notifyListeners)
					{
						_groups.Clear();
						this.RaisePropertyChangedEvent("Groups");
					}
					else
						_groups.SparseArray.Clear();
                }
            }

            #endregion //Clear	

			#region CommitRecord

			/// <summary>
			/// Takes a record and causes its changes to commit.
			/// </summary>
			/// <param name="record">The record to update</param>
			/// <returns>true if the update succeeded</returns>
			internal bool CommitRecord( DataRecord record )
			{
				// An IEditableObject data item is committed through EndEdit. Otherwise an add
				// record whose list implements ICancelAddNew is finished with EndNew at its data
				// item index, which is skipped when that index is out of range. Records that fit
				// neither case are left as they are. The result is true whenever nothing throws;
				// exceptions from EndEdit or EndNew propagate after finally has reset
				// _recordBeingCommitted.
				record.IsDataChangedSinceLastCommitAttempt = false;

				// create a flag to prevent error events in the switch activeness event
				// this happens because calling CancelNew while in a addnew state causes our
				// delete record to be called for the current record object while the current
				// item is the one that's being completed
				_recordBeingCommitted = record;
				bool updateAddRecord = record.IsAddRecord;

				try
				{
					if ( record.DataItem is IEditableObject )
					{						
						// commit the edits
						((IEditableObject)record.DataItem).EndEdit();
					}
					else if ( updateAddRecord )
					{
						// get the list that contains the items in the collection
						IList list = this.List;
						ICancelAddNew cancelAddNew = list as ICancelAddNew;

						if ( cancelAddNew != null )
						{
							int dataItemIndex = record.DataItemIndex;

							if ( dataItemIndex >= 0 && dataItemIndex < list.Count )
								// call its endnew with the index
								cancelAddNew.EndNew( dataItemIndex );
						}
					}

					return true;
				}
				finally
				{
					_recordBeingCommitted = null;
				}
			}

			#endregion //CommitRecord	
    
            #region DeleteRecord

            /// <summary>
            /// Nothing happens without a presenter, when the source cannot delete, or for a record
            /// that belongs to another manager. If the active cell is on this record and in edit
            /// mode, it leaves edit mode first. Pending changes are cancelled, and an add record
            /// stops there because it has no item in the list.
            /// </summary>
            internal void DeleteRecord( DataRecord record )
            {
                if ( this.DataPresenter == null || !this.DataSourceAllowsDelete )
                    return;

                // don't perform a delete on a record that isn't ours
                if (record.ParentCollection.ParentRecordManager != this)
                    return;

                Cell activeCell = this.DataPresenter.ActiveCell;

                if ( activeCell != null && record == activeCell.Record && activeCell.IsInEditMode )
                    activeCell.EndEditMode( true, true );

                try
                {
					// track the record being deleted so that other code can tell that the removal
					// of this record was initiated here
					_recordBeingDeleted = record;

                    if ( record.IsDataChanged )
                        record.CancelUpdate();

					if ( record.IsAddRecord )
						return;

                    // The record's data item index is used when the list still holds the same item
                    // at that index. Otherwise the item is removed by value, so a stale index left
                    // by earlier source changes still deletes the right item. Any exception is
                    // reported through RaiseDataError and is not rethrown.
                    int dataSourceIndex = record.DataItemIndex;

                    if ( dataSourceIndex >= 0 && dataSourceIndex < _list.Count &&
                        _list[dataSourceIndex] == record.DataItem )
                    {
                        _list.RemoveAt( dataSourceIndex );
                    }
                    else
                    {
                        if ( record.DataItem != null )
                            _list.Remove( record.DataItem );
                    }
                }
                catch ( Exception ex )
                {
                    this.DataPresenter.RaiseDataError( record, null, ex, DataErrorOperation.RecordDelete,
                        SR.GetString( "DataErrorDeleteRecordUnableToDelete", ex.Message ) );
                }
				finally
				{
					_recordBeingDeleted = null;
				}
            }

            #endregion //DeleteRecord	

           #region DirtySummaryResults

        /// <summary>
        /// Resolves the field layout from whichever context is given and bumps the data version of
        /// its summaries. Nothing happens when no layout is found or the layout has never allocated
        /// summaries.
        /// </summary>
        internal static void DirtySummaryResults( Record recordContext, Field fieldContext, RecordCollectionBase recordsContext, RecordManager recordManagerContext )
        {
            FieldLayout fl = GridUtilities.GetFieldLayout(recordContext, fieldContext, recordsContext, recordManagerContext );

            if ( fl == null )
                return;

            SummaryDefinitionCollection summaries = fl.SummaryDefinitionsIfAllocated;

            if ( summaries != null )
                summaries.BumpDataVersion();
        }
		#endregion //DirtySummaryResults			
    
			#region GetAddRecordCellData

			/// <summary>
			/// Returns the value cached for the field, or null when none is cached; a cached null
			/// and a missing entry look the same to callers.
			/// </summary>
			internal object GetAddRecordCellData( Field field )
			{
				if ( _addRecordCellDataDictionary != null && _addRecordCellDataDictionary.Count > 0 &&
					_addRecordCellDataDictionary.Contains( field ) )
					return _addRecordCellDataDictionary[ field ];

				return null;
			}

			#endregion //GetAddRecordCellData	

            #region GetAssociatedRecordInternal

            /// <summary>
            /// Pairs records by position. The map is rebuilt on first use or when the report
            /// version changes, sized at one and a half times the record count (10 records give
            /// 15). Before pairing, the associated manager's data source is refreshed from its
            /// presenter if it differs, and any pending reset there is applied. Pairing happens
            /// only when both managers have the same non-zero record count: with 4 each, record i
            /// here maps to record i there. Both sides are then sort-verified, and if both are
            /// grouped their group-by records are matched by value.
            /// </summary>
            internal Record GetAssociatedRecordInternal(Record record)
            {
                DataPresenterReportControl reportPresenter = _dataPresenter as DataPresenterReportControl;

                if (null == reportPresenter)
                    return null;

                if (reportPresenter.ReportVersion != _reportVersion)
                    _associatedRecordMap = null;

                if (null == _associatedRecordMap)
                {
                    _associatedRecordMap = new Dictionary<Record, Record>((int)(_unsortedRecords.Count * 1.5));

                    RecordManager associatedManager = this.AssociatedRecordManager;

                    if (null == associatedManager)
                        return null;

                    int topLevelRecordCount = _unsortedRecords.Count;

                    if (associatedManager.DataSource != associatedManager.DataPresenter.DataSourceInternal)
                        associatedManager.DataPresenter.VerifyRecordManagerDataSource();

                    if (associatedManager.IsResetPending)
                        associatedManager.OnSourceCollectionReset();

                    if (0 == associatedManager._unsortedRecords.Count)
                        return null;

                    if (topLevelRecordCount != associatedManager._unsortedRecords.Count)
                        return null;

                    for (int i = 0; i < topLevelRecordCount; ++i)
                    {
                        _associatedRecordMap[_unsortedRecords[i]] = associatedManager._unsortedRecords[i];
                    }

					this.VerifySort();
					associatedManager.VerifySort();

                    if (this.HasGroups && associatedManager.HasGroups)
                        MapAssociatedGroupByRecords(this.Groups, associatedManager.Groups);
                }

                Record value;
                _associatedRecordMap.TryGetValue(record, out value);
                return value;
            }

            #endregion //GetAssociatedRecordInternal	

			#region InitializeAddRecordCellValuesFromCache

			/// <summary>
			/// Copies the cached values per field into the record, but only while that record is
			/// still the current add record and the cache has entries.
			/// </summary>
			internal void InitializeAddRecordCellValuesFromCache( DataRecord addRecord )
			{
				if ( _currentAddRecord == addRecord && 
					_addRecordCellDataDictionary != null && _addRecordCellDataDictionary.Count > 0 )
				{
					foreach ( DictionaryEntry entry in _addRecordCellDataDictionary )
						( (Field)entry.Key ).SetCellValue( addRecord, entry.Value, false );
				}
			}

			#endregion //InitializeAddRecordCellValuesFromCache	

			#region InsertRecord

			/// <summary>
			/// index is the position in source order and sortedIndex the position in the sorted
			/// collection; the two differ when an add record is placed on top. With notifyListeners
			/// true, the collections' InsertRecord is used and Unsorted is raised; otherwise the
			/// sparse arrays change silently. When groups exist, the record is also slotted into
			/// its group through the groups' viewable records.
			/// </summary>
			private void InsertRecord( int index, int sortedIndex, DataRecord record, bool notifyListeners )
			{
				if ( notifyListeners )
				{
					_unsortedRecords.InsertRecord( index, record );
					_sortedRecords.InsertRecord( sortedIndex, record );
					this.RaisePropertyChangedEvent( "Unsorted" );
				}
				else
				{
					_unsortedRecords.SparseArray.Insert( index, record );
					_sortedRecords.SparseArray.Insert( sortedIndex, record );
				}

				if ( _groups != null && _groups.Count > 0 )
				{
					_groups.ViewableRecords.InsertDataRecordInGroupBySlot( record );
				}
			}

			#endregion //InsertRecord	

            #region IsFixedRecord

            /// <summary>
            /// Only the current add record can be reported as fixed here, and only when the
            /// resolved location is one of the fixed ones; every other record gives false.
            /// </summary>
            internal bool IsFixedRecord(Record record)
            {
                switch (this.AddNewRecordLocation)
                {
                    case AddNewRecordLocation.OnTopFixed:
                    case AddNewRecordLocation.OnBottomFixed:
                        return this._currentAddRecord == record;
                }

                return false;
            }
            #endregion //IsFixedRecord

            #region OnCellValueChangeNotification

            /// <summary>
            /// Routed like a collection change, so a property change raised off the dispatcher
            /// thread is queued. It is later applied through ProcessChangeNotification, which
            /// refreshes the named cell unless the record was deleted.
            /// </summary>
            internal void OnCellValueChangeNotification( DataRecord record, PropertyChangedEventArgs e )
			{
				this.OnChangeNotification( record, e, false );
			}

			#endregion //OnCellValueChangeNotification	

			#region OnDataChanged

			internal void OnDataChanged()
			{
				OnDataChanged(null, null, null);
			}

            /// <summary>
            /// BumpUnderlyingDataVersion and OnSourceCollectionReset call this with no context. It
            /// returns without work when no field layout can be resolved from the record or field
            /// given.
            /// </summary>
            internal void OnDataChanged(EventArgs context, DataRecord recordContext, Field fieldContext)
			{
                FieldLayout fl = GridUtilities.GetFieldLayout(recordContext, fieldContext, null, this );

				if ( fl == null )
					return;

				DirtySummaryResults(recordContext, fieldContext, null, this );

				// a changed record is checked again against the layout's filter conditions (all the
				// records when no one record changed); an add record is not filtered
				RecordFilterCollection filters = fl.RecordFiltersIfAllocated;

				if ( null != filters && filters.Count > 0 && ( null == recordContext || !recordContext.IsAddRecord ) )
					filters.ApplyTo( this, recordContext );
			}

			#endregion //OnDataChanged	
    
            #region OnIsNestedDataDisplayEnabledChanged
            /// <summary>
            /// The current add record is handled on its own because it is not part of the unsorted
            /// records. An empty collection returns early, and only records that have been
            /// materialized are visited.
            /// </summary>
            internal void OnIsNestedDataDisplayEnabledChanged()
            {
                // Handle the current add record
                if (_currentAddRecord != null)
                    _currentAddRecord.OnIsNestedDataDisplayEnabledChanged();
                
                // Walk array using NonNullItems as it is faster.
                if (0 == _unsortedRecords.Count)
                    return;

                foreach(DataRecord record in _unsortedRecords.SparseArray.NonNullItems)
                    record.OnIsNestedDataDisplayEnabledChanged();
                
                return;
            }
            #endregion //OnIsNestedDataDisplayEnabledChanged	
    
			#region PrepareForNewCurrentAddRecord

			/// <summary>
			/// Drops the current add record and its cached cell values, so the next read of
			/// CurrentAddRecord creates a new one. Bumping the data version also runs OnDataChanged
			/// again. The special records of the sorted viewable records are marked dirty so the
			/// new add record is picked up.
			/// </summary>
			internal void PrepareForNewCurrentAddRecord()
			{
				_currentAddRecord = null;

				if ( _addRecordCellDataDictionary != null )
					_addRecordCellDataDictionary.Clear();

				this.BumpUnderlyingDataVersion();

				if ( _sortedRecords != null )
					_sortedRecords.ViewableRecords.DirtySpecialRecords( true );
			}

			#endregion //PrepareForNewCurrentAddRecord	

			#region ProcessQueuedChangeNotifications

			/// <summary>
			/// VerifyAccess throws when this is called off the presenter's dispatcher thread. The
			/// pending operation is cleared first, so a change queued after this run posts a new
			/// operation. Entries are applied in arrival order. If one of them triggers
			/// OnSourceCollectionReset, that reset clears the list under the same reentrant lock;
			/// the loop condition then sees a count of 0 and the remaining entries are dropped,
			/// since the reset resynchronizes everything.
			/// </summary>
			internal void ProcessQueuedChangeNotifications()
			{
				_dataPresenter.VerifyAccess();

                lock (_asyncChangeList.SyncRoot)
				{
					_asyncChangePending = null;

					for ( int i = 0; i < _asyncChangeList.Count; i++ )
					{
						ChangeNotification change = _asyncChangeList[ i ] as ChangeNotification;
						this.ProcessChangeNotification( change.Sender, change.EventArgs );
					}

					_asyncChangeList.Clear();
				}
			}

			#endregion //ProcessQueuedChangeNotifications	

            #region RemoveAt

            internal void RemoveAt( int index )
            {
                this.RemoveAt( index, true );
            }

            /// <summary>
            /// GetItem with false reads the slot without creating a record, so record is null for a
            /// slot that was never materialized, and removal then works by index. The sorted view
            /// is updated through its viewable records, either by record or by unsorted index. When
            /// groups exist, a materialized record is also removed from the child records of its
            /// parent group-by record.
            /// </summary>
            private void RemoveAt(int index, bool notifyListeners)
            {
                DataRecord record = _unsortedRecords.SparseArray.GetItem(index, false) as DataRecord;

                if (_unsortedRecords.Count > 0)
                {
					if (notifyListeners)
					{
						if (record != null)
							_unsortedRecords.RemoveRecord(record);
						else
							_unsortedRecords.RemoveAt(index);

						this.RaisePropertyChangedEvent("Unsorted");
					}
					else
						_unsortedRecords.SparseArray.RemoveAt(index);
                }

                if (_sortedRecords != null && _sortedRecords.Count > 0)
                {
                    if (record != null)
                        _sortedRecords.ViewableRecords.RemoveRecord(record, notifyListeners);
                    else
                        _sortedRecords.ViewableRecords.RemoveRecordAtUnsortedIndex(index, notifyListeners);
                }

				if ( _groups != null && _groups.Count > 0 && record != null )
				{
					GroupByRecord groupByRecord = record.ParentRecord as GroupByRecord;

					if ( groupByRecord != null )
					{
						groupByRecord.ChildRecords.ViewableRecords.RemoveRecord( record, notifyListeners );
					}
				}
            }

            #endregion //RemoveAt	
    
			#region ReselectRecordAtSortedIndex

			/// <summary>
			/// Makes the record now at the deleted record's sorted position active, clamped to the
			/// last record. With 5 viewable records, index 5 (the former last position) or index -1
			/// both select records[4]. Nothing happens when the records are grouped or when none
			/// remain.
			/// </summary>
			internal void ReselectRecordAtSortedIndex( int index )
			{
				if ( this.HasGroups )
					return;

				ViewableRecordCollection records = _sortedRecords.ViewableRecords;

				int count = records.Count;

				if ( index >= 0 && index < count )
				{
					this.DataPresenter.ActiveRecord = records[ index ];
				}
				else
				{
					if ( records.Count > 0 )
						this.DataPresenter.ActiveRecord = records[ count - 1 ];
				}
				
			}

			#endregion //ReselectRecordAtSortedIndex	

			#region SetAddRecordCellData

			/// <summary>
			/// The first call allocates the cache. Later calls for the same field overwrite the
			/// previous value rather than adding a duplicate key.
			/// </summary>
			internal void SetAddRecordCellData( Field field, object newValue )
			{
				if ( _addRecordCellDataDictionary == null )
					_addRecordCellDataDictionary = new System.Collections.Specialized.HybridDictionary();

				if ( _addRecordCellDataDictionary.Contains( field ) )
					_addRecordCellDataDictionary[ field ] = newValue;
				else
					_addRecordCellDataDictionary.Add( field, newValue );
			}

			#endregion //SetAddRecordCellData	

            #region UpdateRecordsWithPendingChanges

            /// <summary>
            /// The add record is processed only once it has a data item, and never recursively. The
            /// other records are the sorted collection's materialized entries, and reading Sorted
            /// first makes a root manager fetch its data source.
            /// </summary>
            internal void UpdateRecordsWithPendingChanges(bool discardChanges, bool recursive)
            {
                if (_currentAddRecord != null && _currentAddRecord.DataItem != null)
                    _currentAddRecord.ProcessPendingChanges(discardChanges, false);

                foreach (DataRecord record in this.Sorted.SparseArray.NonNullItems)
                    record.ProcessPendingChanges(discardChanges, recursive);
            }

            #endregion //UpdateRecordsWithPendingChanges		

			/// <summary>
			/// Partitions the array in place so that records of the same field layout sit together,
			/// with layouts in order of first appearance, and returns the exclusive end index of
			/// each block. Example: layouts A B A C B become A A B B C with segments [2, 4, 5]; the
			/// second A is swapped into index 1, then the last B into index 3.
			/// </summary>
			private void SortByFieldLayout( Record[] records, out int[] segments ) 
			{
				int startIndex = 0;
				List<int> subsets = new List<int>(4);

				while (startIndex < records.Length)
				{
					FieldLayout fl = records[startIndex].FieldLayout;

					// move past the current record 
					startIndex++;

					// now look for the next record that doesn't match the field layout
					for (int recordIndex = startIndex; recordIndex < records.Length; ++recordIndex)
					{
						Record record = records[recordIndex];

						if ( fl == record.FieldLayout )
						{
							if (recordIndex != startIndex)
							{
								records[recordIndex] = records[startIndex];
								records[startIndex] = record;
							}
							
							startIndex++;
						}
					}

					// when we've moved past the last item in the previous group,
					// record our position as the end of the group.
					subsets.Add(startIndex);
				}

				// store the segments we found
				segments = subsets.ToArray();
			}

			/// <summary>
			/// Fixed records are pulled out while the rest are compacted toward the front. The
			/// compacted block is then shifted right to make room for the top records, and the
			/// fixed records are written at both ends. Example: [T, a, b, B, c], with T fixed on
			/// top and B fixed at the bottom, compacts to [a, b, c, _, _], shifts to [_, a, b, c,
			/// _] and ends as [T, a, b, c, B].
			/// </summary>
			private void MoveFixedRecords( Record[] records )
			{
				// First move any fixed records
				List<Record> fixedOnTop = new List<Record>();
				List<Record> fixedOnBottom = new List<Record>();

				int removeCount = 0;

				for ( int i = 0; i < records.Length; ++i )
				{
					Record record = records[i];

					if ( record.IsFixed )
					{
						if ( record.IsOnTopWhenFixed )
							fixedOnTop.Add( record );
						else
							fixedOnBottom.Add( record );

						records[i] = null;
						removeCount++;
					}
					else if ( removeCount > 0 )
					{
						records[i - removeCount] = record;
					}
				}

				if ( removeCount > 0 )
				{
					// move everything down within the array
					Array.Copy( records, 0, records, fixedOnTop.Count, records.Length - fixedOnTop.Count - fixedOnBottom.Count );

					// now add the fixed records at their index
					for ( int i = 0; i < fixedOnTop.Count; ++i )
						records[i] = fixedOnTop[i];

					for ( int i = 0; i < fixedOnBottom.Count; ++i )
						records[records.Length - fixedOnBottom.Count + i] = fixedOnBottom[ i ];
				}
			}

            #region VerifySort

            /// <summary>
            /// Sorting happens one field-layout block at a time, so each
            /// SameFieldRecordsSortComparer sees records of only one layout and can precompute that
            /// layout's sort fields; unSorted is the scratch buffer shared by the merge sorts.
            /// Example: segments [2, 4, 5] sort the ranges 0-1, 2-3 and 4-4, each with a comparer
            /// sized for its block.
            /// </summary>
            private void SortHelper( Record[] records, out bool hasMultipleFieldLayouts )
            {
				int[] segments;

				// first group the records by field layout.
				SortByFieldLayout(records, out segments);

				// set the flag that indicates if records from multiple layouts were sorted
				hasMultipleFieldLayouts = segments.Length > 1;

				// create a holding array that will be used for the merge/sort routine
                var unSorted = new Record[records.Length];

                // now sort each subset of records
                for (int i = 0; i < segments.Length; i++)
                {
                    int start = i > 0 ? segments[i - 1] : 0;
                    int end = segments[i] - 1;

                    // now perform the merge sort routine just on this set of records between
                    // the start and end indexes
                    Utilities.SortMergeGeneric<Record>(records, unSorted, 
						new SameFieldRecordsSortComparer( records[start].FieldLayout, 1 + end - start ), start, end);
                }

				// now move any fixed records
				MoveFixedRecords(records);
            }

			/// <summary>
			/// Returns false when nothing was rebuilt and true after a full pass; records of a
			/// non-expandable field are never sorted. Queued change notifications are applied
			/// first, so the view and the record set are current. The records are marked dirty when
			/// grouping becomes supported, or when it is lost while groups exist. Dirty records
			/// make the pass skip the version comparison.
			/// </summary>
			internal bool VerifySort()
			{
				// if the records belong to a field that is not expandable don't sort them
				if (_field != null && !_field.IsExpandableByDefault)
					return false;

				// determine if our data presenter supports grouping by
				bool isGroupBySupported = false;

				if ( _dataPresenter != null )
				{
					// ensure that we've processed our change notifications so we can determine whether or not
					// group by is supported in our current view
					this.ProcessQueuedChangeNotifications();

					ViewBase view = _dataPresenter.CurrentViewInternal;
					isGroupBySupported = view != null && view.IsGroupBySupported;
				}

				// if support for grouping changed then the records have to be rebuilt
				if ( _isGroupBySupported != isGroupBySupported )
				{
					if ( !isGroupBySupported )
					{
						if ( this.HasGroups )
							_unsortedRecordsDirty = true;
					}
					else
					{
						_unsortedRecordsDirty = true;
					}

					_isGroupBySupported = isGroupBySupported;
				}

				if ( _unsortedRecordsDirty )
				{
					_unsortedRecordsDirty = false;
				}
				else if ( _fieldLayout != null )
				{
					// if we already know the version # for the sort fields, and our 
					// version # is the same, then there were no changes, so return
					if ( _sortVersion == _fieldLayout.SortVersion && _groupByVersion == _fieldLayout.GroupByVersion )
						return false;

					// if only the sort changed while the group by fields are the same then
					// let the groups verify their sort order
					if ( this.HasGroups && _groupByVersion == _fieldLayout.GroupByVersion )
					{
						_sortVersion = _fieldLayout.SortVersion;

						// Groups under a collapsed parent are not re-sorted here. The sort version
						// above is already stored, so later calls see no change until the layout's
						// versions move again.
						if (_parentRecord == null || _parentRecord.IsExpanded)
							this.Groups.VerifySortOrder(true);

						return false;
					}
				}

				// From here on the full pass runs. needToVerifyIfGroupsNeedToBeDisplayed stays
				// true unless group-by records are regenerated below; while it stays true,
				// leftover groups are torn down at the end.
				_hasMultipleFieldLayouts = false;

				// declare variable used to determine previous sort status
				bool wasSorted = _isSorted;

                // Reset the _isSorted flag
				_isSorted = false;
                bool needToVerifyIfGroupsNeedToBeDisplayed = true;

                // only sort the data if the data exposes some
                if ( _sortedRecords.Count > 0 )
				{
					// The layout is taken from the first unsorted record, which also restores it
					// after OnSourceCollectionReset has set it to null.
					FieldLayout fl = _unsortedRecords[0].FieldLayout;

					// initialize our field layout object
					this.InitializeFieldLayout( fl );

                    // Sorting runs when the presenter sorts by data type or the layout has sorted
                    // fields. The sorted collection is copied to an array, sorted, and used to
                    // refill the sparse array between BeginUpdate and EndUpdate(true).
                    bool sortRecordsByDataType = _dataPresenter.SortRecordsByDataType;

                    if ( !sortRecordsByDataType )
                        sortRecordsByDataType = _fieldLayout.HasSortedFields;

					if ( sortRecordsByDataType )
					{

						// set the flag
						_isSorted = true;

						_sortedRecords.BeginUpdate();
                        bool hasMultipleFieldLayouts;
						try
						{
							// now perform the merge sort routine just on the records
                            Record[] sortedRecords = _sortedRecords.SparseArray.ToArray(true);
                            this.SortHelper(sortedRecords, out hasMultipleFieldLayouts );

							// clear the collection
                            _sortedRecords.SparseArray.Clear();

							// add the sorted list back
                            _sortedRecords.SparseArray.AddRange(sortedRecords);

						}
						finally
						{
							// end the update on the sorted records collection
							_sortedRecords.EndUpdate(true);
						}

                        _hasMultipleFieldLayouts = hasMultipleFieldLayouts;
					}
					else
					{
						// if it was previously sorted but is no longer sorted, restore the original order
						if ( wasSorted && _sortedRecords.SparseArray.Count > 1 )
						{
							_sortedRecords.BeginUpdate();
							try
							{
								// RecordsSortComparer(true) skips the sort fields and orders by
								// data item index while keeping fixed records at their ends; a
								// single record needs no restore.
								_sortedRecords.SparseArray.Sort( new RecordsSortComparer( true ) );
							}
							finally
							{
								_sortedRecords.EndUpdate(true);
							}
						}

						// clear the flag
						_isSorted = false;
					}

                    if (_isGroupBySupported)
                    {
                        // Group-by records are rebuilt from the sorted records when records of
                        // several layouts are sorted by data type, or when the layout has group-by
                        // sort fields and this is the root manager. Child managers do not build
                        // groups here.
                        if ((_hasMultipleFieldLayouts && _dataPresenter.SortRecordsByDataType) || (_fieldLayout.HasGroupBySortFields && _parentRecord == null))
                        {
                            Groups.CreateGroupByRecordsHelper(_sortedRecords.SparseArray.ToArray(typeof(DataRecord)) as DataRecord[]);

                            // the new groups follow the filters of their records
                            if (null != _fieldLayout.RecordFiltersIfAllocated)
                                RecordFilterCollection.FilterGroups(Groups);

                            Groups.RaiseChangeEvents(true);

                            needToVerifyIfGroupsNeedToBeDisplayed = false;
                        }
                    }

					// With both versions stored, the next VerifySort returns early until the
					// layout changes again.
					_sortVersion = _fieldLayout.SortVersion;
					_groupByVersion = _fieldLayout.GroupByVersion;

				}

				if ( needToVerifyIfGroupsNeedToBeDisplayed && _groups != null && _groups.Count > 0 )
				{
					// the groups are no longer used so reattach the records to the sorted collection
					// and clean out the groups collection
					foreach(Record record in _sortedRecords)
						record.InitializeParentCollection(_sortedRecords);

					_groups.Clear();
					_groups.RaiseChangeEvents(true);
				}

				// Summaries that depend on order are refreshed and listeners are told that Current
				// and Sorted changed. A child level also notifies its parent record, and the
				// layout's sort operation version is bumped.
				SummaryResultCollection summaries = _sortedRecords != null ? _sortedRecords.SummaryResultsIfAllocated : null;

				if ( summaries != null )
					summaries.RefreshSummariesAffectedBySort();

				this.RaisePropertyChangedEvent( "Current" );
				this.RaisePropertyChangedEvent( "Sorted" );

				if ( _parentRecord != null )
					_parentRecord.OnViewableChildRecordsChanged( );

				if ( _sortedRecords != null )
					_sortedRecords.RaiseChangeEvents( true );

				if ( _fieldLayout != null )
					_fieldLayout.BumpSortOperationVersion();

				return true;
			}

			#endregion //VerifySort
        
        #endregion //Internal Methods

        #region Private Methods

            #region BumpUnderlyingDataVersion

            /// <summary>
            /// Each bump also calls OnDataChanged, so every add, remove, move, reset and add-record
            /// change dirties the summaries and applies the filters again; an add or remove of
            /// several items bumps once per item.
            /// </summary>
            private void BumpUnderlyingDataVersion()
            {
                _underlyingDataVersion++;
                this.RaisePropertyChangedEvent( "UnderlyingDataVersion" );
                this.OnDataChanged();
            }

            #endregion //BumpUnderlyingDataVersion

            #region ClearCachedRecordsOnTop

            private void ClearCachedRecordsOnTop()
            {
                ViewableRecordCollection records = _sortedRecords.ViewableRecords;

                if (null != records)
                    records.ClearCachedRecordsOnTop();
            }

            #endregion //ClearCachedRecordsOnTop	

			#region GetPropertyDescriptorProvider

			/// <summary>
			/// Looks only at the first materialized record. Returns null when there are no records
			/// or when that first record is not a DataRecord.
			/// </summary>
			private FieldLayout.LayoutPropertyDescriptorProvider GetPropertyDescriptorProvider()
			{
				if (_unsortedRecords != null && _unsortedRecords.Count > 0)
				{
					DataRecord dataRecord = null;

					foreach (Record record in _unsortedRecords.SparseArray.NonNullItems)
					{
						dataRecord = record as DataRecord;
						break;
					}

					if (dataRecord != null)
						return dataRecord.PropertyDescriptorProvider;
				}

				return null;
			}

			#endregion //GetPropertyDescriptorProvider	
    
            #region InitializeFieldLayout

            /// <summary>
            /// Assigning the same layout again does nothing, which keeps the PropertyChanged
            /// handler from being attached twice. A different layout moves the handler and is
            /// pushed to the unsorted and sorted collections, while Groups picks it up on its next
            /// read. Passing null only detaches from the old layout.
            /// </summary>
            private void InitializeFieldLayout( FieldLayout fl )
            {
                if ( fl != _fieldLayout )
                {
                    if ( _fieldLayout != null )
                    {
                        // unhook from the previous field layout's property changed event
                        _fieldLayout.PropertyChanged -= new PropertyChangedEventHandler(OnFieldLayoutPropertyChanged);
                    }
    
                    _fieldLayout = fl;

                    if ( _fieldLayout != null )
                    {    
                        //subscribe to the notify property changed event
                        _fieldLayout.PropertyChanged += new PropertyChangedEventHandler(OnFieldLayoutPropertyChanged);
                    }
                    _unsortedRecords.InitializeFieldLayout( _fieldLayout );
                    _sortedRecords.InitializeFieldLayout( _fieldLayout );
                }
            }

            #endregion //InitializeFieldLayout

            #region MapAssociatedGroupByRecords
            /// <summary>
            /// Pairs the group-by records of two collections that either group by a field of the
            /// same name or have no group-by field but start with a group-by record. This manager's
            /// records are indexed by the key of their group value, and each associated group-by
            /// record with an equal key is paired with its match; a value present on only one side
            /// stays unmapped. When both sides have further group-by fields below, the children of
            /// each pair are matched the same way.
            /// </summary>
            private void MapAssociatedGroupByRecords(RecordCollectionBase collection, RecordCollectionBase associatedCollection)
            {
                if (collection == null || collection.Count == 0 || associatedCollection == null || associatedCollection.Count == 0)
                    return;

                if (collection.GroupByField != null)
                {
                    if (associatedCollection.GroupByField == null)
                        return;

                    if (collection.GroupByField.Name != associatedCollection.GroupByField.Name)
                        return;
                }
                else
                {
                    if (associatedCollection.GroupByField != null)
                        return;

                    // only group by records can be mapped
                    if (!(collection[0] is GroupByRecord) || !(associatedCollection[0] is GroupByRecord))
                        return;
                }

                Dictionary<object, GroupByRecord> rightRecordMaps = new Dictionary<object, GroupByRecord>(collection.Count);

                foreach (Record record in collection)
                {
                    GroupByRecord groupByRecord = record as GroupByRecord;

                    if (null != groupByRecord)
                        rightRecordMaps[RecordCollectionBase.GetValueKey(groupByRecord.Value)] = groupByRecord;
                }

                Dictionary<GroupByRecord, GroupByRecord> tempMap = new Dictionary<GroupByRecord, GroupByRecord>(collection.Count + 10);

                foreach (Record record in associatedCollection)
                {
                    GroupByRecord groupByRecord = record as GroupByRecord;

                    if (null != groupByRecord)
                    {
                        object key = RecordCollectionBase.GetValueKey(groupByRecord.Value);

                        GroupByRecord leftRecord;

                        if (rightRecordMaps.TryGetValue(key, out leftRecord))
                            tempMap.Add(leftRecord, groupByRecord);
                    }
                }

                if (tempMap.Count > 0)
                {
                    bool hasAdditionalGroupByFields =
                        (RecordCollectionBase.HasAdditionalGroupByFields(collection.FieldLayout, collection.GroupByField) &&
                            RecordCollectionBase.HasAdditionalGroupByFields(associatedCollection.FieldLayout, associatedCollection.GroupByField));

                    foreach (KeyValuePair<GroupByRecord, GroupByRecord> kvp in tempMap)
                    {
                        _associatedRecordMap.Add(kvp.Key, kvp.Value);

                        if (hasAdditionalGroupByFields)
                            MapAssociatedGroupByRecords(kvp.Key.ChildRecords, kvp.Value.ChildRecords);
                    }
                }
            }
            #endregion //MapAssociatedGroupByRecords

            /// <summary>
            /// A child manager dirties its parent record's scroll count. The root dirties the
            /// scroll counts of its sorted sparse array and, when grouped, of its group sparse
            /// array.
            /// </summary>
            internal void NotifyScrollCountChanged( )
            {
                this.RaisePropertyChangedEvent( "ScrollCount" );

                if ( null != _parentRecord )
                    _parentRecord.DirtyScrollCount( );
                else
                {
                    _sortedRecords.ViewableRecords.RecordCollectionSparseArray.DirtyScrollCount( );

                    if ( this.HasGroups )
                        _groups.ViewableRecords.RecordCollectionSparseArray.DirtyScrollCount( );
                }
            }

            #region OnBindingListChanged

            /// <summary>
            /// Turns list-changed events into the collection-changed form used by the rest of the
            /// class. Events from any list other than the source items or the binding list are
            /// ignored. Adds, deletes and moves apply a pending posted reset instead when one
            /// exists, since that reset rebuilds from the current list anyway.
            /// </summary>
            private void OnBindingListChanged(object sender, ListChangedEventArgs e)
            {
                // make sure this message is from our object
                IList list = sender as IList;

                if (list != _sourceItems && list != _bindingList)
                    return;

                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:						
						if ( this.IsResetPending )
						{
							this.OnSourceCollectionReset();
						}
						else
						{
							this.OnSourceCollectionAddOrRemove( new NotifyCollectionChangedEventArgs(
									NotifyCollectionChangedAction.Add,
									list[e.NewIndex],
									e.NewIndex ) );
						}
						break;

                    // The list no longer holds the deleted item, so the record at that index is
                    // passed as the removed item; it may be null when it was never materialized.
                    // OnSourceCollectionAddOrRemove removes by index, and this single entry drives
                    // one removal.
                    case ListChangedType.ItemDeleted:
						if ( this.IsResetPending )
						{
							this.OnSourceCollectionReset();
						}
						else
							this.OnSourceCollectionAddOrRemove( new NotifyCollectionChangedEventArgs(
									NotifyCollectionChangedAction.Remove,
									_unsortedRecords.SparseArray.GetItem( e.NewIndex, false ),
									e.NewIndex ) );

                        break;

                    case ListChangedType.ItemChanged:

                        // Only a materialized record within range is updated. Without a property
                        // descriptor the whole item may have been replaced, so the record takes
                        // the list's item at that index and refreshes all its cells; with a
                        // descriptor, only the cell named by that property is refreshed.
                        int index = e.NewIndex;
						DataRecord changedRecord = null;

						if ( index >= 0 && index < _unsortedRecords.Count )
							changedRecord = _unsortedRecords.SparseArray.GetItem( index, false ) as DataRecord;

						if ( changedRecord == null )
							return;

						if ( e.PropertyDescriptor == null )
						{
							if ( list != null && list.Count > index )
								changedRecord.InitializeDataItem( list[index], index );

							changedRecord.RefreshCellValues();
						}
						else
						{
							changedRecord.RefreshCellValue( e.PropertyDescriptor.Name );
						}

                        break;

                    case ListChangedType.ItemMoved:
						if ( this.IsResetPending )
						{
							this.OnSourceCollectionReset();
						}
						else
						{
							// The moved record is read through the indexer at the old index,
							// before the move is applied.
							this.OnSourceCollectionItemMoved( new NotifyCollectionChangedEventArgs(
								NotifyCollectionChangedAction.Move,
								_unsortedRecords[e.OldIndex],
								e.NewIndex,
								e.OldIndex ) );
						}
                        break;

					// respond to changes to the property descriptor metadata
					case ListChangedType.PropertyDescriptorAdded:
					case ListChangedType.PropertyDescriptorDeleted:
					case ListChangedType.PropertyDescriptorChanged:
						// Metadata changes go to the presenter's field layouts along with the
						// provider of the first materialized record; when there is no such record,
						// the change is ignored.
						FieldLayout.LayoutPropertyDescriptorProvider d = this.GetPropertyDescriptorProvider();

						if (null != d && null != d.FieldLayout.DataPresenter)
							d.FieldLayout.DataPresenter.FieldLayouts.OnListMetaDataChanged(e, d.Provider);

						break;

                    case ListChangedType.Reset:

                        // Post the reset operation with a low priority to make it async
						this.PostDelayedReset();
						break;
                }
            }

            #endregion //OnBindingListChanged	

           #region OnChangeNotification

		/// <summary>
		/// A reset makes queued changes pointless, so the queue is discarded, except for a
		/// collection-changed reset from a source whose binding list raises its own notifications,
		/// which OnSourceCollectionChanged ignores after the first reset. On the dispatcher thread
		/// such a reset is processed at once; on another thread it falls through and is queued on
		/// its own.
		/// </summary>
		private void OnChangeNotification( object sender, object eventArgs, bool isReset )
		{
            // report controls are not bound to the underlying data source
            if ( _dataPresenter.IsReportControl )
                return;

			if ( isReset )
			{
                if ( ! ( eventArgs is NotifyCollectionChangedEventArgs ) || _bindingList == null || !_bindingList.SupportsChangeNotification )
                {
                    lock ( _asyncChangeList.SyncRoot )
                    {
                        _asyncChangePending = null;
                        _asyncChangeList.Clear();

                        if ( _dataPresenter.CheckAccess() )
                        {
                            this.ProcessChangeNotification( sender, eventArgs );
                            return;
                        }
                    }
                }
			}

			// On the dispatcher thread, earlier queued changes are applied before this one so
			// order is kept. On another thread the change is queued and one OnDelayedChange is
			// posted at DataBind priority. Example: two background adds arrive before the
			// dispatcher runs; both are queued, only the first posts an operation, and that
			// operation applies both in order.
			if ( _dataPresenter.CheckAccess() )
			{
				this.ProcessQueuedChangeNotifications();
				this.ProcessChangeNotification( sender, eventArgs );
			}
			else
			{
				// other threads may be queuing changes as well
				lock(_asyncChangeList.SyncRoot)
				{
					// queue up the change and post a delayed change
					_asyncChangeList.Add( new ChangeNotification( sender, eventArgs ) );

					if ( _asyncChangePending == null )
					{
						_asyncChangePending = _dataPresenter.Dispatcher.BeginInvoke( DispatcherPriority.DataBind, 
							(MethodDelegate)this.OnDelayedChange );
					}
				}
			}
		}

		#endregion //OnChangeNotification	

            #region OnCollectionViewCurrentChanged

            /// <summary>
            /// Does nothing; ReceiveWeakEvent still returns true for currency events.
            /// </summary>
            private void OnCollectionViewCurrentChanged(object sender, EventArgs e)
            {
                // no need to suspend selection since we don't support currency
            }

            #endregion //OnCollectionViewCurrentChanged	
     
            #region OnCollectionViewCurrentChanging

            private void OnCollectionViewCurrentChanging(object sender, CurrentChangingEventArgs e)
            {
                // no need to suspend selection since we don't support currency
            }

            #endregion //OnCollectionViewCurrentChanging	

			#region OnDelayedChange

			/// <summary>
			/// Parameterless delegate used to post OnDelayedChange and OnDelayedReset through
			/// Dispatcher.BeginInvoke.
			/// </summary>
			private delegate void MethodDelegate();

			private void OnDelayedChange()
			{
				this.ProcessQueuedChangeNotifications();
			}

			#endregion //OnDelayedChange	

            #region OnDelayedReset

            private void OnDelayedReset()
            {
                // if we're performed the reset then there's nothing for us to do
                if ( this.IsResetPending )
                    this.OnSourceCollectionReset();
            }

            #endregion //OnDelayedReset			

           #region OnFieldLayoutPropertyChanged

            /// <summary>
            /// Only sort and group-by version changes on a child manager's layout schedule
            /// VerifySort, posted at Render priority; report controls and the root get nothing
            /// here. Each change posts its own call, but once the first has run the stored versions
            /// match and the rest return early.
            /// </summary>
            private void OnFieldLayoutPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                switch ( e.PropertyName )
                {
                    case "GroupByVersion":
                    case "SortVersion":
						if ( _dataPresenter != null && _parentRecord != null && !_dataPresenter.IsReportControl )
						{
							_dataPresenter.Dispatcher.BeginInvoke(DispatcherPriority.Render, (VerifySortDelegate)this.VerifySort);
						}

                        break;
                }
            }

            #endregion //OnFieldLayoutPropertyChanged	

			#region OnSourceCollectionAddOrRemove

		/// <summary>
		/// Works through NewItems for an add or OldItems for a remove, one item at a time, starting
		/// at the event's index; nothing happens when there is no source.
		/// </summary>
		private void OnSourceCollectionAddOrRemove(NotifyCollectionChangedEventArgs e)
		{
			if ( _sourceItems == null )
					return;

				DataRecord record = null;
				IList items = null;
				int index = -1;

				if ( e.NewItems != null )
				{
					items = e.NewItems;
					index = e.NewStartingIndex;
				}
				else if ( e.OldItems != null )
				{
					items = e.OldItems;
					index = e.OldStartingIndex;
				}

				bool ensureRecordIndex = false;
				int prevIndex = -1;
                int sortedIndex = index;

                foreach(object item in items)
				{
					// For removals the index is not advanced. Each removal shifts later records
					// down, so removing two items starting at 3 removes the slot at index 3 twice.
					if ( e.Action == NotifyCollectionChangedAction.Remove )
					{
						record = _unsortedRecords.SparseArray.GetItem( index, false ) as DataRecord;

						if ( record != null && record.IsActive )
						{
							// We need to maintain the position of the selected cells / row so
							// we will try to re-select at the same spot
							prevIndex = record.SortIndex;
						}

						// A removed record leaves the selection first. A selected record is
						// removed from the selected records; otherwise any of its selected cells
						// are removed, walking backward so that RemoveAt does not shift entries
						// not yet visited.
						if ( record != null )
						{
							if ( record.IsSelected )
								this.DataPresenter.SelectedItems.Records.Remove( record );
							else
							{
								SelectedCellCollection selectedCells = this.DataPresenter.SelectedItems.Cells;
								int count = selectedCells.Count;

								for ( int i = count - 1; i >= 0; i-- )
								{
									Cell cell = selectedCells[i];
									if ( cell != null && cell.Record == record )
										selectedCells.RemoveAt( i );
								}
							}
						}

						this.RemoveAt(index);

						// A real record is flagged as deleted and its parent's scroll count is
						// dirtied; the add record is not flagged. An active record that is not the
						// add record is deactivated. After the loop, the record now at its former
						// sort index becomes active, unless DeleteRecord started this removal.
						if ( record != null )
						{
							if ( !record.IsAddRecord )
							{
								record.InternalSetIsDeleted();

								if ( record.ParentRecord != null )
									record.ParentRecord.DirtyScrollCount();
							}

							if ( record.IsActive && !record.IsAddRecord )
							{
								// We need the data presenter to select this record in its place
								ensureRecordIndex = true;
								_dataPresenter.ActiveRecord = null;
							}
						}

						this.BumpUnderlyingDataVersion();

						if ( record != null && record.IsAddRecord )
						{
							// Since we're raising the event after removing the record we don't
							// need to keep track of the removed add record.
							//
							switch ( this.AddNewRecordLocation )
							{
								case AddNewRecordLocation.OnTop:
									break;
								case AddNewRecordLocation.OnTopFixed:
									break;
								case AddNewRecordLocation.OnBottom:
									break;
							}
						}
					}
					else if ( e.Action == NotifyCollectionChangedAction.Add )
					{
						// each added item gets its own record
						record = null;

                        // If this is a single item add then check to see
                        // if its for the addrecord
                        if (items.Count == 1)
                        {
                            // A single add during AddNew reuses the current add record and, when
                            // that record shows on top, places it first in the sorted order.
                            if ( _inAddNew )
                            {
                                record = this.CurrentAddRecord;

								if ( this.IsAddRecordOnTop )
									sortedIndex = 0;

								switch (this.AddNewRecordLocation)
								{
									case AddNewRecordLocation.OnTop:
										break;
									case AddNewRecordLocation.OnTopFixed:
										break;
									case AddNewRecordLocation.OnBottom:
										break;
								}
                            }
                            else
                            {
                                // if the number of records already matches the number of items then this is
                                // a deferred notification for an item that is already represented so
                                // don't create a new record
                                var sourceItems = this.List;

                                // The current add record is reinitialized with the item only when
                                // IsDataItemEqual holds. The version is still bumped and
                                // _recordBeingCommitted cleared, and the method returns without
                                // inserting anything.
                                if (sourceItems != null && _unsortedRecords.SparseArray.Count == sourceItems.Count)
                                {
                                    record = this.CurrentAddRecord;
                                    
                                    if (record != null)
                                    {
                                        if (record.IsDataItemEqual(item))
                                            record.InitializeDataItem(item, index);

                                        this.BumpUnderlyingDataVersion();
										_recordBeingCommitted = null;
                                    }

                                    return;
                                }
                            }
                        }

                        // With no records yet, a full reset runs instead of an insert; that reset
                        // also establishes the field layout.
                        if(_unsortedRecords.Count == 0)
                        {
                            this.OnSourceCollectionReset();
                            return;
                        }

						if (null == record)
                        {
                            // A new record is created against the sorted collection with the item
                            // and its source index. FireInitializeRecord is called only after the
                            // insert and the version bump.
                            record = DataRecord.Create(_sortedRecords, item, false, index);
                        }
                            
                        this.InsertRecord(index, sortedIndex, record, true);

						if ( record.ParentRecord != null )
							record.ParentRecord.DirtyScrollCount();

                        this.BumpUnderlyingDataVersion();

                        record.FireInitializeRecord();

						// index advances for each added item, so an add of several items lands at
						// consecutive source positions.
						index++;
                    } 
				}

                if ( ensureRecordIndex && _recordBeingDeleted == null )
                {
                    this.ReselectRecordAtSortedIndex( prevIndex );
                }

            }

			#endregion //OnSourceCollectionAddOrRemove	

            #region OnSourceCollectionItemMoved

            /// <summary>
            /// Moves outside the current range are ignored. Sorted positions are looked up before
            /// the unsorted sparse array changes, because afterwards the old index would point at
            /// another record. Example: with 5 records, moving index 1 to 3 removes slot 1 and
            /// reinserts the record at 3, so the records at 2 and 3 shift down by one.
            /// </summary>
            private void OnSourceCollectionItemMoved( NotifyCollectionChangedEventArgs e )
            {
                int newIndex = e.NewStartingIndex;
                int oldIndex = e.OldStartingIndex;

                if ( newIndex < 0 || newIndex > _unsortedRecords.Count - 1 )
                    return;

                if ( oldIndex < 0 || oldIndex > _unsortedRecords.Count - 1 )
                    return;

                int oldSortedIndex = _sortedRecords.ViewableRecords.GetSortedIndexFromUnsortedIndex( oldIndex );
                int newSortedIndex = _sortedRecords.ViewableRecords.GetSortedIndexFromUnsortedIndex( newIndex );

                Record record = _unsortedRecords.SparseArray.GetItem( oldIndex, false );
                _unsortedRecords.SparseArray.RemoveAt(oldIndex);
                _unsortedRecords.SparseArray.Insert(newIndex, record);

                // The sorted view follows the move only while it is unsorted, and not for a record
                // inserted at the top, whose sorted place does not depend on its source index. The
                // unsorted collection raises the Move itself after the version bump.
                bool notifyMove = !_isSorted;

                if ( record is DataRecord )
                {
                    IList<DataRecord> recordsInsertedAtTop = this.RecordsInsertedAtTop;

                    if ( null != recordsInsertedAtTop && recordsInsertedAtTop.Contains( record as DataRecord ) )
                        notifyMove = false;
                }

                if ( notifyMove )
                {
                    _sortedRecords.ViewableRecords.MoveRecord( record, newSortedIndex, oldSortedIndex );
                }

                this.BumpUnderlyingDataVersion();

                _unsortedRecords.OnCollectionChanged( NotifyCollectionChangedAction.Move, _unsortedRecords[newIndex], newIndex, oldIndex );
            }

            #endregion //OnSourceCollectionItemMoved	

            #region OnSourceCollectionChanged

            private void OnSourceCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
            {
                // is this is the first reset then any properties that were set between requesting the
                // objects and when retrieving the collection should be preserved.  They would be lost
                // if we recreated the collection even on a reset
                if ( _firstResetProcessed )
                {
                    // if the collection view now has a different source then reinitialize the data source
					if ( NotifyCollectionChangedAction.Reset == e.Action && 
						null != _collectionView && _collectionView.SourceCollection != _underlyingSourceItems )
					{
						this.SetDataSource( _collectionView, false );
						return;
					}
					
					// After the first reset, a binding list with change notification is handled
					// through OnBindingListChanged, which listens to the same source, so its
					// collection-changed events are dropped here rather than applied twice.
					if ( _bindingList != null && _bindingList.SupportsChangeNotification )
						return;
                }

                switch ( e.Action )
                {
                    case NotifyCollectionChangedAction.Move:
						if ( this.IsResetPending )
						{
							this.OnSourceCollectionReset();
						}
						else
						{
							this.OnSourceCollectionItemMoved( e );
						}
						break;

                    // A replace is applied in place only with a non-negative index and equal old
                    // and new counts, and each materialized record at index + i takes its new
                    // item. Example: replacing 2 items at 4 reinitializes records 4 and 5; unequal
                    // counts fall back to a full reset.
                    case NotifyCollectionChangedAction.Replace:
                        {
							if ( e.OldItems != null && e.NewItems != null )
							{
								if ( this.IsResetPending )
								{
									// there's not enough information to place this item
									this.OnSourceCollectionReset();
								}
								else
								{
									int index = e.OldStartingIndex;

									// be sure the replaced index, number of items added and removed
									// are the same
									if ( index >= 0 && e.NewItems != null && e.OldItems != null && 
										e.NewItems.Count == e.OldItems.Count )
									{
										int count = e.OldItems.Count;

										// if it is, then just initialize the item at the specified index
										for ( int i = 0; i < count; i++ )
										{
											DataRecord record = _unsortedRecords.SparseArray.GetItem( index + i, false ) as DataRecord;
											if ( record != null )
												record.InitializeDataItem( e.NewItems[i], index + i );
										}
									}
									else
									{
										// ok, something wasn't setup correctly so just resync everything
										this.OnSourceCollectionReset();
									}
								}
							}
						}
						break;

                    case NotifyCollectionChangedAction.Reset:

                        // Post the reset operation with a low priority to make it async
                        this.PostDelayedReset();
                        break;

                    // Adds and removes apply a pending reset instead, since that reset rebuilds
                    // from the current source.
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Remove:
						if ( this.IsResetPending )
						{
							this.OnSourceCollectionReset();
						}
						else
						{
							// Call the method to add or remove the items
							this.OnSourceCollectionAddOrRemove( e );
						}
                        break;
                }
            }

            #endregion //OnSourceCollectionChanged	
    
            #region OnSourceCollectionReset

            /// <summary>
            /// Rebuilds the records from the source under the queue's lock, so no other thread can
            /// queue a change during the rebuild; any queued changes or posted reset are discarded.
            /// With no source, the records are cleared and the method returns early, skipping the
            /// property-change events raised after the lock. The field layout is set to null and
            /// later restored from the first record, from the default layout for an empty source,
            /// or in VerifySort.
            /// </summary>
            internal void OnSourceCollectionReset()
            {
				bool sortVerified = false;

				// prevent other threads from queuing changes while the collection is being reset
				lock (_asyncChangeList.SyncRoot)
				{
					_isInReset = true;

					try
					{
						_asyncChangePending = null;
						_asyncChangeList.Clear();
						_resetOperationPending = null;
					
					if ( _sourceItems == null )
					{
						this.Clear();

                        this.ClearCachedRecordsOnTop();

						return;
					}

                    this.BumpUnderlyingDataVersion();

					// oldCount is compared with the new item count afterwards to decide whether a
					// root scrolls back to the top.
					int oldCount = _unsortedRecords.Count;

					// also, recreate our field layout
					this.InitializeFieldLayout( null );

					Type elementType = null;

					bool sameItemsOnReset = false;

					// The item count comes from ICollection.Count when the source has one.
					// Otherwise the source is enumerated and XmlComment nodes are not counted.
					ICollection sourceCollection = _sourceItems as ICollection;

					int itemCount = 0;

					if ( sourceCollection != null )
                    {
                        itemCount = sourceCollection.Count;
                    }
                    else
                    {
                        foreach ( object o in _sourceItems )
                        {
                            if ( ( o is System.Xml.XmlComment ) )
                                continue;

                            itemCount++;
                        }
                    }

                    _firstResetProcessed = true;

                    // check if the underlying source collection still has the same set of objects in it
                    if (null != sourceCollection)
                    {

						// Only an ICollection source with the same count is compared. Every
						// materialized record must still hold an equal item at the same position,
						// and slots never materialized count as matches. When everything matches,
						// the existing records are kept as they are and only the sort is verified.
						if ( _unsortedRecords.Count == itemCount )
						{
							sameItemsOnReset = true;
							int index = 0;

							foreach ( object o in sourceCollection )
							{
								if ( ( o is System.Xml.XmlComment ) )
									continue;

								DataRecord record = (DataRecord)_unsortedRecords.SparseArray.GetItem( index, false );

								if ( record != null )
								{
									if ( !record.IsDataItemEqual( o ) )
									{
										sameItemsOnReset = false;
										break;
									}
								}
								index++;
							}
						}
                    }


                    // since the items have changed recreate everything
                    if ( !sameItemsOnReset )
                    {
                        // Existing records are indexed by their comparison object.
                        // DataRecordHolder equality ignores the index, so an item that moved to
                        // another position still finds its old record.
                        Hashtable comparisionDataItems = null;

                        if (_unsortedRecords.Count > 0)
                        {
                            comparisionDataItems = new Hashtable(_unsortedRecords.Count, (float)0.9);

                            // remember the existing records so they can be reused for the same data items
                            foreach (DataRecord record in _unsortedRecords.SparseArray.NonNullItems)
                            {
                                DataRecordHolder RecordHolder =
                                    new DataRecordHolder( record,
                                    record.DataItemForComparison, record.DataItemIndex );

                                comparisionDataItems[RecordHolder] = RecordHolder;
                            }
                        }

                        // The collections are emptied silently and pre-sized to the item count, so
                        // records can be assigned by index.
                        this.Clear( false );

                        int initialIndex = 0;

                        _sortedRecords.BeginUpdate();

                        // Preexpand our two collections based on the number of
                        // items in our item source.
                        _unsortedRecords.SparseArray.Expand(itemCount);
                        _sortedRecords.SparseArray.Expand(itemCount);

                        bool createdRecord = false;
						// addRecords is true when the presenter's RecordLoadMode is Always or when
						// the source is not an IList.
						bool addRecords = ( _dataPresenter.RecordLoadMode == RecordLoadMode.Always || ( !(_sourceItems is IList)));
						
						// even when records are created lazily, they are created here when existing records
						// have to be matched up or when an add operation is in progress
						if ( addRecords || comparisionDataItems != null || _inAddNew )
						{
							bool foundAddRecord = false;

							// examine all the items in the underlying collections
							foreach ( object o in _sourceItems )
							{
								if ( ( o is System.Xml.XmlComment ) )
									continue;

								// A null item gets no record but still takes up its index.
								if ( o == null )
								{
									initialIndex++;
									continue;
								}
								
								DataRecordHolder recordHolder = null;

								// look for a previous record for the underlying data item
								if ( comparisionDataItems != null && comparisionDataItems.Count > 0)
								{
									// A matched holder is removed from the table, so a second
									// equal item cannot reuse the same record; whatever remains
									// afterwards are records whose items are gone.
									recordHolder = (DataRecordHolder)comparisionDataItems[ new DataRecordHolder( DataRecord.GetObjectForRecordComparision( o ), initialIndex ) ];

									// if we found a record holder, then remove it from our temporary collection
									if ( recordHolder != null )
										comparisionDataItems.Remove( recordHolder );
								}

								if ( o.GetType() != elementType )
                                    elementType = o.GetType();

								DataRecord record = null;

								if ( recordHolder == null )
								{
									// the last item of an add operation is represented by the current add record
									if ( (((initialIndex + 1) == itemCount) && _inAddNew && !foundAddRecord && _currentAddRecord != null))
									{
										record = _currentAddRecord;
										foundAddRecord = true;
									}
                                    else if (!addRecords)
									{
										// When records are created lazily, the loop stops once
										// every old record has been matched, and the remaining
										// slots stay empty. Example: 3 old records matched at
										// indexes 0 to 2 in a 100-item source stop the loop at
										// index 3, leaving 97 slots for later creation.
										if (comparisionDataItems != null && comparisionDataItems.Count == 0)
											break;

										initialIndex++;
										continue;
									}
								}

								createdRecord = true;

								if ( recordHolder != null )
								{
									// reuse the previous record and initialize it with the data item at the current index
									record = recordHolder.record;
									record.InitializeDataItem( o, initialIndex );
								}
								else if ( record == null )
								{
									record = DataRecord.Create( _sortedRecords, o, false, initialIndex );
								}

								if ( null == _fieldLayout )
									// if this is the first record then make sure our field layout is initialized
									this.InitializeFieldLayout( record.FieldLayout );

								// setup this record so this index contains a fixed up record 
								_unsortedRecords.SparseArray[ initialIndex ] = record;
                                _sortedRecords.SparseArray[initialIndex] = record;

								// Initialization is fired only for records that were not reused,
								// which includes an add record placed here.
								if ( recordHolder == null )
									record.FireInitializeRecord();

								initialIndex++;
							}

                            Record activeRecord = this.DataPresenter.ActiveRecord;

                            // clear the active record if it is one of the records that no longer exist
                            if ( activeRecord != null && comparisionDataItems != null )
                            {
                                foreach ( DictionaryEntry entry in comparisionDataItems)
                                {
                                    DataRecordHolder rm = entry.Value as DataRecordHolder;

                                    if ( rm != null && rm.record == activeRecord )
                                    {
                                        this.DataPresenter.ClearActiveRecord( true );
                                        break;
                                    }
                                }
                            }
						}

						// EndUpdate raises the sorted change events only if a record was placed
						// and this level is visible: the root, or a child whose parent and all its
						// ancestors are expanded.
						_sortedRecords.EndUpdate(createdRecord && ( _parentRecord == null || ( _parentRecord.IsExpanded && _parentRecord.IsAncestorChainExpanded ) ));

						// At the root, the scroll position returns to the top when old records
						// disappeared or the count shrank. Example: 10 items reset to 8, with all
						// remaining records matched, still scroll to the top.
						if ( this._parentRecord == null )
						{
							bool hasRecords = false;

							if ( comparisionDataItems != null && comparisionDataItems.Count > 0 )
								hasRecords = true;
							else
								hasRecords = itemCount < oldCount;

							if ( hasRecords )
							// scroll back to the top
							((IViewPanelInfo)this._dataPresenter).OverallScrollPosition = 0;
						}
                    }

                    // mark them dirty so that the next time we verify the sort we 
                    // check if we need to regenerate the group by records
                    _unsortedRecordsDirty = true;

					// An empty source still gets the presenter's default layout for it, with
					// fields initialized if needed, so fields exist even without records.
					if ( _unsortedRecords.Count == 0 )
					{
					    FieldLayout fl = _dataPresenter.FieldLayouts.GetDefaultLayoutForItem( null, _underlyingSourceItems );
					
					    if ( fl != null )
					    {
					        if ( !fl.IsInitialized )
					            fl.InitializeFields( null, _underlyingSourceItems );
					
					        this.InitializeFieldLayout( fl );
					    }
					}

					// The result of VerifySort decides whether the sorted collection still has to
					// raise its change events after the lock is released.
					sortVerified = this.VerifySort();
					this.OnDataChanged();

					}
					finally
					{
						_isInReset = false;
					}
				}

				this.RaisePropertyChangedEvent( "Unsorted" );
				this.RaisePropertyChangedEvent( "Sorted" );
				this.RaisePropertyChangedEvent( "Groups" );
				this.RaisePropertyChangedEvent( "Current" );

                _unsortedRecords.RaiseChangeEvents(true);

				// if the sort was not verified the sorted records still need to notify their listeners
				if ( !sortVerified )
				{
					_sortedRecords.RaiseChangeEvents(true);
				}
			} 

			#endregion //OnSourceCollectionReset

			#region PostDelayedReset

			/// <summary>
			/// The reset runs synchronously when there is nothing to keep (no records or no
			/// source), for report controls, and when there is no presenter. Otherwise one
			/// OnDelayedReset is posted at DataBind priority, and further requests are ignored
			/// while it is pending. Meanwhile IsResetPending makes adds, removes and moves apply
			/// the reset first.
			/// </summary>
			private void PostDelayedReset()
			{
				// If we have no records or no source then just do it synchronously.
				if (_unsortedRecords.Count == 0 || _sourceItems == null)
				{
					this.OnSourceCollectionReset();
					return;
				}

				if ( !this.IsResetPending )
				{
					if ( _dataPresenter != null )
					{
	                    // No need to do any of this for report presenters.
	                    if ( _dataPresenter.IsReportControl )
	                    {
	                        this.OnSourceCollectionReset( );
	                        return;
	                    }

						_resetOperationPending = _dataPresenter.Dispatcher.BeginInvoke(
							DispatcherPriority.DataBind,
							(MethodDelegate)this.OnDelayedReset);
						return;
					}

					this.OnSourceCollectionReset();
				}
			}

			#endregion //PostDelayedReset

			#region ProcessChangeNotification

			/// <summary>
			/// Dispatches on the type of the arguments. A property change refreshes the named cell
			/// of its DataRecord sender unless that record is deleted; collection-changed and
			/// list-changed arguments go to their own handlers; anything else is ignored.
			/// </summary>
			private void ProcessChangeNotification( object sender, object eventArgs )
			{
				PropertyChangedEventArgs pcArgs = eventArgs as PropertyChangedEventArgs;

				if ( pcArgs != null )
				{
					DataRecord dataRecord = sender as DataRecord;
					if ( dataRecord != null && !dataRecord.IsDeleted )
						dataRecord.RefreshCellValue( pcArgs.PropertyName );

					return;
				}

				NotifyCollectionChangedEventArgs changedArgs = eventArgs as NotifyCollectionChangedEventArgs;

				if ( changedArgs != null )
				{
					this.OnSourceCollectionChanged( sender, (NotifyCollectionChangedEventArgs)eventArgs );
					return;
				}

				ListChangedEventArgs listArgs = eventArgs as ListChangedEventArgs;

				if ( listArgs != null )
				{
					this.OnBindingListChanged( sender, (ListChangedEventArgs)eventArgs );
					return;
				}
			}

			#endregion //ProcessChangeNotification

            #region VerifyRootDataSource

            /// <summary>
            /// Called from Sorted, Unsorted and Groups before they return records. Only a root
            /// manager that has a presenter but no data source yet asks the presenter to push its
            /// source.
            /// </summary>
            private void VerifyRootDataSource()
            {
                if ( _parentRecord != null || _dataPresenter == null )
                    return;

                if ( this.DataSource == null )
                    _dataPresenter.VerifyRecordManagerDataSource();
            }

            #endregion //VerifyRootDataSource	

        #endregion //Private Methods

        #region IWeakEventListener Members

        /// <summary>
        /// Returns true for events from the four weak-event managers used in SetDataSource when the
        /// arguments have the expected type, and false otherwise. Collection-changed and
        /// list-changed events both go through OnChangeNotification, flagged as a reset when their
        /// action or change type is Reset.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent( Type managerType, object sender, EventArgs e )
        {
            if ( managerType == typeof( CurrentChangedEventManager ) )
            {
                this.OnCollectionViewCurrentChanged( sender, e );
                return true;
            }

            if ( managerType == typeof( CurrentChangingEventManager ) &&
                e is CurrentChangingEventArgs )
            {
                this.OnCollectionViewCurrentChanging( sender, (CurrentChangingEventArgs)e );
                return true;
            }

            if ( managerType == typeof( CollectionChangedEventManager ) &&
                e is NotifyCollectionChangedEventArgs )
            {
                this.OnChangeNotification( sender, e, ((NotifyCollectionChangedEventArgs)e).Action == NotifyCollectionChangedAction.Reset );
                return true;
            }

			if ( managerType == typeof( BindingListChangedEventManager ) &&
				e is ListChangedEventArgs )
			{
				this.OnChangeNotification( sender, e, ((ListChangedEventArgs)e).ListChangedType == ListChangedType.Reset );
                return true;
            }

            return false;
        }

        #endregion //IWeakEventListener Members

        #region RecordsSortComparer (Nested Class)

        /// <summary>
        /// General record comparer. With originalUnsortedOrder true it skips the sort fields and
        /// orders by data item index, which is how VerifySort restores source order; with false it
        /// also orders by layout index and by the layout's sort fields. Group-by evaluators are
        /// resolved once per field and cached for the comparer's lifetime.
        /// </summary>
        internal class RecordsSortComparer : IComparer, IComparer<Record>
        {
            bool                                    _originalUnsortedOrder;
            Dictionary<Field, IGroupByEvaluator>    _groupByEvaluators;

            internal RecordsSortComparer(bool originalUnsortedOrder)
            {
                _originalUnsortedOrder = originalUnsortedOrder;
            }

            /// <summary>
            /// Values are converted only when the field edits as a different type than its data
            /// type; a conversion that returns null keeps the original value.
            /// </summary>
            private static object ConvertToEditAsTypeHelper( object val, Field field )
            {
                Type newType = field.EditAsTypeResolved;
                newType = Utilities.GetUnderlyingType( newType );
                if ( newType != field.DataTypeUnderlying )
                {
                    object convertedVal = Utilities.ConvertDataValue( val, newType, 
                        field.ConverterCultureResolved, null );
                    if ( null != convertedVal )                    
                        val = convertedVal;
                }

                return val;
            }

            /// <summary>
            /// A field whose evaluator resolves to null is not cached, so it is resolved again on
            /// each call.
            /// </summary>
            private IGroupByEvaluator GetGroupByEvaluator( Field field )
            {
                IGroupByEvaluator groupByEvaluator = null;

                if ( null == _groupByEvaluators )
                    _groupByEvaluators = new Dictionary<Field, IGroupByEvaluator>( );
                else
                {
                    _groupByEvaluators.TryGetValue( field, out groupByEvaluator );
                    if ( null != groupByEvaluator )
                        return groupByEvaluator;
                }

                groupByEvaluator = field.GroupByEvaluatorResolved;

                if ( null != groupByEvaluator )
                    _groupByEvaluators.Add( field, groupByEvaluator );

                return groupByEvaluator;
            }

            internal static int DefaultCompare( object x, object y, Field field )
            {
                return DefaultCompare( x, y, true, field );
            }

            internal static int DefaultCompare( object x, object y, bool duringSort, Field field )
            {
                return DefaultCompare( x, y, duringSort, null != field && FieldSortComparisonType.CaseInsensitive == field.SortComparisonTypeResolved );
            }

            /// <summary>
            /// null and DBNull sort before everything else and are equal to each other: null
            /// against 5 gives -1, DBNull against null gives 0. Case-insensitive comparison applies
            /// only when both values are strings; otherwise a left value that is IComparable
            /// decides through CompareTo.
            /// </summary>
            internal static int DefaultCompare( object x, object y, bool duringSort, bool caseInSensitive )
            {
                if ( null == x || DBNull.Value == x  )
                {
                    if ( null == y || DBNull.Value == y )
                        return 0;

                    return -1;
                }

                if ( null == y || DBNull.Value == y )
                    return 1;

                if ( caseInSensitive )
                {
                    string str1 = x as string, str2 = y as string;
                    if ( null != str1 && null != str2 )
                        return string.Compare( str1, str2, caseInSensitive, CultureInfo.CurrentCulture );
                }

                IComparable comparable = x as IComparable;
                if ( null != comparable )
                    return comparable.CompareTo( y );

                // A left value that is not comparable must have the same type as the right value,
                // or ArgumentException is thrown.
                if ( x.GetType() != y.GetType( ) )
                    throw new ArgumentException( SR.GetString( "LE_ArgumentException_29" ) );

                int cmpVal = 0;

                Type xType = x.GetType();

                if ( xType == typeof( string ) )
                    cmpVal = string.Compare( (string)x, (string)y, false, CultureInfo.CurrentCulture );
                else if ( xType == typeof( char ) )
                {
                    if ( (char)x < (char)y )
                        cmpVal = -1;
                    else if ( (char)x > (char)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( int ) )
                {
                    if ( (int)x < (int)y )
                        cmpVal = -1;
                    else if ( (int)x > (int)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( uint ) )
                {
                    if ( (uint)x < (uint)y )
                        cmpVal = -1;
                    else if ( (uint)x > (uint)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( long ) )
                {
                    if ( (long)x < (long)y )
                        cmpVal = -1;
                    else if ( (long)x > (long)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( ulong ) )
                {
                    if ( (ulong)x < (ulong)y )
                        cmpVal = -1;
                    else if ( (ulong)x > (ulong)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( short ) )
                {
                    if ( (short)x < (short)y )
                        cmpVal = -1;
                    else if ( (short)x > (short)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( ushort ) )
                {
                    if ( (ushort)x < (ushort)y )
                        cmpVal = -1;
                    else if ( (ushort)x > (ushort)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( double ) )
                {
                    if ( (double)x < (double)y )
                        cmpVal = -1;
                    else if ( (double)x > (double)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( float ) )
                {
                    if ( (float)x < (float)y )
                        cmpVal = -1;
                    else if ( (float)x > (float)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( decimal ) )
                {
                    if ( (decimal)x < (decimal)y )
                        cmpVal = -1;
                    else if ( (decimal)x > (decimal)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( DateTime ) )
                {
                    if ( (DateTime)x < (DateTime)y )
                        cmpVal = -1;
                    else if ( (DateTime)x > (DateTime)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( DayOfWeek ) )
                {
                    if ( (DayOfWeek)x < (DayOfWeek)y )
                        cmpVal = -1;
                    else if ( (DayOfWeek)x > (DayOfWeek)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( byte ) )
                {
                    if ( (byte)x < (byte)y )
                        cmpVal = -1;
                    else if ( (byte)x > (byte)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( sbyte ) )
                {
                    if ( (sbyte)x < (sbyte)y )
                        cmpVal = -1;
                    else if ( (sbyte)x > (sbyte)y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( System.Drawing.Color ) )
                {
                    // Colors are ordered by their ARGB integer value.
                    int xArgb = ((System.Drawing.Color)x).ToArgb( );
                    int yArgb = ((System.Drawing.Color)y).ToArgb( );
                    if ( xArgb < yArgb )
                        cmpVal = -1;
                    else if ( xArgb > yArgb )
                        cmpVal = 1;
                }
                else
                {
                    // For other types, outside a sort only equality is reported, with -2 for
                    // unequal values; during a sort their string forms are compared using the
                    // current culture.
                    if ( ! duringSort )
                        cmpVal = x.Equals( y ) ? 0 : -2;
                    else
                    {
                        string xStr = x.ToString( );
                        string yStr = y.ToString( );
                        cmpVal = string.Compare( xStr, yStr, false, CultureInfo.CurrentCulture );
                    }
                }

                return cmpVal;
            }

            #region IComparer Members
    
            /// <summary>
            /// Equal references, including two nulls or two records that are not DataRecords, give
            /// 0. A fixed record on top comes before others and a fixed record at the bottom comes
            /// after them, so Compare(fixedTop, r) is -1 and Compare(r, fixedTop) is 1. Two fixed
            /// records at different ends put the top one first.
            /// </summary>
            int IComparer.Compare(object x, object y)
            {
                DataRecord dataA = x as DataRecord;
                DataRecord dataB = y as DataRecord;

                // If they are the same instance or they are both null return 0
                if ( dataA == dataB )
                    return 0;
				
                bool aIsFixed = dataA != null && dataA.IsFixed;
                bool bIsFixed = dataB != null && dataB.IsFixed;
                // If one or the other were fixed but not both..
                if ( aIsFixed || bIsFixed )
                {
                    // If only one is fixed
                    if ( aIsFixed != bIsFixed )
                    {
                        // If the first one is the one that is fixed
                        if ( aIsFixed )
                            // Return -1 if it is rendered on top otherwise 1
                            return dataA.IsOnTopWhenFixed ? -1 : 1;
                        else
                            return dataB.IsOnTopWhenFixed ? 1 : -1;
                    }
                    else
                    {
                        // If the first item is on top then return -1 otherwise 1
                        bool firstOnTop = dataA.IsOnTopWhenFixed;
                        bool secondOnTop = dataB.IsOnTopWhenFixed;

                        if ( firstOnTop != secondOnTop )
                        {
                            // If the first one is on top return -1, otherwise 1
                            return firstOnTop ? -1 : 1;
                        }
                    }
                }

                // A non-null record sorts before a null one, unless the layout's first sort field
                // is descending, which reverses the order.
                if(dataA == null || dataB == null)
                {
                    if(dataA != null)
                    {
                        FieldLayout fl = dataA.FieldLayout;
                        if(fl.HasSortedFields && fl.SortedFields[0].Direction == ListSortDirection.Descending)
                            return 1;

                        return -1;
                    }

                    if(dataB != null)
                    {
                        FieldLayout fl = dataB.FieldLayout;
                        if(fl.HasSortedFields && fl.SortedFields[0].Direction == ListSortDirection.Descending)
                            return -1;

                        return 1;
                    }
                }

                int ret = 0;

                // If we want to sort using the normal sort fields
                if ( !_originalUnsortedOrder )
                {
                    FieldLayout leftFieldLayout = dataA.FieldLayout;
                    FieldLayout rightFieldLayout = dataB.FieldLayout;

                    // Records of different layouts are ordered by layout Index alone. Otherwise
                    // the sort fields are compared in order until one differs, using a group-by
                    // evaluator's comparer on cells, the field's sort comparer on raw values, or
                    // DefaultCompare on values converted to the edit type.
                    if ( leftFieldLayout != rightFieldLayout )
                    {
                        if ( leftFieldLayout.Index >= rightFieldLayout.Index )
                            return 1;
                        else
                            return -1;
                    }

                    if ( leftFieldLayout.HasSortedFields )
                    {
                        FieldSortDescriptionCollection sortedFields = leftFieldLayout.SortedFields;
                        for ( int i = 0; i < sortedFields.Count; i++ )
                        {
                            Field field = sortedFields[i].Field;

                            IComparer comparer = null;
                            if ( sortedFields[i].IsGroupBy )
                            {
                                IGroupByEvaluator evaluator = this.GetGroupByEvaluator( field );

                                if ( null != evaluator )
                                    comparer = evaluator.SortComparer;
                            }

                            if ( null != comparer )
							{
								ret = comparer.Compare( dataA.Cells[field], dataB.Cells[field] );
							}
							else
							{
                                IComparer fieldComparer = field.SortComparerResolved;

                                if ( null != fieldComparer )
									// use the raw cell value since the control supplied a comparer for this field
									ret = fieldComparer.Compare( dataA.GetCellValue( field, true ), dataB.GetCellValue( field, true ) );
                                else
                                {
                                    object convertedValueA = dataA.GetCellValue( field, true );
                                    object convertedValueB = dataB.GetCellValue( field, true );

                                    // If the field's EditAsType is different than its DataType then convert
                                    // the values to that type and perform the comparison on the converted values.
                                    // For example, if the field's DataType is int and its EditAsType is a string,
                                    // the values are compared as strings.
                                    convertedValueA = ConvertToEditAsTypeHelper( convertedValueA, field );
                                    convertedValueB = ConvertToEditAsTypeHelper( convertedValueB, field );

                                    ret = DefaultCompare( convertedValueA, convertedValueB, field );
                                }
							}

							// If the comparer returned a result, there is no need to continue the search using all 
							// the sorted fields.
							if ( ret != 0 )
							{
								// only negate a non-zero result for a descending field
								if ( field.SortStatus == SortStatus.Descending )
									ret *= -1;

								return ret;
							}
                        }
                    }
                }

                // Ties fall back to data item order and never give 0 for distinct records: indexes
                // 4 and 2 give 1, so the item at index 2 comes first.
                if(ret == 0)
                    ret = dataA.DataItemIndex < dataB.DataItemIndex ? -1 : 1;

                return ret;
            }

            public int Compare(Record x, Record y)
            {
                return ((IComparer)this).Compare(x, y);
            }
			#endregion //IComparer Members
        }
        #endregion RecordsSortComparer (Nested Class)

        #region SameFieldRecordsSortComparer (Nested Class)
        // Comparer for records that are known to belong to the same field layout.
        //
        internal class SameFieldRecordsSortComparer : IComparer, IComparer<Record>
        {
            #region CellInfo

            /// <summary>
            /// Cache for one record and one field: the raw cell value read once at construction,
            /// plus the compare value and the data item index. A merge sort that visits a record
            /// many times therefore reads its cell only once per field.
            /// </summary>
            internal class CellInfo
            {
                private DataRecord _record;
                internal object _value;

                private object _cachedCompareValue;

                private int _dataItemIndex = -1;

                internal CellInfo(DataRecord record, Field field)
                {
                    _record = record;
                    _value = record.GetCellValue(field, true);
                }

                internal int DataItemIndex
                {
                    get
                    {
                        if (_dataItemIndex > 0)
                            return _dataItemIndex;

                        return _dataItemIndex = _record.DataItemIndex;
                    }
                }

                /// <summary>
                /// The converted value is cached on first use. null and DBNull are not converted,
                /// and a conversion that returns null keeps the raw value.
                /// </summary>
                internal object GetCompareValue(FieldSortInfo info)
                {
                    if (null != _cachedCompareValue)
                        return _cachedCompareValue;

                    _cachedCompareValue = _value;

                    if ( info._editAsTypeUnderlying != info._dataTypeUnderlying &&
                        null != _cachedCompareValue && !( _cachedCompareValue is System.DBNull ) )
                    {
                        object convertedVal = Utilities.ConvertDataValue( _cachedCompareValue, 
                            info._editAsTypeUnderlying, info._converterCultureResolved, null );
                        if ( null != convertedVal )                    
                            _cachedCompareValue = convertedVal;
                    }

                    return _cachedCompareValue;
                }
            }

            #endregion //CellInfo

            #region FieldSortInfo

            /// <summary>
            /// Everything the comparer needs for one sort field, resolved once per comparer:
            /// comparers, evaluator, direction as +1 or -1, comparison type and conversion types.
            /// It also holds the CellInfo cache, keyed by record reference and sized to the number
            /// of records being sorted, with a minimum of 1.
            /// </summary>
            internal class FieldSortInfo
            {
                internal FieldSortDescription _fieldSortDescription;
                internal Field _field;
                internal IComparer _comparer;

                internal IGroupByEvaluator _groupByEvaluator;
                internal IComparer _groupByEvaluatorSortComparer;

                internal int _direction;
                internal FieldSortComparisonType _comparisonType;
                internal bool _isGroupBy;

                internal Dictionary<Record, SameFieldRecordsSortComparer.CellInfo> _cellInfo;

                internal Type _dataTypeUnderlying;
                internal Type _editAsTypeUnderlying;
                internal CultureInfo _converterCultureResolved;

                internal FieldSortInfo( FieldSortDescription fieldSortDescription, SameFieldRecordsSortComparer comparerInfo )
                {
                    Field field = fieldSortDescription.Field;

                    _fieldSortDescription = fieldSortDescription;
                    _field = field;
                    _comparer = field.SortComparerResolved;
                    _groupByEvaluator = field.GroupByEvaluatorResolved;
                    _groupByEvaluatorSortComparer = null != _groupByEvaluator ? _groupByEvaluator.SortComparer : null;
                    _direction = ListSortDirection.Descending == fieldSortDescription.Direction ? -1 : 1;
                    _comparisonType = field.SortComparisonTypeResolved;
                    _isGroupBy = field.IsGroupBy;

                    _dataTypeUnderlying = field.DataTypeUnderlying;
                    _editAsTypeUnderlying = Utilities.GetUnderlyingType( field.EditAsTypeResolved );
                    _converterCultureResolved = field.ConverterCultureResolved;

                    _cellInfo = new Dictionary<Record, SameFieldRecordsSortComparer.CellInfo>( 
                        Math.Max( 1, comparerInfo._recordsBeingSortedCount ),
                        new ReferenceEqualityComparer<Record>( ) );
                }
            }

            #endregion //FieldSortInfo

            #region ReferenceEqualityComparer

            /// <summary>
            /// Keys compare by reference, so two distinct records never share a cache entry.
            /// </summary>
            private class ReferenceEqualityComparer<T> : IEqualityComparer<T>
            {
                public bool Equals(T x, T y)
                {
                    return object.ReferenceEquals(x, y);
                }

                public int GetHashCode(T obj)
                {
                    return obj.GetHashCode();
                }
            }

            #endregion //ReferenceEqualityComparer

            int                     _recordsBeingSortedCount;
            FieldLayout             _fieldLayout;
            FieldSortInfo[]         _sortedFields;

            /// <summary>
            /// Builds one FieldSortInfo per sort field of the layout, in sort order. SortHelper
            /// creates a new comparer for each block, so these caches last for one block's sort.
            /// </summary>
            internal SameFieldRecordsSortComparer(FieldLayout fieldLayout, int recordsBeingSortedCount)
            {
                _fieldLayout = fieldLayout;
                _recordsBeingSortedCount = recordsBeingSortedCount;
                FieldSortDescriptionCollection sortedFieldInfos = fieldLayout.SortedFields;

                _sortedFields = new FieldSortInfo[sortedFieldInfos.Count];

                for (int i = 0; i < sortedFieldInfos.Count; i++)
                {
                    _sortedFields[i] = new FieldSortInfo(sortedFieldInfos[i], this);
                }
            }

            #region Static DefaultCompare methods

            internal static int DefaultCompare( object x, object y, Field field )
            {
                return DefaultCompare( x, y, true, field );
            }

            internal static int DefaultCompare( object x, object y, bool duringSort, Field field )
            {
                return DefaultCompare( x, y, duringSort, null != field && FieldSortComparisonType.CaseInsensitive == field.SortComparisonTypeResolved );
            }

            /// <summary>
            /// Uses the same null, DBNull, case-insensitive, IComparable and type-mismatch rules as
            /// RecordsSortComparer.DefaultCompare. For values that are not IComparable, only
            /// DayOfWeek and Color get an ordered comparison; other values are compared by equality
            /// or by culture string form.
            /// </summary>
            internal static int DefaultCompare( object x, object y, bool duringSort, bool caseInSensitive )
            {
                if ( null == x || DBNull.Value == x )
                {
                    if ( null == y || DBNull.Value == y )
                        return 0;

                    return -1;
                }

                if ( null == y || DBNull.Value == y )
                    return 1;

                if ( caseInSensitive )
                {
                    string str1 = x as string, str2 = y as string;
                    if ( null != str1 && null != str2 )
                        return string.Compare( str1, str2, caseInSensitive, CultureInfo.CurrentCulture );
                }

                IComparable comparable = x as IComparable;
                if ( null != comparable )
                    return comparable.CompareTo( y );

                if ( x.GetType( ) != y.GetType( ) )
                    throw new ArgumentException( SR.GetString( "LE_ArgumentException_29" ) );

                int cmpVal = 0;

                Type xType = x.GetType( );

                if ( xType == typeof( DayOfWeek ) )
                {
                    if ( ( DayOfWeek )x < ( DayOfWeek )y )
                        cmpVal = -1;
                    else if ( ( DayOfWeek )x > ( DayOfWeek ) y )
                        cmpVal = 1;
                }
                else if ( xType == typeof( System.Drawing.Color ) )
                {
                    int xArgb = ( ( System.Drawing.Color )x ).ToArgb( );
                    int yArgb = ( ( System.Drawing.Color )y ).ToArgb( );
                    if ( xArgb < yArgb )
                        cmpVal = -1;
                    else if ( xArgb > yArgb )
                        cmpVal = 1;
                }
                else
                {
                    if ( !duringSort )
                        cmpVal = x.Equals( y ) ? 0 : -2;
                    else
                    {
                        string xStr = x.ToString( );
                        string yStr = y.ToString( );
                        cmpVal = string.Compare( xStr, yStr, false, CultureInfo.CurrentCulture );
                    }
                }

                return cmpVal;
            }

            #endregion //Static DefaultCompare methods

            #region IComparer Members

            int IComparer.Compare(object x, object y)
            {
                DataRecord dataA = x as DataRecord;
                DataRecord dataB = y as DataRecord;

                return this.CompareHelper( dataA, dataB );
            }

            /// <summary>
            /// When one record is null, the non-null one gets 1, multiplied by the first sort
            /// field's direction. Ascending therefore puts the null record first (-1 for a null
            /// left record) and descending puts it last. With no sort fields, that ±1 is returned
            /// unchanged.
            /// </summary>
            private int CompareHelper( DataRecord recordX, DataRecord recordY )
            {
                // If they are the same instance or they are both null return 0
                if ( recordX == recordY )
                    return 0;

                int ret = 0;

                if (recordX == null || recordY == null)
                {
                    ret = recordX != null ? 1 : -1;

                    if (_sortedFields.Length > 0)
                        return ret = ret * _sortedFields[ 0 ]._direction;
                }

                CellInfo chX = null;
                CellInfo chY = null;


                for ( int i = 0; i < _sortedFields.Length; i++ )
				{
                    FieldSortInfo sortInfo = _sortedFields[ i ];

                    Field field = sortInfo._field;

                    IComparer comparer = null;
                    if ( sortInfo._isGroupBy )
                    {
                        comparer = sortInfo._groupByEvaluatorSortComparer;

                        // a field comparer is used instead of the sort comparer of a cell text evaluator
                        if ( null != sortInfo._comparer && sortInfo._groupByEvaluator is GroupByEvaluatorFactory.CellTextEvaluator )
                            comparer = null;
                    }

                    if ( null != comparer )
                    {
                        ret = comparer.Compare( recordX.Cells[ field ], recordY.Cells[ field ] );
                    }
                    else
                    {
						// Values come from the CellInfo cache for each record: the field's
						// comparer gets raw values, and DefaultCompare gets values converted to
						// the edit type. A non-zero result is multiplied by the direction; for
						// example, 3 against 7 gives -1, times -1 for descending, so 7 sorts
						// first.
						IComparer fieldComparer = sortInfo._comparer;

						if ( !sortInfo._cellInfo.TryGetValue( recordX, out chX ) )
							sortInfo._cellInfo[ recordX ] = chX = new CellInfo(recordX, field);

						if ( !sortInfo._cellInfo.TryGetValue( recordY, out chY ) )
							sortInfo._cellInfo[ recordY ] = chY = new CellInfo(recordY, field);

						if ( null != fieldComparer )
						{
							ret = fieldComparer.Compare( chX._value, chY._value );
						}
						else
						{
							object valueX = chX.GetCompareValue(sortInfo);
							object valueY = chY.GetCompareValue(sortInfo);
							ret = DefaultCompare( valueX, valueY, true, FieldSortComparisonType.CaseInsensitive == sortInfo._comparisonType );
						}
					}

                    if (ret != 0)
                    {
                        ret *= sortInfo._direction;
                        return ret;
                    }
                }
                
                // ret will = 0 if we don't have a fieldlayout or no sorted fields
                if (ret == 0)
                {
					// Ties use the cached data item index when a CellInfo exists; indexes 4 and 2
					// give 1.
					int xIndex = chX != null ? chX.DataItemIndex : recordX.DataItemIndex;
					int yIndex = chY != null ? chY.DataItemIndex : recordY.DataItemIndex;

					// don't perform an == since that's not expected
					ret = xIndex < yIndex ? -1 : 1;
				}

                return ret;
            }

            public int Compare(Record x, Record y)
            {
                return CompareHelper(x as DataRecord, y as DataRecord);
            }
            #endregion //IComparer Members
        }

        #endregion //SameFieldRecordsSortComparer (Nested Class)

        #region DataRecordHolder

        /// <summary>
        /// Serves as both key and value in the reset's Hashtable. Equality and hash use only the
        /// comparison object, compared by reference, so a lookup built with any index finds the
        /// holder of the same item; listIndex and record are carried along.
        /// </summary>
        private class DataRecordHolder
        {
            internal DataRecordHolder(DataRecord record,
                object comparisionListObject,
                int listIndex)
                : this(comparisionListObject, listIndex)
            {
                this.record = record;
            }

            internal int listIndex = -1;

            internal DataRecordHolder(
                object comparisionListObject,
                int listIndex)
            {
                this.listIndex = listIndex;
                this.comparisionListObject = comparisionListObject;
            }

            public override int GetHashCode()
            {
                return comparisionListObject.GetHashCode();
            }

            public override bool Equals(object o)
            {
                DataRecordHolder rh = o as DataRecordHolder;
                return rh != null && rh.comparisionListObject == this.comparisionListObject;
            }

            internal object comparisionListObject;
            internal DataRecord record;
        }

        #endregion DataRecordHolder

        #region ChangeNotification Class

        /// <summary>
        /// A queued sender and its event arguments, replayed by ProcessQueuedChangeNotifications
        /// through ProcessChangeNotification.
        /// </summary>
        private class ChangeNotification
        {
            internal ChangeNotification(
                object sender,
                object eventArgs)
            {
                this.Sender = sender;
                this.EventArgs = eventArgs;
            }

            internal object Sender;
            internal object EventArgs;
        }

        #endregion //ChangeNotification Class

        #region VerifySortDelegate

        /// <summary>
        /// Lets OnFieldLayoutPropertyChanged post VerifySort through Dispatcher.BeginInvoke.
        /// </summary>
        internal delegate bool VerifySortDelegate();

        #endregion //VerifySortDelegate

    }

    #endregion //RecordManager Class
}
