using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Threading;
using System.Windows;
using Infragistics.Windows.DataPresenter.Events;
using System.Windows.Controls;
using Infragistics.Collections;
using System.Xml;

namespace Infragistics.Windows.DataPresenter
{
    #region DataRecord Class

	/// <summary>
    /// The <see cref="DataRecord"/> class represents an actual data record with data provided from an underlying data source such as
	/// the <see cref="IList"/> specified in the <see cref="DataPresenterBase.ItemsSource"/>. Properties of this class monitor the status of record
	/// by representing information about its current state such as whether it has been deleted, has unsaved edits
	/// or describing how this record relates to other records.
	/// </summary>
	/// <seealso cref="DataPresenterBase.ItemsSource"/>
	/// <seealso cref="DataRecordPresenter"/>
	/// <seealso cref="CellsPanel"/>
	public class DataRecord : Record, IWeakEventListener
	{
        private FieldLayout.LayoutPropertyDescriptorProvider _propertyDescriptorProvider;
		private ExpandableFieldRecordCollection _expandableFieldRecords;
		private CellCollection _cells;
        private object _dataItem;
        private object _dataItemForComparison;
        private int _underlyingDataVersion;
        private int _dataItemIndex; 
		
        private bool _isAddRecord;							// True if this record is an add record
		private bool _isDataChanged;						// True if this record is a part of a DataPresenter that has been modified.
		private bool _isDataChangedSinceLastCommitAttempt;	// True if the record has been modified since the last attempt to commit changes.
		private bool _isDeleted;
		private bool _isCommittingChanges;
		private bool _beginEditCalled;
        private bool _isHookedToDataItemPropertyChangedEvent;
        private Field _ignoreChangeNotificationsForField;

        #region CreateDataRecord

        internal static DataRecord Create(RecordCollectionBase parentCollection, object listObject, bool isAddRecord, int listIndex)
        {
            RecordManager recordManager = parentCollection.ParentRecordManager;
            IEnumerable dataSource = recordManager.DataSource;

            DataPresenterBase dataPresenter = parentCollection.DataPresenter;

            if (null == dataPresenter || null == dataSource)
                return null;

            FieldLayout fieldLayout = null;
            FieldLayoutCollection fieldLayouts = dataPresenter.FieldLayouts;

            dataPresenter.VerifyAccess();

			bool hasChildRecordManager = false;

			// Set this here so if there are multiple column layouts, we don't create a new wrapper for each one.
			if (!isAddRecord &&
				parentCollection.ParentDataRecord == null &&
				listObject is IEnumerable &&
				!(listObject is string) &&
				!(listObject is XmlNode))
			{
				hasChildRecordManager = true;
			}

			if (hasChildRecordManager)
				listObject = new Infragistics.Windows.Helpers.EnumerableObjectWrapper(listObject as IEnumerable);

			Infragistics.Windows.Internal.PropertyDescriptorProvider provider = fieldLayouts.GetPropertyDescriptorProvider(listObject, dataSource);

            if (null == provider)
				return null;

			// A layout is worked out here only when none are defined. The
			// AssigningFieldLayoutToItem event can still replace or supply one, and a null layout
			// after the event means no record is created.
			if (fieldLayouts.Count == 0)
			{
				// Get a default field layout generated based on the data item if
				// there are no field layouts explicitly set.
				fieldLayout = fieldLayouts.GetDefaultLayoutForItem(listObject, dataSource, provider);

				// might be null if the dataitem is an xmlrowview
				if (null == fieldLayout && isAddRecord )
				{
					// if this is an add record then we use the row'sstatic fieldlayout
					fieldLayout = parentCollection.FieldLayout;
				}
			}

            AssigningFieldLayoutToItemEventArgs e = new AssigningFieldLayoutToItemEventArgs(listObject, dataSource, fieldLayout, isAddRecord, dataPresenter, parentCollection, provider, listIndex);

            dataPresenter.RaiseAssigningFieldLayoutToItem(e);

			fieldLayout = e.FieldLayout;
 
            if (null == fieldLayout)
            {
                return null;	//	if no field layout can be found for the record.
            }

            if (false == fieldLayout.AreFieldsInitialized)
                fieldLayout.InitializeFields(listObject, dataSource, provider);

			FieldLayout.LayoutPropertyDescriptorProvider fieldLayoutPropertyProvider = fieldLayout.GetProvider(provider);

			if (null == fieldLayoutPropertyProvider)
			{
				// There could be cases where the listObject we use for the generation of the
				// AddRecord is different than the other rows such as an XmlRowView
				// so we need to use the provider of an existing record.
				//
				if (isAddRecord && parentCollection.SparseArray.Count > 0)
				{
					DataRecord existingRecord = parentCollection.SparseArray.GetItem(0, true) as DataRecord;

					if (null != existingRecord)
					{
						fieldLayoutPropertyProvider = existingRecord._propertyDescriptorProvider;
					}

				}

				if( null == fieldLayoutPropertyProvider)
					return null;	//	if no property info descriptor
			}
			
			// A layout chosen in the event handler must either already cache this provider or be
			// compatible with the item. Otherwise an ArgumentException is thrown.
			if ( e.IsFieldLayoutExplicitlySet && 
			!fieldLayout.IsProviderCached(provider) &&
			!e.FieldLayout.IsListObjectCompatible(listObject, dataSource, true, provider))
				throw new ArgumentException(Infragistics.Shared.SR.GetString("LE_ArgumentException_27"), "FieldLayout");

            DataRecord newRecord = new DataRecord(fieldLayout, fieldLayoutPropertyProvider, parentCollection, listObject, isAddRecord);

            if (isAddRecord)
                dataPresenter.RaiseInitializeTemplateAddRecord(newRecord);


            return newRecord;
        }

        #endregion //CreateDataRecord

		#region CreateTemplateRecord

		internal static DataRecord CreateTemplateDataRecord(FieldLayout fieldLayout)
		{
			RecordCollectionBase templateDataRecords = fieldLayout.DataPresenter.FieldLayouts.TemplateDataRecords;
			// Template records have no provider or data item. They live in the FieldLayouts'
			// shared template collection and not in a data list.
			DataRecord record = new DataRecord(fieldLayout, null, templateDataRecords, null, false);
			templateDataRecords.AddRecord(record);

			return record;
		}

		#endregion //CreateTemplateRecord

        #region Constructor

        private DataRecord(FieldLayout layout, FieldLayout.LayoutPropertyDescriptorProvider provider, RecordCollectionBase parentCollection, object listObject, bool isAddRecord)
            : base(layout, parentCollection)
        {
            this.SetDataItemHelper(listObject);

			// Synchronize the version with the underlying data since the data is being directly accessed.
            this._underlyingDataVersion = this.ParentCollection.ParentRecordManager.UnderlyingDataVersion;
            this._propertyDescriptorProvider = provider;

            this._isAddRecord = isAddRecord;
        }
 
        #endregion //Constructor

		#region CanDelete

