using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Layout;

namespace Infragistics.Windows.DataPresenter
{
	#region VirtualizingDataRecordCellPanel Class

	/// <summary>
	/// The grid that holds the cells of a record (or the labels of a header, or the summaries of a
	/// summary record) in the slots that the field layout's generator gave the fields. Its elements are
	/// taken from and given back to the fields' pools, so that they are recycled between records.
	/// For the layout's template record it holds <see cref="CellPlaceholder"/>s, which the template
	/// record cache measures. The elements of fixed fields are moved by the offsets of their fixed
	/// area, so that they stay at the near or far edge while the records scroll across.
	/// </summary>
	public class VirtualizingDataRecordCellPanel : Grid
	{
		#region Member Variables

		private Dictionary<Field, FrameworkElement> _elements = new Dictionary<Field, FrameworkElement>();
		private FieldLayout _generatedLayout;
		private int _generatedVersion = -1;
		private bool _generatedPlaceholders;
		private List<FieldLayoutItem> _fixedItems = new List<FieldLayoutItem>();
		private FieldRectsLayoutContainer _fixedItemRects = new FieldRectsLayoutContainer();

		#endregion //Member Variables

		#region Constructor

		public VirtualizingDataRecordCellPanel()
		{
			this.DataContextChanged += delegate { this.InvalidateMeasure(); };
		}

		#endregion //Constructor

		#region Dependency properties

		public static readonly DependencyProperty FieldLayoutProperty = RecordPresenter.FieldLayoutProperty.AddOwner(typeof(VirtualizingDataRecordCellPanel),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));

		// true for the panel of a header, which holds the labels of the fields
		internal static readonly DependencyProperty IsLabelAreaProperty = DependencyProperty.Register("IsLabelArea",
			typeof(bool), typeof(VirtualizingDataRecordCellPanel), new FrameworkPropertyMetadata(KnownBoxes.FalseBox, FrameworkPropertyMetadataOptions.AffectsMeasure));

