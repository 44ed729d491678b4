using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Selection;
using Infragistics.Shared;
using System.Windows.Media;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Internal;
using Infragistics.Windows.DataPresenter.Events;


namespace Infragistics.Windows.DataPresenter
{

	#region Recordclass

	/// <summary>
	/// The individual units of data to appear in an <see cref="DataPresenter"/>.
	/// </summary>
	public abstract class Record : PropertyChangeNotifier, ISparseArrayMultiItem, ISparseArrayItem, ISelectableItem
	{
		private FieldLayout					_fieldLayout;
		private RecordCollectionBase		_parentCollection;

		private string                      _description;
		private bool                        _isExpanded;
		private bool                        _isFixed;
		private bool						_isFixedLastReturned;
		private bool						_enabled = true;
		private bool						_selected;
		private System.WeakReference		_associatedRecordPresenter;
		private Visibility					_visibility = Visibility.Visible;
		private bool						_isFilteredOut;
		private Visibility					_expansionIndicatorVisibilityLastReturned = Visibility.Collapsed;
		private Nullable<Visibility>		_explicitExpansionIndicatorVisibility;

		internal object						_sparseArrayOwnerData_Sorted;
		internal object						_sparseArrayOwnerData_Unsorted;
		internal object						_sparseArrayOwnerData_Grouped;

		private int							_index;
		private object						_tag;
		private System.WeakReference		_automationPeer;	
		private FixedRecordLocation			_fixedRecordLocationOverride;
		private RecordSeparatorVisibility	_separatorVisibility;

		private FieldLayout.SizeHolderManager	_recordResizeManager;
		private int _layoutVersion; // based on the FieldLayout.InternalVersion
		private int _sizeToContentManagerVersion; // based on the FieldLayout.SizeToContentManagerVersion
		private bool _isSizeToContentResizeManager; // indicates whether the _recordResizeManager is a SizeToContentManager

		#region Constructor


		/// <summary>
		/// Constructor for derived classes.
		/// </summary>
		protected Record(FieldLayout layout, RecordCollectionBase parentCollection)
		{
			// Both arguments are required. DataPresenter, ParentRecord and other members
			// dereference them directly.
			if (null == layout)
				throw new ArgumentNullException("layout");

			if (null == parentCollection)
				throw new ArgumentNullException("parentCollection");

			_fieldLayout = layout;
			_parentCollection = parentCollection;
		}
		
		#endregion //Constructor

		#region Base Class Overrides

		#region RecordType

		/// <summary>
		/// Identifies the type of record this Record represents.
		/// </summary>
		/// <value></value>
		/// <remarks>
		/// <p><b>Note:</b> this property is exposed on the base class to facilitate tracing and debugging. Normally external code requiring which type of record an item in a RecordCollection represents can simply test the object type.
		/// </p>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract RecordType RecordType { get; }
		#endregion //RecordType

		#endregion //Base Class Overrides

		#region Public Properties

		#region Public
		
		#region DataPresenter
			
		/// <summary>
		/// Returns the associated <see cref="DataPresenterBase"/>.
		/// </summary>
		/// <value></value>
		/// <remarks>
		/// <para>This can return null if the Record is not associated with a <see cref="DataPresenterBase"/>.</para>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataPresenterBase DataPresenter
		{
			get
			{
                return _parentCollection.ParentRecordManager.DataPresenter;
			}
		}

		#endregion //DataPresenter 

		#region Description

		/// <summary>
		/// Returns or sets the description for the record.
		/// </summary>
		/// <remarks>
		/// <p class="body">The <b>Description</b> property can be used to provide additional information about a grouping to the end user. If the Description property is set to 
		/// an empty string or a null reference than the description will not display in a record on the screen.</p> 
		/// <p class="body">If the Description property is not set then a default description will be automatically generated. The description is generated using the following rule:<br/> 
		/// <b>&lt;FieldName&gt;:&nbsp;&lt;FieldValue&gt;</b> where the <b>FieldName</b> is the Name of the Field the GroupByRecord is formed on and 
		/// the <b>FieldValue</b> is the GroupByFieldValue of the GroupByRecord as described by the GroupByRecordInfo of that field.</p>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string Description
		{
			get
			{
				// A null description is reported as an empty string, so bindings never receive
				// null.
				if (null != _description && _description.Length > 0)
					return _description;

				return string.Empty;								
			}
			set
			{
				// Strings are compared by value, so assigning an equal string raises nothing.
				// Changing null to empty still raises, even though the getter returns the same
				// value.
				if (_description != value)
				{
					_description = value;

					this.RaisePropertyChangedEvent("Description");
				}
			}
		}

		#endregion //Description

		#region ExpansionIndicatorVisibility

