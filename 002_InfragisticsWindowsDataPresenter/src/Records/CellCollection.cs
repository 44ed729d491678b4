using System;
using System.Collections.Generic;
using Infragistics.Shared;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The cells of a record, one for each <see cref="Field"/> of its <see cref="FieldLayout"/>.
	/// A cell is created the first time it is asked for.
	/// </summary>
	public class CellCollection
	{
		#region Member Variables

		private Record						_record;
		private Dictionary<Field, Cell>		_cells = new Dictionary<Field, Cell>();

		#endregion //Member Variables

		#region Constructor

		internal CellCollection(Record record)
		{
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the number of cells, which is the number of fields of the record's layout.
		/// </summary>
		public int Count
		{
			get { return _record.FieldLayout.Fields.Count; }
		}

		/// <summary>
		/// Returns the cell of the field at the specified index of the record's layout.
		/// </summary>
		public Cell this[int index]
		{
			get { return this[_record.FieldLayout.Fields[index]]; }
		}

		/// <summary>
		/// Returns the cell of the specified field.
		/// </summary>
		/// <exception cref="ArgumentException">The field does not belong to the record's layout.</exception>
		public Cell this[Field field]
		{
			get
			{
				if (field == null)
					throw new ArgumentNullException("field");

				if (field.Owner != _record.FieldLayout)
					throw new ArgumentException(SR.GetString("LE_ArgumentException_28"));

				Cell cell;

				if (!_cells.TryGetValue(field, out cell))
				{
					FilterRecord filterRecord = _record as FilterRecord;

					if (filterRecord != null)
						cell = new FilterCell(filterRecord, field);
					else if (field.IsUnbound)
						cell = new UnboundCell((DataRecord)_record, field);
					else
						cell = new Cell(_record, field);

					_cells.Add(field, cell);
				}

				return cell;
			}
		}

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Returns the cell of the specified field if it has been created, otherwise null.
		/// </summary>
		public Cell GetCellIfAllocated(Field field)
		{
			Cell cell;

			return field != null && _cells.TryGetValue(field, out cell) ? cell : null;
		}

		/// <summary>
		/// Returns whether the cell of the specified field has been created.
		/// </summary>
		public bool IsCellAllocated(Field field)
		{
			return this.GetCellIfAllocated(field) != null;
		}

		/// <summary>
		/// Returns whether the cell of the field at the specified index has been created.
		/// </summary>
		public bool IsCellAllocated(int index)
		{
			FieldCollection fields = _record.FieldLayout.Fields;

			return index >= 0 && index < fields.Count && this.IsCellAllocated(fields[index]);
		}

		/// <summary>
		/// Copies the settings of the created cells of the associated record to the cells of the
		/// fields with the same names.
		/// </summary>
		internal void CloneAssociatedCellSettings(CellCollection associatedCells)
		{
			FieldCollection fields = _record.FieldLayout.Fields;

			foreach (KeyValuePair<Field, Cell> entry in associatedCells._cells)
			{
				if (!entry.Value.HasCloneableSettings)
					continue;

				int index = fields.IndexOf(entry.Key.Name);

				if (index >= 0)
					this[fields[index]].CloneAssociatedCellSettings(entry.Value);
			}
		}

		/// <summary>
		/// Returns the cells created so far.
		/// </summary>
		internal IEnumerable<Cell> AllocatedCells
		{
			get { return _cells.Values; }
		}

		#endregion //Methods
	}
}