		internal override bool CanDelete
		{
			get
			{
				// For add records we want to allow the delete if and only if the row has actually
				// been added ot the records collection because only then can the row be deleted.
				if (this.IsAddRecord)
					return null != this._dataItem;

				FieldLayout fieldLayout = this.FieldLayout;

				if (null == fieldLayout)
					return false;

				// DataRecord.ParentCollection can return null under certain circumstances.
				// When you delete a parent record, it will clear its child RecordManager. When this happens, the child records 
				// will remove themselves from the parent collection before firing PropertyChanged notifications so when we 
				// update the UI, we won't think the IsDeleted property has changed, when really their IsDeleted state is now true.
				//
				RecordManager recordManager = null;

				// ParentCollection can be null after a parent delete clears its child manager.
				// Such records report that they cannot be deleted.
				if (this.ParentCollection != null)
					recordManager = this.ParentCollection.ParentRecordManager;

				if (null == recordManager)
					return false;

				return fieldLayout.AllowDeleteResolved && recordManager.DataSourceAllowsDelete;
			}
		} 

		#endregion //CanDelete

		#region ChildRecordsInternal

		internal override RecordCollectionBase ChildRecordsInternal
		{
			get { return this.ChildRecords; }
		} 

		#endregion //ChildRecordsInternal

		#region CloneAssociatedRecordSettings

		internal override void CloneAssociatedRecordSettings(Record associatedRecord, ReportViewBase reportView)
		{
			base.CloneAssociatedRecordSettings(associatedRecord, reportView);

			DataRecord associatedDataRecord = associatedRecord as DataRecord;

			if (associatedDataRecord != null &&
				associatedDataRecord._cells != null)
			{
				this.Cells.CloneAssociatedCellSettings(associatedDataRecord.Cells);
			}
		} 

		#endregion //CloneAssociatedRecordSettings

		#region CreateRecordPresenter



		internal override RecordPresenter CreateRecordPresenter()
		{
			return new DataRecordPresenter();
		}

		#endregion //CreateRecordPresenter	

		#region GetAssociatedRecord

		internal override Record GetAssociatedRecord()
		{
			return this.ParentCollection.ParentRecordManager.GetAssociatedRecordInternal(this);
		} 

		#endregion //GetAssociatedRecord

		#region HasChildren

		/// <summary>
		/// Returns true if this record has any children.
		/// </summary>
		public override bool HasChildren
		{
			get
			{
				if (false == this.HasExpandableFieldRecords)
					return false;

				ExpandableFieldRecordCollection childRecords = this.ChildRecords;

				for (int i = 0; i < childRecords.Count; i++)
				{
					ExpandableFieldRecord childRecord = childRecords[i];

					// A child counts when its field is not expandable by default, or when it
					// really has children. Empty default-expandable fields do not show the record
					// as having children.
					if ( false == childRecord.Field.IsExpandableByDefault ||
						 childRecord.HasChildrenInternal)
					{
						return true;
					}

				}
				return false;
			}
		}

		#endregion //HasChildren	

		#region HasChildrenInternal

		internal override bool HasChildrenInternal
		{
			get { return this.HasExpandableFieldRecords; }
		}

		#endregion //HasChildrenInternal	

		#region HasChildData

		internal override bool HasChildData
		{
			get 
			{
				// If this record is expanded, we need to look for child data
				if (this.IsExpanded)
					return base.HasChildData;

				// If the record is collapsed, just return HasExpandableFieldRecords. There is no need to look for top level
				// data in child record managers in collapsed records
				return this.HasExpandableFieldRecords;
			}
		} 

		#endregion //HasChildData	
    
		#region IsExpanded

		/// <summary>
		/// Gets/sets whether this record is expanded to show <see cref="DataPresenterBase.NestedDataDisplayMode"/> data.
		/// </summary>
		/// <seealso cref="DataPresenterBase.ExpansionIndicatorDisplayMode"/>
		/// <seealso cref="GroupByRecord.IsExpanded"/>
		/// <seealso cref="Record.PreviewMouseLeftButtonDown"/>
		/// <seealso cref="Record.MouseLeftButtonDown"/>
		/// <seealso cref="DataPresenterBase.NestedDataDisplayMode"/>
		/// <seealso cref="DataPresenterBase.NestedDataHeaderExpansionIndicatorDisplayMode"/>
		/// <seealso cref="DataPresenterBase.NestedDataDisplayMode"/>
		public override bool IsExpanded 
		{ 
			get { return base.IsExpanded; }
			set
			{
				if (this.IsExpanded != value)
					this.DataPresenter.OnRecordExpandStateChanged(this, value);
			}
		} 

		#endregion //IsExpanded	

		#region IsOnTopWhenFixed

		internal override bool IsOnTopWhenFixed
		{
			get 
			{ 
				// the addrecord is on top when pinned if the parent collection
				// has the addrecord grouped with fixed records
				if (this.IsAddRecord)
					return this.ParentCollection.ViewableRecords.IsAddRecordOnTop;

				return base.IsOnTopWhenFixed; 
			}
		} 

		#endregion //IsOnTopWhenFixed	
    
		#region IsSelectable

		// We do not want the parent add record to be selectable.
		// This way we wont be able to get into edit mode and add
		// new parent rows.
		/// <summary>
		/// Returns true if the record is selectable or it is 
		/// the add row template and not a real add row.
		/// </summary>
		protected internal override bool IsSelectable
		{
			get
			{
				// Only the empty add template cannot be selected. Once it holds an item it can be
				// selected like any other record.
				if (this.IsAddRecordTemplate)
					return false;

				return base.IsSelectable;
			}
		} 

		#endregion //IsSelectable	
    
		#region IsSpecialRecord

		internal override bool IsSpecialRecord
		{
			get 
			{ 
				// Don't consider the add record a special record while we are committing changes, since the 
				// add record is an actual record at that point.
				return _isAddRecord && false == this._isCommittingChanges;
			}
		}

		#endregion //IsSpecialRecord	

		#region OnAssociatedRecordPresenterChanged

		internal override void OnAssociatedRecordPresenterChanged()
		{
			this.VerifyDataItemNotifyChangeStatus();
		}

		#endregion //OnAssociatedRecordPresenterChanged	

		#region RecordType

		/// <summary>
		/// Provides direct access to the type of this record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override RecordType RecordType
		{
			get { return RecordType.DataRecord; }
		} 

		#endregion //RecordType

		#region SortChildren



		internal override void SortChildren()
		{
		} 

		#endregion //SortChildren

		#region ToString

		/// <summary>
		/// Returns a text representation of this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			StringBuilder strbuf = new StringBuilder();
			strbuf.Append("DataRecord- ");
            strbuf.Append(this.DataItemIndex.ToString());

			if (this._isDeleted == true)
			{
				strbuf.Append(" --- Deleted --- ");
			}
			else
			{
				// When the datarecords' are created as a result of the OnFilterRecords event then the fieldlayout
				// may be null when this is called.
				Field primaryField = null;

				FieldLayout fl = this.FieldLayout;

				// make sure fl is not null
				if ( fl != null )
					primaryField = fl.PrimaryField;

				if (null != primaryField)
				{
					strbuf.Append(" ");
					strbuf.Append(primaryField.Name);
					strbuf.Append(": ");

					object cellValue = GetCellValue(primaryField, true);

					if (cellValue == null)
						strbuf.Append("[null]");
					else
						strbuf.Append(cellValue.ToString());
				}
			}

