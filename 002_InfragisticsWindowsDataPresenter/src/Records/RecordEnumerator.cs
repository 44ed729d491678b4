/*
 * Exposes a record sparse array's non-generic enumerator as a typed IEnumerator<T>, forwarding
 * MoveNext and Current to it. The three sealed-type subclasses only fix T to plain, group-by or
 * expandable-field records.
 */
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Enumerates the records of a record sparse array as the type T, creating records as they are reached.
	/// </summary>
	internal abstract class RecordEnumeratorBase<T> : IEnumerator<T> where T : Record
	{
		private RecordSparseArrayBase	_sparseArray;
		private IEnumerator				_enumerator;

		internal RecordEnumeratorBase(RecordSparseArrayBase sparseArray)
		{
			_sparseArray = sparseArray;
			// The array is passed as its own ICreateItemCallback, so its CreateItem builds each
			// missing record during enumeration.
			_enumerator = sparseArray.GetEnumerator(sparseArray);
		}

		public T Current
		{
			// The cast throws InvalidCastException if the array yields a record that is not a T.
			get { return (T)_enumerator.Current; }
		}

		object IEnumerator.Current
		{
			get { return _enumerator.Current; }
		}

		public void Dispose()
		{
		}

		public bool MoveNext()
		{
			return _enumerator.MoveNext();
		}

		public void Reset()
		{
			// A fresh inner enumerator replaces the old one instead of resetting it, so
			// enumeration restarts over the array's current contents.
			_enumerator = _sparseArray.GetEnumerator(_sparseArray);
		}
	}

	internal class RecordEnumerator : RecordEnumeratorBase<Record>
	{
		internal RecordEnumerator(RecordSparseArrayBase sparseArray) : base(sparseArray)
		{
		}
	}

	internal class GroupByRecordEnumerator : RecordEnumeratorBase<GroupByRecord>
	{
		internal GroupByRecordEnumerator(RecordSparseArrayBase sparseArray) : base(sparseArray)
		{
		}
	}

	internal class ExpandableFieldRecordEnumerator : RecordEnumeratorBase<ExpandableFieldRecord>
	{
		internal ExpandableFieldRecordEnumerator(RecordSparseArrayBase sparseArray) : base(sparseArray)
		{
		}
	}
}
