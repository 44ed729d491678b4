namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A special record whose cells (<see cref="FilterCell"/>s) hold the filter criteria of the fields of its layout.
	/// </summary>
	public class FilterRecord : Record
	{
		private CellCollection _cells;

		internal FilterRecord(FieldLayout layout, RecordCollectionBase parentCollection)
			: base(layout, parentCollection)
		{
		}

		#region Base Class Overrides

		internal override RecordCollectionBase ChildRecordsInternal
		{
			get { return null; }
		}

		internal override bool HasChildrenInternal
		{
			get { return false; }
		}

		internal override bool IsSpecialRecord
		{
			get { return true; }
		}

		/// <summary>
		/// Returns <see cref="Infragistics.Windows.DataPresenter.RecordType.FilterRecord"/>.
		/// </summary>
		public override RecordType RecordType
		{
			get { return RecordType.FilterRecord; }
		}

		internal override RecordPresenter CreateRecordPresenter()
		{
			return new DataRecordPresenter();
		}

		internal override Record GetAssociatedRecord()
		{
			return this.ParentCollection.ParentRecordManager.GetAssociatedRecordInternal(this);
		}

		internal override void SortChildren()
		{
			// a filter record has no children
		}

		#endregion //Base Class Overrides

		#region Public Members

		/// <summary>
		/// Returns the filter cells of the record.
		/// </summary>
		public CellCollection Cells
		{
			get
			{
				if (_cells == null)
					_cells = new CellCollection(this);

				return _cells;
			}
		}

		/// <summary>
		/// Clears the criteria of all the cells; listeners are told when raiseEvents is true.
		/// </summary>
		public void ClearActiveFilters(bool raiseEvents)
		{
			if (_cells == null)
				return;

			foreach (Cell cell in _cells.AllocatedCells)
				((FilterCell)cell).ClearActiveFilters(raiseEvents);
		}

		#endregion //Public Members
	}
}