			return strbuf.ToString();
		}

		#endregion //ToString	
    
		#region Properties

		#region Public Properties

			#region Cells

		/// <summary>
		/// Gets the collection of <see cref="Cell"/> instances associated with this record.
		/// </summary>
		public CellCollection Cells
		{
			get
			{
				// Allocate cells collection on demand
				if (_cells == null)
					_cells = new CellCollection(this);

				return _cells;
			}
		}

			#endregion //Cells

			#region ChildRecords

		/// <summary>
		/// Returns a list of child records for this record that support nested data. 
		/// </summary>
		/// <seealso cref="ExpandableFieldRecord"/>
		/// <seealso cref="RecordCollectionBase"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExpandableFieldRecordCollection ChildRecords
		{
			get
			{
				if (null == this._expandableFieldRecords)
				{
					// Child records are created lazily, one per expandable field in field order.
					// The loop stops early once the count of expandable fields has been reached.
					FieldCollection fields = this.FieldLayout.Fields;
					
					int expandableFieldCount = fields.ExpandableFieldsCount;

					this._expandableFieldRecords = new ExpandableFieldRecordCollection(this, this.ParentCollection.ParentRecordManager, this.FieldLayout );

					for (int i = 0, count = this.FieldLayout.Fields.Count; i < count; i++)
					{
						if ( fields[i].IsExpandableResolved )
						{
							ExpandableFieldRecord record = new ExpandableFieldRecord(this._expandableFieldRecords, fields[i]);

							this._expandableFieldRecords.SparseArray.Add(record);
							//	fire InitializeRecord for the creation of each ExpandableFieldRecord here.
							record.FireInitializeRecord();

							if (this._expandableFieldRecords.Count == expandableFieldCount)
								break;
						}

					}
				}

				return this._expandableFieldRecords;
			}
		}

			#endregion //ChildRecords

			#region DataItem

		/// <summary>
		/// Gets the underlying data item to which this record is bound.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataItem
        {
			get
			{
				if (this.IsAddRecord == false && false == this._isDeleted)
				{
					// The underlying data may have marked itself version stale from insertions, deletions, and other changes to the list.
					if (null == this._dataItem || this._underlyingDataVersion != this.ParentCollection.ParentRecordManager.UnderlyingDataVersion)
					{
						// The list may have been updated which may have caused an invalidation of the internal
						// reference, so we need to refresh it.
						IList list = this.ParentCollection.ParentRecordManager.List;

						if ( list != null )
						{
							int index = this.DataItemIndex;

							// Reset the Data Version counter to the underlying data version.
							// This has to be done before we call SetDataItemHelper since it
							// has logic that looks at the version.
							this._underlyingDataVersion = this.ParentCollection.ParentRecordManager.UnderlyingDataVersion;

							if ( index >= 0 && 
								index < list.Count )
								this.SetDataItemHelper(list[index]);
						}
					}
				}
				
				return this._dataItem;
			}
        }

			#endregion //DataItem	
            
			#region DataItemIndex

        /// <summary>
		/// Returns the index of the data item in the source list.
        /// </summary>
		/// <remarks>
		/// <para class="body">This property returns the index of this <see cref="DataRecord"/> in the underling list after
		/// the sort and filter operations. Because this operation can be expensive for large collections, it should not
		/// be called frequently, especially while adding or removing records from the underlying list.</para>
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DataItemIndex
		{
			get
			{
				if (this._isDeleted)
					return -1;

                // An add record has no list position until the edit gives it an item.
                if (this.IsAddRecord && this._dataItem == null)
                    return -1;

				IList<DataRecord> list = this.ParentCollection.ParentRecordManager.Unsorted;
                
                // see if the cached index is still valid
                if (_dataItemIndex < 0 || _dataItemIndex >= list.Count || this != list[_dataItemIndex])
                    _dataItemIndex = list.IndexOf(this);

                return _dataItemIndex;
			}
		}

            #endregion // DataItemIndex

			#region HasExpandableFieldRecords

		/// <summary>
		/// Returns true if this data record has any child records that support nested data.
		/// </summary>
		/// <seealso cref="ChildRecords"/>
		/// <seealso cref="ExpandableFieldRecord"/>
		/// <seealso cref="DataPresenterBase.NestedDataDisplayMode"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasExpandableFieldRecords
		{
			get
			{
				// If we have already allocated our child records or we have any at all ...
				if (this._expandableFieldRecords != null && this._expandableFieldRecords.Count > 0)
					return true;

				// Check if there are any expandable fields instead of checking if our expanionmanager
				// has any descendants, since this recordmanager's expandables fields may not be 
				// initialized yet
				return this.FieldLayout.Fields.ExpandableFieldsCount > 0;
			} 
		} 

			#endregion //HasExpandableFieldRecords

			#region IsAddRecord

		/// <summary>
		/// Returns true if this record is a special type of record that is used to add new records.
		/// </summary>
		/// <seealso cref="DataPresenterBase.AddNewRecord"/>
		public bool IsAddRecord
		{
			get { return this._isAddRecord; }
		}

			#endregion //IsAddRecord

			#region IsCellAllocated
        /// <summary>
		/// Returns true if a <see cref="Cell"/> exists for the specified <see cref="Field"/>.
		/// </summary>
		/// <param name="field">The respective <see cref="Field"/>.</param>
		/// <seealso cref="Cell"/>
		/// <seealso cref="CellAreaCells"/>
		public bool IsCellAllocated(Field field)
		{
			if (this._cells == null)
				return false;

			return this._cells.IsCellAllocated(field);
		}
        
		/// <summary>
		/// Returns true if a <see cref="Cell"/> exists for the specified field.
		/// </summary>
		/// <seealso cref="Cell"/>
		/// <seealso cref="CellAreaCells"/>
		public bool IsCellAllocated(int index)
		{
			if (this._cells == null)
				return false;

			return this._cells.IsCellAllocated(index);
		}
            
			#endregion //IsCellAllocated

			#region IsDataChanged

		/// <summary>
		/// Returns true if the <see cref="DataRecord"/> or one of its <see cref="Cell"/>s has been modified.
		/// </summary>
		public bool IsDataChanged
		{
			get
			{
				if (this._isDataChanged)
					return true;

				// Also check if the record is data changed if the cell in the active record
				// is data changed. This is because the cell could be in edit mode and this record
				// is not yet dirty because we dirty it as a record when we switch activerecords.
				Cell activeCell = this.DataPresenter.ActiveCell;

				if (activeCell != null && activeCell.Record == this && activeCell.IsDataChanged)
					return true;

				return false;
			}
		} 

			#endregion //IsDataChanged

			#region IsDeleted

		/// <summary>
		/// Returns true if this <see cref="DataRecord"/> has been deleted.
		/// </summary>
		public bool IsDeleted
		{
			get
			{
				return this._isDeleted;
			}
		}

			#endregion //IsDeleted

		#endregion //Public Properties

		#region Internal Properties

		internal CellCollection CellsIfAllocated
		{
			get { return this._cells; }
		}

