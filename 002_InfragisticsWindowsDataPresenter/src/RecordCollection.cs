using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows;
using System.Collections.Specialized;
using Infragistics.Shared;

namespace Infragistics.Windows.DataPresenter
{
	#region RecordCollection Class

	/// <summary>
	/// Contains a <see cref="RecordCollection"/> of <see cref="Record"/> objects.
	/// </summary>
	public class RecordCollection : RecordCollectionBase, System.Collections.Generic.IList<Record>
	{
		#region Constructor

		internal RecordCollection( GroupByRecord owner, RecordManager parentRecordManager, FieldLayout fieldlayout )
			: base( owner, parentRecordManager, fieldlayout )
		{
		}

		#endregion //Constructor

		#region CreateSparseArray

		internal override RecordSparseArrayBase CreateSparseArray()
		{
			return new MainRecordSparseArray( this );
		}

		#endregion // CreateSparseArray

		#region RecordsType

		internal override RecordType RecordsType
		{
			get
			{
				// The type is taken from the first record only; an empty collection, or a first
				// element that is not a Record, reports DataRecord.
				if ( this.SparseArray.Count > 0 )
				{
					Record r = this.SparseArray[0] as Record;
					if ( null != r )
						return r.RecordType;
				}

				return RecordType.DataRecord;
			}
		}

		#endregion // RecordsType

		#region SortGroupByRecords

		/// <summary>
		/// Sorts the <see cref="Record"/> objects in the collection based on the specified comparer.
		/// </summary>
		/// <param name="comparer">Comparer to compare the GroupByRows with.</param>
		/// <param name="reverse">Whether to sort the rows in the reverse order of the comparer.</param>
		protected override void SortGroupByRecords( System.Collections.IComparer comparer, bool reverse )
		{
			// Descending order is produced by sorting ascending with the comparer and then
			// reversing the whole array.
			this.SparseArray.Sort( comparer );
			
			// This is for descending sorts and group-by is now supported in both directions.
			if (reverse)
				this.SparseArray.Reverse();
		}

		#endregion // SortGroupByRecords

		#region VerifySortOrder

		internal override void VerifySortOrder( bool recursive )
		{
			// The sort is redone only when the layout's SortVersion has moved on since this
			// collection last synced, and only when there are at least two records; otherwise
			// order is left alone and no change notification is raised.
			if ( null != this.FieldLayout && this.SortVersion != this.FieldLayout.SortVersion 
				&& this.SparseArray.Count > 1 )
			{
				Field groupByField = this.GroupByField;

				System.Collections.IComparer comparer = null;
				if ( null != groupByField )
					comparer = groupByField.GroupByComparerResolved;

                // This should be done before sorting. Sorting may cause Record.SortedIndex to get called, which in
                // turn will call RecordCollectionBase.VerifySortOrder if its SortVersion is not synced.
				this.InitializeSortVersion( );

				// With no group-by field, or a field that resolves no comparer, records fall back
				// to the ordinary record sort comparer.
				if ( null == comparer )
					comparer = new RecordManager.RecordsSortComparer( false );

				this.SparseArray.Sort( comparer );

				// Raising "Item[]" tells bindings that every indexer value may differ after the
				// reorder.
				this.OnPropertyChanged( "Item[]" );
                // The collection is reset here, so there is really no specific item that changed. We should inform the
                // ItemsControl of this rather than sending along a bogus item which may cause errors.
				this.OnCollectionChanged( NotifyCollectionChangedAction.Reset, null, -1 );
			}

			// This runs whether or not this level was re-sorted, so the recursive check still
			// reaches nested collections when this one is empty, single or already in sync.
			base.VerifySortOrder( recursive );
		}

		#endregion // VerifySortOrder

		#region Sort

		/// <summary>
		/// Sorts the <see cref="Record"/> objects in the collection.
		/// </summary>
		public void Sort( )
		{
			// An empty or single-record collection is already in order, so no notifications are
			// sent.
			if ( this.SparseArray.Count < 2 )
				return;
			this.SparseArray.Sort( new RecordManager.RecordsSortComparer( false ) );
			this.OnPropertyChanged( "Item[]" );
			this.OnCollectionChanged( NotifyCollectionChangedAction.Reset, null, -1 );
		}

		#endregion // Sort

		#region IndexOf

		/// <summary>
		/// Returns the 0-based index of the specified item.
		/// </summary>
		/// <param name="item">Record instance to return the postion of.</param>
		/// <returns>0-based index of the specified record instance or -1 if the specified record was not found in the collection.</returns>
		public int IndexOf( Record item )
		{
			return this.SparseArray.IndexOf( item );
		}

		#endregion // IndexOf

		#region IList<Record> Members

		/// <summary>
		/// Every mutating member throws, which keeps this collection read-only, matching
		/// IsReadOnly.
		/// </summary>
		void IList<Record>.Insert( int index, Record item )
		{
			throw new NotSupportedException( SR.GetString( "LE_NotSupportedException_1" ) );
		}

		void IList<Record>.RemoveAt( int index )
		{
			throw new NotSupportedException( SR.GetString( "LE_NotSupportedException_1" ) );
		}

		/// <summary>
		/// Returns the <see cref="Record"/> at the specified index.
		/// </summary>
		public Record this[int index]
		{
			get
			{
				// Because of the "as" cast, an element that is not a Record comes back as null.
				return this.SparseArray.GetItem( index, true ) as Record;
			}
			set
			{
				throw new NotSupportedException( SR.GetString( "LE_NotSupportedException_1" ) );
			}
		}

		#endregion

		#region ICollection<Record> Members

		void ICollection<Record>.Add( Record item )
		{
			throw new NotSupportedException( SR.GetString( "LE_NotSupportedException_1" ) );
		}

		void ICollection<Record>.Clear( )
		{
			throw new NotSupportedException( SR.GetString( "LE_NotSupportedException_1" ) );
		}

		/// <summary>
		/// Indicates whether the specified record is in the collection.
		/// </summary>
		public bool Contains( Record item )
		{
			return this.SparseArray.Contains( item );
		}

		/// <summary>
		/// Copies the records of the collection into the specified array.
		/// </summary>
		public void CopyTo( Record[] array, int arrayIndex )
		{
			base.CopyTo( array, arrayIndex );
		}

		/// <summary>
		/// Indicates whether the collection is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<Record>.Remove( Record item )
		{
			throw new NotSupportedException( SR.GetString( "LE_NotSupportedException_1" ) );
		}

		/// <summary>
		/// An enumerator for enumerating the <see cref="Record"/> objects in <see cref="RecordCollection"/>.
		/// </summary>
		public new IEnumerator<Record> GetEnumerator( )
		{
			return new RecordEnumerator( this.SparseArray );
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator( )
		{
			return this.SparseArray.GetEnumerator( this.SparseArray );
		}

		#endregion
	}

	#endregion // RecordCollection Class
}
