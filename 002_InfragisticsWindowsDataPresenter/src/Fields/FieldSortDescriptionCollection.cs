using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The sort criteria of a field layout. Group-by entries always lead the collection; the
	/// sort status of each field follows its entry.
	/// </summary>
	public class FieldSortDescriptionCollection : ObservableCollection<FieldSortDescription>
	{
		#region Member Variables

		private FieldLayout _owner;
		private int _groupByVersion;
		private FieldSortDescription[] _clearedItems;

		#endregion // Member Variables

		#region Constructor

		internal FieldSortDescriptionCollection(FieldLayout owner, List<FieldSortDescription> list)
			: base(list)
		{
			_owner = owner;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// The number of group-by entries, which are the first ones of the collection.
		/// </summary>
		public int CountOfGroupByFields
		{
			get
			{
				int count = 0;

				while (count < this.Count && this[count].IsGroupBy)
					count++;

				return count;
			}
		}

		/// <summary>
		/// Goes up each time the group-by entries change.
		/// </summary>
		internal int GroupbyVersion
		{
			get { return _groupByVersion; }
		}

		public FieldSortDescription this[Field field]
		{
			get
			{
				int index = this.IndexOf(field);

				return index < 0 ? null : this[index];
			}
		}

		#endregion // Properties

		#region Methods

		public bool Contains(Field field)
		{
			return this.IndexOf(field) >= 0;
		}

		public int IndexOf(Field field)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Field == field)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Removes every entry that does not group.
		/// </summary>
		internal void ClearNonGroupByFields()
		{
			for (int i = this.Count - 1; i >= 0; i--)
			{
				if (!this[i].IsGroupBy)
					this.RemoveAt(i);
			}
		}

		/// <summary>
		/// Called once the owner's fields are initialized: entries whose field is no longer one of
		/// the layout's fields are dropped, and the sort status of the others is set.
		/// </summary>
		internal void OnOwnerInitialized()
		{
			FieldCollection fields = _owner.Fields;

			for (int i = this.Count - 1; i >= 0; i--)
			{
				Field field = this[i].Field;

				if (null == field || !fields.Contains(field))
					this.RemoveAt(i);
				else
					this.UpdateSortStatus(field);
			}
		}

		internal void UpdateSortStatus(Field field)
		{
			FieldSortDescription description = this[field];

			if (null == description)
				field.SetSortingStatus(SortStatus.None, false);
			else
				field.SetSortingStatus(description.Direction == ListSortDirection.Descending ? SortStatus.Descending : SortStatus.Ascending, description.IsGroupBy);
		}

		#endregion // Methods

		#region Base class overrides

		protected override void ClearItems()
		{
			FieldSortDescription[] items = new FieldSortDescription[this.Count];
			this.CopyTo(items, 0);

			int groupByCount = this.CountOfGroupByFields;

			_clearedItems = items;

			try
			{
				base.ClearItems();
			}
			finally
			{
				_clearedItems = null;
			}

			foreach (FieldSortDescription item in items)
				this.OnItemRemoved(item);

			this.OnChanged(groupByCount, groupByCount > 0);
		}

		/// <summary>
		/// A group-by entry is placed no later than after the other group-by entries, and other
		/// entries no earlier than after them.
		/// </summary>
		protected override void InsertItem(int index, FieldSortDescription item)
		{
			int groupByCount = this.CountOfGroupByFields;

			if (item.IsGroupBy)
				index = System.Math.Min(index, groupByCount);
			else
				index = System.Math.Max(index, groupByCount);

			base.InsertItem(index, item);

			item._owner = this;

			if (null != item.Field)
				this.UpdateSortStatus(item.Field);

			this.OnChanged(groupByCount, item.IsGroupBy);
		}

		/// <summary>
		/// The sort status of the fields follows the change before the listeners (e.g. the group-by
		/// area, which lists the fields by it) hear of it.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			this.UpdateSortStatus(null != e.OldItems ? e.OldItems : _clearedItems);
			this.UpdateSortStatus(e.NewItems);

			base.OnCollectionChanged(e);
		}

		protected override void MoveItem(int oldIndex, int newIndex)
		{
			int groupByCount = this.CountOfGroupByFields;
			bool isGroupBy = this[oldIndex].IsGroupBy;

			base.MoveItem(oldIndex, newIndex);

			this.OnChanged(groupByCount, isGroupBy);
		}

		protected override void RemoveItem(int index)
		{
			int groupByCount = this.CountOfGroupByFields;
			FieldSortDescription item = this[index];

			base.RemoveItem(index);

			this.OnItemRemoved(item);
			this.OnChanged(groupByCount, item.IsGroupBy);
		}

		protected override void SetItem(int index, FieldSortDescription item)
		{
			int groupByCount = this.CountOfGroupByFields;
			FieldSortDescription oldItem = this[index];

			base.SetItem(index, item);

			this.OnItemRemoved(oldItem);
			item._owner = this;

			if (null != item.Field)
				this.UpdateSortStatus(item.Field);

			this.OnChanged(groupByCount, oldItem.IsGroupBy || item.IsGroupBy);
		}

		#endregion // Base class overrides

		#region Private Methods

		internal void OnChanged(int oldGroupByCount, bool groupByChanged)
		{
			if (groupByChanged)
				_groupByVersion++;

			// the layout rebuilds its groups on this notification, so it also comes when the
			// group-by entries change order or direction without changing in number
			if (groupByChanged || oldGroupByCount != this.CountOfGroupByFields)
				this.OnPropertyChanged(new PropertyChangedEventArgs("CountOfGroupByFields"));
		}

		private void UpdateSortStatus(IList items)
		{
			if (null == items)
				return;

			foreach (FieldSortDescription item in items)
			{
				if (null != item.Field)
					this.UpdateSortStatus(item.Field);
			}
		}

		private void OnItemRemoved(FieldSortDescription item)
		{
			if (item._owner == this)
				item._owner = null;

			if (null != item.Field)
				this.UpdateSortStatus(item.Field);
		}

		#endregion // Private Methods
	}
}