		internal object DataItemForComparison
		{
			get
			{
				if ( this._dataItem == null )
					return null;

				// Computed once and cached. SetDataItemHelper resets the cache whenever the item
				// is assigned.
				if ( this._dataItemForComparison != null )
					return this._dataItemForComparison;

                this._dataItemForComparison = GetObjectForRecordComparision(this._dataItem);
                
                return this._dataItemForComparison;
			}
        }

        internal Field IgnoreChangeNotificationsForField
        {
            set { this._ignoreChangeNotificationsForField = value; }
        }

        internal bool IsAddRecordTemplate
        {
            get
            {
                if ( false == this._isAddRecord )
                    return false;

                return this._dataItem == null;
            }
        }

		internal Cell FirstDisplayedCell
		{
			get
			{
				int totalRowsGenerated = this.FieldLayout.TotalRowsGenerated;
				int totalColumnsGenerated = this.FieldLayout.TotalColumnsGenerated;
				GridFieldMap map = this.FieldLayout.StyleGenerator.GridFieldMap;

				// Scans the generated grid row by row, left to right, and returns the first
				// occupied slot. Returns null when no slot holds a field.
				for (int i = 0; i < totalRowsGenerated; i++)
				{
					for (int j = 0; j < totalColumnsGenerated; j++)
					{
						Field field = map.Map[i, j];

						if (null != field)
							return this.Cells[field];

					}
				}

				return null;
			}
		}

		internal Cell LastDisplayedCell
		{
			get
			{
				// Same as the scan above, but in reverse from the bottom-right slot, so the result
				// is the last occupied slot.
				int startRow = this.FieldLayout.TotalRowsGenerated - 1;
				int startCol = this.FieldLayout.TotalColumnsGenerated - 1;
				GridFieldMap map = this.FieldLayout.StyleGenerator.GridFieldMap;

				for (int i = startRow; i > -1; i--)
				{
					for (int j = startCol; j > -1; j--)
					{
						Field field = map.Map[i, j];

						if (null != field)
							return this.Cells[field];

					}
				}

				return null;
			}
		}

		internal FieldLayout.LayoutPropertyDescriptorProvider PropertyDescriptorProvider
		{
			get { return this._propertyDescriptorProvider; }
		}
    
		internal int SortIndex
		{
			get 
			{
				// O(n) lookup in the sorted list. Returns -1 when the record is not present.
				return this.ParentCollection.ParentRecordManager.Sorted.IndexOf(this);
			}
		}

		#endregion // Internal Properties

		#endregion //Properties

		#region Methods

		#region Public Methods

			#region CancelUpdate

		/// <summary>
		/// Cancels any changes made to this record and resets the cached editable copy associated with this record.
		/// </summary>
		/// <seealso cref="IEditableObject"/>
		/// <seealso cref="CommitChanges"/>
		/// <seealso cref="DataRecord.Update"/>
		/// <seealso cref="DataPresenterBase.UpdateMode"/>
		/// <remarks>
		/// <para class="body">This method cancels any changes that may have been made to the underlying data item of
		/// this record and, if the data item implements the <see cref="IEditableObject"/> interface this method 
		/// will also call the interface's <see cref="IEditableObject.CancelEdit"/> method. If the data item supports
		/// the editable interface, the data item is expected to capture a snapshot of the data when the <see cref="IEditableObject.BeginEdit"/> is called.
		/// When this method is called the data item is expected to restore its contents from its private snapshot of the properties that were captured when <see cref="IEditableObject.BeginEdit"/> was called.</para>
		/// <para class="body">If the record has no changes, this method simply returns true without raising any events.</para>
		/// <para class="body">Prior to cancelling any changes, the <see cref="DataPresenterBase.RecordUpdateCanceling"/> event is raised
		/// and the <see cref="RecordUpdateCancelingEventArgs.Cancel"/> property is set to false. If the event is cancelled the update is stopped and this method returns false.</para>
		/// <para class="body">If the <see cref="DataPresenterBase.RecordUpdateCanceling"/> event is not cancelled the changes are cancelled. However, edit cancellation does not take effect
		/// until after the changes have actually been cancelled so if the event that is raised after the cancellation,
		/// <see cref="DataPresenterBase.RecordUpdateCanceled"/>, is cancelled, the edits are not restored but rather the edit cancellation operation proceeds to completion.
		/// In other words the edits will have been lost even if this record now has <see cref="IsDataChanged"/> set to true indicating unsaved changes in the
		/// cell.</para>
		/// <para class="body">If this record is not <see cref="IsDataChanged"/> then this method simply returns true w/out doing anything or raising any events.</para>
		/// </remarks>
		public bool CancelUpdate()
		{
			// A record with no changes returns true without raising any events.
			if (this.IsDataChanged == false)
				return true;

			RecordUpdateCancelingEventArgs e = new RecordUpdateCancelingEventArgs(this);
			this.DataPresenter.RaiseRecordUpdateCanceling(e);

			if (e.Cancel == true)
				return false;

			// Runs only if RecordUpdateCanceling was not cancelled. RecordUpdateCanceled is raised
			// afterwards, so the changes are already discarded by the time it fires.
			this.CancelEdit();

			this.DataPresenter.RaiseRecordUpdateCanceled(new RecordUpdateCanceledEventArgs(this));

			return true;
		}

			#endregion //CancelUpdate

			#region GetCellText 
        
		/// <summary>
		/// Returns the text of the cell value as a string.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> representing the cell whose text is to be returned.</param>
		/// <remarks>
		/// <para class="body">This method returns the text for a cell by first applying any designated
		/// <see cref="Field.CellValueConverter"/> to the cell's underlying <see cref="Field.GetCellValue">value</see> and then converting that value to a string
		/// by calling the <see cref="Convert.ToString(object,IFormatProvider)"/> method. If a <see cref="Cell.ValueToStringConverter"/> has been specified,
		/// it is used to perform the string conversion.</para>
		/// </remarks>
		/// <seealso cref="DataRecord.GetCellValue(Field,bool)"/>
		/// <seealso cref="DataRecord.SetCellValue(Field,object,bool)"/>
		/// <seealso cref="Cell.ValueToStringConverter"/>
        public string GetCellText( Field field )
        {
            object value = this.GetCellValue(field, true);
			
			// Strings are returned as they are. Null and DBNull give an empty string. Other values
			// go through ConvertDataValue, and a result that is not a string comes back as null.
			if (value is string)
				return value as string;

            if ( value == null || DBNull.Value == value ) 
                return String.Empty;

			object result = Utilities.ConvertDataValue( value, typeof(string), null, null );

            return result as string;
        }

			#endregion //GetCellText

			#region GetCellValue

        /// <summary>
		/// Returns the value associated with the <see cref="Cell"/> for the <see cref="Field"/> associated with the specified field name.
		/// </summary>
		/// <param name="field">The <see cref="Field"/>.</param>
		/// <remarks>
		/// <para class="body">This method returns the value for a cell by calling the specified <see cref="Field.GetCellValue"/> method without applying the
		/// <see cref="Field.CellValueConverter"/> to the value. If you would like to apply the conversion provided by the converter use the <see cref="DataRecord.GetCellValue(Field,bool)"/>
		/// method.</para>
		/// </remarks>
		/// <seealso cref="DataRecord.GetCellValue(Field)"/>
		/// <seealso cref="DataRecord.GetCellText"/>
		/// <seealso cref="DataRecord.SetCellValue(Field,object)"/>
		/// <seealso cref="DataRecord.SetCellValue(Field,object,bool)"/>
		/// <seealso cref="Cell.Value"/>
        public object GetCellValue(Field field)
        {
            return this.GetCellValue( field, false );
        }

