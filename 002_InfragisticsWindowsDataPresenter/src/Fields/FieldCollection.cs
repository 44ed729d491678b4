/*
 * Holds a layout's fields and binds each inserted or replaced field to that layout. It keeps a
 * version counter and a cached count of expandable fields. Adding, removing, clearing or replacing
 * a field goes through OnChanged, which bumps the version, drops the cache and notifies the owner.
 * Moves and renames only bump the version.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The fields of a field layout. A field added here belongs to that layout.
	/// </summary>
	public class FieldCollection : ObservableCollection<Field>
	{
		#region Member Variables

		private FieldLayout _owner;
		private int _version;
		/// <summary>
		/// -1 means the count has not been computed yet; a real count is always 0 or more.
		/// </summary>
		private int _expandableFieldsCount = -1;

		#endregion // Member Variables

		#region Constructor

		internal FieldCollection(FieldLayout owner)
		{
			_owner = owner;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// The number of fields whose values are shown as child records.
		/// </summary>
		internal int ExpandableFieldsCount
		{
			get
			{
				// The count is computed on the first read after it is invalidated. For example,
				// three fields with two expandable cache 2 until a change or
				// OnIsExpandableFieldInvalidated resets the cache.
				if (_expandableFieldsCount < 0)
				{
					int count = 0;

					foreach (Field field in this)
					{
						if (field.IsExpandableResolved)
							count++;
					}

					_expandableFieldsCount = count;
				}

				return _expandableFieldsCount;
			}
		}

		/// <summary>
		/// Unlike the expandable count, this is recounted on every read.
		/// </summary>
		internal int UnboundFieldsCount
		{
			get
			{
				int count = 0;

				foreach (Field field in this)
				{
					if (field.IsUnbound)
						count++;
				}

				return count;
			}
		}

		/// <summary>
		/// Goes up each time a field is added, removed, moved or renamed.
		/// </summary>
		internal int Version
		{
			get { return _version; }
		}

		#endregion // Properties

		#region Methods

		internal Field GetFieldFromPropertyDescriptor(PropertyDescriptor propertyDescriptor)
		{
			foreach (Field field in this)
			{
				if (field.DoesPropertyMatch(propertyDescriptor))
					return field;
			}

			return null;
		}

		internal Field GetFirstFieldVisibleInCellArea()
		{
			foreach (Field field in this)
			{
				if (field.IsVisibleInCellArea)
					return field;
			}

			return null;
		}

		/// <summary>
		/// Compares names by exact string equality, so the first match wins and -1 means no field
		/// has that name.
		/// </summary>
		public int IndexOf(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Name == name)
					return i;
			}

			return -1;
		}

		internal void OnFieldNameChanged(Field field, string newName, string oldName)
		{
			_version++;
		}

		internal void OnIsExpandableFieldInvalidated(Field field)
		{
			_expandableFieldsCount = -1;
		}

		/// <summary>
		/// True when any field should be serialized.
		/// </summary>
		public bool ShouldSerialize()
		{
			foreach (Field field in this)
			{
				if (field.ShouldSerialize())
					return true;
			}

			return false;
		}

		#endregion // Methods

		#region Base class overrides

		protected override void ClearItems()
		{
			base.ClearItems();

			this.OnChanged();
		}

		protected override void InsertItem(int index, Field item)
		{
			// The field gets its owner before base.InsertItem raises CollectionChanged, so
			// listeners see it already attached.
			item.Initialize(_owner);

			base.InsertItem(index, item);

			this.OnChanged();
		}

		protected override void MoveItem(int oldIndex, int newIndex)
		{
			base.MoveItem(oldIndex, newIndex);

			// A move leaves the set of fields unchanged, so the cached count stays valid and the
			// owner is not notified.
			_version++;
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);

			this.OnChanged();
		}

		protected override void SetItem(int index, Field item)
		{
			item.Initialize(_owner);

			base.SetItem(index, item);

			this.OnChanged();
		}

		#endregion // Base class overrides

		#region Private Methods

		private void OnChanged()
		{
			_version++;
			_expandableFieldsCount = -1;

			_owner.OnFieldAddedRemovedFromCollection();
		}

		#endregion // Private Methods
	}
}