		/// <summary>
		/// Gets/sets whether the expansion indicator is visible for this record.
		/// </summary>
		/// <seealso cref="FieldLayoutSettings.ExpansionIndicatorDisplayMode"/>
		/// <seealso cref="FieldLayout.ExpansionIndicatorDisplayMode"/>
		public Visibility ExpansionIndicatorVisibility
		{
			get
			{
                // Return Collapsed in image and element grid reporting modes
				if (this.DataPresenter is DataPresenterReportControl)
					return Visibility.Collapsed;
				

				// Each step below only applies while no earlier step has produced a value. The
				// first rule that matches wins, and an unresolved value falls back to Visible at
				// the end.
				Nullable<Visibility> expansionIndicatorVisibility = null;

				if ( !this.CanExpand )
				{
					expansionIndicatorVisibility = Visibility.Collapsed;
				}
				else
				{
					// the explicit visibility overrides everying based on settings
					if ( _explicitExpansionIndicatorVisibility.HasValue )
						expansionIndicatorVisibility = _explicitExpansionIndicatorVisibility.Value;

					// since we never show the expansion indicator in always expanded mode,
					// return Collapsed in that case (unless it has been explicitly set).
					if ( expansionIndicatorVisibility == null && this is ExpandableFieldRecord 
						&& ((ExpandableFieldRecord)this).IsExpandedAlways )
						expansionIndicatorVisibility = Visibility.Collapsed;

					ExpansionIndicatorDisplayMode expansionIndicatorDisplayMode;

					// get the indicator mode
					DataRecord dataRecord = this as DataRecord;
					ExpandableFieldRecord expandableFieldRecord = this as ExpandableFieldRecord;
					bool isSpecialRecord = ( null != dataRecord && dataRecord.IsAddRecord ) || this is SummaryRecord;

					// if we aren't explicitly set to something, see if the DataPresenter and/or FieldLayout setting changes the visibility
					bool fieldRecordChildrenCanBeInHieararchy = Infragistics.Windows.DataPresenter.RecordType.DataRecord == this.ParentCollection.RecordsType;

					if ( expansionIndicatorVisibility == null
						&& (fieldRecordChildrenCanBeInHieararchy || expandableFieldRecord != null ) )
					{
						expansionIndicatorDisplayMode = this.FieldLayout.ExpansionIndicatorDisplayModeResolved;

						switch ( expansionIndicatorDisplayMode )
						{
							case ExpansionIndicatorDisplayMode.Never:
								expansionIndicatorVisibility = Visibility.Collapsed;
								break;
							case ExpansionIndicatorDisplayMode.Always:
								expansionIndicatorVisibility = Visibility.Visible;
								break;
						}
					}
					else
					{
						// Default is used here so that the content check below runs only when this
						// record is expanded.
						expansionIndicatorDisplayMode = ExpansionIndicatorDisplayMode.Default;
					}

					if ( expansionIndicatorVisibility == null
						&& (fieldRecordChildrenCanBeInHieararchy || expandableFieldRecord != null) )
					{
						if ( fieldRecordChildrenCanBeInHieararchy )
						{
							// Without nested data display, or with no expandable fields in the
							// layout, a data record can never have children to show.
							if ( !this.DataPresenter.IsNestedDataDisplayEnabled || this.FieldLayout.Fields.ExpandableFieldsCount == 0 )
							{
								expansionIndicatorVisibility = Visibility.Collapsed;
							}
						}

						if (expansionIndicatorVisibility == null)
						{
							if (isSpecialRecord)
							{
								// Add records and summary records keep their indicator space
								// (Hidden rather than Collapsed), so their cells stay aligned with
								// ordinary records.
								expansionIndicatorVisibility = Visibility.Hidden;
							}
							else
							{
								// The children are only inspected in CheckOnDisplay mode or when
								// already expanded. Otherwise the indicator is shown
								// optimistically, to avoid loading child data.
								if (expansionIndicatorDisplayMode == ExpansionIndicatorDisplayMode.CheckOnDisplay || this.IsExpanded)
									expansionIndicatorVisibility = GetExpansionIndicatorVisibilityBasedOnContent();
								else
									expansionIndicatorVisibility = Visibility.Visible;
							}
						}
					}

					// This runs after every other rule, so it also forces Hidden on a special
					// record even when an explicit value or the Always mode chose Visible.
					if ( expansionIndicatorVisibility != Visibility.Collapsed && isSpecialRecord )
						expansionIndicatorVisibility = Visibility.Hidden;
				}


				if (expansionIndicatorVisibility == null)
					expansionIndicatorVisibility = Visibility.Visible;

				// The getter itself raises the change notification whenever the computed value
				// differs from the last one returned. Visibility that depends on settings or
				// content is therefore only reported after something reads the property.
				if (expansionIndicatorVisibility.Value != _expansionIndicatorVisibilityLastReturned)
				{
					_expansionIndicatorVisibilityLastReturned = expansionIndicatorVisibility.Value;

					this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
				}

				return expansionIndicatorVisibility.Value;

			}
			set
			{
				// A change is raised when setting the first explicit value even if it equals the
				// computed value, because the override itself is new state.
				if ( !_explicitExpansionIndicatorVisibility.HasValue ||
					_explicitExpansionIndicatorVisibility.Value != value )
				{
					_explicitExpansionIndicatorVisibility = value;
					this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="ExpansionIndicatorVisibility"/> to the value is determined by other settings.
		/// </summary>
		public void ResetExpansionIndicatorVisibility()
		{
			if (_explicitExpansionIndicatorVisibility.HasValue)
			{
				// The old explicit value is captured before clearing it, so it can be compared
				// with the value recomputed from settings. The notification is raised only when
				// they differ.
				Visibility currentExpansionIndicatorVisibility = _explicitExpansionIndicatorVisibility.Value;
				_explicitExpansionIndicatorVisibility = null;

				if ( currentExpansionIndicatorVisibility != this.ExpansionIndicatorVisibility )
					this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
			}
		}
		

		#endregion //ExpansionIndicatorVisibility	
    
		#region FieldLayout

		/// <summary>
		/// Returns the <see cref="FieldLayout"/> that this record belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FieldLayout FieldLayout
		{
			get
			{
				return _fieldLayout;
			}
		}

		#endregion //FieldLayout	
    
		#region HasChildren

		/// <summary>
		/// Returns a flag indicating if there are any child records for this record, regardless of whether they are visible.
		/// </summary>
		public virtual bool HasChildren
		{
			get
			{
				return this.HasChildrenInternal;
			}
		}

		#endregion //HasChildren	

		#region Index

		/// <summary>
		/// Returns the unscrolled, unsorted, unfiltered index of this record in collection.
		/// </summary>
		public int Index
		{
			get
			{
				// This guard returns -1 when there is no parent collection.
				if (_parentCollection == null)
					return -1;

				// The cached index is trusted only while it is in range and still points at this
				// record. Otherwise it is recomputed by a linear search, which keeps it correct
				// after inserts, removals and re-sorts.
				if ( _index < 0 || _index >= _parentCollection.Count || _parentCollection[_index] != this )
                    _index = _parentCollection.IndexOf( this );

				return _index;
			}
		}

		#endregion //Index

		#region IsActive

		/// <summary>
		/// Returns or sets whether this record is active.
		/// </summary>
		/// <remarks>
		/// <p class="body">Only one record may be active at a time. The active record can be determined via the <see cref="DataPresenterBase.ActiveRecord"/> property. Setting this property will set the active record to this record. 
		/// Additionally, the property can be set to false which will make set the active record to null if this record is the active record.
		/// </p>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsActive
		{
			get
			{
				return this.DataPresenter.ActiveRecord == this;
			}
			set
			{
				if ( this.IsActive != value )
				{
					if (value)
						this.DataPresenter.SetActiveRecord(this, false);
					else
						this.DataPresenter.SetActiveRecord(null, false);
				}
			}
		}

		#endregion //IsActive

		#region Enabled

		/// <summary>
		/// Returns or sets whether the record is enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					this.RaisePropertyChangedEvent("Enabled");
				}
			}
		}

		#endregion//Enabled

		#region IsExpanded

		/// <summary>
		/// Returns or sets whether this record's child records should be displayed.
		/// </summary>
		public virtual bool IsExpanded
		{
			get
			{
				// A record that cannot expand always reports false, whatever _isExpanded holds.
				// _isExpanded is kept so the state comes back when expansion is possible again.
				if ( !this.CanExpand )
					return false;

				return _isExpanded;
			}
			set
			{
				if ( this.IsExpanded != value )
				{
					// The data presenter performs the change, and it updates _isExpanded through
					// SetIsExpanded.
					this.DataPresenter.OnRecordExpandStateChanged( this, value );
				}
			}
		}

		#endregion //IsExpanded	

		#region IsFixed

		/// <summary>
		/// Gets/sets whether this record is fixed.
		/// </summary>
		/// <remarks>
		/// <p class="body">Setting this property to <b>true</b> will cause the associated record to be displayed in the area that contains fixed records (<see cref="ViewBase.IsFixedRecordsSupported"/>).</p>
		/// <p class="body">Note: not all records types can support being fixed so setting this property may not have any effect based on the record. In addition, the <see cref="ViewBase"/>  being used must allow for fixed records to be displayed (<see cref="ViewBase.IsFixedRecordsSupported"/>). For additional information on how fixed records are handled, please see the <see cref="Infragistics.Windows.DataPresenter.ViewBase.IsFixedRecordsSupported"/> topic.</p>
		/// </remarks>
		/// <seealso cref="ViewBase.IsFixedRecordsSupported"/>
		public bool IsFixed 
		{ 
			get
			{
				bool? newValue = null;

				// A view without fixed-record support forces false, overriding both the location
				// override and the stored flag.
				if (!this.DataPresenter.CurrentViewInternal.IsFixedRecordsSupported)
				{
					newValue = false;
				}

				// A Top or Bottom location override forces the record to be fixed regardless of
				// _isFixed. The stored flag is used only when the override is Scrolling.
				if (newValue == null && _fixedRecordLocationOverride != FixedRecordLocation.Scrolling)
				{
					newValue = FixedRecordLocation.Top == _fixedRecordLocationOverride ||
								FixedRecordLocation.Bottom == _fixedRecordLocationOverride;
				}

				if (newValue == null)
					newValue = _isFixed;

				// Like ExpansionIndicatorVisibility, this getter raises IsFixed when the resolved
				// value changes, for example after a view switch that drops fixed-record support.
				if (newValue != _isFixedLastReturned)
				{
					_isFixedLastReturned = newValue.Value;
					this.RaisePropertyChangedEvent("IsFixed");
				}


				return _isFixedLastReturned; 
			}
			set
			{
				if (value != _isFixed)
				{
					// The check only runs when the value would actually change, so setting the
					// current value never throws, even on records that cannot change their fixed
					// status.
					if (false == this.CanFixedStatusBeChanged)
					{
						throw new InvalidOperationException(SR.GetString("LE_InvalidOperationException_14", this.ToString() ));
					}

					// The flag is stored before the viewable collection is told, so that the
					// collection sees the new value when it re-sorts or scrolls the record into
					// view.
					_isFixed = value;

					ViewableRecordCollection viewableRecords = _parentCollection != null ? _parentCollection.ViewableRecords : null;

					// let the viewable collection handle the change appropriately since it could resort the items or do 
					// special processing on fixed records to ensure that the associated element is properly scrolled into view
					if (viewableRecords != null)
						viewableRecords.OnFixedStatusChanged(this);

					this.RaisePropertyChangedEvent("IsFixed");
				}
			}
		}


