using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region DataItemPresenter Class

	/// <summary>
	/// Abstract base of the elements that present a <see cref="Field"/> of a record: the
	/// <see cref="CellValuePresenter"/> and the <see cref="LabelPresenter"/>. Both can be resized and
	/// selected.
	/// </summary>
	public abstract class DataItemPresenter : ContentControl, ISelectableElement, IResizableElement
	{
		#region Field

		public static readonly DependencyProperty FieldProperty = DependencyProperty.Register("Field",
			typeof(Field), typeof(DataItemPresenter), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnFieldChanged)));

		public Field Field
		{
			get { return (Field)this.GetValue(FieldProperty); }
			set { this.SetValue(FieldProperty, value); }
		}

		private static void OnFieldChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DataItemPresenter)d).OnFieldChanged((Field)e.OldValue, (Field)e.NewValue);
		}

		internal virtual void OnFieldChanged(Field oldField, Field newField)
		{
			this.InvalidateMeasure();
		}

		#endregion //Field

		#region Properties

		internal DataPresenterBase DataPresenter
		{
			get
			{
				Field field = this.Field;
				FieldLayout fl = null != field ? field.Owner : null;

				return null != fl ? fl.DataPresenter : null;
			}
		}

		internal abstract bool IsLabel { get; }

		internal abstract ISelectableItem SelectableItem { get; }

		#endregion //Properties

		#region Methods

		// Applies the style that the field settings select for this element, if they select one.
		internal void ApplySelectedStyle(StyleSelector selector)
		{
			Style style = null != selector ? selector.SelectStyle(this, this) : null;

			if (null != style)
				this.Style = style;
		}

		// The extent set for the field's cells or labels, or the size the user resized the field's
		// logical column to; NaN when neither is set.
		internal static double GetExplicitExtent(Field field, bool isLabel, bool width)
		{
			FieldLayout fl = null != field ? field.Owner : null;

			if (null == fl)
				return double.NaN;

			double extent = isLabel
				? (width ? field.GetLabelWidthResolvedHelper(false, false) : field.GetLabelHeightResolvedHelper(false, false))
				: (width ? field.GetCellWidthResolvedHelper(false) : field.GetCellHeightResolvedHelper(false));

			// the dimension along the fields is sized by the layout's logical columns
			if (width != fl.IsHorizontal && fl.HasLogicalColumnSizeManager)
			{
				FieldLayout.SizeHolderManager manager = fl.LogicalColumnSizeManager;
				SizeHolder holder = isLabel ? manager.GetSizeForLabel(field, width) : manager.GetSizeForCellValue(field, width);

				if (null != holder && holder.HasSize)
					extent = holder.Size;
			}

			return extent;
		}

		#endregion //Methods

		#region Base class overrides

		protected override Size MeasureOverride(Size constraint)
		{
			Field field = this.Field;
			double width = GetExplicitExtent(field, this.IsLabel, true);
			double height = GetExplicitExtent(field, this.IsLabel, false);
			bool hasWidth = !double.IsNaN(width) && !double.IsInfinity(width) && width >= 0;
			bool hasHeight = !double.IsNaN(height) && !double.IsInfinity(height) && height >= 0;

			if (hasWidth)
				constraint.Width = width;

			if (hasHeight)
				constraint.Height = height;

			Size desired = base.MeasureOverride(constraint);

			if (hasWidth)
				desired.Width = width;

			if (hasHeight)
				desired.Height = height;

			return desired;
		}

		#endregion //Base class overrides

		#region Interfaces

		ISelectableItem ISelectableElement.SelectableItem
		{
			get { return this.SelectableItem; }
		}

		object IResizableElement.ResizeContext
		{
			get { return this.Field; }
		}

		#endregion //Interfaces
	}

	#endregion //DataItemPresenter Class
}
