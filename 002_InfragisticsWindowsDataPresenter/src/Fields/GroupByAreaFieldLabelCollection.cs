using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A read-only list of group-by area labels. The group-by area changes it and chooses when
	/// the change is announced.
	/// </summary>
	public class GroupByAreaFieldLabelCollection : ReadOnlyCollection<GroupByAreaFieldLabel>, INotifyCollectionChanged
	{
		#region Constructor

		private GroupByAreaFieldLabelCollection(List<GroupByAreaFieldLabel> list)
			: base(list)
		{
		}

		internal static GroupByAreaFieldLabelCollection Create()
		{
			return new GroupByAreaFieldLabelCollection(new List<GroupByAreaFieldLabel>());
		}

		#endregion // Constructor

		#region Events

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion // Events

		#region Methods

		internal void InternalAdd(GroupByAreaFieldLabel label)
		{
			this.Items.Add(label);
		}

		internal void InternalClear()
		{
			this.Items.Clear();
		}

		internal void InternalInsert(int index, GroupByAreaFieldLabel label, bool notify)
		{
			this.Items.Insert(index, label);

			// a reset, since the area moves a label by removing it unannounced and inserting it
			// again: an Add would show the label twice to the list bound to the collection
			if (notify)
				this.InternalReset();
		}

		internal void InternalRemove(GroupByAreaFieldLabel label, bool notify)
		{
			int index = this.Items.IndexOf(label);

			if (index < 0)
				return;

			this.Items.RemoveAt(index);

			if (notify)
				this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, label, index));
		}

		/// <summary>
		/// Announces that the whole list may have changed.
		/// </summary>
		internal void InternalReset()
		{
			this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (null != this.CollectionChanged)
				this.CollectionChanged(this, e);
		}

		#endregion // Methods
	}
}