		/// <summary>
		/// Returns the value associated with the <see cref="Cell"/> for the <see cref="Field"/> associated with the specified field name.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> instance.</param>
		/// <param name="useConverter">If true then the conversions handled by the <see cref="Field.CellValueConverter"/> assigned to the specified out of bounds field are applied to the value returned.</param>
		/// <remarks>
		/// <para class="body">If the <see cref="Field.CellValueConverter"/> has been assigned to the specified field it will be used to 
		/// convert the underlying value returned by the <see cref="Field.GetCellValue"/> method.</para>
		/// </remarks>
		/// <seealso cref="DataRecord.GetCellValue(Field)"/>
		/// <seealso cref="DataRecord.GetCellText"/>
		/// <seealso cref="DataRecord.SetCellValue(Field,object)"/>
		/// <seealso cref="DataRecord.SetCellValue(Field,object,bool)"/>
		/// <seealso cref="Cell.Value"/>
		public object GetCellValue(Field field, bool useConverter)
		{
			if ( field == null )
				throw new ArgumentNullException("Field");

			// The field must belong to this record's layout. A field from another layout throws an
			// ArgumentException.
			if ( field.Owner != this.FieldLayout )
				throw new ArgumentException(Infragistics.Shared.SR.GetString("LE_ArgumentException_28"));

			return field.GetCellValue(this, useConverter);
		}

			#endregion //GetCellValue

			#region SetCellValue

        /// <summary>
		/// Sets the value of the <see cref="Cell"/> associated with the specified <see cref="Field"/> to the specified value without applying any specified
		/// <see cref="Field.CellValueConverter"/>.
		/// </summary>
		/// <param name="field">The <see cref="Field"/>.</param>
		/// <param name="value">The value of the cell.</param>
		/// <remarks>
		/// <para class="body">This method sets the value for a cell by calling the specified <see cref="Field.SetCellValue"/> method without applying the
		/// <see cref="Field.CellValueConverter"/> to the value being assigned. If you would like to apply the conversion provided by the converter use the
		/// <see cref="DataRecord.SetCellValue(Field,object,bool)"/> method.</para>
		/// <para class="body">The method also supports updating the value of any unbound field in a row that has an associated <see cref="DataRecordPresenter"/>. For a complete example see the <b>Unbound Fields > Managing Unbound Field Values</b> topic in Chapter 5 of the documentation.</para>
		/// </remarks>
		/// <seealso cref="DataRecord.GetCellValue(Field,bool)"/>
		/// <seealso cref="DataRecord.GetCellText"/>
		/// <seealso cref="DataRecord.GetCellValue(Field)"/>
		/// <seealso cref="DataRecord.SetCellValue(Field,object,bool)"/>
		/// <seealso cref="Cell.Value"/>
        public void SetCellValue(Field field, object value )
        {
			this.SetCellValue(field, value, false);
        }

		/// <summary>
		/// Sets the value of the <see cref="Cell"/> associated with the <see cref="Field"/> for the specified field name.
		/// </summary>
		/// <param name="field">The <see cref="Field"/>.</param>
		/// <param name="value">The value of the cell.</param>
		/// <param name="useConverter">If true then the conversions handled by the <see cref="Field.CellValueConverter"/> assigned to the specified field are applied to the value being assigned.</param>
		/// <remarks>
		/// <para class="body">If the <see cref="Field.CellValueConverter"/> has been assigned to the specified field it will be used to perform the conversion of the value before it is passed to the <see cref="Field.SetCellValue"/> method.</para>
		/// <para class="note"><b>Note:</b> This method also supports updating the value of any unbound field in a row that has an associated <see cref="DataRecordPresenter"/>. For a complete example see the <b>Unbound Fields > Managing Unbound Field Values</b> topic in Chapter 5 of the documentation.</para>
		/// </remarks>
		/// <seealso cref="DataRecord.GetCellValue(Field,bool)"/>
		/// <seealso cref="DataRecord.GetCellText"/>
		/// <seealso cref="DataRecord.GetCellValue(Field)"/>
		/// <seealso cref="DataRecord.SetCellValue(Field,object)"/>
		/// <seealso cref="Cell.Value"/>
		public void SetCellValue(Field field, object value, bool useConverter )
		{
			if ( field == null )
				throw new ArgumentNullException("Field");

			if ( field.Owner != this.FieldLayout )
				throw new ArgumentException(Infragistics.Shared.SR.GetString("LE_ArgumentException_28"));

			field.SetCellValue(this, value, useConverter );
        }

			#endregion //SetCellValue

			#region GetCellIfAllocated

		/// <summary>
		/// Returns the instance of <see cref="Cell"/> associated with the specified <see cref="Field"/> 
		/// if it has been allocated; otherwise returns null.
		/// </summary>
		/// <param name="field">The <see cref="Field"/>.</param>
		/// <seealso cref="IsCellAllocated(Field)"/>
		/// <seealso cref="Cell"/>
		/// <seealso cref="CellAreaCells"/>
		public Cell GetCellIfAllocated(Field field)
		{
			if (this._cells == null)
				return null;

			return this._cells.GetCellIfAllocated(field);
		}

			#endregion //GetCellIfAllocated

			#region Update

		/// <summary>
		/// Updates this record and commits any changes that have been made to the data contained in this record to the underlying data item.
		/// </summary>
		/// <remarks>
		/// <para class="body">This method causes any changes that have been made to the values of the cells that appear in this record to be
		/// committed to the underlying data item for this record.</para>
		/// <para class="body">Prior to committing the changes the <see cref="DataPresenterBase.RecordUpdating"/> event is raised and the  
		/// <see cref="RecordUpdatingEventArgs.Action"/> property is set to <see cref="RecordUpdatingAction.Update"/>. If the event is cancelled 
		/// either the changes or lost or retained depending on the what value was assigned to the <see cref="RecordUpdatingEventArgs.Action"/> the property
		/// in the event handler or if no value is assign the value defaults to <see cref="RecordUpdatingAction.CancelUpdateRetainChanges"/>.</para>
		/// <para class="body">If the record has not been changed this method simply returns without raising any events.</para>
		/// </remarks>
		public virtual bool Update()
		{
			if (this.IsDataChanged == false)
				return true;

			RecordUpdatingEventArgs e = new RecordUpdatingEventArgs(this);
			this.DataPresenter.RaiseRecordUpdating(e);

			// Any action other than the two cancel actions goes on to commit. The discard action
			// ends by calling CancelUpdate, which raises its own canceling events.
			switch (e.Action)
			{
				case RecordUpdatingAction.CancelUpdateRetainChanges:
					return false;

				case RecordUpdatingAction.CancelUpdateDiscardChanges:
					this.CancelUpdate();
					return false;
			}

			bool updateSucceeded = this.CommitChanges();

			// RecordUpdated is raised only on success. A failed commit leaves the record dirty.
			if (updateSucceeded == true)
				this.DataPresenter.RaiseRecordUpdated(new RecordUpdatedEventArgs(this));

			return updateSucceeded;
		} 