		#endregion //IsFixed

		#region IsSelected

		/// <summary>
		/// Gets/sets whether this record is selected.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSelected
		{
			get
			{
				return _selected;
			}
			set
			{
				if (_selected != value)
				{
					DataPresenterBase dpBase = this.DataPresenter;

					if (dpBase != null)
					{
						FieldLayout fieldLayout = this.FieldLayout;
						if (fieldLayout != null)
						{
							// Single-select is assumed when the layout gives no selection
							// strategy.
							bool singleSelect = true;

							SelectionStrategyBase selectionBase = fieldLayout.GetSelectionStrategyForItem(this);

							if (selectionBase != null)
								singleSelect = selectionBase.IsSingleSelect;

							// If the data presenter refuses to clear the selected cells (for
							// example because a handler cancels it), the record selection is
							// abandoned and _selected is left unchanged.
							if (!dpBase.ClearSelectedCells())
								return;

							// The data presenter calls back into InternalSelect, which is where
							// _selected is actually updated and notifications are raised.
							dpBase.InternalSelectItem(this, singleSelect, value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the selected flag has changed to update the record.
		/// </summary>
		/// <param name="value">New value</param>
		internal void InternalSelect( bool value )
		{
			if ( _selected != value )
			{
				_selected = value;

				// The automation event is raised after _selected is updated, because
				// RaiseAutomationIsSelectedChanged derives the old value as !_selected.
				this.RaiseAutomationIsSelectedChanged();

				this.RaisePropertyChangedEvent("IsSelected");
			}
		}
		#endregion //IsSelected

		#region NestingDepth

		/// <summary>
		/// Represents the depth of nesting
		/// </summary>
		public int NestingDepth
		{
			get
			{
				Record parentRecord = this.ParentRecord;
				// Depth counts every ancestor record of any type, so a root record has depth 0.
				if ( parentRecord != null )
					return parentRecord.NestingDepth + 1;
				else
					return 0;
			}
		}

		#endregion //NestingDepth

		#region ParentDataRecord

		/// <summary>
		/// Returns the parent <see cref="DataRecord"/> for this record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataRecord ParentDataRecord
		{
			get
			{
                return _parentCollection.ParentDataRecord;
			}
		}

		#endregion //ParentDataRecord

		#region ParentRecord

		/// <summary>
		/// Returns the parent <see cref="Record"/> for this record.
		/// </summary>
		/// <value></value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Record ParentRecord
		{
			get
			{
                return _parentCollection.ParentRecord;
			}
		}

		#endregion //ParentRecord
		
		#region ParentCollection

		/// <summary>
		/// Returns the <see cref="RecordCollectionBase"/> that represents the parent records of this record.
		/// </summary>
		public RecordCollectionBase ParentCollection
		{
			get
			{
				return _parentCollection;
			}
		} 
	
		#endregion //ParentCollection

		#region Tag

		/// <summary>
		/// Returns or sets a tag associated with the <b>Record</b>.
		/// </summary>
		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				if (_tag != value)
				{
					_tag = value;
					this.RaisePropertyChangedEvent("Tag");
				}
			}
		}
    
		#endregion //Tag	
    
		#region TopLevelGroup

		/// <summary>
		/// Returns the top-level <see cref="GroupByRecord"/> for this record.
		/// </summary>
		/// <remarks>
		/// <para>If the record is part of a group by hierarchy this will return the topmost <see cref="GroupByRecord"/>. The <see cref="GroupByRecord.IsTopLevel"/> flag will be set on the group.</para>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GroupByRecord TopLevelGroup
		{
			get
			{
				Record parentRecord = this.ParentRecord;

				// A root record is its own top-level group only when it is a group-by record.
				// Otherwise the result is null.
				if ( null == parentRecord )
					return this as GroupByRecord;

                // The recursion climbs only through group-by parents. Under a data record, the top
                // group is the nearest one below that record.
                if (parentRecord is GroupByRecord)
                    return parentRecord.TopLevelGroup;

				return this as GroupByRecord;
			}
		}

		#endregion //TopLevelGroup

		#region UltimateParentRecord

		/// <summary>
		/// Returns the record that is the ultimate parent of this record.
		/// </summary>
		/// <value></value>
		/// <remarks>
		/// <p class="body">This returns the uppermost ancestor. Note, this may not be the same as the <see cref="GroupByRecord.IsTopLevel"/> record because there may be more than one top level group in a collection.</p>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Record UltimateParentRecord
		{
			get
			{
				Record parentRecord = this.ParentRecord;

				if ( null != parentRecord )
					return parentRecord.UltimateParentRecord;

				return this;
			}
		} 

		#endregion //UltimateParentRecord

		#region ViewableChildRecords

		/// <summary>
		/// Collection of visible child records of this record.
		/// </summary>
		public ViewableRecordCollection ViewableChildRecords
		{
			get
			{
				RecordCollectionBase recordCollection = this.ChildRecordsInternal;

				if (recordCollection != null)
					return recordCollection.ViewableRecords;

				return null;
			}
		}

		#endregion //ViewableChildRecords

		#region Visibility

		/// <summary>
		/// Returns or sets whether the record should be displayed via <see cref="Visibility"/>.
		/// </summary>
		/// <remarks>
		/// <p class="body">Setting this property to <b>Collapsed</b> will prevent this record to be bypassed during rendering and it will not appear in any <see cref="DataPresenterBase"/> actions based on visible records (e.g. finding record at a particular y-scroll position)</p>
		/// </remarks>
		public Visibility Visibility
		{
			get
			{
				return _visibility;
			}
			set
			{
				if (_visibility != value)
					this.SetVisibility(value, _isFilteredOut);
			}
		}

		// Changes the visibility or the filtered out state; the viewable records, the scroll counts
		// and the summaries follow the resolved visibility.
		private void SetVisibility(Visibility visibility, bool isFilteredOut)
		{
			// The resolved visibility and the old scroll index are captured before
			// _visibility changes. The viewable collection needs both to remove or
			// reinsert the record at its old position.
			Visibility oldValue = this.VisibilityResolved;
			ViewableRecordCollection viewableRecords = this.ParentCollection.ViewableRecords;
			int oldScrollIndex = -1;
			// A collapsed record has no index in the viewable list, so -1 is passed in
			// that case.
			if (viewableRecords != null && oldValue != Visibility.Collapsed)
				oldScrollIndex = viewableRecords.IndexOf(this);

			_visibility = visibility;
			_isFilteredOut = isFilteredOut;

			FieldLayout layout = this.FieldLayout;
			// Summaries that are calculated over the filtered, sorted list include only
			// visible records, so they must be recomputed when visibility changes.
			if (null != layout && CalculationScope.FilteredSortedList == layout.CalculationScopeResolved)
				RecordManager.DirtySummaryResults(this, null, null, null);

			if (viewableRecords != null)
				viewableRecords.OnRecordVisibilityChanged(this, oldValue, oldScrollIndex);

			// Collapsing or showing a record changes its scroll count (see
			// ScrollCountInternal), so the sparse array must re-total it.
			this.ParentCollection.SparseArray.NotifyItemScrollCountChanged(this);

			this.RaisePropertyChangedEvent("Visibility");
			// Both notifications are raised because derived classes may resolve
			// VisibilityResolved from more than _visibility.
			this.RaisePropertyChangedEvent("VisibilityResolved");
		}

		/// <summary>
		/// Gets the resolved visibility of the record.
		/// </summary>
		public virtual Visibility VisibilityResolved
		{
			get
			{
				return _isFilteredOut ? Visibility.Collapsed : _visibility;
			}
		}

		#endregion //Visibility

		#region VisibleIndex

		/// <summary>
		/// Returns the visible index of the record in the <see cref="RecordCollectionBase"/> that contains this record.
		/// </summary>
		public int VisibleIndex
		{
			get
			{
				ViewableRecordCollection vcl = _parentCollection != null ? _parentCollection.ViewableRecords : null;

				if (null == vcl)
					return -1;

				return vcl.IndexOf( this );
			}
		}

		#endregion //VisibleIndex

		#endregion //Public

		#region Friend

		#region AssociatedField

		/// <summary>
		/// Returns the Field with which this Record is associated.
		/// </summary>
		internal virtual Field AssociatedField
		{
			get { return null; }
		} 
	
		#endregion //AssociatedField	
    
		#region AssociatedRecordPresenter

		internal RecordPresenter AssociatedRecordPresenter
		{
			get
			{
				if (_associatedRecordPresenter == null)
					return null;

				// The presenter is held weakly so that recycled or discarded elements can be
				// garbage collected. A dead reference is cleared here and the change is reported.
				RecordPresenter recordPresenter = Utilities.GetWeakReferenceTargetSafe( _associatedRecordPresenter ) as RecordPresenter;

				if (null == recordPresenter)
				{
					_associatedRecordPresenter = null;
					this.OnAssociatedRecordPresenterChanged();
					return null;
				}
				
				// Presenters are recycled for other records. A presenter that has been rebound to
				// another record no longer counts as this record's presenter.
				if ( recordPresenter.Record != this)
				{
					_associatedRecordPresenter = null;
					this.OnAssociatedRecordPresenterChanged();
					return null;
				}

				return recordPresenter;
			}
			set
			{
				// The comparison goes through the getter, so a stale weak reference is treated as
				// null before comparing.
				if (value != this.AssociatedRecordPresenter)
				{
					if (null == value)
						_associatedRecordPresenter = null;
					else
						_associatedRecordPresenter = new System.WeakReference( value );

					this.OnAssociatedRecordPresenterChanged();
				}
			}
		}

		#endregion //AssociatedRecordPresenter

		#region AutomationPeer

		internal RecordAutomationPeer AutomationPeer
		{
			get
			{
				if (_automationPeer == null)
					return null;

				return (RecordAutomationPeer)Utilities.GetWeakReferenceTargetSafe( _automationPeer );
			}
		} 

		#endregion //AutomationPeer	

		#region CanDelete

		internal virtual bool CanDelete
		{
			get
			{
				return false;
			}
		}

		#endregion //CanDelete	
    
		#region CanExpand

		internal bool CanExpand
		{
			get
			{
				DataPresenterBase dpBase = this.DataPresenter;

				if (null == dpBase)
					return false;

                // Data records can only expand when nested data display is on. Other record types
                // depend only on the view supporting hierarchical display.
                if (this is DataRecord && !dpBase.IsNestedDataDisplayEnabled)
                    return false;

				ViewBase view = dpBase.CurrentViewInternal;

				return view != null && DataDisplayMode.Hierarchical == view.SupportedDataDisplayMode;
			}
		}

		#endregion //CanExpand

		#region CanFixedStatusBeChanged
		/// <summary>
		/// Identifies whether the fixed status can be changed for this Record.
		/// </summary>
		internal virtual bool CanFixedStatusBeChanged
		{
			get { return true; }
		}
		#endregion //CanFixedStatusBeChanged	

		#region ChildRecordsInternal

		internal abstract RecordCollectionBase ChildRecordsInternal { get; }

		#endregion //ChildRecordsInternal

		#region FixedRecordLocationOverride

		internal FixedRecordLocation FixedRecordLocationOverride
		{
			get { return _fixedRecordLocationOverride; }
			set { _fixedRecordLocationOverride = value; }
		}

		#endregion //FixedRecordLocationOverride	

		#region HasChildrenInternal

		internal abstract bool HasChildrenInternal { get; }

		#endregion //HasChildrenInternal

		#region HasVisibleChildren

		/// <summary>
		/// Returns true if any of this record's child records are visible. A record is visible if its <see cref="Visibility"/> property returns <b>Visible</b>.
		/// </summary>
		internal virtual bool HasVisibleChildren
		{
			get
			{
				// A collapsed record reports no visible children even when its child collection
				// has items.
				if (false == this.IsExpanded)
					return false;

				ViewableRecordCollection collection = this.ViewableChildRecords;

				if (collection == null)
					return false;

				return collection.Count > 0;
			}
		}

		#endregion //HasVisibleChildren	
    
		#region HasChildData

		internal virtual bool HasChildData
		{
			get
			{
				return this.HasVisibleChildren;
			}
		}

		#endregion //HasChildData	
    
		#region HasCollapsedAncestor

		/// <summary>
		/// Returns a boolean indicating whether this record is the child (direct or otherwise) of any non-expanded record.
		/// </summary>
		internal bool HasCollapsedAncestor
		{
			get
			{
				// The walk starts at the parent, so this record's own expansion state is ignored.
				for (Record ancestorRecord = this.ParentRecord; ancestorRecord != null; ancestorRecord = ancestorRecord.ParentRecord)
				{
					if (!ancestorRecord.IsExpanded)
					{
						return true;
					}
				}

				return false;
			}
		}

		#endregion //HasCollapsedAncestor

		#region IsAncestorChainExpanded
		internal bool IsAncestorChainExpanded
		{
			get
			{
				Record parent = this.ParentRecord;

				// A root record counts as having an expanded chain. Any collapsed ancestor makes
				// the whole chain false.
				return parent == null || (parent.IsExpanded && parent.IsAncestorChainExpanded);
			}
		}
		#endregion //IsAncestorChainExpanded	
    
		#region IsOnTopWhenFixed

		internal virtual bool IsOnTopWhenFixed
		{
			get
			{
				if (FixedRecordLocation.Top == _fixedRecordLocationOverride)
					return true;

				if (FixedRecordLocation.Bottom == _fixedRecordLocationOverride)
					return false;

				DataRecord dataRecord = this as DataRecord;

				if (dataRecord != null && dataRecord.IsAddRecord)
				{
					switch (this.ParentCollection.ParentRecordManager.AddNewRecordLocation)
					{
						case AddNewRecordLocation.OnTop:
						case AddNewRecordLocation.OnTopFixed:
							return true;
					}

					return false;
				}

				return true;
			}
		} 

		#endregion //IsOnTopWhenFixed	
    
		#region IsSelectable

		/// <summary>
		/// Indicates whether the item can be selected.
		/// </summary>
		protected internal virtual bool IsSelectable
		{
			get
			{
				var selectionStrategy = this.SelectionStrategyDefault;	

				// A missing selection strategy, or SelectionStrategyNone, makes the record
				// unselectable regardless of Enabled.
				if (null == selectionStrategy || selectionStrategy is SelectionStrategyNone)
					return false;

                if (!this.Enabled)
                    return false;

				return true;
			}
		}

		#endregion //IsSelectable	

		#region IsFilteredOut

		/// <summary>
		/// Whether the record fails the filters of its field layout (a group-by record: whether all of
		/// its records do); a filtered out record resolves to collapsed.
		/// </summary>
		internal bool IsFilteredOut
		{
			get { return _isFilteredOut; }
			set
			{
				if (_isFilteredOut != value)
					this.SetVisibility(_visibility, value);
			}
		}

		#endregion //IsFilteredOut

        #region IsSpecialRecord

		/// <summary>
		/// Returns a boolean indicating if this is a special record (i.e. TemplateAddRecord or SummaryRecord).
		/// </summary>
		internal virtual bool IsSpecialRecord
		{
			get
			{
				return false;
			}
		}

		#endregion //IsSpecialRecord	
		
		#region NestedContent

		internal System.Windows.FrameworkElement NestedContent
		{
			get
			{
				return null;
			}
		}
		#endregion //NestedContent	
    
		#region NestingDepthOfGroupByRcds

		/// <summary>
		/// Represents the depth of nesting
		/// </summary>
		internal int NestingDepthOfGroupByRcds
		{
			get
			{
				// This is only the number of ancestor group by records.
				GroupByRecord gbr = this.ParentRecord as GroupByRecord;

				// Only a chain of consecutive group-by parents is counted. The walk stops at the
				// first non-group-by parent.
				if ( null != gbr )
					return gbr.NestingDepthOfGroupByRcds + 1;
				else
					return 0;
			}
		}

		#endregion //NestingDepthOfGroupByRcds

		#region OccupiesScrollPosition

		internal virtual bool OccupiesScrollPosition
		{
			get
			{
				return true;
			}
		}

		#endregion //OccupiesScrollPosition	
    
		#region OverallScrollPosition

		/// <summary>
		/// Returns the absolute scroll position of the record. The record's
		/// position within its collection (and all parent record's collctions) 
		/// will be taken into account.
		/// </summary>
		/// <returns>The record's absolute scroll position</returns>
		internal int OverallScrollPosition
		{
			get
			{
				// Return negative one if we don't have a parent collection, we're 
				// collapsed, or we don't have a ViewableRecordCollection.
				if (_parentCollection == null)
					return -1;

				if (_visibility == Visibility.Collapsed)
					return -1;

				ViewableRecordCollection viewableRecords = _parentCollection.ViewableRecords;

				if (viewableRecords == null)
					return -1;

				// Accumulate the scroll position.
				int scrollPosition = 0;

				// A nested record's position starts from its parent's absolute position. If the
				// parent takes up a row itself, one more is added for that row. For example, a
				// parent at position 4 that occupies a row, plus a scoped index of 2 in this
				// collection, gives 4 + 1 + 2 = 7.
				Record parentRecord = this.ParentRecord;

				if (parentRecord != null)
				{
					scrollPosition = parentRecord.OverallScrollPosition;

					// If any ancestor has no scroll position, this record cannot have one either,
					// so -1 propagates up the whole chain.
					if (scrollPosition < 0)
						return -1;

					if (parentRecord.OccupiesScrollPosition)
						scrollPosition++;
				}

				// The scoped scroll index counts the scroll slots of the earlier siblings,
				// including their expanded descendants, not just their number.
				int indexInCollection = viewableRecords.GetScopedScrollIndexOfRecord(this);

				if (indexInCollection < 0)
					return -1;

				scrollPosition += indexInCollection;

				return scrollPosition;
			}
		}

		#endregion //OverallScrollPosition

		#region OverallSelectionPosition

        internal long OverallSelectionPosition
		{
			// The scroll position is shifted into the high 32 bits and Index fills the low 32
			// bits, so records order first by overall scroll position and then by index within
			// their collection. For example, a scroll position of 5 and an index of 3 give 5 *
			// 2^32 + 3 = 21474836483. A record with no scroll position (-1) yields a negative
			// value, so it sorts before every positioned record.
			get { return (((long)this.OverallScrollPosition) << 32) + this.Index; }
		}

		#endregion //OverallSelectionPosition	
    
		#region ParentRecordList

		/// <summary>
		/// Returns the RecordListControl that contains this record.
		/// </summary>
		internal RecordListControl ParentRecordList
		{
			get
			{
				RecordListControl parent = null;

				if (ParentCollection != null)
				{
					// The list control that last showed this collection is preferred. Otherwise
					// the one that last showed the record manager's root viewable records is used.
					parent = ParentCollection.LastRecordList;

					if (parent == null && ParentCollection.ParentRecordManager != null)
					{
						ViewableRecordCollection vrc = ParentCollection.ParentRecordManager.ViewableRecords;
						if (vrc != null)
						{
							parent = vrc.LastRecordList;
						}
					}
				}

				return parent;
			}
		}

		#endregion //ParentRecordList	
    
		#region RecordManager

		/// <summary>
		/// Returns the <see cref="RecordManager"/> that is associated with this record.
		/// </summary>
		internal RecordManager RecordManager
		{
			get
			{
				RecordCollectionBase recordCollection = ParentCollection;
				if (recordCollection == null)
					return null;

				return recordCollection.ParentRecordManager;
			}
		}

		#endregion //RecordManager

		#region SelectionStrategyDefault

		internal SelectionStrategyBase SelectionStrategyDefault
		{
			get
			{
				// Without a field layout, a no-selection strategy is returned, so callers always
				// get a non-null strategy.
				if (null == _fieldLayout)
				{
					return new SelectionStrategyNone(this.DataPresenter);
				}

				return _fieldLayout.GetSelectionStrategyForItem(this);
			}
		}

		#endregion //SelectionStrategyDefault

		#region ScrollCount

		internal int ScrollCountInternal
		{
			get
			{
				// Special records never add to the scroll count, even when they are visible.
				if (this.IsSpecialRecord)
					return 0;

				// A collapsed record contributes no slots, and neither do its children, whatever
				// its expanded state.
				if (VisibilityResolved == Visibility.Collapsed)
					return 0;

				int result = 0;

				// The scroll count is this record's own row, if it has one, plus every scroll slot
				// of its visible children when expanded. For example, an expanded record with two
				// leaf children and one expanded child holding three leaves counts 1 + 2 + (1 + 3)
				// = 7.
				if (this.OccupiesScrollPosition)
					result++;

				// ViewableChildRecords is dereferenced only when HasChildrenInternal reports
				// children.
				if (this.IsExpanded && this.HasChildrenInternal)
					result += this.ViewableChildRecords.ScrollCount;

				return result;
			}
		}

		#endregion //ScrollCount

		#region SeparatorVisibility

		internal RecordSeparatorVisibility SeparatorVisibility
		{
			get
			{
				return _separatorVisibility;
			}
			set
			{
				if (_separatorVisibility != value)
				{
					_separatorVisibility = value;
					this.RaisePropertyChangedEvent("SeparatorVisibility");
				}
			}
		}
	
		#endregion //SeparatorVisibility	

		#endregion //Friend

		#endregion //Public Properties

		#region Public Methods

		#region IsAncestorOf

		/// <summary>
		/// Returns whether this record is an ancestor of the given record.
		/// </summary>
		public bool IsAncestorOf(Record record)
		{
			// A record is never its own ancestor, and a null record or a root record has no
			// ancestors. Otherwise the parent chain is walked recursively until this record or the
			// root is reached.
			if (record == this || record == null || record.ParentRecord == null)
				return false;

			if (record.ParentRecord == this)
				return true;

			return this.IsAncestorOf(record.ParentRecord);
		}

		#endregion //IsAncestorOf

		#region RefreshSortPosition

		/// <summary>
		/// Forces the record to be properly sorted in its parents collection.
		/// </summary>
		public virtual void RefreshSortPosition()
		{
			RecordManager rm = ParentCollection != null ? ParentCollection.ParentRecordManager : null;
			GroupByRecord gbr = ParentRecord as GroupByRecord;

			if (gbr != null)
			{
				if (this is DataRecord && false == gbr.DoesRecordMatchGroup((DataRecord)this))
				{
					gbr.ChildRecords.ViewableRecords.RemoveRecord(this, true);
					rm.Groups.ViewableRecords.InsertDataRecordInGroupBySlot((DataRecord)this);
				}

				gbr = ParentRecord as GroupByRecord;
			}

			this.ParentCollection.ViewableRecords.EnsureCorrectSortPosition(this);
		}

		#endregion //RefreshSortPosition

		#endregion //Public Methods

		#region Internal methods
		
		#region CloneAssociatedRecordSettings

		internal virtual void CloneAssociatedRecordSettings(Record associatedRecord, ReportViewBase reportView)
		{
			_description = associatedRecord._description;

			_isFixed = associatedRecord._isFixed;

			_enabled = associatedRecord._enabled;

			_tag = associatedRecord._tag;

			// Report views that exclude expanded state force every record open, so nested content
			// is always included.
			if ( !reportView.ExcludeExpandedState )
			{
				_isExpanded = associatedRecord._isExpanded;
			}
			else
			{
				_isExpanded = true;
			}

			if (reportView.ExcludeRecordVisibility == false)
			{
				// The setter is used rather than the field, so that the viewable collection, the
				// sparse array and the summaries are updated for the clone.
				this.Visibility = associatedRecord._visibility;
			}
		}
		#endregion //CloneAssociatedRecordSettings

		#region ClearSizeToContentManager

		internal void ClearSizeToContentManager()
		{
			this.ClearSizeToContentManager(null);
		}

		internal void ClearSizeToContentManager(Cell cell)
		{
			if (_isSizeToContentResizeManager)
			{
				// With a cell given, the manager is kept if that cell's field virtualizes its
				// cells. It is discarded without a cell, or when the cell's field does not
				// virtualize them.
				if (cell == null || cell.Field.AllowCellVirtualizationResolved == false)
					_recordResizeManager = null;
			}
		}
		#endregion //ClearSizeToContentManager

		#region CreateRecordPresenter

		internal abstract RecordPresenter CreateRecordPresenter();

		#endregion //CreateRecordPresenter

		#region DirtyScrollCount

		/// <summary>
		/// Notifies the SparseArray that the item has changed it's ScrollCount. If the record's ScrollCount 
		/// affects its parent record, then this method is called recursively until the parent ancestor is reached.
		/// </summary>
		internal void DirtyScrollCount()
		{
			// Get the parent record.
			Record parentRecord = _parentCollection.ParentRecord;

			// Scroll counts are only propagated while the chain up to the root is expanded. A
			// record under a collapsed ancestor takes no scroll slots in any visible collection,
			// so notifying beyond it would be wasted work.
			if (// If there is no parent record (i.e., the provided record is
				// contained within an operational CollectionBase object).
				parentRecord == null ||
				// OR, if the parent record is "connected" to the current record (i.e., the parent
				// record is expanded and its ancestor chain is expanded).
                parentRecord.IsExpanded && parentRecord.IsAncestorChainExpanded)
			{
				// Notify its parent SparseArray that this record has changed.
				_parentCollection.SparseArray.NotifyItemScrollCountChanged(this);

				// If the record's parent is null (i.e., the record's parent collection 
				// is operational), there are no more records to update. Otherwise,
				// continue iterating over the parent record ancestor chain.
				if (parentRecord != null)
				{
					// This recurses so that every expanded ancestor's sparse array learns that its
					// descendant's slot count has changed.
					parentRecord.DirtyScrollCount();
				}
				else
				{
					// At the root collection the record manager is notified instead, because there
					// is no parent record left to dirty.
					_parentCollection.ParentRecordManager.NotifyScrollCountChanged();
				}
			}
		}

		#endregion //DirtyScrollCount

		#region FireInitializeRecord

		internal void FireInitializeRecord()
		{
			this.DataPresenter.RaiseInitializeRecord(this);
		}

		#endregion //FireInitializeRecord

		#region FocusIfActive

		internal void FocusIfActive()
		{
			if (this.IsActive)
			{
				RecordPresenter recordPresenter = this.AssociatedRecordPresenter;

				if (recordPresenter != null)
					recordPresenter.FocusIfAppropriate();
			}
		}

		#endregion //FocusIfActive	

		#region GetAssociatedRecord
		internal abstract Record GetAssociatedRecord();
		#endregion //GetAssociatedRecord

		#region GetRecordInParentChainContainedInCollection
		/// <summary>
		/// Returns the Record in this record's chain of ancestor that is contained in the specified collection.
		/// </summary>
		/// <param name="collection">Record collection to return Record if it is the parent collection of a record in this record's acestor chain.</param>
		/// <returns></returns>
		internal Record GetRecordInParentChainContainedInCollection(RecordCollectionBase collection)
		{
			// Collections are compared by reference. The result is this record or the ancestor
			// held in the collection, or null when none is.
			if (collection == _parentCollection)
				return this;

			Record parent = ParentRecord;

			if (null != parent)
				return parent.GetRecordInParentChainContainedInCollection(collection);

			return null;
		}
		#endregion //GetRecordInParentChainContainedInCollection

		#region GetRecordResizeManager

		internal static FieldLayout.SizeHolderManager GetRecordResizeManager(System.Windows.FrameworkElement recordElement, bool isSizeToContentManager)
		{

			Record record;
            // A summary record is taken straight from the DataContext. Any other element is
            // resolved by walking up to its RecordPresenter, stopping at the record list.
            SummaryRecord summaryRecord = recordElement != null ? recordElement.DataContext as SummaryRecord : null;				
			if (summaryRecord != null)
			{
				record = summaryRecord;
			}
			else
			{
				RecordPresenter recordPresenter = Utilities.GetAncestorFromType(recordElement, typeof(RecordPresenter), true, null, typeof(RecordListControl)) as RecordPresenter;
				if (recordPresenter != null)
					record = recordPresenter.Record;
				else
					return null;
			}

			if (record == null)
				return null;

			FieldLayout fieldLayout = record.FieldLayout;
			if (fieldLayout == null)
				return null;

			// A cached manager is reused while the layout version is unchanged. If a
			// size-to-content manager is then requested as a plain one, it is downgraded, so that
			// ClearSizeToContentManager will no longer discard it.
			if (record._recordResizeManager != null && record._layoutVersion == fieldLayout.InternalVersion)
			{
				
				if (record._isSizeToContentResizeManager && !isSizeToContentManager)
					record._isSizeToContentResizeManager = false;

				return record._recordResizeManager;
			}			

			Grid cellGrid = null;

			// Without the virtualized cell-area template, the grid is the element's visual parent
			// or an ancestor of its layout element. Otherwise the cached template record supplies
			// the grid.
			if (fieldLayout.CanUseVirtualizedCellAreaTemplate == false)
			{
				FrameworkElement cellArea = VisualTreeHelper.GetParent(recordElement) as FrameworkElement;
				if (cellArea is Grid)
					cellGrid = cellArea as Grid;
				else if (cellArea is CellPresenterLayoutElementBase)
					cellGrid = Utilities.GetAncestorFromType(((DependencyObject)cellArea), typeof(Grid), true, null, typeof(RecordListControl)) as Grid;
			}
			else
			{
				cellGrid = fieldLayout.TemplateDataRecordCache.GetCellGrid();
			}

			// Sizes are read from the grid's column or row definitions, so no manager can be built
			// without a grid.
			if (cellGrid == null)
				return null;
			
			// The versions are stamped before the manager is built, so later verification in
			// GetRecordResizeManager(bool, bool) can detect layout changes made after this point.
			record._layoutVersion = fieldLayout.InternalVersion;
			record._sizeToContentManagerVersion = fieldLayout.SizeToContentManagerVersion;
			record._recordResizeManager = null;
			record._isSizeToContentResizeManager = isSizeToContentManager;

			// With horizontal fields, the record's logical columns map to grid rows, and the other
			// way round. The count and the ActualWidth/ActualHeight choice below follow that.
			bool fieldsAreHorizontal = fieldLayout.IsHorizontal;

			int columnCount;
			if (fieldsAreHorizontal)
			{
				columnCount = fieldLayout.TotalColumnsGenerated;
			}
			else
			{
				columnCount = fieldLayout.TotalRowsGenerated;
			}
			
			FieldLayout.SizeHolderManager dummy = null;

			fieldLayout.InitializeSizeAreaManager(fieldsAreHorizontal, true, ref record._recordResizeManager, ref dummy, true, false);			

			// Our normal mechanism for getting the desired size isn't reliable when the record isn't 
			// associated with a view and has been created by us for the cell template.  So, we will
			// just call Measure and pass in infinity.  This will not only cause GetDesiredSize to
			// be returned a full size for the element, but it will also cause it to expand all
			// cell value presenters to their maximum sizes.  When that has been done, we can 
			// Arrange the element at the desired size so that we actually do the full layout
			// and the resulting ActualWidths for the columns in the grid will be correct.
            Size availableSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
			Size desiredSize = fieldLayout.TemplateDataRecordCache.GetDesiredSize(availableSize);
			fieldLayout.TemplateDataRecordCache.GetArrangeSize(desiredSize);


			// Each holder receives the arranged actual size of its grid column or row. This must
			// run after the measure and arrange above, or the sizes would be stale.
			for (int i = 0; i < columnCount; i++)
			{
				Infragistics.Windows.DataPresenter.Internal.SizeHolder sizeHolder = record._recordResizeManager.GetSizeHolder(i, 1);

				double size;
				if (fieldsAreHorizontal)
				{
					size = cellGrid.ColumnDefinitions[i].ActualWidth;
				}
				else
				{
					size = cellGrid.RowDefinitions[i].ActualHeight;
				}

				sizeHolder.Size = size;
			}

			// "Size" is raised so that bound presenters re-read the per-record sizes.
			record.RaisePropertyChangedEvent("Size");

			return record._recordResizeManager;
		}

		internal static FieldLayout.SizeHolderManager GetRecordResizeManager(System.Windows.FrameworkElement resizableItem, Field targetField)
		{
            CellValuePresenter cellValuePresenter = resizableItem as CellValuePresenter;
            // A resizable element that is not itself a cell value presenter is resolved to the
            // nearest enclosing one inside the data record presenter.
            if (cellValuePresenter == null)
                cellValuePresenter = Utilities.GetAncestorFromType(resizableItem, typeof(CellValuePresenter), true, null, typeof(DataRecordPresenter)) as CellValuePresenter;

            if (cellValuePresenter == null)
				return null;
			
			return GetRecordResizeManager(cellValuePresenter, false);
		}
		internal FieldLayout.SizeHolderManager GetRecordResizeManager(bool includeSizeToContentManager, bool verify)
		{
			// When verifying, a manager built for an older layout version is dropped. A
			// size-to-content manager is also dropped when the layout's size-to-content version
			// has moved on.
			if (verify && _recordResizeManager != null)
			{
                FieldLayout fieldLayout = this.FieldLayout;
                if (_layoutVersion != fieldLayout.InternalVersion)
					_recordResizeManager = null;

                if (_isSizeToContentResizeManager && _sizeToContentManagerVersion != fieldLayout.SizeToContentManagerVersion)
                {
                    _isSizeToContentResizeManager = false;
                    _recordResizeManager = null;
                }
			}
			
			// Callers that do not want size-to-content managers get null rather than a manager
			// whose sizes came from content measurement.
			if (_isSizeToContentResizeManager && !includeSizeToContentManager)
				return null;

			return _recordResizeManager;
		}

		internal FieldLayout.SizeHolderManager GetSizeManagerForDimension(bool width)
		{
			var layout = this.FieldLayout;
			bool isRecordWidth = layout.IsHorizontal;

			// The dimension that runs along the fields always uses the layout's logical column
			// sizes. Only the record-depth dimension depends on the record sizing mode.
			if (width)
			{
				if (!isRecordWidth)
					return layout.LogicalColumnSizeManager;
			}
			else if (isRecordWidth)
				return layout.LogicalColumnSizeManager;

			FieldLayout.SizeHolderManager sizeManager = null;

			var recordSizingMode = layout.DataRecordSizingModeResolved;
			switch (recordSizingMode)
			{
				// Fixed sizing has no size manager, so null is returned.
				case DataRecordSizingMode.Fixed:
					break;
				case DataRecordSizingMode.SizableSynchronized:
					sizeManager = layout.CellAreaRecordSizeManager;
					break;
				case DataRecordSizingMode.IndividuallySizable:
				case DataRecordSizingMode.SizedToContentAndFixed:
				case DataRecordSizingMode.SizedToContentAndIndividuallySizable:
					// A per-record manager is used only while it still matches the layout version.
					// Otherwise individually sizable records fall back to the shared manager, and
					// the size-to-content modes return null.
					if (_recordResizeManager != null && _layoutVersion == layout.InternalVersion)
						sizeManager = _recordResizeManager;
					else if (recordSizingMode == DataRecordSizingMode.IndividuallySizable)
						sizeManager = layout.CellAreaRecordSizeManager;
					break;
			}

			return sizeManager;
		}	
		#endregion //GetRecordResizeManager

		#region InitializeAutomationPeer

		internal void InitializeAutomationPeer(RecordAutomationPeer peer)
		{
			// Only a weak reference is kept, so the record does not keep its automation peer
			// alive.
			_automationPeer = new System.WeakReference( peer );
		}
		#endregion //InitializeAutomationPeer	
    
		#region InitializeParentCollection

		/// <summary>
		/// Initializes the ParentCollection property after the record
		/// has been created. This is needed by derived record classes
		/// that create child records when indicated with theparent record
		/// is constructed.
		/// </summary>
		/// <param name="parentCollection"></param>
		internal void InitializeParentCollection(RecordCollectionBase parentCollection)
		{
			// The parent collection must never be null, because many members dereference it
			// without checking.
			if (parentCollection == null)
			{
				throw new ArgumentNullException("parentCollection");
			}

			_parentCollection = parentCollection;
		}
		#endregion //InitializeParentCollection	
    
		#region IsSiblingOf

		internal bool IsSiblingOf(Record record)
		{
			if (null == record)
				return false;

			// Siblings share the same parent collection instance. A null argument is never a
			// sibling.
			return _parentCollection == record._parentCollection;
		}

		#endregion //IsSiblingOf	
    
		#region OnActiveCellChanged

		internal void OnActiveCellChanged()
		{
			this.RaisePropertyChangedEvent("ActiveCell");
		}

		#endregion //OnActiveCellChanged	
    
		#region OnActiveRecordChanged

		internal virtual void OnActiveRecordChanged()
		{
			this.RaisePropertyChangedEvent("IsActive");
		}

		#endregion //OnActiveRecordChanged	

		#region OnAssociatedRecordPresenterChanged

		internal virtual void OnAssociatedRecordPresenterChanged()
		{
		}

		#endregion //OnAssociatedRecordPresenterChanged	
    
		#region OnCellSelectionChange

		internal void OnCellSelectionChange()
		{
			this.RaisePropertyChangedEvent("CellSelection");
		}

		#endregion //OnCellSelectionChange	
    
		#region OnViewableChildRecordsChanged

		internal void OnViewableChildRecordsChanged()
		{
			this.RaisePropertyChangedEvent("ViewableChildRecords");
		}

		#endregion //OnViewableChildRecordsChanged	
    
		#region RaiseAutomationIsSelectedChanged

		internal void RaiseAutomationIsSelectedChanged()
		{
			AutomationPeer peer = this.AutomationPeer;

			if ( peer != null )
				peer.RaisePropertyChangedEvent(System.Windows.Automation.SelectionItemPatternIdentifiers.IsSelectedProperty, !_selected, _selected );
		}
		#endregion //RaiseAutomationIsSelectedChanged

		#region RaiseAutomationSelectedChange

		internal bool RaiseAutomationSelectedChange(System.Windows.Automation.Peers.AutomationEvents eventId)
		{
			AutomationPeer peer = this.AutomationPeer;

			if (peer != null)
			{
				peer.RaiseAutomationEvent(eventId);
				return true;
			}

			return false;
		}
		#endregion //RaiseAutomationSelectedChange	
    
		#region SetIsExpanded

		internal void SetIsExpanded(bool isExpanded)
		{
			// The field is assigned first, so that DirtyScrollCount and the notifications below
			// see the new state.
			_isExpanded = isExpanded;

			// Expanding a record also expands any collapsed ancestors, so the newly expanded
			// record can actually be reached in the view. Collapsing never touches the parents.
			if (isExpanded && this.ParentRecord != null && !this.ParentRecord._isExpanded)
				this.ParentRecord.SetIsExpanded(isExpanded);

			// The scroll count must be dirtied before the change notifications are raised, so that
			// listeners which query scroll positions get updated counts.
			this.DirtyScrollCount();

			this.OnIsExpandedStateChanged();
		}

		#endregion //SetIsExpanded	

		#region SortChildren

		internal abstract void SortChildren();

		#endregion //SortChildren

		#region VerifySortOrderOfChildren

		internal virtual void VerifySortOrderOfChildren()
		{
		}

		#endregion //VerifySortOrderOfChildren
	
		#endregion //Internal methods

		#region Protected Methods

		#region InitializeFieldLayout

		/// <summary>
		/// Initializes the FieldLayout property after the record
		/// has been created. This is needed by derived record classes
		/// that create child records when indicated with theparent record
		/// is constructed.
		/// </summary>
		/// <param name="fieldLayout"></param>
		protected void InitializeFieldLayout(FieldLayout fieldLayout)
		{
			// No null check is made here, unlike in the constructor.
			_fieldLayout = fieldLayout;
		}

		#endregion //InitializeFieldLayout		
    
		#endregion //Protected Methods

		#region Private methods

		#region GetExpansionIndicatorVisibilityBasedOnContent

		private Visibility GetExpansionIndicatorVisibilityBasedOnContent()
		{
			// If this is a ExpandableFieldDataRecord then return 'hidden' if it estimates
			// that it doesn't have child data
			ExpandableFieldRecord expandableFieldRecord = this as ExpandableFieldRecord;

			if ( expandableFieldRecord != null )
			{
                if (expandableFieldRecord.CheckHasChildData() )
                    return Visibility.Visible;

				// An expandable field record asks its own data directly instead of counting
				// viewable children.
				return Visibility.Hidden;
			}

			ViewableRecordCollection vrc = ViewableChildRecords;
			int count = vrc != null ? vrc.Count : 0;

			// With no visible children the indicator is Hidden rather than Collapsed, which keeps
			// the column width for alignment.
			if (count == 0)
				return Visibility.Hidden;

			else if (count == 1)
			{
				// If there is only 1 child and it is a ExpandableFieldDataRecord then ensure
				// that it has child data
				ExpandableFieldRecord childExpandableFieldRecord = this.ViewableChildRecords[0] as ExpandableFieldRecord;

				if (childExpandableFieldRecord != null && !childExpandableFieldRecord.CheckHasChildData())
					return Visibility.Hidden;
			}
			else
				return Visibility.Visible;


			return Visibility.Visible;
		}

		#endregion //GetExpansionIndicatorVisibilityBasedOnContent		
	
		#region OnIsExpandedStateChanged

		private void OnIsExpandedStateChanged()
		{
			// Children are only re-sorted when they become visible. A collapsed record skips this
			// cost.
			if (this.IsExpanded)
				this.VerifySortOrderOfChildren();

			AutomationPeer peer = this.AutomationPeer;

			if ( null != peer )
			{
				// The peer is invalidated so that accessibility clients rebuild the children
				// exposed for the new expansion state.
				peer.InvalidatePeer();

				peer.RaisePropertyChangedEvent(System.Windows.Automation.ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, this.IsExpanded ? System.Windows.Automation.ExpandCollapseState.Collapsed : System.Windows.Automation.ExpandCollapseState.Expanded, this.IsExpanded ? System.Windows.Automation.ExpandCollapseState.Expanded : System.Windows.Automation.ExpandCollapseState.Collapsed );
			}

			// Notify the parent sparse array of expansion state changes.
			this.ParentCollection.SparseArray.NotifyItemScrollCountChanged(this);

			this.RaisePropertyChangedEvent("IsExpanded");
		}

		#endregion //OnIsExpandedStateChanged	

		#region ISparseArrayMultiItem Members

		object ISparseArrayMultiItem.GetItemAtScrollIndex(int scrollIndex)
		{
			// Scroll index 0 maps to this record only when it occupies a row. Otherwise index 0
			// already refers to the first child's slot.
			bool occupiesSpace = this.OccupiesScrollPosition;

			if (scrollIndex == 0)
			{
				// If this record occupies a scroll position, return this record.
				if (occupiesSpace)
				{
					return this;
				}
			}

			// The index is shifted past this record's own row so that it becomes relative to the
			// child records.
			if (occupiesSpace)
			{
				scrollIndex--;
			}

			// If the record is expanded, check its subrecords for the requested 
			// item. In the case that this record has scroll position, we know
			// that there isn't a match found in this record.
			if (this.IsExpanded && this.HasChildrenInternal)
			{
				ViewableRecordCollection subRecords = this.ViewableChildRecords;
				
                int subRecordsScrollCount = subRecords.ScrollCount;

				if (subRecords != null && scrollIndex < subRecordsScrollCount)
				{
					// This delegates to the child collection, which resolves the index against
					// nested records recursively.
					return subRecords.GetRecordAtScrollPosition(scrollIndex);
				}
				else
				{
					scrollIndex -= subRecordsScrollCount;
				}
			}

			return null;
		}

		int ISparseArrayMultiItem.ScrollCount
		{
			get { return this.ScrollCountInternal; }
		}

		#endregion

		#region ISparseArrayItem Members

		/// <summary>
		/// Records do not store owner data through this interface. The sparse arrays keep it in the
		/// _sparseArrayOwnerData fields instead.
		/// </summary>
		object ISparseArrayItem.GetOwnerData(SparseArray context)
		{
			throw new NotSupportedException(SR.GetString("LE_NotSupportedException_6"));
		}

		void ISparseArrayItem.SetOwnerData(object ownerData, SparseArray context)
		{
			throw new NotSupportedException(SR.GetString("LE_NotSupportedException_7"));
		}

		#endregion

		#endregion //Private methods

		#region ISelectableItem Members

		bool ISelectableItem.IsDraggable
		{
			get { return false; }
		}

		bool ISelectableItem.IsSelectable
		{
			get { return this.IsSelectable; }
		}

		bool ISelectableItem.IsSelected
		{
			get { return this.IsSelected; }
		}

		/// <summary>
		/// Disabled records are skipped by tab navigation.
		/// </summary>
		bool ISelectableItem.IsTabStop
		{
            get { return this.Enabled; }
		}

		#endregion
	}

	#endregion //Record class

}
