using System;
using Infragistics.Windows.Layout;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A layout item that stands for the label or the cell of a field. Its preferred sizes are
	/// read through GetSize and written through SetPreferredWidth/Height of the derived item.
	/// </summary>
	internal abstract class FieldLayoutItemBase : LayoutItem
	{
		#region Member Variables

		private Field _field;
		private bool _isLabel;

		#endregion // Member Variables

		#region Constructor

		internal FieldLayoutItemBase(Field field, bool isLabel)
		{
			GridUtilities.ValidateNotNull(field);

			_field = field;
			_isLabel = isLabel;
		}

		#endregion // Constructor

		#region Properties

		internal Field Field
		{
			get { return _field; }
		}

		public virtual FixedFieldLocation FixedLocation
		{
			get { return _field.FixedLocation; }
		}

		internal bool IsLabel
		{
			get { return _isLabel; }
		}

		public override double PreferredHeight
		{
			get { return this.GetSize(LayoutItemSize.PreferredHeight); }
			set { this.SetPreferredHeight(value); }
		}

		public override double PreferredWidth
		{
			get { return this.GetSize(LayoutItemSize.PreferredWidth); }
			set { this.SetPreferredWidth(value); }
		}

		#endregion // Properties

		#region Methods

		protected void OnHeightChanged()
		{
			this.OnSizeChanged(false);
		}

		protected void OnWidthChanged()
		{
			this.OnSizeChanged(true);
		}

		/// <summary>
		/// True when the label and the value of the field share this extent (see
		/// Field.SyncCellLabelWidth and SyncCellLabelHeight).
		/// </summary>
		protected static bool ShouldSynchronize(LayoutItemSize size, Field field)
		{
			return IsWidth(size) ? field.SyncCellLabelWidth : field.SyncCellLabelHeight;
		}

		/// <summary>
		/// The extent shared by the label and the value: the larger minimum and preferred size,
		/// and the smaller maximum, so that both fit.
		/// </summary>
		protected static double GetSynchronizedSize(LayoutItemSize size, Field field)
		{
			double label = GetDefaultLabelSize(size, field);
			double cell = GetDefaultCellSize(size, field);

			if (size == LayoutItemSize.MaxWidth || size == LayoutItemSize.MaxHeight)
				return Math.Min(label, cell);

			return double.IsNaN(label) ? cell : double.IsNaN(cell) ? label : Math.Max(label, cell);
		}

		protected static double GetDefaultLabelSize(LayoutItemSize size, Field field)
		{
			switch (size)
			{
				case LayoutItemSize.MinWidth: return field.LabelMinWidthResolved;
				case LayoutItemSize.PreferredWidth: return field.LabelWidthResolved;
				case LayoutItemSize.MaxWidth: return field.LabelMaxWidthResolved;
				case LayoutItemSize.MinHeight: return field.LabelMinHeightResolved;
				case LayoutItemSize.PreferredHeight: return field.LabelHeightResolved;
				default: return field.LabelMaxHeightResolved;
			}
		}

		protected static double GetDefaultCellSize(LayoutItemSize size, Field field)
		{
			switch (size)
			{
				case LayoutItemSize.MinWidth: return field.CellMinWidthResolved;
				case LayoutItemSize.PreferredWidth: return field.CellWidthResolved;
				case LayoutItemSize.MaxWidth: return field.CellMaxWidthResolved;
				case LayoutItemSize.MinHeight: return field.CellMinHeightResolved;
				case LayoutItemSize.PreferredHeight: return field.CellHeightResolved;
				default: return field.CellMaxHeightResolved;
			}
		}

		private static bool IsWidth(LayoutItemSize size)
		{
			return size == LayoutItemSize.MinWidth || size == LayoutItemSize.PreferredWidth || size == LayoutItemSize.MaxWidth;
		}

		protected abstract void SetPreferredHeight(double value);

		protected abstract void SetPreferredWidth(double value);

		/// <summary>
		/// An item of one record's cell panel has that panel measured again; an item shared by
		/// the layout bumps the layout's column width or row height version.
		/// </summary>
		private void OnSizeChanged(bool width)
		{
			ICellPanelLayoutItem cellItem = this as ICellPanelLayoutItem;

			if (null != cellItem)
			{
				if (null != cellItem.CurrentPanel)
					cellItem.CurrentPanel.InvalidateMeasure();

				return;
			}

			FieldLayout fieldLayout = _field.Owner;

			if (null == fieldLayout)
				return;

			if (width)
				fieldLayout.BumpGridColumnWidthVersion();
			else
				fieldLayout.BumpGridRowHeightVersion();
		}

		#endregion // Methods
	}
}
