using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Shared;
using System.ComponentModel;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Identifies a record for a field that contains nested child records.
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// <see cref="ExpandableFieldRecord"/> objects are contained in a <see cref="RecordCollection"/>, and one is created for each
    /// field that has an <see cref="Field.ExpandableFieldRecordExpansionMode"/> that results in <see cref="ExpandableFieldRecord"/>'s being
    /// displayed in the grid. 
    /// </para>
    /// <para class="body">
    /// To retrieve a particular <see cref="ExpandableFieldRecord"/>, see the <see cref="GetFieldRecord(Field)"/> method on the <see cref="RecordCollection"/>.
    /// </para>
    /// <para class="body">
    /// When expanded, the <see cref="ExpandableFieldRecord"/> will contain a nested <see cref="RecordManager"/> and <see cref="RecordCollection"/> of records which actually contain the data.
    /// </para>
    /// <para class="body">
    /// Related Classes: 
    /// <seealso cref="RecordCollection"/>, <seealso cref="RecordManager"/>, <seealso cref="Record"/>, <seealso cref="DataRecord"/>, <seealso cref="UnboundNestedDataRecord"/>
    /// </para>
    /// <para class="body">
    /// Related Enums: <seealso cref="Infragistics.Windows.DataPresenter.RecordType"/>
    /// </para>
    /// </remarks>
	public class ExpandableFieldRecord : Record
	{
		#region Member Variables

		private Field _field;
		private RecordManager _records;
        private bool _isExpandedLastReturned;
        private bool _isExpandedAlwaysLastReturned;

		#endregion // Member Variables

		#region Constructors

		/// <summary>
		/// The base constructor reads field.Owner before the null check below runs, so a null field
		/// fails there with a NullReferenceException rather than the ArgumentNullException.
		/// </summary>
		internal ExpandableFieldRecord( RecordCollectionBase parentCollection, Field field )
			: base( field.Owner, parentCollection )
		{
			if ( null == field )
				throw new ArgumentNullException( "field", SR.GetString( "LE_ArgumentNullException_4" ) );

            _field = field;
            // Copies the field's resolved visibility once at construction; later changes to the
            // field are not picked up here.
            this.Visibility = field.VisibilityResolved;

		}
		#endregion // Constructors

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
				return ChildRecords;
			}
		}

		#endregion //ChildRecordsInternal

		#region CloneAssociatedRecordSettings

		internal override void CloneAssociatedRecordSettings(Record associatedRecord, ReportViewBase reportView)
		{
			base.CloneAssociatedRecordSettings(associatedRecord, reportView);

			ExpandableFieldRecord cloned = associatedRecord as ExpandableFieldRecord;
			if (cloned != null)
			{
				_isExpandedAlwaysLastReturned = cloned._isExpandedAlwaysLastReturned;
				_isExpandedLastReturned = cloned._isExpandedLastReturned;
			}
		}
		
		#endregion //CloneAssociatedRecordSettings

        #region CreateRecordPresenter

        internal override RecordPresenter CreateRecordPresenter()
        {
            return new ExpandableFieldRecordPresenter();
        }
        #endregion //CreateRecordPresenter

		#region Description
		/// <summary>
		/// Returns the description of the ExpandableFieldRecord (read-only).
		/// This value is retrieved by returning header text of the FieldLayout
		/// or by returning the name of the field for
		/// which the record was created
		/// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override string Description
		{
			get
			{
				string desc = base.Description;
				if ( null != desc && desc.Length > 0 )
					return desc;

				if ( null != this.AssociatedField )
				{
					// A caption from the parent's data column takes precedence over the field
					// label, and the label is used only when it is a string; otherwise the field
					// name is the fallback.
					FieldLayout.FieldDescriptor fld = null != this.ParentDataRecord ? this.ParentDataRecord.PropertyDescriptorProvider.GetFieldDescriptor( this.AssociatedField ) : null;

					if ( fld != null && fld.DataColumn != null )
						return fld.DataColumn.Caption;

					if ( this.AssociatedField.Label is string )
						return this.AssociatedField.Label as string;

					return this.AssociatedField.Name;
				}

				return string.Empty;

			}
			set
			{
				base.Description = value;
			}
		}
		#endregion Description

		#region GetAssociatedRecord

        internal override Record GetAssociatedRecord()
		{
			// Matches by field name among the expandable field records of the associated parent
			// data record; null when the parent has no associated data record or no name matches.
			DataRecord parentDataRecord = this.ParentRecord.GetAssociatedRecord() as DataRecord;

			if ( null == parentDataRecord )
				return null;

			// The foreach casts every child to ExpandableFieldRecord, so a child of any other
			// record type throws InvalidCastException.
			foreach ( ExpandableFieldRecord expandableFieldRecord in parentDataRecord.ChildRecords )
			{
				if ( null != expandableFieldRecord )
				{
					if (expandableFieldRecord.Field.Name == this.Field.Name)
						return expandableFieldRecord;
				}
			}

			return null;
		}
		#endregion // GetAssociatedRecord

        #region HasChildrenInternal
        internal override bool HasChildrenInternal
        {
            get
            {
                // Fields that are not expandable by default never create a child record manager,
                // so they report no children without any data being read.
                if (!this.Field.IsExpandableByDefault)
                    return false;

                if (this.ChildRecords.Count > 0)
                    return true;

                ViewableRecordCollection viewableRecords = this.ViewableChildRecords;
                return viewableRecords != null && viewableRecords.Count > 0;
            }
        } 
        #endregion //HasChildrenInternal

        #region HasChildData
        internal override bool HasChildData
        {
            get
            {
                // Return false if expanded and there are no visible child records.
                // Return true only if it needs to fetch the data (may cause a db query to fire).
                // 
                if ( ! this.IsExpanded )
                    return true;

                return this.CheckHasChildData( );
            } 
        }
        #endregion //HasChildData

        #region HasVisibleChildren
        internal override bool HasVisibleChildren
        {
            get
            {
                if (base.HasVisibleChildren)
                    return true;

                ViewableRecordCollection viewableRecords = this.ViewableChildRecords;
                return viewableRecords != null && viewableRecords.Count > 0;
            }
        }
        #endregion //HasVisibleChildren

        #region IsExpanded


        /// <summary>
        /// Gets/sets a value that indicates if the nested data records should be displayed.
        /// </summary>
        public override bool IsExpanded
        {
            get
            {
                bool isExpanded = false; // (initializing variable to avoid compiler warning)

                // A record that cannot expand always reports false, even if base.IsExpanded was
                // set.
                if ( this.CanExpand )
                {
                    if (this.IsExpandedAlways )
                        isExpanded = true;
                    else
                        isExpanded = base.IsExpanded;
                }

                // The getter itself detects a change in the resolved value, such as a switch of
                // expansion mode. It then dirties the scroll count and raises IsExpanded, so
                // reading the property can fire a notification.
                if (isExpanded != _isExpandedLastReturned)
                {
                    _isExpandedLastReturned = isExpanded;
                    this.DirtyScrollCount();
                    base.RaisePropertyChangedEvent("IsExpanded");
                }

                return isExpanded;

            }
            set
            {
                base.IsExpanded = value;
            }
        } 
        #endregion //IsExpanded

        #region OccupiesScrollPosition
        internal override bool OccupiesScrollPosition
        {
            get
            {
                // A collapsed record takes no scroll position no matter what its children hold.
                if ( base.VisibilityResolved == Visibility.Collapsed )
                    return false;

                // This is mostly for performance so that any expandable field records don't have to be generated
                // when we determine the count of records in the collection. Essentially if our values are to be
                // obtained from the child records, this record doesn't occupy a scroll position.
                //
                if (this.IsExpanded && this.Field.IsExpandableByDefault && this.ViewableChildRecords.Count > 0)
                    return false;

                return true;
            }
        } 
        #endregion //OccupiesScrollPosition

        #region RecordType

        /// <summary>
        /// Returns <see cref="Infragistics.Windows.DataPresenter.RecordType.ExpandableFieldRecord"/>.
        /// </summary>
        /// <seealso cref="Infragistics.Windows.DataPresenter.RecordType"/>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override RecordType RecordType
		{
			get { return RecordType.ExpandableFieldRecord; }
		} 
		#endregion RecordType

        #region IsSelectable

        protected internal override bool IsSelectable
        {
            get { return false; }
        }

        #endregion IsSelectable

        #region SortChildren

        internal override void SortChildren()
        {
            if ( this.ChildRecordManager != null )
                this.ChildRecordManager.VerifySort();
        }

        #endregion //SortChildren	

        #region ToString
        /// <summary>
        /// Returns a string description of the object.
        /// </summary>
        /// <returns>A string description, useful for debugging.</returns>
		public override string ToString()
		{
			Field field = this.Field;
			DataRecord rec = this.ParentDataRecord;

			StringBuilder sb = new StringBuilder();

			sb.Append( "ExpandableFieldRecord: " );

			if ( field != null )
				sb.Append( field );

			if ( rec != null )
			{
				sb.Append( ", " );
				sb.Append( rec.ToString() );
			}

			return sb.ToString();
		}
		#endregion //ToString

        #region VerifySortOrderOfChildren

		internal override void VerifySortOrderOfChildren()
		{
			// Skips sorting when the child manager was never created or holds no records, so
			// reading here never forces a load of the child list.
			if ( null == _records || _records.Unsorted.Count < 1 )
				return;

			this.SortChildren();
		}

        #endregion //VerifySortOrderOfChildren

        #region VisibilityResolved


        /// <summary>
        /// For Records returns the resolved visibility of the record which is the Collapsed if 
        /// the Visibility is set to collapsed or if there are no child data records.
        /// For non-record elements, like group-by areas and cell headers, the Visibility if just 
        /// the Visibility.
        /// </summary>
        public override Visibility VisibilityResolved
        {
            get
            {
                Visibility visibility = base.VisibilityResolved;
                if (Visibility.Collapsed == visibility)
                    return visibility;

                // If the child records are hidden because they are
                // in a grouped record then they don't occupy their position
                // in the scroll content and should resolve to collapsed.
                if ( !this.OccupiesScrollPosition && !this.HasChildData)
                    return Visibility.Collapsed;

                return visibility;
            }
        }
        #endregion //VisibilityResolved	

		#endregion // Base Class Overrides
			
        /// <summary>
        /// Returns the <see cref="RecordManager"/> that is responsible for maintaining the child records.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public RecordManager ChildRecordManager
		{
			get
			{
                // Created lazily on first access and only for fields expandable by default, so for
                // other fields this stays null. The data source is the parent's cell value when it
                // is an IEnumerable; otherwise it is null.
                if ( _records == null && this.Field.IsExpandableByDefault )
				{
					_records = new RecordManager( this.DataPresenter, this, _field );
					_records.DataSource = ParentDataRecord.GetCellValue( _field, true ) as IEnumerable;
				}

				return _records;
			}
		}

		/// <summary>
		/// Returns the CurrentList of the child RecordManager.
		/// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public RecordCollectionBase ChildRecords
		{
			get
			{
				RecordManager recordManager = this.ChildRecordManager;

				// Null whenever ChildRecordManager is null, so callers such as HasChildrenInternal
				// rely on the IsExpandableByDefault check coming first.
				return null == recordManager ? null : recordManager.Current;
			}
		}

		/// <summary>
		/// Returns the Field with which this <see cref="ExpandableFieldRecord"/> is associated.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Field Field
		{
			get { return _field; }
		}

        internal bool IsExpandedAlways
        {
            get
            {
                bool isExpandedAlways = false;
                switch (this.Field.ExpandableFieldRecordExpansionModeResolved)
                {
                    case ExpandableFieldRecordExpansionMode.ExpandAlways:
                        isExpandedAlways = true;
                        break;
                    case ExpandableFieldRecordExpansionMode.ShowExpansionIndicatorIfSiblingsExist:
                        // With this mode a lone child of the parent, or none, is expanded for good
                        // and shows no indicator. Two or more siblings leave it user-controlled.
                        if (this.ParentDataRecord.ChildRecords.Count < 2)
                            isExpandedAlways = true;
                        break;
                    default:
                    case ExpandableFieldRecordExpansionMode.ShowExpansionIndicatorIfChildrenExist:
                        break;
                }

                // As with IsExpanded, a change is detected on read, and it raises
                // ExpansionIndicatorVisibility rather than the property's own name.
                if (isExpandedAlways != _isExpandedAlwaysLastReturned)
                {
                    _isExpandedAlwaysLastReturned = isExpandedAlways;
                    this.DirtyScrollCount();
                    this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
                }

                return isExpandedAlways;
            }
        }

        internal bool CheckHasChildData()
        {
            if (!this.Field.IsExpandableByDefault)
            {
                // For fields that are not expandable by default, child data means a cell value
                // other than null or DBNull; no child records are created.
                object val = this.ParentDataRecord.GetCellValue(this.Field, true);
                // If the property contains DBNull then we don't want to show the "+" indicator
                // just because the value is not null.
                //
                return null != val && !(val is DBNull);
            }

            return this.HasVisibleChildren;
        }

    }
}
