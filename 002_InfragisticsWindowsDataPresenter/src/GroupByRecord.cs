using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Shared;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Identifies a record used to separate a collection of records before and after an ordered field value changes.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// <see cref="GroupByRecord"/> objects are contained in a <see cref="RecordCollection"/>, and one is created for each unique value encountered for the field to which a sort direction has been
    /// applied. Because multiple fields can have sort directions applied, records may contain multiple levels of record collections.
    /// </para>
    /// <para class="body">
    /// For example, consider a collection of employee records and sorting applied against the Country field; in this case an individual <see cref="GroupByRecord"/>
    /// will be created for each unique country encountered, and if sorting is also applied against the Region field, a <see cref="RecordCollection"/> containing a <see cref="GroupByRecord"/>
    /// for each unique region would be created for each country.
    /// </para>
    /// <para class="body">
    /// Note: when group-by columns are hidden, all of the group-by records which would have originated from that field to which those columns belong will originate from a field which remains visible instead. 
    /// For example, if a data set is ordered by Country, Region and City, the outer-most <see cref="RecordCollection"/> will normally contain group-by records with distinct countries, and for each one of those group-by records,
    /// individual group-by records would identify regions within that country. The same would work for cities within each region. If however, both the Country and Region columns were hidden, then the three rows 
    /// in the outer-most collection would identify the City from each country/region, rather than the country (since the country field is hidden). Likewise, each <see cref="RecordCollection"/> within these 
    /// three rows would contain group-by records that identified remaining unique regions. The only way to prevent this is to remove the unwanted fields from the ordering.
    /// </para>
    /// <para class="body">
    /// To retrieve a specific <see cref="GroupByRecord"/>, see the <see cref="GetGroupByRecordFromCollection(RecordCollectionBase,object)"/> method on the <see cref="RecordCollection"/>.
    /// </para>
    /// <para class="body">
    /// Related Classes: 
    /// <seealso cref="RecordCollection"/>, <seealso cref="Record"/>, <seealso cref="DataRecord"/>
    /// </para>
    /// <para class="body">
    /// Related Enums: <seealso cref="Infragistics.Windows.DataPresenter.RecordType"/>
    /// </para>
    /// </remarks>
	public class GroupByRecord : Record
	{
		#region Base Class Overrides
		
		#region AssociatedField
		internal override Field AssociatedField
		{
			get
			{
				return _field;
			}
		}
		#endregion //AssociatedField

		#region ChildRecordsInternal

		internal override RecordCollectionBase ChildRecordsInternal
		{
			get
			{
				return this.ChildRecords;
			}
		}
		#endregion //ChildRecordsInternal
		
		#region CreateRecordPresenter

        internal override RecordPresenter CreateRecordPresenter()
        {
            return new GroupByRecordPresenter();
        }

        #endregion //CreateRecordPresenter

		#region Description

		/// <summary>
		/// Returns the description of the GroupbyRecord (read-only). This value is retrieved by combining the value of the field value with information pertaining to the number of records contained in the GroupByRecord.
		/// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override string Description
		{
			get
			{
				// Reads the description without summary text. DescriptionWithSummaries adds that
				// text when the layout uses Text mode.
				return GetDescriptionWithoutSummariesHelper();
			}
			set
			{
				base.Description = value;
				// The cached summary description is based on the old description, so it must be
				// dropped when the description is set.
				DirtyDescriptionWithSummaries();
			}
		}

		/// <summary>
		/// Gets the <see cref="GroupByRecord.Description"/> plus any applicable summaries.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// The <b>DescriptionWithSummaries</b> concatenates the text of any Summaries applicable for this 
		/// level to the GroupByRecord's <see cref="Record.Description"/>.</p>
		/// <p class="body">Note: this property will only contain any Summary information if the applicable 
		/// <b>FieldLayout.GroupBySummaryDisplayMode</b> is set to <b>Text</b>.</p>
		/// </remarks>
		public string DescriptionWithSummaries
		{
			get 
			{ 
				string temp = GetDescriptionWithSummaries();

				if (temp != _cachedDescriptionWithSummaries)
				{
					// Only fire notification if the item has already been cached
					bool shouldFireNotification = null != _cachedDescriptionWithSummaries;

					_cachedDescriptionWithSummaries = temp;

					if ( shouldFireNotification )
						this.RaisePropertyChangedEvent("DescriptionWithSummaries");
				}

				return _cachedDescriptionWithSummaries;
			}
		}

		internal void DirtyDescriptionWithSummaries()
		{
			// Clearing the cache makes the next read rebuild the text and treat it as a first
			// fill, so it raises nothing. This method raises the change itself instead.
			_cachedDescriptionWithSummaries = null;

			this.RaisePropertyChangedEvent("DescriptionWithSummaries");
		}

		#endregion //Description

		#region GetAssociatedRecord
		internal override Record GetAssociatedRecord()
		{
			return this.ParentCollection.ParentRecordManager.GetAssociatedRecordInternal( this ) ;
		}
		#endregion //GetAssociatedRecord

        #region HasChildrenInternal
        internal override bool HasChildrenInternal
        {
            get
            {
                // Always return true because group-by records should always have
                // child records.
                return true;
            }
        } 
        #endregion //HasChildrenInternal

        #region RecordType
		/// <summary>
		/// For group-by rows, returns one of the following RecordType values:
		/// RecordType.GroupByField to identify a group-by row that has a field value, or
		/// RecordType.GroupByFieldLayout to identify a group-by row that organizes records
		/// according to their FieldLayouts in the case where there are multiple FieldLayouts
        /// in a grid and there are no sorting or grouping fields for all of the FieldLayouts.
		/// </summary>
		/// <seealso cref="Infragistics.Windows.DataPresenter.RecordType"/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override RecordType RecordType
		{
			get
			{
				// A record with no field groups by field layout; the layout constructor leaves
				// _field null.
				if ( null == _field )
					return RecordType.GroupByFieldLayout;
                else
                    return RecordType.GroupByField;
			}
		} 
		#endregion RecordType

		#region SortChildren

		internal override void SortChildren()
		{
			if ( null == _records )
				return;

			// The records won't be verified until they are needed, but
			// we should still recursively reset the flag since the items
			// may be beyond the levels that are currently in sync.
			_records.VerifySortOrder( true ); 
		}

		#endregion //SortChildren	

		#region ToString
		/// <summary>
		/// Returns a string description of the instance.
		/// </summary>
		/// <returns>A string description of the object.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append( "GroupByRecord: " );
			sb.Append( this.Description );

			return sb.ToString();
		}
		#endregion //ToString	
    

		#region VerifySortOrderOfChildren

		internal override void VerifySortOrderOfChildren()
		{
			// If there is no _field then this is a group by record
			// organized by layouts, so just return.
			if ( null == _field )
				return;

			// See if there are any children first, so we don't cause them to be loaded
			if ( !this.HasChildrenInternal )
				return;

			this.SortChildren();
		}

		#endregion //VerifySortOrderOfChildren	

		#endregion // Base Class Overrides

		#region Public Properties

		/// <summary>
		/// Returns the child records of this record.
		/// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public RecordCollection ChildRecords
		{
			get
			{
				if ( null == _records )
					_records = new RecordCollection( this, this.ParentCollection.ParentRecordManager, this.FieldLayout );

				return _records;
			}
		}

		/// <summary>
		/// Returns the Field to which this GroupByRecord pertains.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Field GroupByField
		{
			get { return _field; }
		}

		/// <summary>
		/// Returns the value common to all records from this GroupByRecord.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public object Value
		{
			get { return _commonValue; }
		}

		#endregion //Public Properties
	
		#region Internal Properties

		internal Infragistics.Shared.DynamicResourceString DynamicDesriptionString
		{
			get { return _dynamicDesriptionString; }
			set 
			{
				if (value != _dynamicDesriptionString )
				{
					_dynamicDesriptionString = value; 
					// Description depends on this string, so both Description and the summary text
					// are re-notified.
					this.RaisePropertyChangedEvent( "Description" ); 

					this.DirtyDescriptionWithSummaries();
				}
			}
		}

		#endregion //Internal Properties
    
		#region Methods

		#region Private Methods

		private bool DoesRecordMatchGroupHelper( DataRecord rec, IGroupByEvaluator evaluator )
		{
			// First check for proper FieldLayout.
			if ( this.FieldLayout != rec.FieldLayout )
				return false;

			// If there is no associated data field then all records match since
			// the GroupByRecord is just a place holder.
			if ( RecordType.GroupByFieldLayout == this.RecordType )
				return true;

			// Match based on the underlying field.
			Field field = _field;

			// NOTE: This is not entirely correct, doesn't check for multiple fields in IGroupByEvaluator,
			// but using this at the moment so that we have backward compat for the time being.
			if ( null != evaluator )
				return evaluator.DoesGroupContainRecord( this, rec );

			// If default comparer was specified in sorting then use that because we use the 
			// sorting comparer to determine groups during or off the heap. In addition, if 
			// comparer was specified, we may be using the type coercion as well. If the
			// custom comparer uses the display char interface then we may have special
			// comparison like ignoring case etc...
			// 
			System.Collections.IComparer comparer = field.SortComparerResolved;
			// With a sort comparer, the test compares against the first descendant data record,
			// not the stored common value. This keeps the test consistent with how the groups were
			// formed. If there are no children, it falls through to the value comparison.
			if ( null != comparer )
			{
				DataRecord firstDataRecord = this.FindFirstDataRecord( );
				if ( null != firstDataRecord )
				{
					return 0 == comparer.Compare( firstDataRecord.GetCellValue( field, true ), rec.GetCellValue( field, true ) );
				}
			}

			object myVal = this.Value;

			object recVal = rec.GetCellValue( field, true );

			// If the values are null then just do a simple == test.
			// 
			if ( null == myVal )
				return null == recVal;

			if ( null == recVal )
				return false;

			// Use the default comparison since we don't want to cause type coercion and we don't
			// want to take case sensitivity into account since distinct grouping needs to be done 
			// on exactly the data in the field.
			//
			return 0 == RecordManager.RecordsSortComparer.DefaultCompare( myVal, recVal, false, field ) ;
		}

		internal bool DoesRecordMatchGroup( DataRecord rec, bool recursive, IGroupByEvaluator evaluator )
		{
			if ( !this.DoesRecordMatchGroupHelper( rec, evaluator ) )
				return false;

			if ( recursive )
			{
				GroupByRecord parentGroupByRecord = this.ParentRecord as GroupByRecord;
				// Parent groups are checked through the single-argument overload, so each level
				// resolves its own field's evaluator instead of reusing this level's.
				if ( null != parentGroupByRecord )
					return parentGroupByRecord.DoesRecordMatchGroup( rec );
			}

			return true;
		}

		internal bool DoesRecordMatchGroup( DataRecord rec )
		{
			Field field = _field;

			return this.DoesRecordMatchGroup( rec, true, null != field ? field.GroupByEvaluatorResolved : null );
		}

		internal DataRecord FindFirstDataRecord()
		{
			// Descends through nested group records down to the first data record; returns null
			// when any level on the way is empty.
			if (this.ChildRecords.Count < 1)
				return null;

			Record rec = this.ChildRecords[0];

			GroupByRecord groupByRecord = rec as GroupByRecord;

			return groupByRecord != null
				? groupByRecord.FindFirstDataRecord()	
				: rec as DataRecord;
		}

		private string GetDescriptionWithoutSummariesHelper()
		{
			string desc = base.Description;

			if ( null != desc && desc.Length > 0 )
				return desc;

			// A precedence chain: an explicit description comes first, then the dynamic resource
			// string, then the formatted value with its count.
			if ( null != this._dynamicDesriptionString )
				return this._dynamicDesriptionString.Value;

			// Use the converter culture for formatting the description.
			// 
			CultureInfo culture = this.DataPresenter.DefaultConverterCulture;

			object value = null;

			switch ( this.RecordType )
			{
				case RecordType.GroupByFieldLayout:
					// The Layout.Description has to use the current culture
					//
					value = this.FieldLayout.Description;
					break;

				case RecordType.GroupByField:
				{
					// A null common value shows a localized null literal, so a null-value group
					// still gets a description.
					if ( null != _commonValue )
						value = _commonValue;
					else
					{
						// The null literal is built with the converter culture. The layout
						// description above is not reformatted with that culture.
						value = SR.GetString( culture, "GroupByDescription_NullValue_Literal" );
					}
					
					break;
				}
			}

			string descString;
			int childCount;
			string desc2;
			if ( null != value )
			{
				// Counts direct children, which may be nested group records rather than data
				// records. For example, 3 sub-groups give a count of 3.
				childCount = ChildRecords.Count;

				// The resource string is picked for exactly one child versus any other count,
				// including zero.
				if (childCount == 1)
				{
					descString = SR.GetString( culture, "GroupByDescription_Format_OneChild" );
				}
				else
				{
					descString = SR.GetString( culture, "GroupByDescription_Format_NotOneChild" );
				}

				try
				{
					// {0} is the value and {1} the child count, formatted with the converter
					// culture.
					desc2 = string.Format( culture, descString, value, childCount );
				}
				catch (FormatException)
				{
					// A resource string that does not fit the format arguments is shown as it is
					// rather than throwing.
					desc2 = descString;
				}
			}
			else
				return string.Empty;

			return desc2;

		}

		internal string GetDescriptionWithSummaries()
		{
			string returnValue = this.Description;		// cache value in local var
			FieldLayout layout = this.FieldLayout;
			if ( layout != null && GroupBySummaryDisplayMode.Text == layout.GroupBySummaryDisplayModeResolved )
			{
				// Summary text is appended only when the resolved GroupBySummaryDisplayMode is
				// Text. For example, "X (3 items)" becomes "X (3 items) Total 42" (the format
				// itself comes from resources).
				string summaryText = this.GetSummariesText(", ");
				if (!string.IsNullOrEmpty(summaryText))
					returnValue += " " +  summaryText;
			}

			return returnValue;
		}

		internal IEnumerable<SummaryResult> GetSummaryResults()
		{
			RecordCollection recs = this.ChildRecords;

			SummaryResultCollection summaryResults = recs != null ? recs.SummaryResults : null;

			if (summaryResults == null)
				return null;

			// Keeps only the summary results meant to show inside group-by records.
			return SummaryDisplayAreaContext.InGroupByRecordsSummariesContext.Filter(summaryResults);
		}

		internal string GetSummariesText(string separator)
		{
			IEnumerable resultsEnumerable = GetSummaryResults();

			if (resultsEnumerable != null)
			{
				StringBuilder builder = null;

				foreach (SummaryResult result in resultsEnumerable)
				{
					string text = result.DisplayText;
					Field field = result.SourceField;

					// Results with no source field or empty text are skipped, and separators go
					// only between items that are added.
					if (field != null && !string.IsNullOrEmpty(text))
					{
						if (builder == null)
						{
							builder = new StringBuilder();
						}
						else
						{
							builder.Append(separator);
						}

						// Each entry reads "label text". The label falls back to the field name
						// when it does not resolve to text.
						string label = GridUtilities.ToString(field.Label, field.Name);

						builder.Append(label).Append(" ").Append(text);
					}
				}

				if (builder != null)
				{
					// We should not have embedded carriage returns or newlines here since 
					// we're building a single string to be displayed
					//
					builder.Replace("\r\n", " ");
					builder.Replace('\n', ' ');
					builder.Replace('\r', ' ');
					return builder.ToString();
				}
			}

			// Returns null, not an empty string, when there are no results or none produce text.
			return null;
		}

		// Crawls the data records rather than the children which may be another groupby record.
		//
		internal DataRecord GetFirstDescendantDataRecord()
		{
			if (ChildRecords.Count == 0)
				return null;

			Record firstRec = ChildRecords[0];

			if (firstRec is DataRecord)
				return (DataRecord)firstRec;

			GroupByRecord childRec = firstRec as GroupByRecord;
			if (childRec != null)
				return childRec.GetFirstDescendantDataRecord();

			return null;
		}

		internal bool HasSummaryResults()
		{
			return GridUtilities.HasItems( this.GetSummaryResults() );
		}

		internal void InitializeCommonValue( object commonValue )
		{
			_commonValue = commonValue;
		}

		internal void OnGroupingChanged()
		{
			// Used only for computed descriptions, because a dynamic string does not depend on
			// grouping. It is skipped when nobody is listening.
			if (_dynamicDesriptionString == null && this.HasListeners)
			{
				this.RaisePropertyChangedEvent("Description");
				this.DirtyDescriptionWithSummaries();
			}
		}
		
		#endregion //Private Methods

		#endregion //Methods

		#region Constructor

		internal GroupByRecord( Field field, RecordCollectionBase parentCollection, object commonValue )
			: base ( field.Owner, parentCollection )
		{
			_field = field;
			_commonValue = commonValue;
		}

		// Added a constructor that does not require common value. This is so that we can
		// create group-by records organized by layouts.
		//
		internal GroupByRecord( FieldLayout layout, RecordCollectionBase parentCollection ) 
			: base ( layout, parentCollection )
		{
			// For a group by layout, the layout itself acts as the common value, and _field stays
			// null.
			_commonValue = layout;
		}

		#endregion //Constructor

		#region Member Variables

		private object _commonValue;
		private Field _field;
		private RecordCollection _records;

		private Infragistics.Shared.DynamicResourceString _dynamicDesriptionString;

		string _cachedDescriptionWithSummaries;

		#endregion //Member Variables
	}
}