			#endregion //Update

		#endregion //Public Methods

		#region Internal Methods

			#region BeginEdit

		internal void BeginEdit()
		{
			IEditableObject edit = this.DataItem as IEditableObject;

			if (edit != null)
				edit.BeginEdit();

			// This flag marks a pending edit for ProcessPendingChanges, even when the item is not
			// an IEditableObject.
			this._beginEditCalled = true;
		}

			#endregion //BeginEdit

			#region CancelEdit

		internal void CancelEdit()
		{
            // If the cell is in edit mode end it but cancel the edit
            if (this.IsActive)
            {
                Cell cell = this.DataPresenter.ActiveCell;

                if (null != cell && cell.IsInEditMode)
                    cell.EndEditMode(false, true);
            }

            // Both the old item and the add-record state are saved before SetDataItemHelper(null)
            // clears _dataItem. They are needed later to remove the item from the list and to
            // rebuild the add record.
            object oldDataItem = this._dataItem;
			bool isAddRowWithDataItem = this._isAddRecord && this._dataItem != null;
            // This reads DataItem, which can reload the item from the list for a non-add record
            // whose version is stale, so the edit target is the current list entry.
            IEditableObject edit = this.DataItem as IEditableObject;
            // We need to cache the index before we call cancel edit.
            //
            int dataItemIndex = this.DataItemIndex;

            if (isAddRowWithDataItem)
                this.SetDataItemHelper(null);

			if (edit != null)
				edit.CancelEdit();
            // Support canceling the add new for objects that don't
            // implement IEditableObject but whose list implements ICancelAddNew.
            //
            else if (isAddRowWithDataItem)
            {
                System.Collections.IList cv = this.ParentCollection.ParentRecordManager.List;
                System.ComponentModel.ICancelAddNew cancelAddNew = cv as System.ComponentModel.ICancelAddNew;

                if (cancelAddNew != null)
                {
                    // We should not be calling CancelNew on the object with an index of -1.
                    //
                    int index = dataItemIndex;
                    if (index >= 0 && index < cv.Count)
                        cancelAddNew.CancelNew(index);
                }
            }

			if (isAddRowWithDataItem && oldDataItem != null)
			{
                // we should only remove it from the underlying collection if it is added.
                // for objects that implement IEditableObject we'll do this through other
                // notifications.
                // 
                if (null == edit || ParentCollection.SparseArray.Contains(this))
                {
                    IList list = this.ParentCollection.ParentRecordManager.List;

                    if (list != null)
                        list.Remove(oldDataItem);
                }
			}

            // Only the new current add record for this record's field layout needs to be prepared.
            //
			RecordManager rm = this.RecordManager;

            if (isAddRowWithDataItem && rm != null)
            {
                rm.PrepareForNewCurrentAddRecord();
            }

			this._beginEditCalled = false;

			this.InternalSetDataChanged(false);

			// If the record was an add record then the parent record
			// needs its scroll count updated
            if (isAddRowWithDataItem && null != this.ParentRecord)
            {
                this.ParentRecord.DirtyScrollCount();
            }
		}

			#endregion //CancelEdit

			#region CommitChanges

		internal bool CommitChanges()
		{
			// Setting this makes IsSpecialRecord false during the commit, so the add record is
			// treated as a real record while the record manager commits it. The finally block
			// always resets the flag.
			this._isCommittingChanges = true;

            try
            {
                // A false return from CommitRecord ends the method without clearing the dirty
                // state, so the edits are kept for another attempt.
                if (this.ParentCollection.ParentRecordManager.CommitRecord(this) == false)
                    return false;
            }
            catch (Exception ex)
            {
                this._isCommittingChanges = false;
                this.DataPresenter.RaiseDataError(this, null, ex, DataErrorOperation.RecordUpdate, "DataError_UpdateRecord");
                return false;
            }
            finally
            {
                this._isCommittingChanges = false;
            }

            this._beginEditCalled = false;

			// Only an add record that already received a data item through AddNew becomes a
			// regular record. A template add record that was never edited stays an add record.
			bool createNewAddRecord = this._isAddRecord && this._dataItem != null;

			if (createNewAddRecord)
			{
				// Officially clear the add record flag.
				this._isAddRecord = false;

				this.ParentCollection.ParentRecordManager.PrepareForNewCurrentAddRecord();

				// See if any existing expandable child field records need to have their datasource picked up
				if (this.HasExpandableFieldRecords)
				{
					foreach (ExpandableFieldRecord childFieldRecord  in this.ChildRecords)
					{
						RecordManager childRecordManager = childFieldRecord.ChildRecordManager;

						// Child managers created while this was still an add record may have no
						// data source. They are given the committed item's value for the
						// expandable field.
						if (childRecordManager != null && childRecordManager.DataSource == null)
						{
							childRecordManager.DataSource = this.GetCellValue(childFieldRecord.Field, true) as IEnumerable;
						}
					}
				}

				// Notify this record's item count has changed
				this.ParentCollection.ViewableRecords.RecordCollectionSparseArray.NotifyItemScrollCountChanged( this );

				// Update the parent record's scroll count so the newly added
				// data item is taken into account.
                if (null != this.ParentRecord)
                {
                    this.ParentRecord.DirtyScrollCount();
                }

                this.RaisePropertyChangedEvent("IsAddRecord");

                this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
			}

			this.InternalSetDataChanged(false);

			return true;
		} 

			#endregion //CommitChanges

			#region DeleteHelper

        /// <summary>
        /// Used internally to delete this record from its parent collection.
        /// </summary>
		internal void DeleteHelper()
        {
            // A record already detached from its collection is ignored.
            if (this.ParentCollection == null)
                return;

            this.ParentCollection.ParentRecordManager.DeleteRecord(this);
        }

        internal static object GetObjectForRecordComparision(object listObject)
        {
            DataRowView drv = listObject as DataRowView;
            if (null != drv)
                return drv.Row;

            Helpers.EnumerableObjectWrapper enumerableWrapper = listObject as Helpers.EnumerableObjectWrapper;

            if (null != enumerableWrapper)
                return enumerableWrapper.Items;

            return listObject;
        }

			#endregion //DeleteHelper

			#region GetCellClickActionResolved

		/// <summary>
		/// Returns the action taken when a cell of this record in the specified field is clicked.
		/// </summary>
		internal CellClickAction GetCellClickActionResolved( Field field )
		{
			return field.CellClickActionResolved;
		}

			#endregion //GetCellClickActionResolved


        #region InitializeDataItem

        internal void InitializeDataItem(object dataItem, int dataItemIndex)
        {
            this._dataItemIndex = dataItemIndex;
            this.SetDataItemHelper(dataItem);
        }

        #endregion //InitializeDataItem

			#region InternalSetDataChanged

