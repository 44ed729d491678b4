#region Using directives

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Licensing;
using System.Windows.Markup.Primitives;
using Infragistics.Windows.Controls;

using Infragistics.Windows.Selection;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Scrolling;
using System.Windows.Automation.Provider;
using Infragistics.Windows.Editors;
using Infragistics.Shared;
using Infragistics.Windows.Input;
using Infragistics.Windows.Helpers;

#endregion // Using directives

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class

	/// <summary>
	/// Base class for DataPresenters. (Infragistics.Windows.DataPresenter.DataPresenterBase)
	/// </summary>
    public abstract partial class DataPresenterBase : IGControlBase,
        IResizeHost,
        ISelectionHost,
        ICommandHost,
        IDeferredScrollHost,
        IViewPanelInfo,
        IEmbeddedVisualPaginatorFactory
    {
		#region Private Members

		#region RangeSelectionEvaluator class

		// Created this to support determining inclusion within a range selection in the context of
		// grid view or db layout. This could have been done as a simple helper method but we pull
		// in a lot of data that we have to repeatedly query for the enumeration so encapsulating
		// it in a class simplifies the code a little.
		//
		private partial class RangeSelectionEvaluator
		{
			#region Methods

			#region Internal Methods

			/// <summary>
			/// Returns whether a cell lies in the range from the pivot cell to the end-of-range
			/// cell. Null arguments, or a missing pivot or end cell, give false. Snaking runs the
			/// range record by record in selection order; otherwise it is a block of records
			/// crossed with a block of fields.
			/// </summary>
			internal bool IsCellInRange(Record record, Field field, bool excludePivot, bool excludeEndRange)
			{
				// regardless of snaking, the pivot and end counts should be included
				if (null == record || null == field ||
					null == _pivotCell || null == _endOfRangeCell)
					return false;

				// The pivot and end cells are matched before the visibility test. They follow the
				// exclude flags even when their field is hidden or expandable. IsFieldInRange
				// tests visibility first instead.
				if (field == _pivotCell.Field && record == _pivotCell.Record)
					return !excludePivot;

				if (field == _endOfRangeCell.Field && record == _endOfRangeCell.Record)
					return !excludeEndRange;

				// cells only exist for fields that are visible in non-card view
				if (field.VisibilityResolved != Visibility.Visible || field.IsExpandableResolved)
					return false;

				// In snaking mode the pivot and end records are excluded here. recordInRange is
				// then true only for records strictly between them, and every visible cell of such
				// a record is in range. The two end records are narrowed by field position below.
				// Without snaking, the end records are included and every cell is limited by
				// field.
				bool recordInRange = this.IsRecordInRange(record, _snaking, _snaking);

				if (_snaking)
				{
					if (recordInRange)
						return true;

					// only if the pivot and end of range are in the same record
					if (_pivotRecord == _endOfRangeRecord)
						return _pivotRecord == record && this.IsFieldInRange(field, false, false);

					// lets just get this out of the way since its really degenerative
					if (_pivotRecord != record && _endOfRangeRecord != record)
						return false;

					// now determine whether its a field that's in between the pivot and end of range
					// fields for the record
					Field.FieldGridPosition testPosition = field.GridPosition;

					// Break this out so we can just flip the comparison operator from less equal than
					// to greater than or equal to.
					//
					int coefficient = _isPivotLessThanEnd ? -1 : 1;
					int compared;

					// could flipping the greater equal to less equal (i.e. coefficient * -1)
					if (_pivotRecord == record)
					{
						// coefficient decides which sign test applies. In the pivot record, with
						// the pivot before the end, it becomes 1, so a cell counts when
						// CompareFieldPositions(pivot, test) >= 0. In the end record it stays -1,
						// so the test is CompareFieldPositions(end, test) <= 0. When the end comes
						// before the pivot, both signs swap.
						coefficient *= -1;
						compared = CompareFieldPositions(ref _pivotFieldPosition, ref testPosition);
					}
					else
					{
						compared = CompareFieldPositions(ref _endOfRangeFieldPosition, ref testPosition);
					}

					return coefficient >= 0
						? compared >= 0
						: compared <= 0;
				}
				else
				{
					if (false == recordInRange)
						return false;

					// if the pivot and end of range are in the same record or the region is not grid view
					// then all the fields would be in the range.
					if (_pivotRecord == _endOfRangeRecord || false == _isGridView)
						return IsFieldInRange(field, false, false);

					// each record contains cells from the grid view so we need to ensure the cell given
					// is within the rectangular slice of cells in that record
					return this.IsPositionInRectangularCellSlice(record, field); 
				}
			}

			internal bool IsFieldInRange(Field field, bool excludePivot, bool excludeEndRange)
			{
				// Null, hidden and expandable fields are never in range, even as the pivot or end
				// field, because these checks come before the endpoint checks.
				if (null == field)
					return false;

				// fields that are not visible do not exist without any other element
				if (field.VisibilityResolved != Visibility.Visible || field.IsExpandableResolved)
					return false;

				// handle whether the field is one of the end points of the selection
				if (field == _pivotField)
					return false == excludePivot;

				if (field == _endOfRangeField)
					return false == excludeEndRange;

				Field.FieldGridPosition testField = field.GridPosition;

				// Snaking treats fields as a span rather than a rectangle. If pivot and end
				// compare equal, only fields comparing equal to the pivot count. Otherwise a field
				// counts when it lies between them, inclusive on both ends.
				if (_snaking)
				{
					int comparedPivotEnd = CompareFieldPositions(ref _pivotFieldPosition, ref _endOfRangeFieldPosition);
					int comparedPivotTest = CompareFieldPositions(ref _pivotFieldPosition, ref testField);

					if (0 == comparedPivotEnd)
					{
						// same column, just determine based on relation to the pivot column
						return 0 == comparedPivotTest;
					}
					else
					{
						int comparedEndTest = CompareFieldPositions(ref _endOfRangeFieldPosition, ref testField);

						if (comparedPivotEnd > 0)
						{
							// return true if the field >= pivot and <= end
							return comparedPivotTest >= 0 && comparedEndTest <= 0;
						}
						else
						{
							// return true if the field is <= pivot and >= end
							return comparedPivotTest <= 0 && comparedEndTest >= 0;
						}
					}
				}
				else
				{
					// just compare the bounding rectangle defined by the pivot and end points
					return IsPositionInFieldRectangle(ref _pivotFieldPosition,
						ref _endOfRangeFieldPosition, ref testField);
				}
			}

			internal bool IsRecordInRange(Record record, bool excludePivot, bool excludeEndRange)
			{
				if (null == record)
					return false;

				if (record == _pivotRecord)
					return false == excludePivot;

				if (record == _endOfRangeRecord)
					return false == excludeEndRange;

				// the overall selection position will allow you to compare whether one record
				// is before or after another record in the view
				long testRecordPosition = record.OverallSelectionPosition;

				// Endpoints were matched by reference above, so these comparisons are strict.
				// Example: with pivot position 3 and end 7, records 4, 5 and 6 pass here, and 3
				// and 7 depend on the exclude flags. With pivot 7 and end 3, the second branch
				// gives the same records.
				return _isPivotLessThanEnd 
					? _pivotRecordPosition < testRecordPosition && testRecordPosition < _endOfRangeRecordPosition
					: _endOfRangeRecordPosition < testRecordPosition && testRecordPosition < _pivotRecordPosition;
			}

			#endregion // Internal Methods

			#region Private Methods

			/// <summary>
			/// Caches the positions, direction and grid-view flag that every range test reads. A
			/// pivot or end that changes afterwards is not seen until this runs again. Positions
			/// stay unset when their field or record is null, hence the null checks below.
			/// </summary>
			private void Initialize()
			{
				bool differentRecords = false;
				FieldLayout layout = null;

				if (null != _endOfRangeField)
					_endOfRangeFieldPosition = _endOfRangeField.GridPosition;

				if (null != _pivotField)
				{
					_pivotFieldPosition = _pivotField.GridPosition;
					layout = _pivotField.Owner;
				}

				// see if the records are different upfront so far as snaking is concerned
				if (null != _endOfRangeRecord)
					_endOfRangeRecordPosition = _endOfRangeRecord.OverallSelectionPosition;

				if (null != _pivotRecord)
				{
					_pivotRecordPosition = _pivotRecord.OverallSelectionPosition;
					differentRecords = _pivotRecord != _endOfRangeRecord;
					// This is assigned after the field's owner. When a pivot record exists, its
					// FieldLayout decides which layout the grid-view check uses.
					layout = _pivotRecord.FieldLayout;
				}

				// The direction comes from record positions when the endpoints are different
				// records. Otherwise (same record, or no pivot record) it comes from the field
				// rows. Equal positions or rows count as pivot before end, e.g. pivot row 2 and
				// end row 2 give true. This method only ever sets _isPivotLessThanEnd to true,
				// never back to false.
				if (differentRecords)
				{
					if (_pivotRecordPosition <= _endOfRangeRecordPosition)
						_isPivotLessThanEnd = true;
				}
				else
				{
					if (null != _pivotFieldPosition && null != _endOfRangeFieldPosition &&
						_pivotFieldPosition.Row <= _endOfRangeFieldPosition.Row)
						_isPivotLessThanEnd = true;
				}

				// see whether it's in a grid view (which will save us some time later for this case)
				if (null != layout)
				{
					FieldLayoutTemplateGenerator generator = layout.StyleGenerator;

					if (null != generator)
					{
						// Orientation is recorded for any generator, but _isGridView is set only
						// when cells use CellPresentation.Presenter. Without a layout or
						// generator, both are left as they were.
						_gridViewOrientation = generator.LogicalOrientation;

						// we only care about the grid view orientation if its in grid view
						if (CellPresentation.Presenter == generator.CellPresentation)
							_isGridView = true;
					}
				}
			}

			#endregion // Private Methods

			#endregion // Methods
		} 

		#endregion // RangeSelectionEvaluator class
    
		#region DrillDownStackItem class

		/// <summary>
		/// All five values are fixed at construction. The offset is a Point, so it is held as a
		/// copy.
		/// </summary>
		private class DrillDownStackItem
		{
			// class stores information needed in reversing the drill down
			private RecordListControl _recordListControl;
			private Point _recordListControlOffset;
			private Record _expandedRecord;
			private RecordPresenter _recordPresenter;
			private FrameworkElement _container;

			#region Constructor

			internal DrillDownStackItem(RecordListControl recordListControl, Point recordListControlOffset, Record expandedRecord, RecordPresenter recordPresenter, FrameworkElement container)
			{
				_recordListControl = recordListControl;
				_recordListControlOffset = recordListControlOffset;
				_expandedRecord = expandedRecord;
				_recordPresenter = recordPresenter;
				_container = container;
			}

			#endregion //Constructor

			#region Properties

			#region Container

			internal FrameworkElement Container
			{
				get { return _container; }
			}

			#endregion //Container

			#region ExpandedRecord

			internal Record ExpandedRecord
			{
				get { return _expandedRecord; }
			}

			#endregion //ExpandedRecord

			#region RecordPresenter
			internal RecordPresenter RecordPresenter
			{
				get { return _recordPresenter; }
			}
			#endregion //RecordPresenter

			#region RecordListControl

			internal RecordListControl RecordListControl
			{
				get { return _recordListControl; }
			}

			#endregion //RecordListControl

			#region RecordListControlOffset

			internal Point RecordListControlOffset
			{
				get { return _recordListControlOffset; }
			}

			#endregion //RecordListControlOffset
        
			#endregion //Properties
		} 

		#endregion // DrillDownStackItem class

		#region DrillActionItem class

		/// <summary>
		/// Immutable pairing of a record with an Expand flag, both fixed at construction.
		/// </summary>
		private class DrillActionItem
		{
			private bool _expand;
			private Record _record;

			internal DrillActionItem(bool expand, Record record)
			{
				_expand = expand;
				_record = record;
			}

			internal bool Expand { get { return _expand; } }
			internal Record Record { get { return _record; } }
		} 

		#endregion // DrillActionItem class

		#region ListBoxPanelSettings class

		private class ListBoxPanelSettings
		{
			internal Panel Panel;
			internal int LayoutVersion = -1;
		} 

		#endregion // ListBoxPanelSettings class

		#endregion // Private Members

		#region Public Nested Types

		#region SelectedItemHolder

        /// <summary>
        /// Selection holder class for <see cref="DataPresenterBase"/>. (Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder)
        /// </summary>
        /// <remarks>
        /// <p class="body">Note, in the <see cref="DataPresenterBase.SelectedItems">DataPresenterBase.SelectedItems</see> property there was a deliberate choice made to create an extra level of indirection in the accessing of item collections. This was done to increase the performance of selection, as it allowed for overridden properties to be checked as little as possible when selection was done.</p>
        /// </remarks>
        /// <seealso cref="DataPresenterBase.SelectedItems"/>
        /// <seealso cref="SelectedCellCollection"/>
        /// <seealso cref="SelectedFieldCollection"/>
        /// <seealso cref="SelectedRecordCollection"/>
		public class SelectedItemHolder : PropertyChangeNotifier, System.Collections.Generic.IEnumerable<ISelectableItem>
		{
            #region Member Variables

            private DataPresenterBase _dp;
			private SelectedCellCollection		_cells;
			private SelectedFieldCollection		_fields;
			private SelectedRecordCollection	_records;

			#endregion //Member Variables

            #region Constructor
            internal SelectedItemHolder( DataPresenterBase dp )
            {
                _dp = dp;
            }
            #endregion //Constructor

            #region Properties

            #region DataPresenter

            /// <summary>
            ///  Returns the <see cref="DataPresenterBase"/> instance. (Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder.DataPresenter)
            /// </summary>
            public DataPresenterBase DataPresenter
            {
                get { return _dp; }
            }
            #endregion //DataPresenter

            #region Cells
            /// <summary>
            /// Cells that are currently selected. Note, this property will always return a valid <see cref="SelectedCellCollection"/> that represents the cells currently selected. (Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder.Cells)
            /// </summary>
            /// <seealso cref="DataPresenterBase.SelectedItems"/>
            /// <seealso cref="SelectedCellCollection"/>
            public SelectedCellCollection Cells
            {
                get
                {
                    // Created on first access with this holder as owner, so the getter never
                    // returns null. Internal members read _cells directly so they do not create
                    // it.
                    if ( this._cells == null )
                    {
                        this._cells = new SelectedCellCollection( this._dp );
                        this._cells.Initialize( this );
                    }

                    return this._cells;
                }
            }
            #endregion Cells

            #region Fields
            /// <summary>
            /// Fields that are currently selected. Note, this property will always return a valid <see cref="SelectedFieldCollection"/> that represents the fields currently selected. (Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder.Fields)
            /// </summary>
            /// <seealso cref="DataPresenterBase.SelectedItems"/>
            /// <seealso cref="SelectedFieldCollection"/>
            public SelectedFieldCollection Fields
            {
                get
                {
                    if ( this._fields == null )
                    {
                        this._fields = new SelectedFieldCollection( this._dp );
                        this._fields.Initialize( this );
                    }

                    return this._fields;
                }
            }
            #endregion Fields

            #region Records
            /// <summary>
            /// Records that are currently selected. Note, this property will always return a valid <see cref="SelectedRecordCollection"/> that represents the records currently selected. (Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder.Records)
            /// </summary>
            /// <seealso cref="DataPresenterBase.SelectedItems"/>
            /// <seealso cref="SelectedRecordCollection"/>
            public SelectedRecordCollection Records
            {
                get
                {
                    if ( this._records == null )
                    {
                        this._records = new SelectedRecordCollection( this._dp );
                        this._records.Initialize( this );
                    }

                    return this._records;
                }
            }
            #endregion Records

            #region Internal Properties

            #region Count
            /// <summary>
            /// Counts only collections already created, without creating the others. This total
            /// bounds both GetItem and the enumerator.
            /// </summary>
            internal int Count
            {
                get
                {
                    int total = 0;
                    if ( null != this._fields )
                        total += this._fields.Count;
                    if ( null != this._records )
                        total += this._records.Count;
                    if ( null != this._cells )
                        total += this._cells.Count;

                    return total;
                }
            }
            #endregion Count

            #region HasSelectionCells
            internal bool HasCells
            {
                get
                {
                    return null != this._cells && 0 < this._cells.Count;
                }
            }
            #endregion HasSelectionCells

            #region HasFields
            internal bool HasFields
            {
                get
                {
                    return null != this._fields && 0 < this._fields.Count;
                }
            }
            #endregion HasFields

            #region HasRecords
            internal bool HasRecords
            {
                get
                {
                    return null != this._records && 0 < this._records.Count;
                }
            }
            #endregion HasRecords

            #region HasSelection
            internal bool HasSelection
            {
                get
                {
                    return this.HasCells || this.HasFields || this.HasRecords;
                }
            }
            #endregion HasSelection

            #endregion Internal Properties

            #endregion Properties

            #region Methods

            #region Private Methods

            #region ClearAllSelected
            /// <summary>
            /// Clears only collections already created, in the order records, fields, cells; none
            /// is created here.
            /// </summary>
            internal void ClearAllSelected()
            {
                if ( null != this._records )
                    this._records.Clear();

                if ( null != this._fields )
                    this._fields.Clear();

                if ( null != this._cells )
                    this._cells.Clear();
            }
            #endregion ClearAllSelected

            #region ClearItemsOfType

            internal void ClearItemsOfType( ISelectableItem item )
            {
                if ( item is Record )
                {
                    // HasRecords is tested first so clearing never creates an empty collection
                    // through the Records getter. Items that are not a Record, Cell or Field clear
                    // nothing.
                    if ( this.HasRecords )
                    {
                        this.Records.Clear();
                    }
                }
                else if ( item is Cell )
                {
                    if ( this.HasCells )
                    {
                        this.Cells.Clear();
                    }
                }
                else if ( item is Field )
                {
                    if ( this.HasFields )
                    {
                        this.Fields.Clear();
                    }
                }
            }
            #endregion ClearItemsOfType

            #region CompareCollections
            /// <summary>
            /// Returns whether two selection collections hold the same items. Null and empty count
            /// as equal. A same-order pass compares items by reference. If that pass finds a
            /// difference, order is ignored and the collections are compared as sets.
            /// </summary>
            private bool CompareCollections(System.Collections.ICollection coll1, System.Collections.ICollection coll2)
            {
                // 1) They are both the same.
                if (coll1 == coll2)
                    return true;

                // 2) If either is null return whether that is the only situation, basicaly
                // this bails out because 1) is not the case and we can say if either is 
                // null then they are not equal because the other has a valid collection.
                int count1 = coll1 != null ? coll1.Count : 0;
                int count2 = coll2 != null ? coll2.Count : 0;

                if (count1 <= 0 && count2 <= 0)
                    return true;

                // 3) Base on the count.
                if (count1 != count2)
                    return false;

                // we have the same count, check to see if if they are otherwise identical.
                bool foundDifference = false;

                // count1 equals count2 here and both are positive, so neither coll1 nor coll2 is
                // null below.
                System.Collections.IEnumerator en2 = coll2.GetEnumerator();
                en2.Reset();
                foreach (object item in coll1)
                {
                    // != on object is a reference test. This pass succeeds only when both
                    // collections hold the same instances in the same order.
                    if (!en2.MoveNext() || item != en2.Current)
                    {
                        foundDifference = true;
                        break;
                    }

                }

                // If we have not found any difference, we're through.
                if (!foundDifference)
                    return true;

                // Copy both collections into hash tables, and compare those.
                System.Collections.Hashtable hash1 = new System.Collections.Hashtable(coll1.Count);
                System.Collections.Hashtable hash2 = new System.Collections.Hashtable(coll2.Count);

                // We just need any non-null value for the hashtables. Use I obj.
                object obj = new object();

                // Hashtable keys use Equals and GetHashCode, and repeated items collapse into one
                // key. This stage compares distinct items without regard to order.
                foreach (object item in coll1)
                {
                    hash1[item] = obj;
                }

                foreach (object item in coll2)
                {
                    hash2[item] = obj;
                }

                if (hash1.Count != hash2.Count)
                    return false;

                // They have the same number of entries, but are they
                // the same? Basically we just check to see if every entry
                // in hash1 is in hash2, and vice versa.
                foreach (object key in hash1.Keys)
                {
                    if (!hash2.ContainsKey(key))
                    {
                        return false;
                    }
                }

                foreach (object key in hash2.Keys)
                {
                    if (!hash1.ContainsKey(key))
                    {
                        return false;
                    }
                }

                return true;
            }
            #endregion CompareCollections

            #region GetItem

            /// <summary>
            /// Maps one flat index over fields, then records, then cells, whatever order each
            /// collection keeps. Example: with 2 fields and 3 records, index 3 returns records[1]
            /// and index 5 returns cells[0]. Collections never created are skipped, and an index
            /// past the total returns null.
            /// </summary>
            internal ISelectableItem GetItem( int index )
            {
                int count;


                // each of the lists *could* be sorted so they might be in a certain order.
                // we really just want all the fields first, etc.
                //
                if ( null != this._fields )
                {
                    count = this._fields.Count;
                    if ( index < count )
                    {
                        return this._fields[index];
                    }

                    index -= count;
                }

                if ( null != this._records )
                {
                    count = this._records.Count;
                    if ( index < count )
                    {
                        return this._records[ index ];
                    }

                    index -= count;
                }

                if ( null != this._cells )
                {
                    count = this._cells.Count;
                    if ( index < count )
                    {
                        return this._cells[index];
                    }
                }

                return null;
            }
            #endregion GetItem

            #region IsItemInCollection

            internal bool IsItemInCollection( ISelectableItem item )
            {
                if ( null == item )
                    return false;

                bool found = false;

                // The field is tested before the property so the lookup never creates a
                // collection.
                if ( null != this._records && this.Records.Contains( item ) )
                {
                    found = true;
                }
                else
                    if ( null != this._fields && this.Fields.Contains( item ) )
                    {
                        found = true;
                    }
                    else
                        if ( null != this._cells && this.Cells.Contains( item ) )
                        {
                            found = true;
                        }

                return found;
            }
            #endregion IsItemInCollection

            #region IsSelectionSameForItemType
            /// <summary>
            /// Compares only the collection for the given kind of item, and derived record, cell or
            /// field types are accepted. Any other type gives false, even when both selections are
            /// empty.
            /// </summary>
            internal bool IsSelectionSameForItemType(Type itemType, DataPresenterBase.SelectedItemHolder selectionToCompareTo)
            {
                if (typeof(Record).IsAssignableFrom(itemType))
                {
                    return CompareCollections(this._records, selectionToCompareTo._records);
                }
                else if (typeof(Cell).IsAssignableFrom(itemType))
                {
                    return CompareCollections(this._cells, selectionToCompareTo._cells);
                }
                else if (typeof(Field).IsAssignableFrom(itemType))
                {
                    return CompareCollections(this._fields, selectionToCompareTo._fields);
                }

                return false;
            }
            #endregion IsSelectionSameForItemType

            #region RemoveDuplicateObjects

            /// <summary>
            /// Removes only runs of adjacent entries that are the same instance, so the list must
            /// be sorted first for all duplicates to go. Example: [a, a, b, c, c] becomes [a, b,
            /// c]; moveTo ends at 3 and RemoveRange(3, 2) trims the tail. [a, b, a] stays as it is.
            /// </summary>
            internal static void RemoveDuplicateObjects(System.Collections.ArrayList list)
            {
                int moveTo = 0;
                int index = 0;
                int count = list.Count;

                // iterate through duplicates
                while (index < count)
                {
                    // skip past any consequitive duplicates
                    // duplicates are really the same so just use reference equals.
                    while (index + 1 < count && object.ReferenceEquals(list[index], list[index + 1]))
                        ++index;

                    // if we're not at the end'ish the move the next value to where
                    // the next non duplicate value should be
                    if (index < count)
                    {
                        list[moveTo] = list[index];

                        // and move to the next element for the next unique value
                        ++moveTo;
                        ++index;
                    }
                }

                // but the array is now trimmed to the right size and by removing
                // the rest of the values
                if (moveTo < count)
                    list.RemoveRange(moveTo, count - moveTo);
            }
            #endregion // RemoveDuplicateObjects

            #region RemoveItemFromCollection

            /// <summary>
            /// A null item fails every type test and does nothing; the assert fires only in debug
            /// builds. Collections never created stay uncreated.
            /// </summary>
            internal void RemoveItemFromCollection( ISelectableItem item )
            {
                System.Diagnostics.Debug.Assert(null != item, "We would have no place to put this.");

                if ( item is Record )
                {
                    if ( null != this._records )
                        this._records.Remove( (Record)item );
                }
                else if ( item is Cell )
                {
                    if ( null != this._cells )
                        this._cells.Remove( (Cell)item );
                }
                else if ( item is Field )
                {
                    if ( null != this._fields )
                        this._fields.Remove( (Field)item );
                }
            }

            #region GetFieldLayoutFromItem
            /// <summary>
            /// A cell's layout is read through its record, so a cell must have one.
            /// </summary>
            private static FieldLayout GetFieldLayoutFromItem(ISelectableItem item)
            {
                FieldLayout fl = null;

                if ( item is Record )
                {
                    fl = ( (Record)item ).FieldLayout;
                }
                else if ( item is Cell )
                {
                    fl = ( (Cell)item ).Record.FieldLayout;
                }
                else if ( item is Field )
                {
                    fl = ( (Field)item ).Owner;
                }

                return fl;
            }
            #endregion GetFieldLayoutFromItem

            /// <summary>
            /// Finds the owning presenter through the item's field layout and removes the item from
            /// that presenter's selection. An item with no layout, or a layout with no presenter,
            /// is ignored.
            /// </summary>
            internal static void RemoveItemFromCollectionHelper( ISelectableItem item )
            {
                FieldLayout fl = GetFieldLayoutFromItem(item);

                if ( null != fl )
                {
                    DataPresenterBase dp = fl.DataPresenter;

                    if (null != dp)
                    {
                        SelectedItemHolder items = dp.SelectedItems;
                        items.RemoveItemFromCollection(item);
                    }
                }
            }
            #endregion RemoveItemFromCollection

            #region SetCells
            /// <summary>
            /// Initialize runs only for a collection with no owner, so a collection already owned
            /// keeps its owner. Null is accepted: HasCells is then false until the getter creates a
            /// new collection. The change event is raised either way.
            /// </summary>
            internal void SetCells(SelectedCellCollection newCells)
            {
                this._cells = newCells;

                if (null != this._cells && null == this._cells.Owner)
                    this._cells.Initialize(this);

                this.RaisePropertyChangedEvent("Cells");
            }
            #endregion //SetCells

            #region SetFields
            internal void SetFields(SelectedFieldCollection newFields)
            {
                this._fields = newFields;

                if (null != this._fields && null == this._fields.Owner)
                    this._fields.Initialize(this);

                this.RaisePropertyChangedEvent("Fields");
            }
            #endregion //SetFields

            #region SetRecords
            internal void SetRecords(SelectedRecordCollection newRecords)
            {
                this._records = newRecords;

                if (null != this._records && null == this._records.Owner)
                    this._records.Initialize(this);

                this.RaisePropertyChangedEvent("Records");
            }
            #endregion //SetRecords

            #endregion Private Methods

            #endregion Methods

            #region IEnumerable<ISelectableItem> Members

            System.Collections.Generic.IEnumerator<ISelectableItem> System.Collections.Generic.IEnumerable<ISelectableItem>.GetEnumerator()
            {
                return new SelectableItemEnumerator(this);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new SelectableItemEnumerator(this);
            }

            #endregion

            #region SelectionPositionSortComparer class
            internal class SelectionPositionSortComparer : System.Collections.IComparer
            {
                internal SelectionPositionSortComparer()
                {
                }

                // Makes use of the record position/order in its parent. This allows
                // us to get the selection position without actually sorting the records or otherwise
                // requiring their presence in the root.
                //
                internal static int CompareRecord(Record recordX, Record recordY)
                {
                    // Ancestors decide first, so a record under an earlier parent sorts before any
                    // record under a later parent, whatever its own Index. Example: a child at
                    // Index 5 under a parent at Index 0 precedes a child at Index 2 under a parent
                    // at Index 1.
                    Record parentX = recordX.ParentRecord;
                    Record parentY = recordY.ParentRecord;

                    // if the parents are not null then the parent is more significant
                    if (null != parentX)
                    {
                        int compared = CompareRecord(parentX, parentY);

                        if (0 != compared)
                            return compared;
                    }

                    // when we get to this point the ancestors are equal so just compare this record's
                    // index within its parent.
                    return recordX.Index.CompareTo(recordY.Index);
                }

                #region IComparer Members

                /// <summary>
                /// Mixed kinds, such as a record against a cell, reach the throw at the end. A list
                /// sorted with this comparer must hold one kind of item, apart from nulls, which
                /// sort last.
                /// </summary>
                int System.Collections.IComparer.Compare(object x, object y)
                {
                    if (x == y)
                        return 0;

                    if (null == x)
                        return 1;

                    if (null == y)
                        return -1;

                    Record recordX, recordY;

                    // both are records, so return whether the record order
                    if (x is Record && y is Record)
                    {
                        // we cannot rely just on the sort order of the records because the records might be a result
                        // of the drill down. we also don't want to actually sort the records in the collection
                        // because that may get out of synch with the root record order if the records are not added
                        // to the root collection.
                        recordX = (Record)x;
                        recordY = (Record)y;

                        // the overall selection position will allow you to compare whether one record
                        // is before or after another record in the view.
                        if (recordX.FieldLayout == recordY.FieldLayout && recordX.NestingDepth == recordY.NestingDepth)
                            return CompareRecord(recordX, recordY);

                        // if the field layouts or the depths are not the same we can just use the overall position
                        return recordX.OverallSelectionPosition.CompareTo(recordY.OverallSelectionPosition);
                    }

                    // see if both are cells
                    if (x is Cell && y is Cell)
                    {
                        // cells in the selection are sorted by record, then by field index
                        Cell cellX = (Cell)x;
                        Cell cellY = (Cell)y;

                        int comparedRecords = ((System.Collections.IComparer)this).Compare(cellX.Record, cellY.Record);

                        if (0 == comparedRecords)
                            return cellX.Field.Index.CompareTo(cellY.Field.Index);
                        else
                            return comparedRecords;
                    }

                    // Fields compare by Index alone, which orders fields only within one layout.
                    // The assert checks this in debug builds only.
                    if (x is Field && y is Field)
                    {
                        Field fieldX = (Field)x;

                        System.Diagnostics.Debug.Assert(fieldX.Owner == ((Field)y).Owner);

                        return fieldX.Index.CompareTo(((Field)y).Index);
                    }

                    // we have two non-null Selectable items which are not fields, cells or records. this is an internal error
                    throw new ArgumentException(SR.GetString("LE_ArgumentException_11"));
                }
                #endregion
            } 
			#endregion // SelectionSortComparer class
        
            #region SelectableItemEnumerator class

            /// <summary>
            /// Walks the holder by index through GetItem and reads Count on every MoveNext. Changes
            /// made during enumeration are not detected; they shift which item each index returns.
            /// </summary>
            private class SelectableItemEnumerator : System.Collections.Generic.IEnumerator<ISelectableItem>
            {
                /// <summary>
                /// A private sentinel tells "not positioned" apart from any item, null included.
                /// Current can then throw both before the first MoveNext and after the end.
                /// </summary>
                private static object UnsetObjectMarker = new object();

                #region Private Members

                private SelectedItemHolder _selectedItemHolder;
                private int _currentPosition;
                private object _currentItem;

                #endregion //Private Members

                #region Constructor

                internal SelectableItemEnumerator(SelectedItemHolder selectedItemHolder)
                {
                    this._selectedItemHolder = selectedItemHolder;
                    this._currentPosition = -1; // hasn't been started yet
                    this._currentItem = UnsetObjectMarker;
                }

                #endregion //Constructor

                #region IEnumerator<ISelectableItem> Members

                /// <summary>
                /// Dispose only resets, so the enumerator can be moved again afterwards.
                /// </summary>
                public void Dispose()
                {
                    this.Reset();
                }

                public ISelectableItem Current
                {
                    get 
                    {
                        if (this._currentItem == UnsetObjectMarker)
                        {
                            // -1 means MoveNext has not been called yet; any other unset state is
                            // past the end.
                            if (_currentPosition == -1)
                                throw new System.InvalidOperationException(SR.GetString("LE_InvalidOperationException_25"));

                            throw new System.InvalidOperationException(SR.GetString("LE_InvalidOperationException_26"));
                        }

                        return this._currentItem as ISelectableItem; 
                    }
                }

                #endregion

                #region IEnumerator Members

                public bool MoveNext()
                {
                    int itemCount = _selectedItemHolder.Count;

                    //increment the _currentPosition, but do not go past the end of the collection.
                    if (_currentPosition < itemCount - 1)
                    {
                        _currentPosition++;
                        _currentItem = _selectedItemHolder.GetItem(_currentPosition);

                        // returns true while still iterating through the collection
                        return true;
                    }
                    else
                    {
                        // set the _currentPosition to be just after the end of the list.
                        _currentPosition = itemCount;
                        _currentItem = UnsetObjectMarker;

                        //indicate that we are at the end of the collection.
                        return false;
                    }
                }

                public void Reset()
                {
                    _currentPosition = -1;
                    _currentItem = UnsetObjectMarker;
                }

                object System.Collections.IEnumerator.Current
                {
                    get { return this.Current; }
                }

                #endregion
            }
            #endregion SelectableItemEnumerator class
		}

        #endregion // SelectedItemHolder

        #region IFieldSettingsStyleSelector

        /// <summary>
        /// Resolves a style from FieldSettings layers, most specific first: the field's settings,
        /// then its layout's, then the presenter's. Last comes the presenter's default style for
        /// the element type.
        /// </summary>
        internal abstract class FieldSettingsStyleSelector : StyleSelector
        {
            internal readonly DataPresenterBase _presenter;
            private DependencyProperty _styleProperty;
            private DependencyProperty _selectorProperty;
            private Type _elementType;

            protected FieldSettingsStyleSelector(DataPresenterBase presenter, DependencyProperty styleProperty, DependencyProperty selectorProperty, Type elementType)
            {
                _presenter = presenter;
                _styleProperty = styleProperty;
                _selectorProperty = selectorProperty;
                _elementType = elementType;
            }

            protected Style GetSettingsStyle(FieldSettings settings, object item, DependencyObject container)
            {
                // A selector set at a level wins. The plain style property at that level is used
                // only when there is no selector or it returns null. The search moves to the next
                // level only when both give null.
                StyleSelector selector = (StyleSelector)settings.GetValue(_selectorProperty);
                Style style = null;

                if (null != selector)
                    style = selector.SelectStyle(item, container);

                return style ?? (Style)settings.GetValue(_styleProperty);
            }

            protected Style SelectStyle(Field field, FieldLayout fieldLayout, object item, DependencyObject container)
            {
                Style style;

                if (null != field) 
                {
                    if (field.HasSettings)
                    {
                        style = GetSettingsStyle(field.Settings, item, container);

                        if (style != null)
                            return style;
                    }

                    // A known field replaces the layout passed in with its own owner, so callers
                    // that have a field may pass null for the layout.
                    fieldLayout = field.Owner;
                }

                if (null != fieldLayout && fieldLayout.HasFieldSettings)
                {
                    style = GetSettingsStyle(fieldLayout.FieldSettings, item, container);

                    if (style != null)
                        return style;
                }

                if ( this._presenter.HasFieldSettings )
                {
                    style = GetSettingsStyle(_presenter.FieldSettings, item, container);

                    if (style != null)
                        return style;
                }

                // A null element type means there is no default, so the result is null when no
                // level supplies a style.
                if ( null == this._elementType )
                    return null;

                return _presenter.GetDefaultStyle(_elementType);
            }
        }

        #endregion // IFieldSettingsStyleSelector

        #region IFieldLayoutSettingsStyleSelector

        internal abstract class FieldLayoutSettingsStyleSelector : StyleSelector
        {
            internal readonly DataPresenterBase _presenter;
            private DependencyProperty _styleProperty;
            private DependencyProperty _selectorProperty;
            private Type _elementType;

            protected FieldLayoutSettingsStyleSelector(DataPresenterBase presenter, DependencyProperty styleProperty, DependencyProperty selectorProperty, Type elementType)
            {
                _presenter = presenter;
                _styleProperty = styleProperty;
                _selectorProperty = selectorProperty;
                _elementType = elementType;
            }

            protected Style GetSettingsStyle(FieldLayoutSettings settings, object item, DependencyObject container)
            {
                Style style = null;

                // Selectors built with a null selector property, such as the header ones, read
                // only the style property.
                if (null != _selectorProperty)
                {
                    StyleSelector selector = (StyleSelector)settings.GetValue(_selectorProperty);

                    if (null != selector)
                        style = selector.SelectStyle(item, container);
                }

                return style ?? (Style)settings.GetValue(_styleProperty);
            }

            /// <summary>
            /// Same layering for FieldLayoutSettings: the layout's settings, then the presenter's,
            /// then the default style.
            /// </summary>
            protected Style SelectStyle(FieldLayout fieldLayout, object item, DependencyObject container)
            {
                Style style;

                if (null != fieldLayout && fieldLayout.HasSettings)
                {
                    style = GetSettingsStyle(fieldLayout.Settings, item, container);

                    if (style != null)
                        return style;
                }

                if (_presenter.HasFieldLayoutSettings)
                {
                    style = GetSettingsStyle(_presenter.FieldLayoutSettings, item, container);

                    if (style != null)
                        return style;
                }

                if (null == _elementType)
                    return null;

                return _presenter.GetDefaultStyle(_elementType);
            }
        }

        #endregion // IFieldLayoutSettingsStyleSelector
        
        #region DPCellPresenterStyleSelector

        internal class DPCellPresenterStyleSelector : FieldSettingsStyleSelector
        {
            internal DPCellPresenterStyleSelector(DataPresenterBase presenter) : 
                base(presenter, FieldSettings.CellPresenterStyleProperty, FieldSettings.CellPresenterStyleSelectorProperty, typeof(CellPresenter))
            { }

            /// <summary>
            /// The field comes from the item, then the container, then the nearest ancestor's field
            /// value. With no field found, only presenter-wide settings and the default apply,
            /// since no layout is passed.
            /// </summary>
            public override Style SelectStyle(object item, DependencyObject container)
            {
                Field field = null;
                CellPresenter cellPresenter = item as CellPresenter;

                if (null != cellPresenter)
                    field = cellPresenter.Field;

                if (null == field && null != container)
                {
                    cellPresenter = container as CellPresenter;

                    if (null != cellPresenter)
                        field = cellPresenter.Field;

                    // This selector reads CellPresenter.FieldProperty from ancestors; the other
                    // field-based selectors read DataItemPresenter.FieldProperty.
                    if (null == field && container is Visual)
                        field = Utilities.GetAncestorPropertyValue((Visual)container, CellPresenter.FieldProperty, this._presenter) as Field;
                }

                return this.SelectStyle(field, null, item, container);
            }
        }
        #endregion // DPCellPresenterStyleSelector

        #region DPCellValuePresenterStyleSelector

        internal class DPCellValuePresenterStyleSelector : FieldSettingsStyleSelector
        {
            internal DPCellValuePresenterStyleSelector(DataPresenterBase presenter) :
                base(presenter, FieldSettings.CellValuePresenterStyleProperty, FieldSettings.CellValuePresenterStyleSelectorProperty, typeof(CellValuePresenter))
            { }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                Field field = null;
                CellValuePresenter cellValuePresenter = item as CellValuePresenter;

                if (null != cellValuePresenter)
                    field = cellValuePresenter.Field;

                if (null == field && null != container)
                {
                    cellValuePresenter = container as CellValuePresenter;

                    if (null != cellValuePresenter)
                        field = cellValuePresenter.Field;

                    if (null == field && container is Visual)
                        field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
                }

                return this.SelectStyle(field, null, item, container);
            }
        }
        #endregion // DPCellValuePresenterStyleSelector

        #region DPEditorStyleSelector

        internal class DPEditorStyleSelector : FieldSettingsStyleSelector
        {
            /// <summary>
            /// No element type is given, so there is no default editor style. SelectStyle returns
            /// null when no settings level has one.
            /// </summary>
            internal DPEditorStyleSelector(DataPresenterBase presenter)
                : base( presenter, FieldSettings.EditorStyleProperty, FieldSettings.EditorStyleSelectorProperty, null )
            { }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                Style style = SelectStyleHelper( item, container );

                // an editor style must target a ValueEditor
                if ( null != style )
                {
                    // Styles from every level are checked, selectors included. A style with no
                    // TargetType, or one not targeting ValueEditor or a type derived from it,
                    // throws ArgumentException naming EditorStyle.
                    if (style.TargetType == null || !typeof(Infragistics.Windows.Editors.ValueEditor).IsAssignableFrom(style.TargetType))
                        throw new ArgumentException(SR.GetString("LE_ArgumentException_12"), "EditorStyle");
                }

                return style;
            }

            private Style SelectStyleHelper(object item, DependencyObject container)
            {
                Field field = null;

                if (item is CellValuePresenter)
                    field = ((CellValuePresenter)item).Field;

                if (null == field && null != container)
                {
                    if (container is CellValuePresenter)
                        field = ((CellValuePresenter)container).Field;

                    if (null == field && container is Visual)
                        field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
                }

                return this.SelectStyle(field, null, item, container);
            }
        }

        #endregion // DPEditorStyleSelector

        #region DPExpandedCellStyleSelector

        internal class DPExpandedCellStyleSelector : FieldSettingsStyleSelector
        {
            internal DPExpandedCellStyleSelector(DataPresenterBase presenter) :
                base( presenter, FieldSettings.ExpandedCellStyleProperty, FieldSettings.ExpandedCellStyleSelectorProperty, typeof(ExpandedCellPresenter) )
            { }

            /// <summary>
            /// The field is resolved from a CellValuePresenter item or container, or from the
            /// ancestor DataItemPresenter.FieldProperty. The default style is the one for
            /// ExpandedCellPresenter.
            /// </summary>
            public override Style SelectStyle(object item, DependencyObject container)
            {
                Field field = null;

                if (item is CellValuePresenter)
                    field = ((CellValuePresenter)item).Field;

                if (null == field && null != container)
                {
                    if (container is CellValuePresenter)
                        field = ((CellValuePresenter)container).Field;

                    if (null == field && container is Visual)
                        field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
                }

                return this.SelectStyle(field, null, item, container);
            }
        }

        #endregion // DPExpandedCellStyleSelector

        #region DPLabelPresenterStyleSelector

        internal class DPLabelPresenterStyleSelector : FieldSettingsStyleSelector
        {
            internal DPLabelPresenterStyleSelector(DataPresenterBase presenter) : 
                base(presenter, FieldSettings.LabelPresenterStyleProperty, FieldSettings.LabelPresenterStyleSelectorProperty, typeof(LabelPresenter))
            { }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                Field field = null;

                if (item is LabelPresenter)
                    field = ((LabelPresenter)item).Field;

                if (null == field && null != container)
                {
                    if (container is LabelPresenter)
                        field = ((LabelPresenter)container).Field;

                    if (null == field && container is Visual)
                        field = Utilities.GetAncestorPropertyValue((Visual)container, DataItemPresenter.FieldProperty, this._presenter) as Field;
                }

                return this.SelectStyle(field, null, item, container);
            }
        }

        #endregion // DPLabelPresenterStyleSelector

        #region DPHeaderPresenterStyleSelector

        internal class DPHeaderPresenterStyleSelector : FieldLayoutSettingsStyleSelector
        {
            internal DPHeaderPresenterStyleSelector(DataPresenterBase presenter) : 
                base( presenter, FieldLayoutSettings.HeaderPresenterStyleProperty, null, typeof(HeaderPresenter) )
            { }

            /// <summary>
            /// The layout is the item itself when it is a FieldLayout, otherwise the container's
            /// DataContext. With neither, only presenter-level settings and the default apply.
            /// </summary>
            public override Style SelectStyle(object item, DependencyObject container)
            {
                FieldLayout fieldLayout = item as FieldLayout;

                if (null == fieldLayout && container is FrameworkElement)
                    fieldLayout = ((FrameworkElement)container).DataContext as FieldLayout;

                return this.SelectStyle(fieldLayout, item, container);
            }
        }
        #endregion // DPHeaderPresenterStyleSelector

        #region DPHeaderLabelAreaStyleSelector

        internal partial class DPHeaderLabelAreaStyleSelector : FieldLayoutSettingsStyleSelector
        {
            /// <summary>
            /// No selector property is passed, so each settings level supplies only
            /// HeaderLabelAreaStyle before the HeaderLabelArea default.
            /// </summary>
            internal DPHeaderLabelAreaStyleSelector(DataPresenterBase presenter) :
                base(presenter, FieldLayoutSettings.HeaderLabelAreaStyleProperty, null, typeof(HeaderLabelArea))
            { }
        }
        #endregion // DPHeaderLabelAreaStyleSelector
		#endregion // Public Nested Types
    }
    #endregion // DataPresenterBase Class 
}
