using System.Collections;

using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	#region MainRecordSparseArray Class

	internal class MainRecordSparseArray : RecordSparseArrayBase
	{
		#region Constructors

		internal MainRecordSparseArray( RecordCollectionBase ownerCollection )
			: this( ownerCollection, true, 40, 0.2f ) { }

		internal MainRecordSparseArray( RecordCollectionBase ownerCollection, bool manageScrollCounts )
			: this( ownerCollection, manageScrollCounts, 40, 0.2f ) { }

		internal MainRecordSparseArray( RecordCollectionBase ownerCollection, bool manageScrollCounts, int factor )
			: this( ownerCollection, manageScrollCounts, factor, 0.2f ) { }

		internal MainRecordSparseArray( RecordCollectionBase ownerCollection, bool manageScrollCounts, int factor, float growthFactor )
			: base( ownerCollection, manageScrollCounts, factor, growthFactor )
		{
			// Starting out of step with the presenter means the first query dirties the counts and
			// records the current version.
			_verifiedScrollCountVersion = this.DataPresenter.ScrollableRecordCountVersion - 1;
		}

		#endregion //Constructors

		#region Base class overrides

		internal void DirtyScrollCount()
		{
			RecordCollectionBase recordCollection = this.OwnerCollection;
			Record parentRecord = recordCollection.ParentRecord;

			// only dirty the scroll count if the records are visible.
			if ( null == parentRecord || ( parentRecord.IsExpanded && parentRecord.IsAncestorChainExpanded ) )
			{
				this.DirtyScrollCountInfo();

				// Decrementing makes the stored version differ from the presenter's, so the next
				// VerifyAgainstScrollVersion call outside an update dirties the counts again and
				// resyncs the version.
				this._verifiedScrollCountVersion = this._verifiedScrollCountVersion - 1;
			}
		}

		internal override void EnsureAllItemsCreated()
		{
			this.ToArray( true );
		}

		private void VerifyAgainstScrollVersion()
		{
			// Verification is skipped while the owner collection is inside BeginUpdate; the counts
			// are rechecked on the first count or index query after the update ends.
			if ( this.OwnerCollection.BeginUpdateCount < 1 )
			{
				//  give the rows a chance to update their verification
				this.OwnerCollection.EnsureNotDirty();

				// A change in the presenter-wide version means some scroll count may be stale, so
				// this array's cached count info is dirtied and the new version recorded.
				if ( this.DataPresenter.ScrollableRecordCountVersion != _verifiedScrollCountVersion )
				{
					this.DirtyScrollCountInfo();

					_verifiedScrollCountVersion = this.DataPresenter.ScrollableRecordCountVersion;
				}
			}
		}

		internal override Record GetItem( int index, bool create )
		{
			return (Record)base.GetItem( index, create ? (ICreateItemCallback)this : null );
		}

		// The record and sparse array have a bidirectional references to each other so we are going to handle
		// that through a flag on the sparsearray owner data object.
		//
		#region Member Variables

		int _verifiedScrollCountVersion = -1;

		#endregion //Member Variables

		protected override object GetOwnerData(object item)
		{
			// A record can sit in both the sorted data collection and a grouped collection, so
			// each array keeps its owner data in its own field on the record.
			if ( this.OwnerCollection is DataRecordCollection )
				return ((Record)item)._sparseArrayOwnerData_Sorted;
			else
				return ((Record)item)._sparseArrayOwnerData_Grouped;
		}
		protected override void SetOwnerData(object item, object ownerData)
		{
			if ( this.OwnerCollection is DataRecordCollection )
				((Record)item)._sparseArrayOwnerData_Sorted = ownerData;
			else
				((Record)item)._sparseArrayOwnerData_Grouped = ownerData;
		}

		#endregion //Base class overrides

		#region Properties

		#region VisibleCount

		internal int VisibleCount
		{
			get
			{
				this.VerifyAgainstScrollVersion();

				return this.GetVisibleCount();
			}
		}
		#endregion //VisibleCount
		#region ScrollCount

		internal int ScrollCount
		{
			get
			{
				this.VerifyAgainstScrollVersion();

				return this.GetScrollCount( );
			}
		}
		#endregion //ScrollCount

		#endregion //Properties

		#region Methods

		internal int VisibleIndexOf( ISparseArrayMultiItem immediateChild )
		{
			this.VerifyAgainstScrollVersion();

			return this.GetVisibleIndexOf( immediateChild );
		}

		internal int ScrollIndexOf( ISparseArrayMultiItem immediateChild )
		{
			this.VerifyAgainstScrollVersion();

			return this.GetScrollIndexOf( immediateChild );
		}

		internal Record GetItemAtVisibleIndex( int visibleIndex )
		{
			this.VerifyAgainstScrollVersion();

			return (Record)this.GetItemAtVisibleIndex( visibleIndex, this );
		}

		internal Record GetItemAtVisibleIndexOffset( Record startRow, int offset )
		{
			this.VerifyAgainstScrollVersion();

			return (Record)this.GetItemAtVisibleIndexOffset( startRow, offset, this );
		}

		internal Record GetItemAtScrollIndex( int scrollIndex )
		{
			this.VerifyAgainstScrollVersion();

			return (Record)this.GetItemAtScrollIndex( scrollIndex, this );
		}

		internal IEnumerable GetVisibleRecords( bool createItems )
		{
			return this.GetVisibleItems( createItems ? this : null );
		}

		internal override Record[] ToArray( bool create )
		{
			if ( !create )
				return (Record[])this.ToArray( typeof( Record ) );

			// The array is sized from Count once; GetItem below reads Count again each pass, so
			// both must stay equal for the loop to fill every slot.
			Record[] result = new Record[this.Count];

			// Creating many records inside one BeginUpdate/EndUpdate pair means scroll count
			// changes caused by each creation are not passed to the parent one record at a time.
			this.OwnerCollection.BeginUpdate();

			try
			{
				for ( int i = 0; i < this.Count; i++ )
					result[i] = this.GetItem( i, true );
			}
			finally
			{
				this.OwnerCollection.EndUpdate( true );
			}

			return result;
		}

		#endregion //Methods

		#region ICreateItemCallback Implementation

		protected override void OnItemCreated( object item, int index )
		{
			base.OnItemCreated( item, index );

			// Since this was a recycled row, we already have the parent collection initialized.
			if ( this._initializeRecordPending )
			{
				this._initializeRecordPending = false;

				if ( item is Record )
					((Record)item).FireInitializeRecord();
			}
		}

		protected override void OnScrollCountChanged()
		{
			RecordCollectionBase records = this.OwnerCollection;

			Record parent = records.ParentRecord;

			if ( parent != null )
			{
				// only propogate the change if the parent is an ancestor
				if ( !parent.IsExpanded || !parent.IsAncestorChainExpanded )
					return;
			}

			// We already call this when we're in a dataitemscollectionchanged.
			// We should still update if its a filter change.
			if ( records.BeginUpdateCount > 0 )
				return;

			// Only dirty the parent scroll count if necessary.
			//
			records.DirtyParentRecordScrollCount();

			// We need to ensure that the viewable collection fires a notification since the 
			// metadata produced by the viewable collection needs to be regenerated.
			//
			records.ViewableRecords.VerifyScrollCount();
		}

		public override object CreateItem( SparseArray array, int relativeIndex )
		{
			// The sorted array is being asked to produce the item for the 'relativeIndex'

			bool newRowInitialized;

			RecordManager recordManager = this.OwnerCollection.ParentRecordManager;
			
			// The sorted collection's sparse array may no longer be sorted.
			//
			UnsortedRecordSparseArray usa = ((DataRecordCollection)recordManager.Unsorted).SparseArray as UnsortedRecordSparseArray;
			ViewableRecordCollection vrm = recordManager.Sorted.ViewableRecords;

			// get the unsorted index from the sorted index
			int nUnsortedIndex = vrm.GetUnsortedIndexFromSortedIndex( relativeIndex );

			// The third argument stops the unsorted array from putting the record in the sorted
			// array itself, since the caller here is already storing it in this array.
			Record newRecord = usa.GetItem( nUnsortedIndex, true, true, out newRowInitialized );

			if ( newRowInitialized && newRecord != null )
			{
				newRecord.InitializeParentCollection( this.OwnerCollection );
				// InitializeRecord is deferred to OnItemCreated, after the base array has stored
				// the item.
				this._initializeRecordPending = true;
			}
			
			return newRecord;
		}

		private bool _initializeRecordPending;

		#endregion //ICreateItemCallback Implementation
	}

	#endregion //MainRecordSparseArray Class

	#region UnsortedRecordSparseArray Class

	internal class UnsortedRecordSparseArray : RecordSparseArrayBase
	{
		// The record and sparse arry have a bidirectional references to each other so we are going to handle
		// that through a flag on the sparsearray owner data object.
		//
		internal UnsortedRecordSparseArray( RecordCollectionBase records )
			: base( records, true, 40, 0.2f ) { }

		protected override object GetOwnerData(object item)
		{
			return ((Record)item)._sparseArrayOwnerData_Unsorted;
		}
		protected override void SetOwnerData(object item, object ownerData)
		{
			((Record)item)._sparseArrayOwnerData_Unsorted = ownerData;
		}

		internal override void EnsureAllItemsCreated()
		{
			this.ToArray( true );
		}

		internal override Record GetItem( int index, bool create )
		{
			bool newRowInitialized;
			return this.GetItem( index, create, false, out newRowInitialized );
		}

		internal Record GetItem( int index, bool create, bool calledFromSortedManagerSparseArray, out bool newRowCreated )
		{
			newRowCreated = false;

			Record record = (Record)base[index];

			if ( record == null )
			{
				if ( create )
				{
					record = this.OwnerCollection.AllocateNewRecord( index );

					newRowCreated = true;

					base[index] = record;

					// When creation starts in the unsorted array, the same record must also be
					// stored at its sorted position so the two arrays stay in step.
					if ( false == calledFromSortedManagerSparseArray )
					{
						RecordManager recordManager = this.OwnerCollection.ParentRecordManager;
						RecordCollectionBase sortedCollection = recordManager.Sorted;
						ViewableRecordCollection vrm = sortedCollection.ViewableRecords;

						// get the sorted index from the unsorted index
						int nSortedIndex = vrm.GetSortedIndexFromUnsortedIndex( index );

						record.InitializeParentCollection( sortedCollection );

						int i = record.ScrollCountInternal;
						// Only a record with a scroll count of 1 gets this update bracket;
						// EndUpdate(false) is used here, while ToArray ends its update with true.
						if ( i == 1 )
							sortedCollection.BeginUpdate();
						try
						{
							sortedCollection.SparseArray[nSortedIndex] = record;
						}
						finally
						{
							if ( i == 1 )
								sortedCollection.EndUpdate(false);
						}
						// This fires only after the record is in both arrays.
						record.FireInitializeRecord();
					}
				}
			}

			return record;
		}

		internal override Record[] ToArray( bool create )
		{
			// The base copy leaves null in slots whose records have not been created yet; only
			// those slots are filled below.
			Record[] result = (Record[])base.ToArray( typeof( Record ) );

			if ( create )
			{
				this.OwnerCollection.BeginUpdate();

				try
				{
					for ( int i = 0; i < result.Length; i++ )
					{
						if ( result[i] == null )
						{
							bool x;
							result[i] = this.GetItem( i, create, false, out x );
						}
					}
				}
				finally
				{
					this.OwnerCollection.EndUpdate( true );
				}
			}

			return result;
		}

		public override object CreateItem( SparseArray array, int relativeIndex )
		{
			bool newRowInitialized;

			return this.GetItem( relativeIndex, true, false, out newRowInitialized );
		}
	}

	#endregion //UnsortedRecordSparseArray Class

}
