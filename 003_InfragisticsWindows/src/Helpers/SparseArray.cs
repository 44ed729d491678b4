using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// Implemented by items that keep a value for each <see cref="SparseArray"/> holding them, so
	/// the array finds them without searching.
	/// </summary>
	public interface ISparseArrayItem
	{
		/// <summary>Returns the value last given for <paramref name="context"/>.</summary>
		object GetOwnerData(SparseArray context);

		/// <summary>Keeps <paramref name="ownerData"/> for <paramref name="context"/>.</summary>
		void SetOwnerData(object ownerData, SparseArray context);
	}

	/// <summary>
	/// Implemented by items that take a number of scroll positions (for example, a record and its
	/// expanded descendants).
	/// </summary>
	public interface ISparseArrayMultiItem
	{
		/// <summary>Returns the number of scroll positions the item takes; 0 when hidden.</summary>
		int ScrollCount { get; }

		/// <summary>Returns the object at <paramref name="scrollIndex"/>, counted from the item's first position.</summary>
		object GetItemAtScrollIndex(int scrollIndex);
	}

	/// <summary>
	/// Creates the item for an empty slot of a <see cref="SparseArray"/>.
	/// </summary>
	public interface ICreateItemCallback
	{
		/// <summary>Returns the item for slot <paramref name="relativeIndex"/> of <paramref name="array"/>.</summary>
		object CreateItem(SparseArray array, int relativeIndex);
	}

	/// <summary>
	/// A list whose slots may stay empty until an item is created for them. Each slot takes scroll
	/// positions: an empty slot or a plain item one, an <see cref="ISparseArrayMultiItem"/> its
	/// ScrollCount (every slot one when scroll counts are not managed). A slot that takes at least
	/// one position is visible. Item counts are cached: an item tells the array through
	/// <see cref="NotifyItemScrollCountChanged"/>, or <see cref="DirtyScrollCountInfo"/> has them
	/// all read again.
	/// </summary>
	public class SparseArray
	{
		#region Slot class

		// Kept as the item's owner data, so IndexOf need not search.
		private sealed class Slot
		{
			internal readonly SparseArray Owner;
			internal readonly object Item;
			internal int Index;
			internal int ScrollCount;

			internal Slot(SparseArray owner, object item, int index, int scrollCount)
			{
				this.Owner = owner;
				this.Item = item;
				this.Index = index;
				this.ScrollCount = scrollCount;
			}
		}

		#endregion //Slot class

		#region Member Variables

		private readonly bool _manageScrollCounts;
		private readonly int _factor;
		private readonly float _growthFactor;
		private List<Slot> _slots;

		// Slot.Index values are stale after an insert, removal, sort or reverse
		private bool _indexesDirty;

		// the cached scroll counts of the items must be read again
		private bool _countsDirty;

		// first scroll and visible position of each slot (one extra entry holds the totals); null when stale
		private int[] _scrollStarts;
		private int[] _visibleStarts;

		// changes whenever the positions go stale, so a search can tell that creating an item moved them
		private int _positionsVersion;

		#endregion //Member Variables

		#region Constructor

		/// <summary>
		/// Initializes an empty array.
		/// </summary>
		/// <param name="manageScrollCounts">False to count one scroll position for every slot.</param>
		/// <param name="factor">The initial capacity, and the least number of slots added when it grows.</param>
		/// <param name="growthFactor">The part of the capacity added when it grows, if that is more than <paramref name="factor"/>.</param>
		public SparseArray(bool manageScrollCounts, int factor, float growthFactor)
		{
			this._manageScrollCounts = manageScrollCounts;
			this._factor = Math.Max(1, factor);
			this._growthFactor = growthFactor;
			this._slots = new List<Slot>(this._factor);
		}

		#endregion //Constructor

		#region Public Members

		/// <summary>
		/// Returns the number of slots, empty ones included.
		/// </summary>
		public int Count
		{
			get { return this._slots.Count; }
		}

		/// <summary>
		/// Gets or sets the item of a slot; null for an empty slot. Getting never creates an item.
		/// </summary>
		public object this[int index]
		{
			get
			{
				Slot slot = this._slots[index];
				return slot != null ? slot.Item : null;
			}
			set
			{
				Slot oldSlot = this._slots[index];

				if (oldSlot != null && oldSlot.Item == value)
					return;

				int oldCount = this.GetSlotScrollCount(oldSlot);

				this.ReleaseSlot(oldSlot);

				Slot slot = this.CreateSlot(value, index);
				this._slots[index] = slot;
				this.InvalidatePositions();

				if (this.GetSlotScrollCount(slot) != oldCount)
					this.OnScrollCountChanged();
			}
		}

		/// <summary>
		/// Returns the items of the slots that are not empty.
		/// </summary>
		public IEnumerable NonNullItems
		{
			get
			{
				for (int i = 0; i < this._slots.Count; i++)
				{
					Slot slot = this._slots[i];

					if (slot != null)
						yield return slot.Item;
				}
			}
		}

		/// <summary>
		/// Adds a slot holding <paramref name="item"/> at the end.
		/// </summary>
		public void Add(object item)
		{
			this.Insert(this._slots.Count, item);
		}

		/// <summary>
		/// Adds a slot at the end for each of <paramref name="items"/>.
		/// </summary>
		public void AddRange(ICollection items)
		{
			this.EnsureCapacity(items.Count);

			bool countChanged = false;

			foreach (object item in items)
			{
				Slot slot = this.CreateSlot(item, this._slots.Count);
				this._slots.Add(slot);
				countChanged |= this.GetSlotScrollCount(slot) != 0;
			}

			this.InvalidatePositions();

			if (countChanged)
				this.OnScrollCountChanged();
		}

		/// <summary>
		/// Removes all the slots.
		/// </summary>
		public void Clear()
		{
			if (this._slots.Count == 0)
				return;

			foreach (Slot slot in this._slots)
				this.ReleaseSlot(slot);

			this._slots.Clear();
			this.InvalidatePositions();
			this.OnScrollCountChanged();
		}

		/// <summary>
		/// Returns true if a slot holds <paramref name="item"/>.
		/// </summary>
		public bool Contains(object item)
		{
			return this.IndexOf(item) >= 0;
		}

		/// <summary>
		/// Adds <paramref name="count"/> empty slots at the end.
		/// </summary>
		public void Expand(int count)
		{
			if (count <= 0)
				return;

			this.EnsureCapacity(count);

			for (int i = 0; i < count; i++)
				this._slots.Add(null);

			this.InvalidatePositions();
			this.OnScrollCountChanged();
		}

		/// <summary>
		/// Returns the enumerator of the items of all the slots, creating the items of empty slots
		/// through <paramref name="callback"/> (with no callback they are returned as null).
		/// </summary>
		public IEnumerator GetEnumerator(ICreateItemCallback callback)
		{
			for (int i = 0; i < this._slots.Count; i++)
				yield return this.GetItem(i, callback);
		}

		/// <summary>
		/// Returns the item of a slot. An empty slot gets the item that <paramref name="callback"/>
		/// creates; with no callback it stays empty and null is returned.
		/// </summary>
		public object GetItem(int index, ICreateItemCallback callback)
		{
			Slot slot = this._slots[index];

			if (slot != null)
				return slot.Item;

			if (callback == null)
				return null;

			object item = callback.CreateItem(this, index);

			if (item != null)
			{
				// the callback may have stored the item already
				this[index] = item;
				this.OnItemCreated(item, index);
			}

			return item;
		}

		/// <summary>
		/// Returns the slot holding <paramref name="item"/>, or -1.
		/// </summary>
		public int IndexOf(object item)
		{
			if (item == null)
				return -1;

			Slot slot = this.GetOwnerData(item) as Slot;

			if (slot != null && slot.Owner == this)
			{
				this.EnsureIndexes();

				if (slot.Index < this._slots.Count && this._slots[slot.Index] == slot)
					return slot.Index;
			}

			// the item's owner data may be kept for another array
			for (int i = 0; i < this._slots.Count; i++)
			{
				slot = this._slots[i];

				if (slot != null && slot.Item == item)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Inserts a slot holding <paramref name="item"/> (null for an empty slot) at <paramref name="index"/>.
		/// </summary>
		public void Insert(int index, object item)
		{
			this.EnsureCapacity(1);

			Slot slot = this.CreateSlot(item, index);
			this._slots.Insert(index, slot);
			this._indexesDirty = true;
			this.InvalidatePositions();

			if (this.GetSlotScrollCount(slot) != 0)
				this.OnScrollCountChanged();
		}

		/// <summary>
		/// Reads the scroll count of <paramref name="item"/> again, after it has changed.
		/// </summary>
		public void NotifyItemScrollCountChanged(object item)
		{
			int index = this.IndexOf(item);

			if (index < 0)
				return;

			Slot slot = this._slots[index];
			int scrollCount = this.ReadScrollCount(item);

			if (scrollCount != slot.ScrollCount || this._countsDirty)
			{
				slot.ScrollCount = scrollCount;
				this.InvalidatePositions();
				this.OnScrollCountChanged();
			}
		}

		/// <summary>
		/// Removes the slot at <paramref name="index"/>.
		/// </summary>
		public void RemoveAt(int index)
		{
			Slot slot = this._slots[index];

			this.ReleaseSlot(slot);
			this._slots.RemoveAt(index);
			this._indexesDirty = true;
			this.InvalidatePositions();

			if (this.GetSlotScrollCount(slot) != 0)
				this.OnScrollCountChanged();
		}

		/// <summary>
		/// Reverses the order of the slots.
		/// </summary>
		public void Reverse()
		{
			this._slots.Reverse();
			this._indexesDirty = true;
			this.InvalidatePositions();
		}

		/// <summary>
		/// Sorts the slots by their items with a stable merge sort; empty slots are compared as null.
		/// </summary>
		public void Sort(IComparer comparer)
		{
			Slot[] slots = this._slots.ToArray();

			Utilities.SortMergeHelper(slots, new Slot[slots.Length],
				delegate(Slot x, Slot y) { return comparer.Compare(x != null ? x.Item : null, y != null ? y.Item : null); },
				0, slots.Length - 1);

			this._slots.Clear();
			this._slots.AddRange(slots);
			this._indexesDirty = true;
			this.InvalidatePositions();
		}

		/// <summary>
		/// Returns the items of all the slots in an array of <paramref name="elementType"/>; empty slots give null.
		/// </summary>
		public Array ToArray(Type elementType)
		{
			Array array = Array.CreateInstance(elementType, this._slots.Count);

			for (int i = 0; i < this._slots.Count; i++)
			{
				Slot slot = this._slots[i];

				if (slot != null)
					array.SetValue(slot.Item, i);
			}

			return array;
		}

		#endregion //Public Members

		#region Protected Members

		/// <summary>
		/// Has the scroll counts of all the items read again when next needed.
		/// </summary>
		protected void DirtyScrollCountInfo()
		{
			this._countsDirty = true;
			this.InvalidatePositions();
		}

		/// <summary>
		/// Returns the object at <paramref name="scrollIndex"/>: the item of the slot that takes
		/// the position, or the descendant it returns for it. Null when out of range, or when the
		/// slot is empty and no callback creates the item.
		/// </summary>
		protected object GetItemAtScrollIndex(int scrollIndex, ICreateItemCallback callback)
		{
			while (true)
			{
				this.EnsurePositions();

				int index = FindSlot(this._scrollStarts, scrollIndex);

				if (index < 0)
					return null;

				int version = this._positionsVersion;
				object item = this.GetItem(index, callback);

				if (item == null)
					return null;

				// a new item may take another number of positions: look again
				if (version != this._positionsVersion)
					continue;

				ISparseArrayMultiItem multiItem = item as ISparseArrayMultiItem;

				if (multiItem != null && this._manageScrollCounts)
					return multiItem.GetItemAtScrollIndex(scrollIndex - this._scrollStarts[index]);

				return item;
			}
		}

		/// <summary>
		/// Returns the item of the <paramref name="visibleIndex"/>th visible slot, or null.
		/// </summary>
		protected object GetItemAtVisibleIndex(int visibleIndex, ICreateItemCallback callback)
		{
			while (true)
			{
				this.EnsurePositions();

				int index = FindSlot(this._visibleStarts, visibleIndex);

				if (index < 0)
					return null;

				int version = this._positionsVersion;
				object item = this.GetItem(index, callback);

				// a new item may be hidden: look again
				if (item != null && version != this._positionsVersion)
					continue;

				return item;
			}
		}

		/// <summary>
		/// Returns the item of the visible slot <paramref name="offset"/> visible slots after
		/// (before, if negative) the one holding <paramref name="startItem"/>, or null.
		/// </summary>
		protected object GetItemAtVisibleIndexOffset(object startItem, int offset, ICreateItemCallback callback)
		{
			int index = this.IndexOf(startItem);

			if (index < 0)
				return null;

			this.EnsurePositions();

			int visibleIndex = this._visibleStarts[index] + offset;

			// a hidden start item lies between two visible slots: the first step forward is to the next one
			if (offset > 0 && this._visibleStarts[index + 1] == this._visibleStarts[index])
				visibleIndex--;

			return this.GetItemAtVisibleIndex(visibleIndex, callback);
		}

		/// <summary>
		/// Returns the first scroll position of the slot holding <paramref name="item"/>; -1 if no
		/// slot holds it or it takes no position.
		/// </summary>
		protected int GetScrollIndexOf(object item)
		{
			int index = this.IndexOf(item);

			if (index < 0)
				return -1;

			this.EnsurePositions();

			return this._scrollStarts[index + 1] > this._scrollStarts[index] ? this._scrollStarts[index] : -1;
		}

		/// <summary>
		/// Returns the number of scroll positions of all the slots.
		/// </summary>
		protected int GetScrollCount()
		{
			this.EnsurePositions();
			return this._scrollStarts[this._slots.Count];
		}

		/// <summary>
		/// Returns the number of visible slots.
		/// </summary>
		protected int GetVisibleCount()
		{
			this.EnsurePositions();
			return this._visibleStarts[this._slots.Count];
		}

		/// <summary>
		/// Returns the number of visible slots before the one holding <paramref name="item"/>; -1
		/// if no slot holds it or it is hidden.
		/// </summary>
		protected int GetVisibleIndexOf(object item)
		{
			int index = this.IndexOf(item);

			if (index < 0)
				return -1;

			this.EnsurePositions();

			return this._visibleStarts[index + 1] > this._visibleStarts[index] ? this._visibleStarts[index] : -1;
		}

		/// <summary>
		/// Returns the items of the visible slots, creating those of empty slots through
		/// <paramref name="callback"/> (with no callback empty slots are skipped).
		/// </summary>
		protected IEnumerable GetVisibleItems(ICreateItemCallback callback)
		{
			for (int i = 0; i < this._slots.Count; i++)
			{
				this.EnsurePositions();

				if (this._visibleStarts[i + 1] == this._visibleStarts[i])
					continue;

				object item = this.GetItem(i, callback);

				if (item == null)
					continue;

				// a new item may be hidden
				this.EnsurePositions();

				if (this._visibleStarts[i + 1] > this._visibleStarts[i])
					yield return item;
			}
		}

		/// <summary>
		/// Returns the owner data kept by <paramref name="item"/> for this array.
		/// </summary>
		protected virtual object GetOwnerData(object item)
		{
			ISparseArrayItem sparseArrayItem = item as ISparseArrayItem;
			return sparseArrayItem != null ? sparseArrayItem.GetOwnerData(this) : null;
		}

		/// <summary>
		/// Has <paramref name="item"/> keep <paramref name="ownerData"/> for this array.
		/// </summary>
		protected virtual void SetOwnerData(object item, object ownerData)
		{
			ISparseArrayItem sparseArrayItem = item as ISparseArrayItem;

			if (sparseArrayItem != null)
				sparseArrayItem.SetOwnerData(ownerData, this);
		}

		/// <summary>
		/// Called after an item created through a callback has been stored in its slot.
		/// </summary>
		protected virtual void OnItemCreated(object item, int index)
		{
		}

		/// <summary>
		/// Called when the number of scroll positions of the array may have changed.
		/// </summary>
		protected virtual void OnScrollCountChanged()
		{
		}

		#endregion //Protected Members

		#region Private Methods

		private Slot CreateSlot(object item, int index)
		{
			if (item == null)
				return null;

			Slot slot = new Slot(this, item, index, this.ReadScrollCount(item));
			this.SetOwnerData(item, slot);
			return slot;
		}

		private void EnsureCapacity(int extraSlots)
		{
			int needed = this._slots.Count + extraSlots;

			if (needed > this._slots.Capacity)
				this._slots.Capacity = Math.Max(needed, this._slots.Capacity + Math.Max(this._factor, (int)(this._slots.Capacity * this._growthFactor)));
		}

		private void EnsureIndexes()
		{
			if (!this._indexesDirty)
				return;

			for (int i = 0; i < this._slots.Count; i++)
			{
				if (this._slots[i] != null)
					this._slots[i].Index = i;
			}

			this._indexesDirty = false;
		}

		private void EnsurePositions()
		{
			if (this._countsDirty)
			{
				foreach (Slot slot in this._slots)
				{
					if (slot != null)
						slot.ScrollCount = this.ReadScrollCount(slot.Item);
				}

				this._countsDirty = false;
				this._scrollStarts = null;
			}

			if (this._scrollStarts != null)
				return;

			int count = this._slots.Count;
			int[] scrollStarts = new int[count + 1];
			int[] visibleStarts = new int[count + 1];

			for (int i = 0; i < count; i++)
			{
				int scrollCount = this.GetSlotScrollCount(this._slots[i]);

				scrollStarts[i + 1] = scrollStarts[i] + scrollCount;
				visibleStarts[i + 1] = visibleStarts[i] + (scrollCount > 0 ? 1 : 0);
			}

			this._visibleStarts = visibleStarts;
			this._scrollStarts = scrollStarts;
		}

		private void InvalidatePositions()
		{
			this._scrollStarts = null;
			this._positionsVersion++;
		}

		// the slot whose positions include 'position', or -1
		private static int FindSlot(int[] starts, int position)
		{
			int low = 0;
			int high = starts.Length - 2;

			while (low <= high)
			{
				int middle = (low + high) / 2;

				if (starts[middle + 1] <= position)
					low = middle + 1;
				else if (starts[middle] > position)
					high = middle - 1;
				else
					return middle;
			}

			return -1;
		}

		private int GetSlotScrollCount(Slot slot)
		{
			return slot != null ? slot.ScrollCount : 1;
		}

		private int ReadScrollCount(object item)
		{
			ISparseArrayMultiItem multiItem = item as ISparseArrayMultiItem;

			if (!this._manageScrollCounts || multiItem == null)
				return 1;

			return Math.Max(0, multiItem.ScrollCount);
		}

		private void ReleaseSlot(Slot slot)
		{
			if (slot != null && this.GetOwnerData(slot.Item) == slot)
				this.SetOwnerData(slot.Item, null);
		}

		#endregion //Private Methods
	}
}
