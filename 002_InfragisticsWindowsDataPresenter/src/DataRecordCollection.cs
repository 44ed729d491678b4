using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;
using System.Diagnostics;

using Infragistics.Shared;
using System.Collections.Specialized;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Read-only collection of <see cref="DataRecord"/> objects.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <see cref="DataRecordCollection"/> class represents a read-only collection of <see cref="DataRecord"/> 
	/// objects. Read-only collections return a value indicating that they are read-only, raise a NotSupportedException when a read-only 
	/// operation is attempted, and return false from any methods that check for read-only, such as <see cref="IList.IsReadOnly"/>.</para>
	/// </remarks>
	public class DataRecordCollection : RecordCollectionBase, IList<DataRecord>
	{
		#region Private Members

		/// <summary>
		/// Chosen once at construction. When true, the collection keeps its records in an
		/// UnsortedRecordSparseArray instead of a MainRecordSparseArray; see CreateSparseArray.
		/// </summary>
		bool _isRawUnsorted;
		#endregion //Private Members

		#region Constructor
		internal DataRecordCollection(Record owner, RecordManager parentRecordManager, FieldLayout fieldLayout, bool unsortedCache)
			: base( owner, parentRecordManager, fieldLayout )
		{
			this._isRawUnsorted = unsortedCache;
		}
		#endregion //Constructor

		#region Base class overrides

			#region AllocateNewRecord

		/// <summary>
		/// Creates the record for position index on demand, using the data item at the same
		/// position in the parent manager's List, so index must be valid for that list. Returns
		/// null when the manager has no list.
		/// </summary>
		internal override Record AllocateNewRecord( int index )
		{
			Debug.Assert( this.ParentRecordManager != null );

			IList list = this.ParentRecordManager.List;

			if ( list != null )
			{
                object dataItem = list[index];

                return DataRecord.Create(this, dataItem, false, index);
			}

			return null;
		}

		#endregion //AllocateNewRecord

			#region CreateSparseArray

		/// <summary>
		/// Builds the backing store; which kind depends on the flag passed to the constructor.
		/// </summary>
		internal override RecordSparseArrayBase CreateSparseArray()
		{
			if ( this._isRawUnsorted )
				return new UnsortedRecordSparseArray( this );
			else
				return new MainRecordSparseArray( this );
		}

			#endregion //CreateSparseArray.		

			#region RecordsType

		internal override RecordType RecordsType
		{
			get { return RecordType.DataRecord; }
		}

			#endregion //RecordsType

			#region VerifySortOrder

		internal override void VerifySortOrder( bool recursive )
		{
			// Re-sort only when the layout's sort version differs from the one last stamped here.
			// With fewer than two items nothing is reordered and the stamp is left unchanged, so
			// this test runs again on the next call.
			if ( this.FieldLayout != null &&
				this.SortVersion != this.FieldLayout.SortVersion &&
				this.SparseArray.Count > 1 )
			{
				// make sure all the records exist before sorting
				//
				this.SparseArray.EnsureAllItemsCreated();

				// set the sort version
				//
				this.InitializeSortVersion();

				// sort the item
				//
				this.SparseArray.Sort( new RecordManager.RecordsSortComparer( false ) );

				// it has to be done at the end
				//
				this.OnPropertyChanged("Item[]");
				// Reset with index -1 tells listeners to re-read the whole list rather than apply
				// a single-item change, since the sort may have moved every record.
				this.OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Reset, null, -1);
			}

			// The base call runs whether or not this level was re-sorted.
			base.VerifySortOrder( recursive );
		}

			#endregion //VerifySortOrder	
    
		#endregion //Base class overrides

		#region Methods

			#region GetDataRecordFromDataItem

		/// <summary>
		/// Checks in the collection for a record representing the specified data item.
		/// </summary>
		/// <remarks>
		/// <p class="note">Note: This method is not recommended when the underlying data list can contain duplicate items because it can make it very expensive
		/// to lookup the record in the cached data structures. Specifically, if the list contains duplicate items, the <see cref="DataRecordCollection"/> will
		/// generate an internal key for each data item in the list to locate a specific data item. This can make records cache allocation 
		/// very slow for larger list sizes.</p>
		/// </remarks>
		/// <param name="dataItem">The data item to look for.</param>
		/// <param name="recursive">A boolean value indicating whether to look in the child DataRecords for a matching data item.</param>
		/// <returns>A <see cref="DataRecord"/> if it exists within this collection object; otherwise null if the DataItem does not have a DataRecord cached.</returns>
		/// <exception cref="System.ArgumentNullException">'<paramref name="dataItem"/>' cannot be null.</exception>
		public DataRecord GetDataRecordFromDataItem( object dataItem, bool recursive )
		{
			// The match below uses == on object references, so an equal but distinct instance is
			// not found. The null check runs before the item is converted for comparison.
			if ( null == dataItem )
				throw new ArgumentNullException( "dataItem" );

			// get the object that is used when comparing records to data items
			//
			dataItem = DataRecord.GetObjectForRecordComparision( dataItem );

			// loop over the records contained in this collection object
			//
			foreach ( DataRecord dataRecord in this )
			{
				// if the current DataRecord represents the specified data item then return the DataRecord
				//
				if ( dataRecord.DataItemForComparison == dataItem )
					return dataRecord;
			}

			// if we don't need to search the child DataRecords then return null
			//
			if ( !recursive )
				return null;

			// if we are to search for DataRecords for the specified data item in the
			// child DataRecords then loop over the DataRecord objects contained
			// in this collection object
			//
			foreach ( DataRecord dataRecord in this )
			{
				// if the current DataRecord has children then...
				//     try to call this method of the child DataRecordCollection to find
				//     if the specified DataRecord exists in the DataRecords contained
				//     within it. If it is found then return it.
				//
				if ( dataRecord.HasChildren )
				{
					// Every record at this level was compared first, so a direct match always wins
					// over one nested in a child. Children are then searched in collection order,
					// and the first hit is returned.
					DataRecord childDataRecord = dataRecord.ChildRecords.GetDataRecordFromDataItem( dataItem, recursive );

					if ( null != childDataRecord )
						return childDataRecord;
				}
			}

			// since we didn't find a match then return null
			//
			return null;
		}

			#endregion //GetDataRecordFromDataItem

			#region IndexOf

		/// <summary>
		/// Returns the index at which the specified <see cref="DataRecord"/> is present in the collection.
		/// </summary>
		/// <param name="item">The <see cref="DataRecord"/></param>
		/// <returns>Zero-based index of the object in the collection or -1 if the object does not exist in the collection</returns>
		/// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
		public int IndexOf( DataRecord item )
		{
			return this.SparseArray.IndexOf( item );
		}

		/// <summary>
		/// The mutating IList and ICollection members are explicit and always throw
		/// NotSupportedException, which keeps them off the public surface of this read-only
		/// collection.
		/// </summary>
		void IList<DataRecord>.Insert( int index, DataRecord item )
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		void IList<DataRecord>.RemoveAt( int index )
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		/// <summary>
		/// Gets the <see cref="DataRecord"/> at the specified index in this <see cref="DataRecordCollection"/>.
		/// </summary>
		/// <param name="index">The index of the DataRecord to retrieve.</param>
		/// <returns>A <see cref="DataRecord"/> instance.</returns>
		/// <exception cref="ArgumentOutOfRangeException">'<paramref name="index"/>' failed validation.</exception>
		public DataRecord this[ int index ]
		{
			get
			{
				// The as-cast yields null instead of throwing if the stored item is not a
				// DataRecord.
				return this.SparseArray.GetItem( index, true ) as DataRecord;
			}
			set { throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") ); }
		}

		void ICollection<DataRecord>.Add( DataRecord item )
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		void ICollection<DataRecord>.Clear()
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		/// <summary>
		/// Indicates if a given record exists in this <see cref="DataRecordCollection"/>.
		/// </summary>
		/// <param name="item">The record to locate.</param>
		/// <returns>True if the record exists in this <see cref="DataRecordCollection"/> and false otherwise.</returns>
		/// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
		public bool Contains( DataRecord item )
		{
			return this.SparseArray.Contains(item);
		}

		/// <summary>
		/// Copies the records from this <see cref="DataRecordCollection"/> to the specified array.
		/// </summary>
		/// <param name="array">Array that is the destination of the copied elements.</param>
		/// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying should begin.</param>
		/// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
		/// <exception cref="ArgumentException">Since the destination class  (System.Object) cannot be cast automatically to the source type (<see cref="Record"/>), the
		/// method inherited from <see cref="System.Collections.ICollection.CopyTo"/> throws an ArgumentException if a data row cannot be cast to an object.</exception>
		public new void CopyTo( DataRecord[] array, int arrayIndex )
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

		bool ICollection<DataRecord>.Remove( DataRecord item )
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}		

		/// <summary>
		/// Returns an enumerator that can iterate through the <see cref="DataRecordCollection"/>.
		/// </summary>
		/// <returns>An implementation of <see cref="IEnumerator"/> for this collection.</returns>
		public new IEnumerator<DataRecord> GetEnumerator()
		{
			return new RecordCollectionBase.DataRecordEnumerator( this.SparseArray );
		}

		/// <summary>
		/// Non-generic callers get the sparse array's own enumerator, not the DataRecordEnumerator
		/// above.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.SparseArray.GetEnumerator( this.SparseArray );
		}

			#endregion //IndexOf

		#endregion //Methods
	}
}