		internal void InternalSetDataChanged(bool value)
		{
			// The since-last-commit flag is tracked separately: it may be set true while
			// _isDataChanged already is, so it is updated on its own before the main flag's change
			// check.
			if (this._isDataChangedSinceLastCommitAttempt != value )
				this._isDataChangedSinceLastCommitAttempt = value;

			if (this._isDataChanged != value )
			{
				this._isDataChanged = value;

				// Reset the dirty flag on the cells.
				if (value == false && this._cells != null)
				{
					for (int i = 0, count = this._cells.Count; i < count; i++)
					{
						if (this._cells.IsCellAllocated(i))
							this._cells[i].InternalSetDataChanged(false);
					}
				}

				this.RaisePropertyChangedEvent("IsDataChanged");
			}
		}

			#endregion //InternalSetDataChanged

			#region InternalSetIsDeleted

		internal void InternalSetIsDeleted()
		{
			// Don't call the overridden property.
			this._isDeleted = true;
		}

			#endregion //InternalSetIsDeleted

            #region IsDataChangedSinceLastCommitAttempt

        internal bool IsDataChangedSinceLastCommitAttempt
        {
            get { return this._isDataChangedSinceLastCommitAttempt; }
            set { this._isDataChangedSinceLastCommitAttempt = value; }
        }

            #endregion //IsDataChangedSincelastCommitAttempt	
            
			#region IsDataItemEqual

        internal bool IsDataItemEqual ( object dataItem )
		{
			// Compares by reference after normalising both sides, so a DataRowView matches its row
			// and a wrapper matches its items.
			return this.DataItemForComparison == GetObjectForRecordComparision(dataItem);
		}

			#endregion //IsDataItemEqual

			#region OnEditValueChanged



        internal void OnEditValueChanged()
        {
            // Only the first change to a clean record does any work here. Later edits while the
            // record is already dirty return without raising events again.
            if (this._isDataChanged == false)
            {
                bool addedNewRecord = false;

                // Raise the RecordAdding event.
                if (this._isAddRecord == true && this._dataItem == null)
                {
                    RecordAddingEventArgs e = new RecordAddingEventArgs(this);
                    this.DataPresenter.RaiseRecordAdding(e);

                    if (e.Cancel == true)
                    {
                        Cell activeCell = this.DataPresenter.ActiveCell;
                        if (activeCell != null && this == activeCell.Record && activeCell.IsInEditMode == true)
                            activeCell.EndEditMode(false, true);

                        return;
                    }

                    RecordManager recordManager = this.ParentCollection.ParentRecordManager;

                    // The item comes from the record manager's AddNew. Values typed into the
                    // template before this point are then copied over from the manager's cache.
                    this.SetDataItemHelper(recordManager.AddNew());

                    //	Ensure that the values in the Cache for this AddRecord are reflected in the actual Record.
                    recordManager.InitializeAddRecordCellValuesFromCache(this);

                    // Instead of removing all of the cached items, just refresh the cells.
                    this.RefreshCellValues();

                    // Reset the Data Version counter to the underlying data version.
                    this._underlyingDataVersion = recordManager.UnderlyingDataVersion;
                    addedNewRecord = true;
                }

                this.InternalSetDataChanged(true);

                // Increment the parent collection scroll count
                if (addedNewRecord)
                {
                    if (null != this.ParentRecord)
                        this.ParentRecord.DirtyScrollCount();

                    this.DataPresenter.RaiseRecordAdded(new RecordAddedEventArgs(this));
                }
            }
        }

			#endregion // OnEditValueChanged

            #region OnIsNestedDataDisplayEnabledChanged

        internal void OnIsNestedDataDisplayEnabledChanged()
        {
            // Collapses first, then updates the scroll count and raises the indicator
            // notifications, so the UI sees a consistent state.
            if (this.IsExpanded && !this.DataPresenter.IsNestedDataDisplayEnabled)
                this.IsExpanded = false;

            this.DirtyScrollCount();
            this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
            this.RaisePropertyChangedEvent("IsExpanded");
        }

            #endregion //OnIsNestedDataDisplayEnabledChanged
            
			#region ProcessPendingChanges



		internal void ProcessPendingChanges(bool discardChanges, bool recursive)
        {
			// If the datarecord has a pending begin edit call to its data item then we need to
			// handle it 
			if (this._beginEditCalled || (this._isAddRecord && this._dataItem != null))
			{
				if (discardChanges)
					this.CancelUpdate();
				else
					this.Update();
			}

			// Now recurse the child records if the recursive flag is specified.
			if (!recursive || !this.HasExpandableFieldRecords)
				return;

			ExpandableFieldRecordCollection childrenFieldRecords = this.ChildRecords;
			RecordManager childRecordManager;

            // Only child records that already exist are visited, so pending changes are processed
            // without forcing lazy child records to be created.
            foreach (ExpandableFieldRecord childRecord in childrenFieldRecords.SparseArray.NonNullItems)
            {
                childRecordManager = childRecord.ChildRecordManager;

                if (null != childRecordManager)
                    childRecordManager.UpdateRecordsWithPendingChanges(discardChanges, true);
            }
        }

			#endregion // ProcessPendingChanges

			#region RefreshCellValue

		internal void RefreshCellValue(string fieldName)
		{
			FieldLayout layout = this.FieldLayout;

			if (null == layout)
				return;

			int fieldIndex = layout.Fields.IndexOf(fieldName);

			if (fieldIndex < 0)
				return;

			Field field = layout.Fields[fieldIndex];

            // Raise the data changed notification first.
            //
            RecordManager recordManager = this.RecordManager;

            if (null != recordManager)
                recordManager.OnDataChanged(null, this, field);

            // now update the cell value presenter - this is done after
            // the data changed notification
            //
            CellValuePresenter cvp = CellValuePresenter.FromRecordAndField(this, field);
            object cellValue = null;

            if (null != cvp)
            {
                cellValue = field.GetCellValue(this, true);
                cvp.Value = cellValue;
            }

            // The field whose change is currently being pushed into the item is skipped, so a
            // notification from that same write does not refresh the cell again.
            if (field != this._ignoreChangeNotificationsForField)
                this.RefreshCellValueHelper(field, cellValue);
		}

        internal void RefreshCellValueHelper(Field field, object cellValue)
        {
            // Expandable fields re-point the child record manager at the new collection. Other
            // bound fields raise value-changed notifications on their cell, and only if that cell
            // has been allocated.
            if (field.IsExpandableByDefault && field.IsExpandableResolved)
            {
                ExpandableFieldRecordCollection 
                    childRecords = this.ChildRecords;

                int index = childRecords.IndexOf(field);
            
                if (index >= 0)
                {
                    ExpandableFieldRecord fieldRecord = childRecords[index];

                    RecordManager childRecordManager = fieldRecord.ChildRecordManager;

                    if (null != childRecordManager)
                    {
                        // Null here means no presenter supplied a value, so the value is read
                        // fresh for the child data source.
                        if (cellValue == null)
                            cellValue = this.GetCellValue(fieldRecord.Field, true);

                        childRecordManager.DataSource = cellValue as IEnumerable;
                    }
                }
            }
            else if (false == field.IsUnbound)
            {
                if (this.IsCellAllocated(field))
                    this.GetCellIfAllocated(field).RaiseValueChangedNotifications();
            }
        }

			#endregion // RefreshCellValue

			#region RefreshCellValues