		// The offsets by which the elements of fields fixed near and far are moved: set by the root
		// GridViewPanel as it scrolls across its orientation, and inherited by its records and header.
		internal static readonly DependencyProperty NearFixedFieldOffsetProperty = DependencyProperty.RegisterAttached("NearFixedFieldOffset",
			typeof(Vector), typeof(VirtualizingDataRecordCellPanel), new FrameworkPropertyMetadata(new Vector(), FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnFixedFieldOffsetChanged)));

		internal static readonly DependencyProperty FarFixedFieldOffsetProperty = DependencyProperty.RegisterAttached("FarFixedFieldOffset",
			typeof(Vector), typeof(VirtualizingDataRecordCellPanel), new FrameworkPropertyMetadata(new Vector(), FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnFixedFieldOffsetChanged)));

		private static void OnFixedFieldOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			VirtualizingDataRecordCellPanel panel = d as VirtualizingDataRecordCellPanel;

			if (null != panel && panel._fixedItems.Count > 0)
				panel.InvalidateArrange();
		}

		#endregion //Dependency properties

		#region Properties

		public FieldLayout FieldLayout
		{
			get { return (FieldLayout)this.GetValue(FieldLayoutProperty); }
		}

		internal bool IsLabelArea
		{
			get { return (bool)this.GetValue(IsLabelAreaProperty); }
			set { this.SetValue(IsLabelAreaProperty, KnownBoxes.FromValue(value)); }
		}

		#endregion //Properties

		#region Methods

		#region ApplyTemplateRecursively

		// Builds the whole element tree below the element without a layout pass.
		internal static void ApplyTemplateRecursively(DependencyObject element)
		{
			FrameworkElement fe = element as FrameworkElement;

			if (null != fe)
				fe.ApplyTemplate();

			int count = VisualTreeHelper.GetChildrenCount(element);

			for (int i = 0; i < count; i++)
				ApplyTemplateRecursively(VisualTreeHelper.GetChild(element, i));
		}

		#endregion //ApplyTemplateRecursively

		#region EnsureCellIsCreated

		// Makes sure the element of the cell's field exists and ties its presenter to the cell.
		internal void EnsureCellIsCreated(Cell cell)
		{
			this.GenerateElements();

			FrameworkElement element;

			if (null == cell || !this._elements.TryGetValue(cell.Field, out element))
				return;

			CellValuePresenter cvp = element as CellValuePresenter;

			if (null == cvp && element is CellPresenter)
				cvp = ((CellPresenter)element).CellValuePresenter;

			if (null != cvp)
				cell.AssociatedCellValuePresenterInternal = cvp;
		}

		#endregion //EnsureCellIsCreated

		#region GetTemplateItemSize

		// The size of the field's value (or label) element in the layout's template record; the
		// settings' sizes while that record is being built or cannot be measured.
		internal static Size GetTemplateItemSize(Field field, bool isLabel)
		{
			FieldLayout fl = field.Owner;
			TemplateDataRecordCache cache = fl.TemplateDataRecordCache;
			FieldLayoutTemplateGenerator generator = fl.StyleGenerator;
			Size size;

			if (null != fl.DataPresenter && null != generator && !generator.IsGeneratingTemplates && !cache.IsInitializingCache)
			{
				bool measured = isLabel ? cache.GetLabelPresenterDesiredSize(field, out size) : cache.GetCellValuePresenterDesiredSize(field, out size);

				if (measured)
					return size;
			}

			return isLabel
				? new Size(NonNegative(field.LabelWidthResolvedInternal), NonNegative(field.LabelHeightResolvedInternal))
				: new Size(NonNegative(field.CellWidthResolvedInternal), NonNegative(field.CellHeightResolvedInternal));
		}

		private static double NonNegative(double value)
		{
			return value < 0 ? 0 : value;
		}

		#endregion //GetTemplateItemSize

		#region TryGetPreferredExtent

		// The measured extent of the cell or label of the item's field in this panel.
		internal bool TryGetPreferredExtent(CellLayoutItem item, bool isCell, bool isWidth, out double extent)
		{
			FrameworkElement element;

			extent = double.NaN;

			if (null == item || !this._elements.TryGetValue(item.Field, out element))
				return false;

			if (element is CellPresenter)
				element = isCell ? (FrameworkElement)((CellPresenter)element).CellValuePresenter : ((CellPresenter)element).LabelPresenter;
			else if (isCell == element is LabelPresenter)
				return false;

			if (null == element || !element.IsMeasureValid)
				return false;

			extent = isWidth ? element.DesiredSize.Width : element.DesiredSize.Height;
			return true;
		}

		#endregion //TryGetPreferredExtent

		#region GenerateElements

		// (Re)creates the elements when the layout, its version or the kind of record changed.
		private void GenerateElements()
		{
			Record record = this.DataContext as Record;
			FieldLayout fl = this.FieldLayout ?? (null != record ? record.FieldLayout : null);
			FieldLayoutTemplateGenerator generator = null != fl ? fl.StyleGenerator : null;
			bool isSummary = this is VirtualizingSummaryCellPanel;
			bool placeholders = null != fl && null != record && !isSummary && !this.IsLabelArea && record == fl.TemplateDataRecord;

			if (fl == this._generatedLayout && null != generator && fl.InternalVersion == this._generatedVersion && placeholders == this._generatedPlaceholders)
			{
				this.VerifyCellKind(record);
				return;
			}

			this.ReleaseElements();
			this._fixedItems.Clear();

			this._generatedLayout = fl;
			this._generatedPlaceholders = placeholders;
			this._generatedVersion = null != generator ? fl.InternalVersion : -1;

			if (null == generator)
				return;

			generator.InitializeCellArea(this, this.IsLabelArea, isSummary);

			foreach (Field field in generator.FieldsSortedByRow)
			{
				FrameworkElement element = this.CreateElement(field, fl, record, isSummary, placeholders);
				Field.FieldGridPosition pos = field.GridPosition;

				Grid.SetColumn(element, pos.Column);
				Grid.SetRow(element, pos.Row);
				Grid.SetColumnSpan(element, pos.ColumnSpan);
				Grid.SetRowSpan(element, pos.RowSpan);
				element.ClearValue(UIElement.ClipProperty);

				if (field.FixedLocation != FixedFieldLocation.Scrollable)
					this._fixedItems.Add(new FieldLayoutItem(field, this.IsLabelArea));

				this._elements[field] = element;
				this.Children.Add(element);
			}
		}

		private FrameworkElement CreateElement(Field field, FieldLayout fl, Record record, bool isSummary, bool placeholders)
		{
			if (this.IsLabelArea)
			{
				LabelPresenter label = field.GetLabelPresenter();
				label.Field = field;
				return label;
			}

			if (isSummary)
			{
				SummaryCellPresenter summary = new SummaryCellPresenter();
				summary.Field = field;
				return summary;
			}

			if (placeholders)
			{
				CellPlaceholder placeholder = new CellPlaceholder();
				placeholder.Field = field;
				return placeholder;
			}

			if (fl.UseCellPresenters)
			{
				CellPresenter cellPresenter = new CellPresenter();
				cellPresenter.Field = field;
				return cellPresenter;
			}

			CellValuePresenter cvp = record is FilterRecord ? new FilterCellValuePresenter() : field.GetCellValuePresenter();
			cvp.Field = field;
			return cvp;
		}

		// A recycled panel that moves between a filter record and a data record needs the other kind of
		// cell value presenter.
		private void VerifyCellKind(Record record)
		{
			if (this.IsLabelArea || this._generatedPlaceholders || this is VirtualizingSummaryCellPanel)
				return;

			foreach (FrameworkElement element in this._elements.Values)
			{
				if (element is CellValuePresenter && (record is FilterRecord) != (element is FilterCellValuePresenter))
				{
					this._generatedVersion = -1;
					this.GenerateElements();
					return;
				}
			}
		}

		// Gives the elements back to the pools of their fields.
		private void ReleaseElements()
		{
			foreach (KeyValuePair<Field, FrameworkElement> pair in this._elements)
			{
				this.Children.Remove(pair.Value);

				LabelPresenter label = pair.Value as LabelPresenter;
				CellValuePresenter cvp = pair.Value as CellValuePresenter;

				if (null != label)
					pair.Key.ReleaseLabelPresenter(label);
				else if (null != cvp && !(cvp is FilterCellValuePresenter))
				{
					cvp.EndEditMode(true, true);
					pair.Key.ReleaseCellValuePresenter(cvp);
				}
			}

			this._elements.Clear();
			this.Children.Clear();
		}

		#endregion //GenerateElements

		#endregion //Methods

		#region Base class overrides

		protected override Size MeasureOverride(Size constraint)
		{
			this.GenerateElements();

			return base.MeasureOverride(constraint);
		}

		// The grid arranges the elements in their slots; those of fixed fields are then moved by the
		// offset of their fixed area, and the scrollable ones are cut where they pass beneath them.
		protected override Size ArrangeOverride(Size arrangeSize)
		{
			Size size = base.ArrangeOverride(arrangeSize);

			if (this._fixedItems.Count == 0)
				return size;

			Vector near = (Vector)this.GetValue(NearFixedFieldOffsetProperty);
			Vector far = (Vector)this.GetValue(FarFixedFieldOffsetProperty);
			bool acrossX = !this._generatedLayout.IsHorizontal;
			double nearEdge = double.NegativeInfinity;
			double farEdge = double.PositiveInfinity;

			this._fixedItemRects.Reset(near, new Vector(), far);

			foreach (FieldLayoutItem item in this._fixedItems)
			{
				FrameworkElement element = this._elements[item.Field];

				((ILayoutContainer)this._fixedItemRects).PositionItem(item, LayoutInformation.GetLayoutSlot(element), null);

				Rect rect = this._fixedItemRects[item];
				element.Arrange(rect);

				if (item.FixedLocation == FixedFieldLocation.FixedToNearEdge)
					nearEdge = Math.Max(nearEdge, acrossX ? rect.Right : rect.Bottom);
				else
					farEdge = Math.Min(farEdge, acrossX ? rect.Left : rect.Top);
			}

			foreach (KeyValuePair<Field, FrameworkElement> pair in this._elements)
			{
				if (pair.Key.FixedLocation != FixedFieldLocation.Scrollable)
					continue;

				Rect slot = LayoutInformation.GetLayoutSlot(pair.Value);
				double start = acrossX ? slot.Left : slot.Top;
				double from = Math.Max(0, nearEdge - start);
				double length = Math.Max(0, Math.Min(acrossX ? slot.Width : slot.Height, farEdge - start) - from);

				pair.Value.Clip = new RectangleGeometry(acrossX ? new Rect(from, 0, length, slot.Height) : new Rect(0, from, slot.Width, length));
			}

			return size;
		}

		#endregion //Base class overrides
	}

	#endregion //VirtualizingDataRecordCellPanel Class
}
