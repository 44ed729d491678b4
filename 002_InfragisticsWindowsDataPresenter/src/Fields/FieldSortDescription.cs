using System;
using System.ComponentModel;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// One entry of a layout's sort criteria: the field, the direction and whether the records
	/// are also grouped by it.
	/// </summary>
	public class FieldSortDescription
	{
		#region Member Variables

		private Field _field;
		private ListSortDirection _direction;
		private bool _isGroupBy;
		private bool _isSealed;

		internal FieldSortDescriptionCollection _owner;

		#endregion // Member Variables

		#region Properties

		public ListSortDirection Direction
		{
			get { return _direction; }
			set
			{
				this.VerifyNotSealed();
				_direction = value;
			}
		}

		public Field Field
		{
			get { return _field; }
			set
			{
				this.VerifyNotSealed();
				_field = value;
			}
		}

		public bool IsGroupBy
		{
			get { return _isGroupBy; }
			set
			{
				this.VerifyNotSealed();
				_isGroupBy = value;
			}
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Makes the description read-only, so handlers of events that carry it cannot change it.
		/// </summary>
		internal void Seal()
		{
			_isSealed = true;
		}

		/// <summary>
		/// Flips the direction, sealed or not; the field's sort status follows while the
		/// description is in a collection.
		/// </summary>
		internal void ToggleDirection()
		{
			_direction = _direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

			if (null != _owner && null != _field)
			{
				_owner.UpdateSortStatus(_field);

				// the groups of a group-by entry are built in its direction
				if (_isGroupBy)
					_owner.OnChanged(_owner.CountOfGroupByFields, true);
			}
		}

		private void VerifyNotSealed()
		{
			if (_isSealed)
				throw new InvalidOperationException();
		}

		#endregion // Methods
	}
}
