/*
 * Shows a cell's value together with its field's label and lays the two out by the field's
 * resolved CellContentAlignment. When CellPresenter's Field changes, the data presenter's selector
 * may pick a style, and the presenter and its layout element are marked for measuring. On the next
 * measure, the layout element calls VerifyChildren, which asks derived classes to create, reuse or
 * release the label and value parts. It caches the field and record so that parts are rebuilt only
 * when these change. The label is measured first and the value gets the space left over;
 * arrangement then splits the final size the same way.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.DataPresenter
{
	#region CellPresenter Class

	/// <summary>
	/// Displays a cell together with the label of its field, as used when labels are shown inside
	/// the cells. Its template hosts a <see cref="CellPresenterLayoutElement"/>, which arranges the
	/// two parts.
	/// </summary>
	public class CellPresenter : Control
	{
		#region Constructor

		static CellPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CellPresenter), new FrameworkPropertyMetadata(typeof(CellPresenter)));
		}

		#endregion //Constructor

		#region Field

		/// <summary>
		/// Shares DataItemPresenter's Field property through AddOwner, so the same property
		/// identifies the field on both types; this class adds only the change callback.
		/// </summary>
		public static readonly DependencyProperty FieldProperty = DataItemPresenter.FieldProperty.AddOwner(typeof(CellPresenter),
			new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnFieldChanged)));

		public Field Field
		{
			get { return (Field)this.GetValue(FieldProperty); }
			set { this.SetValue(FieldProperty, value); }
		}

		private static void OnFieldChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CellPresenter cp = (CellPresenter)d;
			Field field = e.NewValue as Field;
			DataPresenterBase dp = null != field && null != field.Owner ? field.Owner.DataPresenter : null;

			if (null != dp)
			{
				// The selector picks a style from the presenter itself; a null result leaves the
				// current Style in place.
				Style style = dp.InternalCellPresenterStyleSelector.SelectStyle(cp, cp);

				if (null != style)
					cp.Style = style;
			}

			// Runs even when the new field is null or has no data presenter, so the parts are
			// checked again on the next measure.
			cp.OnRecordResized();
		}

		#endregion //Field

		#region Properties

		internal CellValuePresenter CellValuePresenter
		{
			get
			{
				CellPresenterLayoutElement element = this.LayoutElement;

				return null != element ? element.CellValuePresenter : null;
			}
		}

		internal LabelPresenter LabelPresenter
		{
			get
			{
				CellPresenterLayoutElement element = this.LayoutElement;

				return null != element ? element.LabelPresenter : null;
			}
		}

		private CellPresenterLayoutElement LayoutElement
		{
			// The element is searched for in the visual tree on every call; before the template
			// has produced it, this is null, and so are CellValuePresenter and LabelPresenter.
			get { return Utilities.GetDescendantFromType(this, typeof(CellPresenterLayoutElement), true) as CellPresenterLayoutElement; }
		}

		#endregion //Properties

		#region Methods

		// The record's sizes changed: the cell and its parts are measured again.
		internal void OnRecordResized()
		{
			// Both are invalidated because WPF skips measuring a child whose constraint is
			// unchanged and which is not itself invalid; without the second call, VerifyChildren
			// could miss a new field.
			this.InvalidateMeasure();

			CellPresenterLayoutElement element = this.LayoutElement;

			if (null != element)
				element.InvalidateMeasure();
		}

		#endregion //Methods
	}

	#endregion //CellPresenter Class

	#region CellPresenterLayoutElementBase Class

	/// <summary>
	/// Abstract base of the elements that arrange the label and the value of a cell according to the
	/// field's <see cref="CellContentAlignment"/>. Derived classes create and release the two parts.
	/// </summary>
	public abstract class CellPresenterLayoutElementBase : FrameworkElement
	{
		#region Member Variables

		private FrameworkElement _cellValuePresenter;
		private FrameworkElement _labelPresenter;
		private Field _cachedField;
		private Record _cachedRecord;

		#endregion //Member Variables

		#region Constructor

		protected CellPresenterLayoutElementBase()
		{
			// the parts are verified against the record on the next measure
			this.DataContextChanged += delegate { this.InvalidateMeasure(); };
		}

		#endregion //Constructor

		#region Properties

		internal FrameworkElement CellValuePresenter
		{
			get { return this._cellValuePresenter; }
		}

		internal FrameworkElement LabelPresenter
		{
			get { return this._labelPresenter; }
		}

		/// <summary>
		/// Field and Record each query the derived class and discard the other output value.
		/// </summary>
		internal Field Field
		{
			get
			{
				Field field;
				Record record;

				this.GetFieldAndRecordForCaching(out field, out record);

				return field;
			}
		}

		internal Record Record
		{
			get
			{
				Field field;
				Record record;

				this.GetFieldAndRecordForCaching(out field, out record);

				return record;
			}
		}

		protected override int VisualChildrenCount
		{
			// Must agree with GetVisualChild: the label, when present, takes index 0, and the
			// value takes the next index.
			get { return (null != this._labelPresenter ? 1 : 0) + (null != this._cellValuePresenter ? 1 : 0); }
		}

		protected override IEnumerator LogicalChildren
		{
			get
			{
				ArrayList children = new ArrayList(2);

				if (null != this._labelPresenter)
					children.Add(this._labelPresenter);

				if (null != this._cellValuePresenter)
					children.Add(this._cellValuePresenter);

				return children.GetEnumerator();
			}
		}

		#endregion //Properties

		#region Overridables

		internal abstract FrameworkElement CreateCellValuePresenter(FrameworkElement oldElem);

		internal abstract FrameworkElement CreateLabelPresenter(FrameworkElement oldElem);

		internal abstract void GetFieldAndRecordForCaching(out Field field, out Record record);

		internal abstract void ReleaseCellValuePresenter(FrameworkElement cellValuePresenter);

		internal abstract void ReleaseLabelPresenter(FrameworkElement labelPresenter);

		// The extent of the label or value part along a dimension, NaN when it sizes to its content.
		internal virtual double GetExtent(bool label, bool width)
		{
			// With no field, the extent is NaN, so the part sizes to its content.
			Field field = this.Field;

			if (null == field)
				return double.NaN;

			return DataItemPresenter.GetExplicitExtent(field, label, width);
		}

		#endregion //Overridables

		#region Layout

		protected override Visual GetVisualChild(int index)
		{
			if (index == 0 && null != this._labelPresenter)
				return this._labelPresenter;

			// Index 0 gives the value only when there is no label; for example, with a value and
			// no label the count is 1 and index 0 returns the value.
			if (index <= 1 && null != this._cellValuePresenter && (index == 1 || null == this._labelPresenter))
				return this._cellValuePresenter;

			throw new ArgumentOutOfRangeException("index");
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			this.VerifyChildren();

			Field field = this.Field;
			// A missing field is laid out as ValueOnly, so the label is never placed beside the
			// value.
			CellContentAlignment alignment = null != field ? field.CellContentAlignmentResolved : CellContentAlignment.ValueOnly;
			bool horizontal = IsLabelBeside(alignment);
			Size labelSize = new Size();
			Size valueSize = new Size();

			if (null != this._labelPresenter)
			{
				Size constraint = availableSize;
				// Asks for the label's explicit width when it sits beside the value and its height
				// when it sits above or below; NaN or infinity leaves the available size
				// unchanged.
				double extent = this.GetExtent(true, horizontal);

				if (!double.IsNaN(extent) && !double.IsInfinity(extent))
				{
					if (horizontal)
						constraint.Width = extent;
					else
						constraint.Height = extent;
				}

				this._labelPresenter.Measure(constraint);
				labelSize = this._labelPresenter.DesiredSize;
			}

			if (null != this._cellValuePresenter)
			{
				// The value gets what the label left; for example, width 200 and a label of 60
				// beside it leave 140, and Math.Max keeps the result from going below zero.
				Size constraint = availableSize;

				if (horizontal)
					constraint.Width = Math.Max(0, constraint.Width - labelSize.Width);
				else
					constraint.Height = Math.Max(0, constraint.Height - labelSize.Height);

				this._cellValuePresenter.Measure(constraint);
				valueSize = this._cellValuePresenter.DesiredSize;
			}

			// Beside the value, the widths add up and the taller part sets the height; for
			// example, a label of 60x20 and a value of 100x24 give 160x24. Above or below, the
			// heights add up instead.
			return horizontal
				? new Size(labelSize.Width + valueSize.Width, Math.Max(labelSize.Height, valueSize.Height))
				: new Size(Math.Max(labelSize.Width, valueSize.Width), labelSize.Height + valueSize.Height);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Field field = this.Field;
			CellContentAlignment alignment = null != field ? field.CellContentAlignmentResolved : CellContentAlignment.ValueOnly;
			bool horizontal = IsLabelBeside(alignment);
			// Depends on the enum's declaration order: the AboveValue and LeftOfValue ranges put
			// the label before the value, and LabelOnly counts as first too.
			bool labelFirst = alignment >= CellContentAlignment.LabelAboveValueAlignLeft && alignment <= CellContentAlignment.LabelAboveValueStretch
				|| alignment >= CellContentAlignment.LabelLeftOfValueAlignTop && alignment <= CellContentAlignment.LabelLeftOfValueStretch
				|| alignment == CellContentAlignment.LabelOnly;

			Size labelSize = null != this._labelPresenter ? this._labelPresenter.DesiredSize : new Size();
			Rect labelRect;
			Rect valueRect;

			if (horizontal)
			{
				// The label keeps its desired width, clipped to the cell, and the value takes the
				// rest; for example, with width 150 and a label of 60, the label is placed at 0 to
				// 60 and the value at 60 to 150 when the label comes first, otherwise the value is
				// at 0 to 90 and the label at 90 to 150.
				double labelWidth = Math.Min(labelSize.Width, finalSize.Width);

				labelRect = new Rect(labelFirst ? 0 : finalSize.Width - labelWidth, 0, labelWidth, finalSize.Height);
				valueRect = new Rect(labelFirst ? labelWidth : 0, 0, finalSize.Width - labelWidth, finalSize.Height);
			}
			else
			{
				double labelHeight = Math.Min(labelSize.Height, finalSize.Height);

				labelRect = new Rect(0, labelFirst ? 0 : finalSize.Height - labelHeight, finalSize.Width, labelHeight);
				valueRect = new Rect(0, labelFirst ? labelHeight : 0, finalSize.Width, finalSize.Height - labelHeight);
			}

			if (null != this._labelPresenter)
				this._labelPresenter.Arrange(AlignLabel(labelRect, labelSize, alignment, horizontal));

			if (null != this._cellValuePresenter)
				this._cellValuePresenter.Arrange(valueRect);

			return finalSize;
		}

		#endregion //Layout

		#region Private methods

		private static bool IsLabelBeside(CellContentAlignment alignment)
		{
			// True for the range LabelLeftOfValueAlignTop through LabelRightOfValueStretch, so
			// this relies on the order in which the enum members are declared.
			return alignment >= CellContentAlignment.LabelLeftOfValueAlignTop && alignment <= CellContentAlignment.LabelRightOfValueStretch;
		}

		// A label that is not stretched keeps its size and is aligned within its side of the cell.
		private static Rect AlignLabel(Rect rect, Size size, CellContentAlignment alignment, bool horizontal)
		{
			// Reads the alignment from the suffix of the enum member's name, so renaming the
			// members changes how labels are placed.
			string name = alignment.ToString();

			if (name.EndsWith("Stretch") || alignment == CellContentAlignment.LabelOnly)
				return rect;

			if (horizontal)
			{
				double height = Math.Min(size.Height, rect.Height);
				// A label that is neither Top nor Bottom is centered; for example, a rectangle 30
				// high and a label 20 high give y = rect.Y + 5.
				double y = name.EndsWith("Top") ? rect.Y : name.EndsWith("Bottom") ? rect.Bottom - height : rect.Y + (rect.Height - height) / 2;

				return new Rect(rect.X, y, rect.Width, height);
			}

			double width = Math.Min(size.Width, rect.Width);
			double x = name.EndsWith("Left") ? rect.X : name.EndsWith("Right") ? rect.Right - width : rect.X + (rect.Width - width) / 2;

			return new Rect(x, rect.Y, width, rect.Height);
		}

		// Creates or reuses the parts when the field or record changed. The label is shown only when
		// labels are in the cells, the value unless only the label is.
		private void VerifyChildren()
		{
			Field field;
			Record record;

			this.GetFieldAndRecordForCaching(out field, out record);

			// Stops early only when the field and record are unchanged and at least one part
			// exists; with no parts, each measure tries again.
			if (field == this._cachedField && record == this._cachedRecord && (null != this._labelPresenter || null != this._cellValuePresenter))
				return;

			this._cachedField = field;
			this._cachedRecord = record;

			CellContentAlignment alignment = null != field ? field.CellContentAlignmentResolved : CellContentAlignment.ValueOnly;
			FieldLayout fl = null != field ? field.Owner : null;
			// The label needs the layout's labels to be in cells and an alignment other than
			// ValueOnly; the value needs only a field and an alignment other than LabelOnly.
			bool showLabel = null != fl && fl.LabelLocationResolved == LabelLocation.InCells && alignment != CellContentAlignment.ValueOnly;
			bool showValue = null != field && alignment != CellContentAlignment.LabelOnly;

			// The current part is passed in so the derived class can return it again; ReplaceChild
			// then leaves it as it is.
			this._labelPresenter = this.ReplaceChild(this._labelPresenter, showLabel ? this.CreateLabelPresenter(this._labelPresenter) : null, true);
			this._cellValuePresenter = this.ReplaceChild(this._cellValuePresenter, showValue ? this.CreateCellValuePresenter(this._cellValuePresenter) : null, false);
		}

		/// <summary>
		/// A different element makes the old one go to the derived class's release method for its
		/// kind; the new one is added as both a logical and a visual child.
		/// </summary>
		private FrameworkElement ReplaceChild(FrameworkElement oldElem, FrameworkElement newElem, bool isLabel)
		{
			if (oldElem == newElem)
				return newElem;

			if (null != oldElem)
			{
				if (isLabel)
					this.ReleaseLabelPresenter(oldElem);
				else
					this.ReleaseCellValuePresenter(oldElem);
			}

			if (null != newElem)
			{
				this.AddLogicalChild(newElem);
				this.AddVisualChild(newElem);
			}

			return newElem;
		}

		#endregion //Private methods
	}

	#endregion //CellPresenterLayoutElementBase Class
}
