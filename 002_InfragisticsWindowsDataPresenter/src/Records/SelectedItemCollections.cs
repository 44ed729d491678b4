using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Base of the collections of selected items that a <see cref="DataPresenterBase.SelectedItemHolder"/> holds.
	/// </summary>
	public abstract class SelectedItemCollectionBase<T> : ICollection, IEnumerable<T> where T : class, ISelectableItem
	{
		#region Member Variables

		private DataPresenterBase						_dataPresenter;
		private DataPresenterBase.SelectedItemHolder	_owner;
		private List<T>									_items = new List<T>();

		#endregion //Member Variables

		#region Constructor

		internal SelectedItemCollectionBase(DataPresenterBase dataPresenter)
		{
			_dataPresenter = dataPresenter;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the number of items in the collection.
		/// </summary>
		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Returns the <see cref="DataPresenterBase"/> whose items the collection holds.
		/// </summary>
		public DataPresenterBase DataPresenter
		{
			get { return _dataPresenter; }
		}

		/// <summary>
		/// Returns the item at the specified index.
		/// </summary>
		public T this[int index]
		{
			get { return _items[index]; }
		}

		internal DataPresenterBase.SelectedItemHolder Owner
		{
			get { return _owner; }
		}

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Indicates whether the specified item is in the collection.
		/// </summary>
		public bool Contains(ISelectableItem item)
		{
			T typedItem = item as T;

			return typedItem != null && _items.Contains(typedItem);
		}

		/// <summary>
		/// Copies the items into the array starting at the specified index.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			((ICollection)_items).CopyTo(array, index);
		}

		/// <summary>
		/// Returns an enumerator over the items.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		/// <summary>
		/// Deselects the items and empties the collection.
		/// </summary>
		internal void Clear()
		{
			T[] items = _items.ToArray();

			_items.Clear();

			foreach (T item in items)
				this.Deselect(item);
		}

		internal abstract void Deselect(T item);

		internal void Initialize(DataPresenterBase.SelectedItemHolder owner)
		{
			_owner = owner;
		}

		internal void InternalAdd(T item)
		{
			if (item != null && !_items.Contains(item))
				_items.Add(item);
		}

		internal void InternalAddRange(IEnumerable items)
		{
			foreach (object item in items)
				this.InternalAdd(item as T);
		}

		/// <summary>
		/// Empties the collection without changing the selected state of the items.
		/// </summary>
		internal void InternalClear()
		{
			_items.Clear();
		}

		internal void InternalInsert(int index, T item)
		{
			if (item != null && !_items.Contains(item))
				_items.Insert(index, item);
		}

		/// <summary>
		/// Makes the collection hold the items of the specified collection.
		/// </summary>
		internal void InternalSetList(SelectedItemCollectionBase<T> items)
		{
			if (items == this)
				return;

			_items.Clear();

			if (items != null)
				_items.AddRange(items._items);
		}

		internal void Remove(T item)
		{
			_items.Remove(item);
		}

		internal void RemoveAt(int index)
		{
			_items.RemoveAt(index);
		}

		#endregion //Methods

		#region ICollection Members

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		#endregion //ICollection Members
	}

	/// <summary>
	/// The selected <see cref="Record"/>s.
	/// </summary>
	public class SelectedRecordCollection : SelectedItemCollectionBase<Record>
	{
		internal SelectedRecordCollection(DataPresenterBase dataPresenter) : base(dataPresenter)
		{
		}

		internal override void Deselect(Record item)
		{
			item.InternalSelect(false);
		}
	}

	/// <summary>
	/// The selected <see cref="Cell"/>s.
	/// </summary>
	public class SelectedCellCollection : SelectedItemCollectionBase<Cell>
	{
		internal SelectedCellCollection(DataPresenterBase dataPresenter) : base(dataPresenter)
		{
		}

		internal override void Deselect(Cell item)
		{
			item.InternalSelect(false);
		}
	}

	/// <summary>
	/// The selected <see cref="Field"/>s.
	/// </summary>
	public class SelectedFieldCollection : SelectedItemCollectionBase<Field>
	{
		internal SelectedFieldCollection(DataPresenterBase dataPresenter) : base(dataPresenter)
		{
		}

		internal override void Deselect(Field item)
		{
			item.InternalSelect(false);
		}
	}
}