		internal void RefreshCellValues()
		{
            this.RefreshCellValues(true);
        }

        internal void RefreshCellValues(bool excludeUnboundFields)
        {
            bool hasAssociatedRecordPresenter = null != this.AssociatedRecordPresenter;
            bool hasExpandableFields = false;

            foreach (Field field in this.FieldLayout.Fields)
            {
                if (field.VisibilityResolved != Visibility.Collapsed)
                {
                    if (field.IsExpandableResolved)
                    {
                        if (field.IsExpandableByDefault)
                            hasExpandableFields = true;
                    }
                    else if (false == excludeUnboundFields || false == field is UnboundField)
                    { 
                        if(field != this._ignoreChangeNotificationsForField)
                        {
                            Cell cell = this.GetCellIfAllocated(field);

                            if (null != cell)
                                cell.RaiseValueChangedNotifications();
                        }

                        if (hasAssociatedRecordPresenter)
                        {
                            CellValuePresenter cvp = CellValuePresenter.FromRecordAndField(this,field);

                            if (null != cvp)
                            {
                                // If the editor is in edit mode with a changed value then leave
                                // the cell value presenter alone.
                                //
                                if (!cvp.IsInEditMode || !cvp.Editor.HasValueChanged)
                                    cvp.Value = field.GetCellValue(this, true);
                            }
                        }
                    }
                }
            }

            if (hasExpandableFields)
            {
                if (this.DataPresenter.IsNestedDataDisplayEnabled)
                {
                    foreach (ExpandableFieldRecord fieldRecord in this.ChildRecords)
                    {
                        RecordManager childRecordManager = fieldRecord.ChildRecordManager;

                        if (null != childRecordManager)
                        {
                            childRecordManager.DataSource = fieldRecord.Field.GetCellValue(this, true) as IEnumerable;
                        }
                    }
                }
            }

            // Also make sure we've cleared the size to content manager when applicable.
            //
            // Make sure to do this after the values are set. The ClearSizeToContentManager
            // will force the record to be dirtied but we need to wait until after the value 
            // is set to do that dirtying.
            //
            this.ClearSizeToContentManager(null);
        }

			#endregion // RefreshCellValues

			#region SetDataItemHelper

		private void SetDataItemHelper(object dataItem)
		{
            // When the record already holds a wrapper, a raw enumerable that is the wrapped Items
            // counts as the same item and nothing is done. Any other enumerable is wrapped again,
            // so the record keeps holding a wrapper and never the raw collection.
            if (this._dataItem is Helpers.EnumerableObjectWrapper)
            {
                if (((Helpers.EnumerableObjectWrapper)this._dataItem).Items == dataItem)                    
                    return;

                if (dataItem is IEnumerable && !(dataItem is String))
                    dataItem = new Helpers.EnumerableObjectWrapper(dataItem as IEnumerable);
            }

            if (this._dataItem != dataItem)
            {
				// Notifications go out only when an item is being replaced. The first assignment
				// happens during construction, before any presenter exists. An add record is the
				// exception: getting its first item is a visible change.
				bool raiseNotifications = this._dataItem != null;

                // stop listening to the old data item
                if (raiseNotifications && this._isHookedToDataItemPropertyChangedEvent)
                {
                    this._isHookedToDataItemPropertyChangedEvent = false;
                    PropertyChangedEventManager.RemoveListener(this._dataItem as INotifyPropertyChanged, this, string.Empty);
                }

                this._dataItem = dataItem;

                // Runs after _dataItem is assigned because it decides whether to listen based on
                // the new item.
                this.VerifyDataItemNotifyChangeStatus();

				if (raiseNotifications)
				{
                    // Passes false so unbound fields are refreshed too, since a new item can
                    // change everything shown in the row.
                    this.RefreshCellValues(false);
					this.RaisePropertyChangedEvent("DataItem");

                    RecordManager recordManager = this.RecordManager;

                    if (null != recordManager)
					    recordManager.OnDataChanged(null, this, null);
				}
                else if (this._isAddRecord)
                {
                    this.RaisePropertyChangedEvent("DataItem");
                }
            }

			// Refreshed on every call, even when the item is unchanged, so IsDataItemEqual
			// compares against the current item. A DataRowView compares by its DataRow and a
			// wrapped enumerable by its Items, so two views of one row match.
			this._dataItemForComparison = GetObjectForRecordComparision(dataItem);
        }
          
            #endregion //SetDataItemHelper

            #region RefreshDataItem 

        // When we call setNotifyChildRowsCount on the parent row presenter, it calls
        // this method so we can refresh the records child record count from the 
        // underlying data if possible.
        //
        internal void RefreshDataItem()
        {
            // Only a decrement is needed: any mismatch with the record manager's
            // UnderlyingDataVersion makes the next DataItem read reload the item from the list, so
            // the exact value does not matter.
            this._underlyingDataVersion--;
        }

            #endregion //RefreshDataItem

            #region VerifyDataItemNotifyChangeStatus
            private void VerifyDataItemNotifyChangeStatus()
            {
                bool needsListener = false;
                FieldLayout fl = this.FieldLayout;

                // A listener is needed only when the item raises INotifyPropertyChanged, a
                // presenter is showing the row, there is at least one bound field, and the data
                // source does not already report cell changes itself.
                System.ComponentModel.INotifyPropertyChanged notify = this._dataItem as System.ComponentModel.INotifyPropertyChanged;

                if (null != notify 
                    && null != fl 
                        && null != this.AssociatedRecordPresenter) // make sure row presenter exists
                {
                    // Only listen when there are bound fields and the data source
                    // doesn't raise cell value change events itself.
                    //
                    FieldCollection fields = fl.Fields;

                    if (fields.Count > fields.UnboundFieldsCount)
                    {
                        RecordCollectionBase rc = this.ParentCollection;
                        RecordManager rm = null == rc ? null : rc.ParentRecordManager;

                        if (null != rm && !rm.DataSourceRaisesCellValueChangeEvents)
                            needsListener = true;
                    }
                }

                // The hook state only changes when needed. This keeps AddListener and
                // RemoveListener paired and stops the record from being registered twice on one
                // item.
                if (needsListener == this._isHookedToDataItemPropertyChangedEvent)
                    return;

                this._isHookedToDataItemPropertyChangedEvent = needsListener;

                if (needsListener)
                    PropertyChangedEventManager.AddListener(notify, this, string.Empty);
                else
                    PropertyChangedEventManager.RemoveListener(notify, this, string.Empty);
            }
            #endregion //VerifyDataItemNotifyChangeStatus

		#endregion //Internal Methods	
    
	#endregion //Methods

        #region IWeakEventListener Members

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                PropertyChangedEventArgs pce = e as PropertyChangedEventArgs;

                // e is checked here, but pce is what gets passed on. Any
                // PropertyChangedEventManager event is reported as handled once a record manager
                // is reachable.
                if (null != e)
                {
                    RecordCollectionBase rc = this.ParentCollection;
                    RecordManager rm = null == rc ? null : rc.ParentRecordManager;

                    if (rm != null)
                        rm.OnCellValueChangeNotification(this, pce);
                    return true;
                }
            }

            return false;
        }

        #endregion
    }

	#endregion //DataRecord Class
}
