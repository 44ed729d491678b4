using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Infragistics.Shared;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Abstract base of the read-only record collections. The records are kept in a sparse array,
	/// so a collection bound to a data source creates its records only when they are asked for.
	/// </summary>
	public abstract class RecordCollectionBase : ReadOnlyRecordList, INotifyCollectionChanged
	{
		#region Member Variables

		private Record						_parentRecord;
		private RecordManager				_parentRecordManager;
		private FieldLayout					_fieldLayout;
		private RecordSparseArrayBase		_sparseArray;
		private ViewableRecordCollection	_viewableRecords;
		private RecordListControl			_lastRecordList;
		private SummaryResultCollection		_summaryResults;
		private int							_beginUpdateCount;
		private int							_sortVersion;
		private int							_groupByVersion;
		private bool						_inEnsureNotDirty;

		// null cannot be a dictionary key, so null group values are keyed by this object
		private static readonly object		NullValueKey = new object();

		#endregion //Member Variables

		#region Constructor

		internal RecordCollectionBase(Record parentRecord, RecordManager parentRecordManager, FieldLayout fieldLayout)
			: base(true)
		{
			_parentRecord = parentRecord;
			_parentRecordManager = parentRecordManager;
			_fieldLayout = fieldLayout;
		}

		#endregion //Constructor

		#region Events

		/// <summary>
		/// Occurs when records are added, removed, moved or the whole collection changes.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion //Events

		#region Public Properties

		/// <summary>
		/// Returns the number of records in the collection, whether they have been created yet or not.
		/// </summary>
		public override int Count
		{
			get { return this.SparseArray.Count; }
		}

		/// <summary>
		/// Returns the <see cref="FieldLayout"/> of the records in this collection.
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return _fieldLayout; }
		}

		/// <summary>
		/// Returns the record at the specified index, creating it if needed.
		/// </summary>
		public override Record this[int index]
		{
			get { return this.SparseArray.GetItem(index, true); }
		}

		/// <summary>
		/// Returns the nearest <see cref="DataRecord"/> that contains this collection, or null for the root records.
		/// </summary>
		public DataRecord ParentDataRecord
		{
			get
			{
				DataRecord dataRecord = _parentRecord as DataRecord;

				if (dataRecord != null)
					return dataRecord;

				return _parentRecord != null ? _parentRecord.ParentDataRecord : null;
			}
		}

		/// <summary>
		/// Returns the record that owns this collection, or null for the root records.
		/// </summary>
		public Record ParentRecord
		{
			get { return _parentRecord; }
		}

		/// <summary>
		/// Returns the <see cref="RecordManager"/> that the records of this collection come from.
		/// </summary>
		public RecordManager ParentRecordManager
		{
			get { return _parentRecordManager; }
		}

		/// <summary>
		/// Returns the summary results calculated over the records of this collection.
		/// </summary>
		public SummaryResultCollection SummaryResults
		{
			get
			{
				if (_summaryResults == null)
					_summaryResults = new SummaryResultCollection(this);

				return _summaryResults;
			}
		}

		/// <summary>
		/// Returns the records of this collection that are displayed, with the special records.
		/// </summary>
		public ViewableRecordCollection ViewableRecords
		{
			get
			{
				if (_viewableRecords == null)
					_viewableRecords = new ViewableRecordCollection(this);

				return _viewableRecords;
			}
		}

		#endregion //Public Properties

		#region Internal Properties

		internal int BeginUpdateCount
		{
			get { return _beginUpdateCount; }
		}

		internal DataPresenterBase DataPresenter
		{
			get { return _parentRecordManager != null ? _parentRecordManager.DataPresenter : null; }
		}

		/// <summary>
		/// The field the records of this collection are grouped by: the field of its group-by
		/// records, or null when it holds data records or groups by field layout.
		/// </summary>
		internal Field GroupByField
		{
			get
			{
				GroupByRecord first = this.SparseArray.Count > 0 ? this.SparseArray.GetItem(0, false) as GroupByRecord : null;

				return first != null ? first.GroupByField : null;
			}
		}

		internal int GroupByVersion
		{
			get { return _groupByVersion; }
		}

		/// <summary>
		/// The record list control that last showed this collection's records.
		/// </summary>
		internal RecordListControl LastRecordList
		{
			get { return _lastRecordList; }
			set { _lastRecordList = value; }
		}

		internal abstract RecordType RecordsType { get; }

		internal int SortVersion
		{
			get { return _sortVersion; }
		}

		internal RecordSparseArrayBase SparseArray
		{
			get
			{
				// created on first use because derived constructors set what CreateSparseArray reads
				if (_sparseArray == null)
					_sparseArray = this.CreateSparseArray();

				return _sparseArray;
			}
		}

		internal SummaryResultCollection SummaryResultsIfAllocated
		{
			get { return _summaryResults; }
		}

		#endregion //Internal Properties

		#region Public Methods

		/// <summary>
		/// Indicates whether the specified record is in the collection.
		/// </summary>
		public override bool Contains(Record record)
		{
			return this.SparseArray.Contains(record);
		}

		/// <summary>
		/// Copies the records, creating those not created yet, into the array starting at the specified index.
		/// </summary>
		public override void CopyTo(Array array, int index)
		{
			Record[] records = this.SparseArray.ToArray(true);

			Array.Copy(records, 0, array, index, records.Length);
		}

		/// <summary>
		/// Returns an enumerator over the records, creating them as they are reached.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return this.SparseArray.GetEnumerator(this.SparseArray);
		}

		/// <summary>
		/// Returns the index of the specified record, or -1 if it is not in the collection.
		/// </summary>
		public override int IndexOf(Record record)
		{
			return this.SparseArray.IndexOf(record);
		}

		#endregion //Public Methods

		#region Internal Methods

		internal void AddRecord(Record record)
		{
			this.InsertRecord(this.SparseArray.Count, record);
		}

		internal virtual Record AllocateNewRecord(int index)
		{
			return null;
		}

		internal void BeginUpdate()
		{
			_beginUpdateCount++;
		}

		internal void Clear()
		{
			this.SparseArray.Clear();
			this.RaiseChangeEvents(true);
		}

		internal abstract RecordSparseArrayBase CreateSparseArray();

		/// <summary>
		/// Builds this collection's group-by records from the sorted data records: a group for each
		/// run of records with the same value of this level's group-by field (or with the same field
		/// layout when records of several layouts are sorted by data type), each holding the next
		/// level, down to the data records themselves.
		/// </summary>
		internal void CreateGroupByRecordsHelper(DataRecord[] records)
		{
			// the counts and the order are verified once, when all the groups are in place
			this.BeginUpdate();

			try
			{
				this.SparseArray.Clear();

				if (records != null)
					this.CreateGroupByRecordsHelper(records, 0, records.Length);
			}
			finally
			{
				this.EndUpdate(true);
			}
		}

		internal void DirtyParentRecordScrollCount()
		{
			// a collapsed parent does not count its children, so there is nothing to update
			if (_parentRecord != null && _parentRecord.IsExpanded)
				_parentRecord.DirtyScrollCount();
		}

		internal void EndUpdate(bool dirtyScrollCount)
		{
			if (_beginUpdateCount > 0)
				_beginUpdateCount--;

			// the scroll count changes held back during the update are passed on once
			if (_beginUpdateCount == 0 && dirtyScrollCount)
			{
				this.DirtyParentRecordScrollCount();

				if (_viewableRecords != null)
					_viewableRecords.VerifyScrollCount();
			}
		}

		/// <summary>
		/// Brings the order of the records up to date before counts or positions are read.
		/// </summary>
		internal void EnsureNotDirty()
		{
			if (_inEnsureNotDirty)
				return;

			_inEnsureNotDirty = true;

			try
			{
				this.VerifySortOrder(false);
			}
			finally
			{
				_inEnsureNotDirty = false;
			}
		}

		internal static object GetValueKey(object value)
		{
			return value ?? NullValueKey;
		}

		internal static bool HasAdditionalGroupByFields(FieldLayout fieldLayout, Field groupByField)
		{
			return GetNextGroupByField(fieldLayout, groupByField) != null;
		}

		internal void InitializeFieldLayout(FieldLayout fieldLayout)
		{
			_fieldLayout = fieldLayout;
		}

		internal void InitializeSortVersion()
		{
			if (_fieldLayout == null)
				return;

			_sortVersion = _fieldLayout.SortVersion;
			_groupByVersion = _fieldLayout.GroupByVersion;
		}

		internal void InsertRecord(int index, Record record)
		{
			this.SparseArray.Insert(index, record);
			this.OnCollectionChanged(NotifyCollectionChangedAction.Add, record, index);
		}

		internal void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
		{
			this.RaiseCollectionChanged(action == NotifyCollectionChangedAction.Reset
				? new NotifyCollectionChangedEventArgs(action)
				: new NotifyCollectionChangedEventArgs(action, item, index), true);
		}

		internal void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index, int oldIndex)
		{
			this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index, oldIndex), true);
		}

		internal void OnPropertyChanged(string propertyName)
		{
			this.RaisePropertyChangedEvent(propertyName);
		}

		/// <summary>
		/// Tells listeners that the whole collection may have changed; the viewable records are
		/// told as well when includeViewableRecords is true.
		/// </summary>
		internal void RaiseChangeEvents(bool includeViewableRecords)
		{
			this.RaisePropertyChangedEvent("Count");
			this.RaisePropertyChangedEvent("Item[]");
			this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), includeViewableRecords);
		}

		internal void RemoveAt(int index)
		{
			Record record = this.SparseArray.GetItem(index, false);

			this.SparseArray.RemoveAt(index);

			if (record != null)
				this.OnCollectionChanged(NotifyCollectionChangedAction.Remove, record, index);
			else
				this.OnCollectionChanged(NotifyCollectionChangedAction.Reset, null, -1);
		}

		internal void RemoveRecord(Record record)
		{
			int index = this.IndexOf(record);

			if (index >= 0)
				this.RemoveAt(index);
		}

		internal virtual void VerifySortOrder(bool recursive)
		{
			if (!recursive)
				return;

			// the records verify their own children, which are only sorted when they are needed
			foreach (Record record in this.SparseArray.NonNullItems)
				record.SortChildren();
		}

		#endregion //Internal Methods

		#region Protected Methods

		/// <summary>
		/// Sorts the records of the collection with the specified comparer.
		/// </summary>
		/// <param name="comparer">Comparer to compare the records with.</param>
		/// <param name="reverse">Whether to put the records in the reverse order of the comparer.</param>
		protected virtual void SortGroupByRecords(IComparer comparer, bool reverse)
		{
			this.SparseArray.Sort(comparer);

			if (reverse)
				this.SparseArray.Reverse();
		}

		#endregion //Protected Methods

		#region Private Methods

		private void CreateGroupByRecordsHelper(DataRecord[] records, int start, int end)
		{
			GroupByRecord parentGroup = _parentRecord as GroupByRecord;
			DataPresenterBase dp = this.DataPresenter;

			// at the top level, records of several field layouts are first grouped by layout
			bool byLayout = parentGroup == null && dp != null && dp.SortRecordsByDataType && HasSeveralLayouts(records, start, end);

			while (start < end)
			{
				DataRecord first = records[start];

				if (first == null)
				{
					start++;
					continue;
				}

				FieldLayout layout = first.FieldLayout;
				Field field = byLayout ? null : GetNextGroupByField(layout, parentGroup != null ? parentGroup.GroupByField : null);

				if (!byLayout && field == null)
				{
					// no more group-by fields: this level holds the data records themselves
					for (int i = start; i < end; i++)
					{
						if (records[i] != null)
						{
							records[i].InitializeParentCollection(this);
							this.SparseArray.Add(records[i]);
						}
					}

					break;
				}

				GroupByRecord group = byLayout ? new GroupByRecord(layout, this) : new GroupByRecord(field, this, first.GetCellValue(field, true));
				IGroupByEvaluator evaluator = field != null ? field.GroupByEvaluatorResolved : null;
				int next = start + 1;

				// with an evaluator the group holds the evaluated value (e.g. the day of a date),
				// which is what the evaluator matches the records against
				if (evaluator != null)
					group.InitializeCommonValue(evaluator.GetGroupByValue(group, first));

				while (next < end && (records[next] == null ||
					(byLayout ? records[next].FieldLayout == layout : group.DoesRecordMatchGroup(records[next], false, evaluator))))
					next++;

				this.SparseArray.Add(group);
				group.FireInitializeRecord();

				group.ChildRecords.CreateGroupByRecordsHelper(records, start, next);

				start = next;
			}

			this.InitializeSortVersion();
		}

		/// <summary>
		/// Returns the group-by field of the layout that follows the specified one, or the first
		/// group-by field when none is specified.
		/// </summary>
		internal static Field GetNextGroupByField(FieldLayout fieldLayout, Field groupByField)
		{
			if (fieldLayout == null || !fieldLayout.HasGroupBySortFields)
				return null;

			bool found = groupByField == null;

			foreach (FieldSortDescription description in fieldLayout.SortedFields)
			{
				if (!description.IsGroupBy)
					continue;

				if (found)
					return description.Field;

				found = description.Field == groupByField;
			}

			return null;
		}

		private static bool HasSeveralLayouts(DataRecord[] records, int start, int end)
		{
			FieldLayout layout = null;

			for (int i = start; i < end; i++)
			{
				if (records[i] == null)
					continue;

				if (layout != null && records[i].FieldLayout != layout)
					return true;

				layout = records[i].FieldLayout;
			}

			return false;
		}

		private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e, bool includeViewableRecords)
		{
			NotifyCollectionChangedEventHandler handler = this.CollectionChanged;

			if (handler != null)
				handler(this, e);

			if (includeViewableRecords && _viewableRecords != null)
				_viewableRecords.OnRecordCollectionChanged();
		}

		#endregion //Private Methods

		#region DataRecordEnumerator

		internal class DataRecordEnumerator : RecordEnumeratorBase<DataRecord>
		{
			internal DataRecordEnumerator(RecordSparseArrayBase sparseArray) : base(sparseArray)
			{
			}
		}

		#endregion //DataRecordEnumerator
	}
}
