using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Infragistics.Shared;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The records of a <see cref="RecordCollectionBase"/> that are displayed: the records that are not
	/// collapsed, with the fixed records at the ends, plus the special records (the add record, the
	/// summary record and the filter record). Each special record takes one scroll position.
	/// </summary>
	/// <remarks>
	/// <p class="body">The order is: fixed special records on top, fixed records on top, special records on top,
	/// the scrolling records, special records on bottom, fixed records on bottom, fixed special records on bottom.</p>
	/// </remarks>
	public class ViewableRecordCollection : ReadOnlyRecordList, INotifyCollectionChanged
	{
		#region Member Variables

		private RecordCollectionBase	_records;
		private List<Record>			_fixedSpecialRecordsOnTop = new List<Record>();
		private List<Record>			_specialRecordsOnTop = new List<Record>();
		private List<Record>			_specialRecordsOnBottom = new List<Record>();
		private List<Record>			_fixedSpecialRecordsOnBottom = new List<Record>();
		private bool					_specialRecordsDirty = true;
		private DataRecord				_addRecord;
		private SummaryRecord			_summaryRecord;
		private FilterRecord			_filterRecord;
		private List<DataRecord>		_recordsInsertedAtTop;
		private RecordListControl		_lastRecordList;
		private int						_lastScrollCount = -1;

		#endregion //Member Variables

		#region Constructor

		internal ViewableRecordCollection(RecordCollectionBase records)
			: base(false)
		{
			_records = records;
		}

		#endregion //Constructor

		#region Events

		/// <summary>
		/// Occurs when the viewable records change.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion //Events

		#region Public Properties

		/// <summary>
		/// Returns the number of viewable records.
		/// </summary>
		public override int Count
		{
			get
			{
				int count = 0;

				foreach (Segment segment in this.GetSegments())
					count += segment.Count;

				return count;
			}
		}

		/// <summary>
		/// Returns the viewable record at the specified index.
		/// </summary>
		public override Record this[int index]
		{
			get
			{
				if (index >= 0)
				{
					foreach (Segment segment in this.GetSegments())
					{
						if (index < segment.Count)
							return segment.Records != null ? segment.Records[index] : this.RecordCollectionSparseArray.GetItemAtVisibleIndex(segment.Start + index);

						index -= segment.Count;
					}
				}

				throw new ArgumentOutOfRangeException("index");
			}
		}

		/// <summary>
		/// Returns the collection whose records are shown.
		/// </summary>
		public RecordCollectionBase RecordCollection
		{
			get { return _records; }
		}

		/// <summary>
		/// Returns the number of scroll positions of the viewable records, those of their expanded descendants included.
		/// </summary>
		public int ScrollCount
		{
			get
			{
				int count = 0;

				foreach (Segment segment in this.GetSegments())
					count += segment.ScrollCount;

				return count;
			}
		}

		#endregion //Public Properties

		#region Internal Properties

		internal int CountOfFixedRecordsOnBottom
		{
			get
			{
				Segment[] segments = this.GetSegments();
				return segments[5].Count + segments[6].Count;
			}
		}

		internal int CountOfFixedRecordsOnTop
		{
			get
			{
				Segment[] segments = this.GetSegments();
				return segments[0].Count + segments[1].Count;
			}
		}

		internal int CountOfSpecialRecordsOnBottom
		{
			get
			{
				Segment[] segments = this.GetSegments();
				return segments[4].Count + segments[6].Count;
			}
		}

		internal bool IsAddRecordOnTop
		{
			get
			{
				RecordManager manager = _records.ParentRecordManager;
				return manager != null && manager.IsAddRecordOnTop;
			}
		}

		/// <summary>
		/// The record list control that last showed these records.
		/// </summary>
		internal RecordListControl LastRecordList
		{
			get { return _lastRecordList; }
			set { _lastRecordList = value; }
		}

		internal MainRecordSparseArray RecordCollectionSparseArray
		{
			get { return _records.SparseArray as MainRecordSparseArray; }
		}

		/// <summary>
		/// Records added through an add record on top: they stay at the start of the sorted records
		/// until the cache is cleared.
		/// </summary>
		internal List<DataRecord> RecordsInsertedAtTop
		{
			get
			{
				if (_recordsInsertedAtTop == null)
					_recordsInsertedAtTop = new List<DataRecord>();

				return _recordsInsertedAtTop;
			}
		}

		#endregion //Internal Properties

		#region Public Methods

		/// <summary>
		/// Indicates whether the specified record is viewable.
		/// </summary>
		public override bool Contains(Record record)
		{
			return this.IndexOf(record) >= 0;
		}

		/// <summary>
		/// Copies the viewable records into the array starting at the specified index.
		/// </summary>
		public override void CopyTo(Array array, int index)
		{
			for (int i = 0, count = this.Count; i < count; i++)
				array.SetValue(this[i], index + i);
		}

		/// <summary>
		/// Returns an enumerator over the viewable records.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			for (int i = 0; i < this.Count; i++)
				yield return this[i];
		}

		/// <summary>
		/// Returns the index of the record among the viewable records, or -1.
		/// </summary>
		public override int IndexOf(Record record)
		{
			if (record == null)
				return -1;

			int offset = 0;
			int visibleIndex = -2;

			foreach (Segment segment in this.GetSegments())
			{
				if (segment.Records != null)
				{
					int index = segment.Records.IndexOf(record);

					if (index >= 0)
						return offset + index;
				}
				else if (segment.Count > 0)
				{
					if (visibleIndex == -2)
						visibleIndex = this.RecordCollectionSparseArray.VisibleIndexOf(record);

					if (visibleIndex >= segment.Start && visibleIndex < segment.Start + segment.Count)
						return offset + visibleIndex - segment.Start;
				}

				offset += segment.Count;
			}

			return -1;
		}

		#endregion //Public Methods

		#region Internal Methods

		internal void ClearCachedRecordsOnTop()
		{
			if (_recordsInsertedAtTop != null)
				_recordsInsertedAtTop.Clear();
		}

		/// <summary>
		/// Marks the special records for rebuilding; listeners are told at once when raiseNotification is true.
		/// </summary>
		internal void DirtySpecialRecords(bool raiseNotification)
		{
			_specialRecordsDirty = true;

			if (raiseNotification)
				this.RaiseReset();
		}

		/// <summary>
		/// Moves the record to where the sort order (and its fixed state) puts it among its siblings.
		/// </summary>
		internal void EnsureCorrectSortPosition(Record record)
		{
			int oldIndex, newIndex;

			if (!record.IsSpecialRecord && this.Reposition(record, out oldIndex, out newIndex))
				_records.OnCollectionChanged(NotifyCollectionChangedAction.Move, record, newIndex, oldIndex);
		}

		internal Record GetRecordAtScrollPosition(int scrollPosition)
		{
			if (scrollPosition >= 0)
			{
				foreach (Segment segment in this.GetSegments())
				{
					if (scrollPosition < segment.ScrollCount)
						return segment.Records != null ? segment.Records[scrollPosition] : this.RecordCollectionSparseArray.GetItemAtScrollIndex(segment.ScrollStart + scrollPosition);

					scrollPosition -= segment.ScrollCount;
				}
			}

			return null;
		}

		internal Record GetRecordInThisCollectionFromDescendant(Record record)
		{
			return record != null ? record.GetRecordInParentChainContainedInCollection(_records) : null;
		}

		/// <summary>
		/// Returns the scroll position of a record of this collection, relative to the first viewable record.
		/// </summary>
		internal int GetScopedScrollIndexOfRecord(Record record)
		{
			int offset = 0;
			int scrollIndex = -2;

			foreach (Segment segment in this.GetSegments())
			{
				if (segment.Records != null)
				{
					int index = segment.Records.IndexOf(record);

					if (index >= 0)
						return offset + index;
				}
				else if (segment.ScrollCount > 0)
				{
					if (scrollIndex == -2)
						scrollIndex = this.RecordCollectionSparseArray.ScrollIndexOf(record);

					if (scrollIndex >= segment.ScrollStart && scrollIndex < segment.ScrollStart + segment.ScrollCount)
						return offset + scrollIndex - segment.ScrollStart;
				}

				offset += segment.ScrollCount;
			}

			return -1;
		}

		internal int GetSortedIndexFromUnsortedIndex(int unsortedIndex)
		{
			RecordCollectionBase unsorted = this.UnsortedRecords;

			if (_recordsInsertedAtTop != null && unsorted != null)
			{
				foreach (DataRecord record in _recordsInsertedAtTop)
				{
					if (unsorted.IndexOf(record) == unsortedIndex)
						return _records.IndexOf(record);
				}
			}

			return this.GetSortedIndexOfRecordNotOnTop(unsortedIndex);
		}

		internal int GetUnsortedIndexFromSortedIndex(int sortedIndex)
		{
			List<int> recordsOnTop = this.GetUnsortedIndexesOfRecordsOnTop();

			if (sortedIndex < recordsOnTop.Count)
			{
				Record record = _records.SparseArray.GetItem(sortedIndex, false);

				if (record != null)
					return this.UnsortedRecords.IndexOf(record);
			}

			// the other records follow in their unsorted order, skipping the slots of those on top
			int unsortedIndex = sortedIndex - recordsOnTop.Count;

			foreach (int index in recordsOnTop)
			{
				if (index <= unsortedIndex)
					unsortedIndex++;
			}

			return unsortedIndex;
		}

		/// <summary>
		/// Puts a data record into the group that matches its values, creating the groups it needs,
		/// and at its sorted position among that group's records.
		/// </summary>
		internal void InsertDataRecordInGroupBySlot(DataRecord record)
		{
			InsertInGroupBySlot(_records, record);
		}

		internal void MoveRecord(Record record, int newSortedIndex, int oldSortedIndex)
		{
			RecordSparseArrayBase array = _records.SparseArray;

			array.RemoveAt(oldSortedIndex);
			array.Insert(newSortedIndex, record);

			if (record != null)
				_records.OnCollectionChanged(NotifyCollectionChangedAction.Move, record, newSortedIndex, oldSortedIndex);
			else
				_records.OnCollectionChanged(NotifyCollectionChangedAction.Reset, null, -1);
		}

		internal void OnFixedStatusChanged(Record record)
		{
			int oldIndex, newIndex;

			if (record.IsSpecialRecord)
				this.DirtySpecialRecords(true);
			else if (this.Reposition(record, out oldIndex, out newIndex))
				_records.OnCollectionChanged(NotifyCollectionChangedAction.Move, record, newIndex, oldIndex);
			else
				this.RaiseReset();
		}

		internal void OnRecordCollectionChanged()
		{
			_specialRecordsDirty = true;

			this.RaiseReset();
		}

		internal void OnRecordVisibilityChanged(Record record, Visibility oldVisibility, int oldIndex)
		{
			if (record.IsSpecialRecord)
			{
				this.DirtySpecialRecords(true);
				return;
			}

			// the counts must see the new visibility before the new index is read
			MainRecordSparseArray array = this.RecordCollectionSparseArray;

			if (array != null)
				array.NotifyItemScrollCountChanged(record);

			bool wasVisible = oldVisibility != Visibility.Collapsed && oldIndex >= 0;
			bool isVisible = record.VisibilityResolved != Visibility.Collapsed;

			if (wasVisible && !isVisible)
			{
				this.RaiseCountChanged();
				this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, record, oldIndex));
			}
			else if (!wasVisible && isVisible)
			{
				int index = this.IndexOf(record);

				if (index >= 0)
				{
					this.RaiseCountChanged();
					this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, record, index));
				}
			}

			this.VerifyScrollCount();
		}

		internal void RemoveRecord(Record record, bool notifyListeners)
		{
			int index = _records.IndexOf(record);

			if (index < 0)
				return;

			if (_recordsInsertedAtTop != null)
				_recordsInsertedAtTop.Remove(record as DataRecord);

			if (notifyListeners)
				_records.RemoveAt(index);
			else
				_records.SparseArray.RemoveAt(index);

			// a group goes away with its last record
			GroupByRecord group = _records.ParentRecord as GroupByRecord;

			if (group != null && _records.Count == 0)
				group.ParentCollection.ViewableRecords.RemoveRecord(group, notifyListeners);
		}

		/// <summary>
		/// Removes the slot of a record that was never created, given its index in the unsorted records.
		/// </summary>
		internal void RemoveRecordAtUnsortedIndex(int unsortedIndex, bool notifyListeners)
		{
			int index = this.GetSortedIndexOfRecordNotOnTop(unsortedIndex);

			if (index < 0 || index >= _records.Count)
				return;

			if (notifyListeners)
				_records.RemoveAt(index);
			else
				_records.SparseArray.RemoveAt(index);
		}

		internal void VerifyScrollCount()
		{
			int scrollCount = this.ScrollCount;

			if (scrollCount != _lastScrollCount)
			{
				_lastScrollCount = scrollCount;
				this.RaisePropertyChangedEvent("ScrollCount");
			}
		}

		#endregion //Internal Methods

		#region Private Properties

		private RecordCollectionBase UnsortedRecords
		{
			get
			{
				RecordManager manager = _records.ParentRecordManager;
				return manager != null ? manager.Unsorted as RecordCollectionBase : null;
			}
		}

		#endregion //Private Properties

		#region Private Methods

		private static void CountFixedRecords(MainRecordSparseArray array, bool onTop, ref int count, ref int scrollCount)
		{
			// fixed records are always created and are kept at the ends of the array
			for (int i = 0, total = array.Count; i < total; i++)
			{
				Record record = array.GetItem(onTop ? i : total - 1 - i, false);

				if (record == null)
					break;

				int recordScrollCount = record.ScrollCountInternal;

				// a record without scroll positions is not viewable
				if (recordScrollCount == 0)
					continue;

				if (!record.IsFixed || record.IsOnTopWhenFixed != onTop)
					break;

				count++;
				scrollCount += recordScrollCount;
			}
		}

		private Segment[] GetSegments()
		{
			this.VerifySpecialRecords();

			MainRecordSparseArray array = this.RecordCollectionSparseArray;
			int visible = 0, scroll = 0, top = 0, topScroll = 0, bottom = 0, bottomScroll = 0;

			if (array != null)
			{
				visible = array.VisibleCount;
				scroll = array.ScrollCount;

				CountFixedRecords(array, true, ref top, ref topScroll);
				CountFixedRecords(array, false, ref bottom, ref bottomScroll);
			}

			return new Segment[]
			{
				new Segment(_fixedSpecialRecordsOnTop),
				new Segment(0, top, 0, topScroll),
				new Segment(_specialRecordsOnTop),
				new Segment(top, visible - top - bottom, topScroll, scroll - topScroll - bottomScroll),
				new Segment(_specialRecordsOnBottom),
				new Segment(visible - bottom, bottom, scroll - bottomScroll, bottomScroll),
				new Segment(_fixedSpecialRecordsOnBottom)
			};
		}

		private int GetSortedIndexOfRecordNotOnTop(int unsortedIndex)
		{
			// the records added on top come first, the others follow in their unsorted order
			List<int> recordsOnTop = this.GetUnsortedIndexesOfRecordsOnTop();
			int before = 0;

			foreach (int index in recordsOnTop)
			{
				if (index < unsortedIndex)
					before++;
			}

			return recordsOnTop.Count + unsortedIndex - before;
		}

		private List<int> GetUnsortedIndexesOfRecordsOnTop()
		{
			List<int> indexes = new List<int>();
			RecordCollectionBase unsorted = this.UnsortedRecords;

			if (_recordsInsertedAtTop != null && unsorted != null)
			{
				foreach (DataRecord record in _recordsInsertedAtTop)
				{
					int index = unsorted.IndexOf(record);

					if (index >= 0)
						indexes.Add(index);
				}

				indexes.Sort();
			}

			return indexes;
		}

		private static void InsertInGroupBySlot(RecordCollectionBase records, DataRecord record)
		{
			GroupByRecord parentGroup = records.ParentRecord as GroupByRecord;
			int count = records.Count;
			GroupByRecord firstGroup = count > 0 ? records.SparseArray.GetItem(0, false) as GroupByRecord : null;
			bool byLayout = firstGroup != null && firstGroup.RecordType == RecordType.GroupByFieldLayout;
			Field field = firstGroup != null ? firstGroup.GroupByField
				: count > 0 ? null : RecordCollectionBase.GetNextGroupByField(record.FieldLayout, parentGroup != null ? parentGroup.GroupByField : null);
			IComparer comparer;
			int index = 0;

			if (!byLayout && field == null)
			{
				// the level of the data records: the record goes to its sorted position
				comparer = new RecordManager.RecordsSortComparer(false);

				while (index < count && comparer.Compare(records[index], record) <= 0)
					index++;

				record.InitializeParentCollection(records);
				records.InsertRecord(index, record);
				return;
			}

			IGroupByEvaluator evaluator = field != null ? field.GroupByEvaluatorResolved : null;
			GroupByRecord group = null;

			foreach (Record sibling in records.SparseArray.NonNullItems)
			{
				GroupByRecord candidate = sibling as GroupByRecord;

				if (candidate != null && (byLayout ? candidate.FieldLayout == record.FieldLayout : candidate.DoesRecordMatchGroup(record, false, evaluator)))
				{
					group = candidate;
					break;
				}
			}

			if (group == null)
			{
				if (byLayout)
				{
					group = new GroupByRecord(record.FieldLayout, records);
					index = count;
				}
				else
				{
					group = new GroupByRecord(field, records, record.GetCellValue(field, true));

					if (evaluator != null)
						group.InitializeCommonValue(evaluator.GetGroupByValue(group, record));

					comparer = new GroupComparer(field);

					while (index < count && comparer.Compare(records[index], group) <= 0)
						index++;
				}

				records.InsertRecord(index, group);
				group.FireInitializeRecord();
			}

			InsertInGroupBySlot(group.ChildRecords, record);
		}

		private static bool IsFixedAt(RecordSparseArrayBase array, int index, bool onTop)
		{
			Record record = array.GetItem(index, false);

			return record != null && record.IsFixed && record.IsOnTopWhenFixed == onTop;
		}

		private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			NotifyCollectionChangedEventHandler handler = this.CollectionChanged;

			if (handler != null)
				handler(this, e);
		}

		private void RaiseCountChanged()
		{
			this.RaisePropertyChangedEvent("Count");
			this.RaisePropertyChangedEvent("Item[]");
		}

		private void RaiseReset()
		{
			int oldScrollCount = _lastScrollCount;

			this.RaiseCountChanged();
			this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			this.VerifyScrollCount();

			// e.g. a special record came or went: the parent record takes another number of positions
			if (oldScrollCount >= 0 && oldScrollCount != _lastScrollCount)
				_records.DirtyParentRecordScrollCount();
		}

		/// <summary>
		/// Moves the record within the sparse array: a fixed record to the end of its fixed block,
		/// any other record to its sorted position between the fixed blocks.
		/// </summary>
		private bool Reposition(Record record, out int oldIndex, out int newIndex)
		{
			RecordSparseArrayBase array = _records.SparseArray;

			oldIndex = newIndex = array.IndexOf(record);

			if (oldIndex < 0)
				return false;

			array.EnsureAllItemsCreated();
			array.RemoveAt(oldIndex);

			int start = 0, end = array.Count;

			while (start < end && IsFixedAt(array, start, true))
				start++;

			while (end > start && IsFixedAt(array, end - 1, false))
				end--;

			if (record.IsFixed)
			{
				newIndex = record.IsOnTopWhenFixed ? start : end;
			}
			else
			{
				GroupByRecord group = record as GroupByRecord;
				IComparer comparer = record is DataRecord ? new RecordManager.RecordsSortComparer(false)
					: group != null && group.GroupByField != null ? new GroupComparer(group.GroupByField) : null;

				if (comparer == null)
				{
					newIndex = Math.Max(start, Math.Min(oldIndex, end));
				}
				else
				{
					newIndex = start;

					while (newIndex < end && comparer.Compare(array.GetItem(newIndex, true), record) <= 0)
						newIndex++;
				}
			}

			array.Insert(newIndex, record);

			return newIndex != oldIndex;
		}

		private void VerifySpecialRecords()
		{
			if (!_specialRecordsDirty)
				return;

			_specialRecordsDirty = false;

			_fixedSpecialRecordsOnTop.Clear();
			_specialRecordsOnTop.Clear();
			_specialRecordsOnBottom.Clear();
			_fixedSpecialRecordsOnBottom.Clear();

			RecordManager manager = _records.ParentRecordManager;
			DataRecord addRecord = null;

			// the add record belongs to the manager's sorted records
			if (manager != null && _records is DataRecordCollection && _records.SparseArray is MainRecordSparseArray)
			{
				AddNewRecordLocation location = manager.AddNewRecordLocation;

				if (location != AddNewRecordLocation.Default)
					addRecord = manager.CurrentAddRecord;

				if (addRecord != null && addRecord.VisibilityResolved != Visibility.Collapsed)
				{
					switch (location)
					{
						case AddNewRecordLocation.OnTopFixed:
							addRecord.FixedRecordLocationOverride = FixedRecordLocation.Top;
							_fixedSpecialRecordsOnTop.Add(addRecord);
							break;
						case AddNewRecordLocation.OnBottomFixed:
							addRecord.FixedRecordLocationOverride = FixedRecordLocation.Bottom;
							_fixedSpecialRecordsOnBottom.Add(addRecord);
							break;
						case AddNewRecordLocation.OnTop:
							addRecord.FixedRecordLocationOverride = FixedRecordLocation.Scrolling;
							_specialRecordsOnTop.Add(addRecord);
							break;
						default:
							addRecord.FixedRecordLocationOverride = FixedRecordLocation.Scrolling;
							_specialRecordsOnBottom.Add(addRecord);
							break;
					}
				}
			}

			// an add record that is no longer shown (e.g. committed) stops being pinned
			if (_addRecord != null && _addRecord != addRecord)
				_addRecord.FixedRecordLocationOverride = FixedRecordLocation.Scrolling;

			_addRecord = addRecord;

			// the summaries of a level of records show in a summary record below them; group levels
			// show theirs in the group-by records
			FieldLayout layout = _records.FieldLayout;
			SummaryDefinitionCollection summaries = layout != null ? layout.SummaryDefinitionsIfAllocated : null;
			DataPresenterBase dp = _records.DataPresenter;
			ViewBase view = dp != null ? dp.CurrentViewInternal : null;

			if (summaries != null && summaries.Count > 0 && view != null && view.IsSummaryRecordSupported &&
				!(_records.ParentRecord is GroupByRecord) && _records.RecordsType != RecordType.ExpandableFieldRecord &&
				_records.SparseArray is MainRecordSparseArray)
			{
				if (_summaryRecord == null || _summaryRecord.FieldLayout != layout)
					_summaryRecord = new SummaryRecord(layout, _records);

				if (_summaryRecord.VisibilityResolved != Visibility.Collapsed)
					_specialRecordsOnBottom.Add(_summaryRecord);
			}

			// the filter record of a level of records, where the layout's settings put it (above an
			// add record on the same side); a report prints the data, not the filter UI
			if (layout != null && layout.FilterUITypeResolved == FilterUIType.FilterRecord && (dp == null || !dp.IsReportControl) &&
				!(_records.ParentRecord is GroupByRecord) && _records.RecordsType != RecordType.ExpandableFieldRecord &&
				_records.SparseArray is MainRecordSparseArray)
			{
				if (_filterRecord == null || _filterRecord.FieldLayout != layout)
					_filterRecord = new FilterRecord(layout, _records);

				switch (layout.FilterRecordLocationResolved)
				{
					case FilterRecordLocation.OnTopFixed:
						_filterRecord.FixedRecordLocationOverride = FixedRecordLocation.Top;
						_fixedSpecialRecordsOnTop.Insert(0, _filterRecord);
						break;
					case FilterRecordLocation.OnBottomFixed:
						_filterRecord.FixedRecordLocationOverride = FixedRecordLocation.Bottom;
						_fixedSpecialRecordsOnBottom.Insert(0, _filterRecord);
						break;
					case FilterRecordLocation.OnBottom:
						_specialRecordsOnBottom.Insert(0, _filterRecord);
						break;
					default:
						_specialRecordsOnTop.Insert(0, _filterRecord);
						break;
				}
			}
		}

		#endregion //Private Methods

		#region Segment struct

		/// <summary>
		/// A run of the viewable records: either a list of special records (one scroll position
		/// each) or a range of the visible records of the sparse array.
		/// </summary>
		private struct Segment
		{
			internal List<Record> Records;
			internal int Start;
			internal int Count;
			internal int ScrollStart;
			internal int ScrollCount;

			internal Segment(List<Record> records)
			{
				this.Records = records;
				this.Start = this.ScrollStart = 0;
				this.Count = this.ScrollCount = records.Count;
			}

			internal Segment(int start, int count, int scrollStart, int scrollCount)
			{
				this.Records = null;
				this.Start = start;
				this.Count = count;
				this.ScrollStart = scrollStart;
				this.ScrollCount = scrollCount;
			}
		}

		#endregion //Segment struct

		#region GroupComparer class

		/// <summary>
		/// Orders group-by records of a field: by the field's group-by comparer when it has one,
		/// otherwise by their values, reversed for a descending field.
		/// </summary>
		private class GroupComparer : IComparer
		{
			private Field _field;

			internal GroupComparer(Field field)
			{
				_field = field;
			}

			public int Compare(object x, object y)
			{
				IComparer comparer = _field.GroupByComparerResolved;
				int result = comparer != null ? comparer.Compare(x, y)
					: RecordManager.RecordsSortComparer.DefaultCompare(((GroupByRecord)x).Value, ((GroupByRecord)y).Value, _field);

				return _field.SortStatus == SortStatus.Descending ? -result : result;
			}
		}

		#endregion //GroupComparer class
	}
}
