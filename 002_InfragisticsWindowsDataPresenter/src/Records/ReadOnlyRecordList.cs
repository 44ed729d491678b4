using System;
using System.Collections;
using Infragistics.Shared;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Base of the record lists that are read-only through <see cref="IList"/>
	/// (<see cref="RecordCollectionBase"/> and <see cref="ViewableRecordCollection"/>): the members
	/// that change the list throw, the others use the list's own members.
	/// </summary>
	public abstract class ReadOnlyRecordList : PropertyChangeNotifier, IList
	{
		private bool _isFixedSize;

		internal ReadOnlyRecordList(bool isFixedSize)
		{
			_isFixedSize = isFixedSize;
		}

		/// <summary>Returns the number of records in the list.</summary>
		public abstract int Count { get; }

		/// <summary>Returns the record at the specified index.</summary>
		public abstract Record this[int index] { get; }

		/// <summary>Indicates whether the specified record is in the list.</summary>
		public abstract bool Contains(Record record);

		/// <summary>Copies the records into the array starting at the specified index.</summary>
		public abstract void CopyTo(Array array, int index);

		/// <summary>Returns an enumerator over the records.</summary>
		public abstract IEnumerator GetEnumerator();

		/// <summary>Returns the index of the specified record, or -1 if it is not in the list.</summary>
		public abstract int IndexOf(Record record);

		#region IList Members

		int IList.Add(object value)
		{
			throw new NotSupportedException(SR.GetString("LE_NotSupportedException_1"));
		}

		void IList.Clear()
		{
			throw new NotSupportedException(SR.GetString("LE_NotSupportedException_1"));
		}

		bool IList.Contains(object value)
		{
			return this.Contains(value as Record);
		}

		int IList.IndexOf(object value)
		{
			return this.IndexOf(value as Record);
		}

		void IList.Insert(int index, object value)
		{
			throw new NotSupportedException(SR.GetString("LE_NotSupportedException_1"));
		}

		bool IList.IsFixedSize
		{
			get { return _isFixedSize; }
		}

		bool IList.IsReadOnly
		{
			get { return true; }
		}

		void IList.Remove(object value)
		{
			throw new NotSupportedException(SR.GetString("LE_NotSupportedException_1"));
		}

		void IList.RemoveAt(int index)
		{
			throw new NotSupportedException(SR.GetString("LE_NotSupportedException_1"));
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { throw new NotSupportedException(SR.GetString("LE_NotSupportedException_1")); }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}

		#endregion //IList Members
	}
}
