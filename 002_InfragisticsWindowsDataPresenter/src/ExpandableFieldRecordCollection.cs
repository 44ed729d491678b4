using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;

using Infragistics.Shared;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Read-only collection of <see cref="ExpandableFieldRecord"/> objects.
    /// </summary>
    /// <remarks>
    /// <para class="body">The <see cref="ExpandableFieldRecordCollection"/> class represents a read-only collection of <see cref="ExpandableFieldRecord"/> 
    /// objects. Read-only collections return a value indicating that they are read-only, raise a NotSupportedException when a read-only 
    /// operation is attempted, and return false from any methods that check for read-only, such as <see cref="IList.IsReadOnly"/>.</para>
    /// </remarks>
    public class ExpandableFieldRecordCollection : RecordCollectionBase, 
        IList<ExpandableFieldRecord>
    {
        #region Constructor
        /// <summary>
        /// Unlike the other record collections, the owner here must be a DataRecord.
        /// </summary>
        internal ExpandableFieldRecordCollection( DataRecord owner, RecordManager parentRecordManager, FieldLayout fieldLayout )
            : base( owner, parentRecordManager, fieldLayout )
        {
        }
        #endregion //Constructor

        #region Base class overrides

        #region CreateSparseArray

        internal override RecordSparseArrayBase CreateSparseArray()
        {
            // Pass 2 as a loadReserveCount to minimize over-sparse array space
            return new MainRecordSparseArray(this, true, 2);
        }

        #endregion //CreateSparseArray.		

        #region RecordsType

        internal override RecordType RecordsType
        {
            get { return RecordType.ExpandableFieldRecord; }
        }

        #endregion //RecordsType	

        #endregion //Base class overrides

        #region Properties

        #region Public Properties

        #region This[Field]

        ///<summary>
        ///Gets an ExpandableFieldRecord within this <see cref="ExpandableFieldRecordCollection"/>.
        ///</summary>
        ///<param name="field">Field corresponding to the ExpandableFieldRecord</param>
        /// <returns>ExpandableFieldRecord with the corresponding <see cref="ExpandableFieldRecord.Field"/></returns>
        /// <exception cref="ArgumentException">ExpandableFieldRecord for the given Field does not exist in this collection.</exception>
        /// <seealso cref="ExpandableFieldRecord"/>
        /// <seealso cref="ExpandableFieldRecord.Field"/>
        /// <seealso cref="Exists"/>
        public ExpandableFieldRecord this[Field field]
        {
            get
            {
                // Linear search by Field. A missing field throws ArgumentException rather than
                // returning null, so call Exists first when the field may be absent.
                int index = this.IndexOf(field);

                if (index >= 0)
                    return this[index];

                throw new ArgumentException(SR.GetString("LE_ArgumentException_23"));
            }
        }

        #endregion //This[Field]

        #region This[string fieldName]

        /// <summary>
        /// Gets an <see cref="ExpandableFieldRecord"/> within this <see cref="ExpandableFieldRecordCollection"/>.
        /// </summary>
        /// <remarks><see cref="ExpandableFieldRecord"/> must already be contained within this collection for successful execution.</remarks>
        /// <param name="fieldName">Name of the Field corresponding to the ExpandableFieldRecord</param>
        /// <returns>ExpandableFieldRecord with the corresponding <see cref="Field.Name"/></returns>
        /// <exception cref="ArgumentException">ExpandableFieldRecord for the given fieldName does not exist in this collection.</exception>
        /// <seealso cref="ExpandableFieldRecord"/>
        /// <seealso cref="ExpandableFieldRecord.Field"/>
        public ExpandableFieldRecord this[string fieldName]
        {
            get
            {
                // Name lookup comes first. A name that parses as a non-negative integer then
                // selects by position, but only if no field has that name: "1" returns the record
                // at index 1 unless some field is named "1". int.TryParse also accepts surrounding
                // spaces, so " 1 " selects index 1 too. A number at or past Count goes to the int
                // indexer, whose range check applies instead of the exception below.
                int pos = this.IndexOf(fieldName);

                if (pos >= 0)
                    return this[pos];

                // if no field has that name, the name may be a numeric index
                //
                if (fieldName != null && fieldName.Trim().Length > 0 && int.TryParse(fieldName, out pos) && pos >= 0)
                    return this[pos];

                // Reached for null, empty or whitespace names that match no field, and for names
                // that are neither a field name nor a non-negative integer.
                throw new ArgumentException(SR.GetString("LE_ArgumentException_24"));
            }
        }

        #endregion //This[string fieldName]	

        #region Exists
        /// <summary>
        /// Returns a boolean indicating whether an <see cref="ExpandableFieldRecord"/> exists for a particular <see cref="Field"/> in the collection.
        /// </summary>
        /// <param name="field">Field being searched for in this collection</param>
        /// <returns>True if the ExpandableFieldRecord exists within this collection for the specified Field, false otherwise.</returns>
        /// <seealso cref="ExpandableFieldRecord"/>
        /// <seealso cref="ExpandableFieldRecord.Field"/>
        public bool Exists(Field field)
        {
            return this.IndexOf(field) >= 0;
        }

        /// <summary>
        /// Returns a boolean indicating whether an <see cref="ExpandableFieldRecord"/> exists for a particular <see cref="Field"/> in the collection.
        /// </summary>
        /// <param name="fieldName">Name of the field being searched for</param>
        /// <returns>True if the <see cref="ExpandableFieldRecord"/> exists within this collection for the field name specified, false otherwise.</returns>
        /// <seealso cref="ExpandableFieldRecord"/>
        public bool Exists(string fieldName)
        {
            // There is no numeric fallback here, so Exists("1") can be false while this["1"]
            // returns a record.
            return this.IndexOf(fieldName) >= 0;
        }

        #endregion //Exists	

        #region GetDataRecordFromDataItem

        /// <summary>
        /// Checks in the collection for a record representing the specified data item.
        /// </summary>
        /// <param name="dataItem">The data item to look for.</param>
        /// <param name="recursive">A boolean value indicating whether to look in the child DataRecords for a matching data item.</param>
        /// <returns>A <see cref="DataRecord"/> if it exists within this collection object; otherwise null if the DataItem does not have a DataRecord cached.</returns>
        /// <exception cref="ArgumentNullException">'<paramref name="dataItem"/>' cannot be null.</exception>
        public DataRecord GetDataRecordFromDataItem(object dataItem, bool recursive)
        {
            // The records in this collection are never compared themselves; only the child records
            // under each one are searched. Those direct children are searched even when recursive
            // is false; the flag only controls descent below them.
            if (null == dataItem)
                throw new ArgumentNullException("dataItem");

            // loop over the records contained in this collection object
            //
            foreach (ExpandableFieldRecord fieldRecord in this)
            {
                // if the current ExpandableFieldRecord has children then...
                //     try to call this method of the ExpandableFieldRecordCollection to find
                //     if the specified DataRecord exists in the DataRecords contained
                //     within it. If it is found then return it.
                //
                if (fieldRecord.HasChildren)
                {
                    RecordManager childManager = fieldRecord.ChildRecordManager;
                    // A record that reports children may still have no child manager; such a
                    // record is skipped.
                    if (null != childManager)
                    {
                        // The search runs over the child manager's Sorted collection.
                        DataRecord childDataRecord = childManager.Sorted.GetDataRecordFromDataItem(dataItem, recursive);

                        if (null != childDataRecord)
                            return childDataRecord;
                    }
                }
            }

            // since we didn't find a match then return null
            //
            return null;
        }

        #endregion //GetDataRecordFromDataItem

        #endregion //Public Properties

        #endregion //Properties

        #region Methods

        #region IndexOf

        /// <summary>
        /// Returns the index position of a specified <see cref="ExpandableFieldRecord.Field.Name">Field.Name</see> in the collection.
        /// </summary>
        /// <param name="name">The name of the field as specified by its <see cref="ExpandableFieldRecord.Field.Name">Field.Name</see> property.</param>
        /// <returns>The index position of the specified <see cref="ExpandableFieldRecord.Field.Name">Field.Name</see>.</returns>
        /// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
        public int IndexOf(string name)
        {
            // Case-sensitive ordinal match on Field.Name, and the first record with that name
            // wins. Records whose Field is null are skipped. A null name matches only a field
            // whose Name is null.
            int count = this.Count;
            Field field;
            for (int i = 0; i < count; i++)
            {
                field = this[i].Field;
                if (field != null && field.Name == name)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the index position of a Field in this collection of <see cref="ExpandableFieldRecord"/>s. Returned index could be used to retrieve the associated <see cref="ExpandableFieldRecord"/> from the collection.
        /// </summary>
        /// <param name="field">Field to obtain the index for.</param>
        /// <returns>The index of the ExpandableFieldRecord for the specified field if the ExpandableFieldRecord exists in the collection otherwise -1 is returned. </returns>
        /// <remarks>
        /// <para class="body">Return value is zero based.</para>
        /// </remarks>
        public int IndexOf(Field field)
        {
            // There is no null guard, so a null field matches the first record whose Field is
            // null.
            int count = this.Count;
            for (int i = 0; i < count; i++)
                if (field == this[i].Field)
                    return i;

            return -1;
        }

        /// <summary>
        /// Returns the index at which the specified <see cref="ExpandableFieldRecord"/> is present in the collection.
        /// </summary>
        /// <param name="item">The <see cref="ExpandableFieldRecord"/></param>
        /// <returns>Zero-based index of the object in the collection or -1 if the object does not exist in the collection</returns>
        /// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
        public int IndexOf( ExpandableFieldRecord item )
        {
            // Looks up the record itself, not its field.
            return base.IndexOf( item );
        }

        /// <summary>
        /// The mutating members are explicit and always throw, which keeps this collection
        /// read-only.
        /// </summary>
        void IList<ExpandableFieldRecord>.Insert(int index, ExpandableFieldRecord item)
        {
            throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
        }

        void IList<ExpandableFieldRecord>.RemoveAt(int index)
        {
            throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
        }

        /// <summary>
        /// Gets the <see cref="ExpandableFieldRecord"/> at the specified index in this <see cref="ExpandableFieldRecordCollection"/>.
        /// </summary>
        /// <param name="index">The index of the ExpandableFieldRecord to retrieve.</param>
        /// <returns>A <see cref="ExpandableFieldRecord"/> instance.</returns>
        /// <exception cref="ArgumentOutOfRangeException">'<paramref name="index"/>' failed validation.</exception>
        public ExpandableFieldRecord this[ int index ]
        {
            get
            {
                // The as-cast yields null instead of throwing if the stored item is not an
                // ExpandableFieldRecord.
                return base[ index ] as ExpandableFieldRecord;
            }
            set { throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") ); }
        }

        void ICollection<ExpandableFieldRecord>.Add(ExpandableFieldRecord item)
        {
            throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
        }

        void ICollection<ExpandableFieldRecord>.Clear()
        {
            throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
        }

        /// <summary>
        /// Indicates if a given record exists in this <see cref="ExpandableFieldRecordCollection"/>.
        /// </summary>
        /// <param name="item">The record to locate.</param>
        /// <returns>True if the record exists in this <see cref="ExpandableFieldRecordCollection"/> and false otherwise.</returns>
        /// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
        public bool Contains(ExpandableFieldRecord item)
        {
            return base.Contains( item );
        }

        /// <summary>
        /// Copies the records from this <see cref="ExpandableFieldRecordCollection"/> to the specified array.
        /// </summary>
        /// <param name="array">Array that is the destination of the copied elements.</param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying should begin.</param>
        /// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
        /// <exception cref="ArgumentException">Since the destination class  (System.Object) cannot be cast automatically to the source type (<see cref="Record"/>), the
        /// method inherited from <see cref="System.Collections.ICollection.CopyTo"/> throws an ArgumentException if a data row cannot be cast to an object.</exception>
        public new void CopyTo(ExpandableFieldRecord[] array, int arrayIndex)
        {
            base.CopyTo( array, arrayIndex );
        }

        /// <summary>
        /// Returns true if this object is read-only, false otherwise. 
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        bool ICollection<ExpandableFieldRecord>.Remove(ExpandableFieldRecord item)
        {
            throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="ExpandableFieldRecordCollection"/>.
        /// </summary>
        /// <returns>An implementation of <see cref="IEnumerator"/> for this collection.</returns>
        public new IEnumerator<ExpandableFieldRecord> GetEnumerator()
        {
            return new ExpandableFieldRecordEnumerator( this.SparseArray );
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Non-generic callers get the sparse array's own enumerator, not the typed
            // ExpandableFieldRecordEnumerator.
            return this.SparseArray.GetEnumerator( this.SparseArray );
        }
        #endregion //IndexOf

        #endregion //Methods
    }
}
