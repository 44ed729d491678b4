using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;

using Infragistics.Shared;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Read-only collection of <see cref="GroupByRecord"/> objects.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <see cref="GroupByRecordCollection"/> class represents a read-only collection of <see cref="GroupByRecord"/> 
	/// objects. Read-only collections return a value indicating that they are read-only, raise a NotSupportedException when a read-only 
	/// operation is attempted, and return false from any methods that check for read-only, such as <see cref="IList.IsReadOnly"/>.</para>
	/// </remarks>
	public class GroupByRecordCollection : RecordCollectionBase,
		IList<GroupByRecord>
	{
		#region Constructor
		internal GroupByRecordCollection( Record owner, RecordManager parentRecordManager, FieldLayout fieldLayout )
			: base( owner, parentRecordManager, fieldLayout )
		{
		}
		#endregion //Constructor

		#region Base class overrides

			#region CreateSparseArray

		/// <summary>
		/// Group-by records always use the main sparse array; unlike DataRecordCollection, there is
		/// no unsorted variant.
		/// </summary>
		internal override RecordSparseArrayBase CreateSparseArray()
		{
			return new MainRecordSparseArray( this );
		}

			#endregion //CreateSparseArray.		

			#region RecordsType

		internal override RecordType RecordsType
		{
			get { return RecordType.GroupByField; }
		}

			#endregion //RecordsType			

			#region SortRecords

		//Note: Unlike all of the other RecordCollectionBase-derived collections, this class does
		// not use the Comparer that is returned from the RecordCollectionBase.GetRecordSortComparer
		// method. Instead, we go from the FieldLayout directly to the Field.GroupByComparerResolved
		// property. 
		//
		// This class will use a regular RecordManager.RecordsSortComparer if the GroupByComparer
		// is not set on the Field/sort info. This is because we don't want to bleed the 
		// GroupBy sort methodology into the general sorting methodology even though
		// both are using the SortComparer and they share a sort info object in the Field/FieldLayout.
		// 

		/// <summary>
		/// Sorts the GroupByRecords in this collection.
		/// </summary>
		/// <param name="comparer">The comparer used to sort the GroupByRecords.</param>
		/// <param name="reverse">Value of true to sort the GroupByRecords in reverse order.</param>
		protected override void SortGroupByRecords( System.Collections.IComparer comparer, bool reverse )
		{
			// The version is stamped before the count check, so an empty or single-item collection
			// still counts as sorted for this version.
			this.InitializeSortVersion();

			if ( this.Count < 2 )
				return;

			this.SparseArray.Sort( comparer );

			// Descending order comes from reversing the ascending result, so items the comparer
			// treats as equal also swap their sorted order. Example: sorted [A1, A2, B] becomes
			// [B, A2, A1].
			if ( reverse )
				this.SparseArray.Reverse();
		}

			#endregion //SortRecords

			#region VerifySortOrder

		internal override void VerifySortOrder( bool recursive )
		{
			// This override compares only the group-by version. A change to the plain sort version
			// alone does not re-sort group records here.
			if ( this.FieldLayout != null &&
				this.GroupByVersion != this.FieldLayout.GroupByVersion &&
				this.SparseArray.Count > 1 )
			{
				Field mainGroupByField = this.GroupByField;

				// With no group-by field, nothing is sorted, no change is raised and no version is
				// stamped, so the check repeats on the next call.
				if ( mainGroupByField != null )
				{
					IComparer comparer = null;

					// use the group-by comparer of the field if one is set
					//
					comparer = mainGroupByField.GroupByComparerResolved;

					// Falls back to the general records comparer when the field has no group-by
					// comparer of its own.
					if ( null == comparer )
					{
						comparer = new RecordManager.RecordsSortComparer( false );
					}
					
					this.InitializeSortVersion();

					// Any sort status other than Ascending reverses the order.
					this.SortGroupByRecords( comparer, mainGroupByField.SortStatus != SortStatus.Ascending );

					this.OnPropertyChanged("Item[]");
					// Raised after sorting so listeners re-read the whole list in its final order.
					this.OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedAction.Reset, null, -1);
				}
			}

			base.VerifySortOrder( recursive );
		}

			#endregion //VerifySortOrder

		#endregion //Base class overrides

		#region IList Members

		/// <summary>
		/// Returns the index at which the specified <see cref="GroupByRecord"/> is present in the collection.
		/// </summary>
		/// <param name="item">The <see cref="GroupByRecord"/></param>
		/// <returns>Zero-based index of the object in the collection or -1 if the object does not exist in the collection</returns>
		/// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
		public int IndexOf( GroupByRecord item )
		{
			return base.IndexOf( item );
		}

		/// <summary>
		/// The mutating members are explicit and always throw, which keeps this collection
		/// read-only.
		/// </summary>
		void IList<GroupByRecord>.Insert(int index, GroupByRecord item)
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		void IList<GroupByRecord>.RemoveAt(int index)
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		/// <summary>
		/// Gets the <see cref="GroupByRecord"/> at the specified index in this <see cref="GroupByRecordCollection"/>.
		/// </summary>
		/// <param name="index">The index of the GroupByRecord to retrieve.</param>
		/// <returns>A <see cref="GroupByRecord"/> instance.</returns>
		/// <exception cref="ArgumentOutOfRangeException">'<paramref name="index"/>' failed validation.</exception>
		public GroupByRecord this[ int index ]
		{
			get
			{
				// The as-cast yields null instead of throwing if the stored item is not a
				// GroupByRecord.
				return base[ index ] as GroupByRecord;
			}
			set { throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") ); }
		}

		void ICollection<GroupByRecord>.Add(GroupByRecord item)
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		void ICollection<GroupByRecord>.Clear()
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		/// <summary>
		/// Indicates if a given record exists in this <see cref="GroupByRecordCollection"/>.
		/// </summary>
		/// <param name="item">The record to locate.</param>
		/// <returns>True if the record exists in this <see cref="GroupByRecordCollection"/> and false otherwise.</returns>
		/// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
		public bool Contains(GroupByRecord item)
		{
			return base.Contains( item );
		}

		/// <summary>
		/// Copies the records from this <see cref="GroupByRecordCollection"/> to the specified array.
		/// </summary>
		/// <param name="array">Array that is the destination of the copied elements.</param>
		/// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying should begin.</param>
		/// <exception cref="DataPresenterException">This method cannot be used for the CardView child record collections (in other words, for <see cref="ViewType.Cards"/> style FieldLayouts).</exception>
		/// <exception cref="ArgumentException">Since the destination class  (System.Object) cannot be cast automatically to the source type (<see cref="Record"/>), the
		/// method inherited from <see cref="System.Collections.ICollection.CopyTo"/> throws an ArgumentException if a data row cannot be cast to an object.</exception>
		public new void CopyTo(GroupByRecord[] array, int arrayIndex)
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

		bool ICollection<GroupByRecord>.Remove(GroupByRecord item)
		{
			throw new NotSupportedException( SR.GetString("LE_NotSupportedException_1") );
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the <see cref="GroupByRecordCollection"/>.
		/// </summary>
		/// <returns>An implementation of <see cref="IEnumerator"/> for this collection.</returns>
		public new IEnumerator<GroupByRecord> GetEnumerator()
		{
			return new GroupByRecordEnumerator( this.SparseArray );
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.SparseArray.GetEnumerator( this.SparseArray );
		}

		#endregion //IList Members      
	}
}
