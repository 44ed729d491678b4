using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region DataRecordCellArea Class

	/// <summary>
	/// The area of a record presenter that holds its cells. Its content is loaded from the record
	/// content area template that the record presenter gets from the field layout's generator.
	/// </summary>
	public class DataRecordCellArea : ContentControl
	{
		static DataRecordCellArea()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataRecordCellArea), new FrameworkPropertyMetadata(typeof(DataRecordCellArea)));
		}

		public static readonly DependencyProperty FieldLayoutProperty = RecordPresenter.FieldLayoutProperty.AddOwner(typeof(DataRecordCellArea),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnFieldLayoutChanged)));

		public static readonly DependencyProperty RecordContentAreaTemplateProperty = RecordPresenter.RecordContentAreaTemplateProperty.AddOwner(typeof(DataRecordCellArea),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnRecordContentAreaTemplateChanged)));

		public FieldLayout FieldLayout
		{
			get { return (FieldLayout)this.GetValue(FieldLayoutProperty); }
		}

		internal virtual StyleSelector GetStyleSelector(DataPresenterBase dp)
		{
			return dp.InternalRecordCellAreaStyleSelector;
		}

		private static void OnFieldLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DataRecordCellArea area = (DataRecordCellArea)d;
			FieldLayout fl = e.NewValue as FieldLayout;
			StyleSelector selector = null != fl && null != fl.DataPresenter ? area.GetStyleSelector(fl.DataPresenter) : null;
			Style style = null != selector ? selector.SelectStyle(area.DataContext, area) : null;

			if (null != style)
				area.Style = style;
		}

		// The cells are the elements of the template, so that the panel holding them is the content.
		private static void OnRecordContentAreaTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DataTemplate template = e.NewValue as DataTemplate;

			((DataRecordCellArea)d).Content = null != template ? template.LoadContent() : null;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			return MeasureAutoFit(this, constraint, base.MeasureOverride);
		}

		// In auto-fit mode the cell (or label) area takes the extent that its record presenter has left
		// for it, so that star sized fields fill the view.
		internal static Size MeasureAutoFit(FrameworkElement area, Size constraint, System.Func<Size, Size> measure)
		{
			RecordPresenter rp = Utilities.GetAncestorFromType(area, typeof(RecordPresenter), true, null) as RecordPresenter;
			double width = null != rp ? (double)rp.GetValue(DataRecordPresenter.AutoFitCellAreaWidthProperty) : double.NaN;
			double height = null != rp ? (double)rp.GetValue(DataRecordPresenter.AutoFitCellAreaHeightProperty) : double.NaN;

			if (!double.IsNaN(width))
				constraint.Width = width;

			if (!double.IsNaN(height))
				constraint.Height = height;

			Size desired = measure(constraint);

			if (!double.IsNaN(width))
				desired.Width = width;

			if (!double.IsNaN(height))
				desired.Height = height;

			return desired;
		}
	}

	#endregion //DataRecordCellArea Class

	#region SummaryRecordCellArea Class

	/// <summary>
	/// The area of a summary record presenter that holds the summaries of the fields.
	/// </summary>
	public class SummaryRecordCellArea : DataRecordCellArea
	{
		static SummaryRecordCellArea()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryRecordCellArea), new FrameworkPropertyMetadata(typeof(SummaryRecordCellArea)));
		}

		// the record cell area style of the field layout settings is not meant for summaries
		internal override StyleSelector GetStyleSelector(DataPresenterBase dp)
		{
			return null;
		}
	}

	#endregion //SummaryRecordCellArea Class

	#region HeaderPresenter Class

	/// <summary>
	/// Displays the header of a field layout: its content is the <see cref="FieldLayout"/>, shown with
	/// the header template that the layout's generator builds.
	/// </summary>
	public class HeaderPresenter : ContentControl
	{
		static HeaderPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderPresenter), new FrameworkPropertyMetadata(typeof(HeaderPresenter)));
		}

		// bound to the layout's InternalVersion, so that a regenerated layout restyles the header
		internal static readonly DependencyProperty InternalVersionProperty = DependencyProperty.Register("InternalVersion",
			typeof(int), typeof(HeaderPresenter), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnInternalVersionChanged)));

		private static void OnInternalVersionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HeaderPresenter header = (HeaderPresenter)d;
			FieldLayout fl = header.Content as FieldLayout;
			DataPresenterBase dp = null != fl ? fl.DataPresenter : null;
			Style style = null != dp ? dp.InternalHeaderPresenterStyleSelector.SelectStyle(fl, header) : null;

			if (null != style)
				header.Style = style;

			header.InvalidateMeasure();
		}
	}

	#endregion //HeaderPresenter Class

	#region HeaderLabelArea Class

	/// <summary>
	/// The area of a header that holds the labels of the fields, in the same grid slots as the cells.
	/// </summary>
	public class HeaderLabelArea : ContentControl
	{
		static HeaderLabelArea()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderLabelArea), new FrameworkPropertyMetadata(typeof(HeaderLabelArea)));
		}

		public HeaderLabelArea()
		{
			VirtualizingDataRecordCellPanel panel = new VirtualizingDataRecordCellPanel();
			panel.IsLabelArea = true;
			this.Content = panel;
		}

		public static readonly DependencyProperty FieldLayoutProperty = RecordPresenter.FieldLayoutProperty.AddOwner(typeof(HeaderLabelArea),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnFieldLayoutChanged)));

		public FieldLayout FieldLayout
		{
			get { return (FieldLayout)this.GetValue(FieldLayoutProperty); }
		}

		private static void OnFieldLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HeaderLabelArea area = (HeaderLabelArea)d;
			FieldLayout fl = e.NewValue as FieldLayout;
			DataPresenterBase dp = null != fl ? fl.DataPresenter : null;
			Style style = null != dp ? dp.InternalHeaderLabelAreaStyleSelector.SelectStyle(null, area) : null;

			if (null != style)
				area.Style = style;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			return DataRecordCellArea.MeasureAutoFit(this, constraint, base.MeasureOverride);
		}
	}

	#endregion //HeaderLabelArea Class

	#region RecordPrefixArea Class

	/// <summary>
	/// The area in front of a record's cells, holding the record selector and the expansion indicator.
	/// </summary>
	public class RecordPrefixArea : Control
	{
		static RecordPrefixArea()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordPrefixArea), new FrameworkPropertyMetadata(typeof(RecordPrefixArea)));
		}

		public static readonly DependencyProperty FieldLayoutProperty = RecordPresenter.FieldLayoutProperty.AddOwner(typeof(RecordPrefixArea),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

		public FieldLayout FieldLayout
		{
			get { return (FieldLayout)this.GetValue(FieldLayoutProperty); }
		}
	}

	#endregion //RecordPrefixArea Class

	#region HeaderPrefixArea Class

	/// <summary>
	/// The area in front of a header's labels, above the prefix areas of the records.
	/// </summary>
	public class HeaderPrefixArea : Control
	{
		static HeaderPrefixArea()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderPrefixArea), new FrameworkPropertyMetadata(typeof(HeaderPrefixArea)));
		}

		public static readonly DependencyProperty FieldLayoutProperty = RecordPresenter.FieldLayoutProperty.AddOwner(typeof(HeaderPrefixArea),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnFieldLayoutChanged)));

		public FieldLayout FieldLayout
		{
			get { return (FieldLayout)this.GetValue(FieldLayoutProperty); }
		}

		private static void OnFieldLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			HeaderPrefixArea area = (HeaderPrefixArea)d;
			FieldLayout fl = e.NewValue as FieldLayout;
			DataPresenterBase dp = null != fl ? fl.DataPresenter : null;
			Style style = null != dp ? dp.InternalHeaderPrefixAreaStyleSelector.SelectStyle(null, area) : null;

			if (null != style)
				area.Style = style;
		}
	}

	#endregion //HeaderPrefixArea Class

	#region RecordSelector Class

	/// <summary>
	/// The element in front of a record that shows whether it is active and selects it when clicked.
	/// </summary>
	public class RecordSelector : Control, ISelectableElement
	{
		static RecordSelector()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordSelector), new FrameworkPropertyMetadata(typeof(RecordSelector)));
		}

		public static readonly DependencyProperty FieldLayoutProperty = RecordPresenter.FieldLayoutProperty.AddOwner(typeof(RecordSelector),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnFieldLayoutChanged)));

		public FieldLayout FieldLayout
		{
			get { return (FieldLayout)this.GetValue(FieldLayoutProperty); }
		}

		public Record Record
		{
			get { return this.DataContext as Record; }
		}

		private static void OnFieldLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RecordSelector selector = (RecordSelector)d;
			FieldLayout fl = e.NewValue as FieldLayout;
			DataPresenterBase dp = null != fl ? fl.DataPresenter : null;
			Style style = null != dp ? dp.InternalRecordSelectorStyleSelector.SelectStyle(selector.Record, selector) : null;

			if (null != style)
				selector.Style = style;
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			Record record = this.Record;

			if (e.Handled || null == record || null == record.DataPresenter)
				return;

			RecordPresenter.ActivateAndSelect(record.DataPresenter, record);
			e.Handled = true;
		}

		ISelectableItem ISelectableElement.SelectableItem
		{
			get { return this.Record; }
		}
	}

	#endregion //RecordSelector Class
}
