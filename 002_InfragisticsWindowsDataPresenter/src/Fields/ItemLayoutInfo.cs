namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The logical grid position and span of one field in a layout, with its fixed area and
	/// whether it is collapsed.
	/// </summary>
	internal class ItemLayoutInfo
	{
		#region Member Variables

		private int _column;
		private int _row;
		private int _columnSpan;
		private int _rowSpan;

		internal FixedFieldLocation _fixedLocation;
		internal bool _isCollapsed;

		#endregion // Member Variables

		#region Constructors

		internal ItemLayoutInfo(int column, int row)
			: this(column, row, 1, 1)
		{
		}

		internal ItemLayoutInfo(int column, int row, int columnSpan, int rowSpan)
		{
			_column = column;
			_row = row;
			_columnSpan = columnSpan;
			_rowSpan = rowSpan;
		}

		#endregion // Constructors

		#region Properties

		internal int Column
		{
			get { return _column; }
			set { _column = value; }
		}

		internal int Row
		{
			get { return _row; }
			set { _row = value; }
		}

		internal int ColumnSpan
		{
			get { return _columnSpan; }
			set { _columnSpan = value; }
		}

		internal int RowSpan
		{
			get { return _rowSpan; }
			set { _rowSpan = value; }
		}

		#endregion // Properties

		#region Methods

		internal static bool AreEqual(ItemLayoutInfo x, ItemLayoutInfo y)
		{
			if (x == y)
				return true;

			if (null == x || null == y)
				return false;

			return x._column == y._column
				&& x._row == y._row
				&& x._columnSpan == y._columnSpan
				&& x._rowSpan == y._rowSpan
				&& x._fixedLocation == y._fixedLocation
				&& x._isCollapsed == y._isCollapsed;
		}

		internal ItemLayoutInfo Clone()
		{
			return (ItemLayoutInfo)this.MemberwiseClone();
		}

		/// <summary>
		/// True when the logical cell at column, row lies inside this item's span.
		/// </summary>
		internal bool Contains(int column, int row)
		{
			return column >= _column && column < _column + _columnSpan
				&& row >= _row && row < _row + _rowSpan;
		}

		#endregion // Methods
	}
}
