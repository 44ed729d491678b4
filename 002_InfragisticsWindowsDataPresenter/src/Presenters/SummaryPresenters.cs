using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	#region SummaryCellPresenter Class

	/// <summary>
	/// Displays the summaries of one field in a summary record, in the slot of the field's cells. Its
	/// template hosts a <see cref="SummaryCellPresenterLayoutElement"/>.
	/// </summary>
	public class SummaryCellPresenter : Control
	{
		static SummaryCellPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryCellPresenter), new FrameworkPropertyMetadata(typeof(SummaryCellPresenter)));
			UIElement.FocusableProperty.OverrideMetadata(typeof(SummaryCellPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		}

		public static readonly DependencyProperty FieldProperty = DataItemPresenter.FieldProperty.AddOwner(typeof(SummaryCellPresenter),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public Field Field
		{
			get { return (Field)this.GetValue(FieldProperty); }
			set { this.SetValue(FieldProperty, value); }
		}
	}

	#endregion //SummaryCellPresenter Class

	#region GroupBySummariesPresenter Class

	/// <summary>
	/// Displays the summaries of a group-by record (its DataContext) below its description, indented
	/// like the summary records of the group.
	/// </summary>
	public class GroupBySummariesPresenter : Control
	{
		#region Member Variables

		private SummaryRecordPresenter.ContentAreaMarginsManager _contentAreaMarginsManager;

		#endregion //Member Variables

		#region Constructor

		static GroupBySummariesPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupBySummariesPresenter), new FrameworkPropertyMetadata(typeof(GroupBySummariesPresenter)));
			UIElement.FocusableProperty.OverrideMetadata(typeof(GroupBySummariesPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		}

		public GroupBySummariesPresenter()
		{
			this._contentAreaMarginsManager = new SummaryRecordPresenter.ContentAreaMarginsManager(this);
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
		}

		#endregion //Constructor

		#region Dependency properties

		public static readonly DependencyProperty ContentAreaMarginsProperty = SummaryRecordPresenter.ContentAreaMarginsProperty.AddOwner(typeof(GroupBySummariesPresenter));

		private static readonly DependencyPropertyKey SummaryResultsPropertyKey = DependencyProperty.RegisterReadOnly("SummaryResults",
			typeof(IEnumerable<SummaryResult>), typeof(GroupBySummariesPresenter), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty SummaryResultsProperty = SummaryResultsPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey DisplaySummariesAsCellsPropertyKey = DependencyProperty.RegisterReadOnly("DisplaySummariesAsCells",
			typeof(bool), typeof(GroupBySummariesPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		public static readonly DependencyProperty DisplaySummariesAsCellsProperty = DisplaySummariesAsCellsPropertyKey.DependencyProperty;

		#endregion //Dependency properties

		#region Properties

		public Thickness ContentAreaMargins
		{
			get { return (Thickness)this.GetValue(ContentAreaMarginsProperty); }
			set { this.SetValue(ContentAreaMarginsProperty, value); }
		}

		public IEnumerable<SummaryResult> SummaryResults
		{
			get { return (IEnumerable<SummaryResult>)this.GetValue(SummaryResultsProperty); }
		}

		// The summaries line up under the fields when the layout shows group-by summaries as cells
		// below the description.
		public bool DisplaySummariesAsCells
		{
			get { return (bool)this.GetValue(DisplaySummariesAsCellsProperty); }
		}

		#endregion //Properties

		#region Methods

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			GroupByRecord record = e.NewValue as GroupByRecord;
			FieldLayout fl = null != record ? record.FieldLayout : null;

			this.SetValue(DisplaySummariesAsCellsPropertyKey, KnownBoxes.FromValue(null != fl
				&& fl.GroupBySummaryDisplayModeResolved == GroupBySummaryDisplayMode.SummaryCellsAlwaysBelowDescription));
			this.SetValue(SummaryResultsPropertyKey, null != record ? record.GetSummaryResults() : null);

			this._contentAreaMarginsManager.InitRecord(record);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			Size desired = base.MeasureOverride(constraint);

			// the margins indent by the size of the group's expansion indicator
			if (this.DataContext is GroupByRecord)
				this._contentAreaMarginsManager.CacheExpansionIndicatorSize();

			return desired;
		}

		#endregion //Methods
	}

	#endregion //GroupBySummariesPresenter Class

	#region ExpandedCellPresenter Class

	/// <summary>
	/// Displays the value of an expandable field that holds no records, below its expanded
	/// <see cref="ExpandableFieldRecord"/>.
	/// </summary>
	public class ExpandedCellPresenter : ContentControl
	{
		static ExpandedCellPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandedCellPresenter), new FrameworkPropertyMetadata(typeof(ExpandedCellPresenter)));
		}

		public static readonly DependencyProperty FieldProperty = DataItemPresenter.FieldProperty.AddOwner(typeof(ExpandedCellPresenter));

		public Field Field
		{
			get { return (Field)this.GetValue(FieldProperty); }
		}

		internal void Initialize(DataRecord record, Field field)
		{
			this.SetValue(FieldProperty, field);
			this.DataContext = record;
			this.Content = null != record ? record.GetCellValue(field, true) : null;

			DataPresenterBase dp = null != field && null != field.Owner ? field.Owner.DataPresenter : null;
			Style style = null != dp ? dp.InternalExpandedCellStyleSelector.SelectStyle(this, this) : null;

			if (null != style)
				this.Style = style;
		}
	}

	#endregion //ExpandedCellPresenter Class

	#region FilterCellValuePresenter Class

	/// <summary>
	/// The cell value presenter of a filter record: it edits the filter of its field and offers the
	/// drop-down of the filter operators.
	/// </summary>
	public class FilterCellValuePresenter : CellValuePresenter
	{
		static FilterCellValuePresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterCellValuePresenter), new FrameworkPropertyMetadata(typeof(FilterCellValuePresenter)));
		}

		public static readonly DependencyProperty IsOperatorDropDownOpenProperty = DependencyProperty.Register("IsOperatorDropDownOpen",
			typeof(bool), typeof(FilterCellValuePresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public bool IsOperatorDropDownOpen
		{
			get { return (bool)this.GetValue(IsOperatorDropDownOpenProperty); }
			set { this.SetValue(IsOperatorDropDownOpenProperty, KnownBoxes.FromValue(value)); }
		}

		private static readonly DependencyPropertyKey FilterCellPropertyKey = DependencyProperty.RegisterReadOnly("FilterCell",
			typeof(FilterCell), typeof(FilterCellValuePresenter), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty FilterCellProperty = FilterCellPropertyKey.DependencyProperty;

		/// <summary>
		/// The filter cell shown: the template edits its <see cref="Infragistics.Windows.DataPresenter.FilterCell.Value"/>
		/// and <see cref="Infragistics.Windows.DataPresenter.FilterCell.Operator"/>.
		/// </summary>
		public FilterCell FilterCell
		{
			get { return (FilterCell)this.GetValue(FilterCellProperty); }
		}

		/// <summary>
		/// The operators offered by the drop-down.
		/// </summary>
		public static ComparisonOperator[] Operators
		{
			get { return (ComparisonOperator[])System.Enum.GetValues(typeof(ComparisonOperator)); }
		}

		public FilterCellValuePresenter()
		{
			this.DataContextChanged += delegate { this.SyncFilterCell(); };
		}

		internal override void OnFieldChanged(Field oldField, Field newField)
		{
			base.OnFieldChanged(oldField, newField);

			this.SyncFilterCell();
		}

		// Editing a filter makes its record the active record, on which the filter commands act.
		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnIsKeyboardFocusWithinChanged(e);

			if (this.IsKeyboardFocusWithin)
				this.ActivateRecord();
		}

		// A click activates the filter record too: a filter cell is not a data cell to activate and select.
		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			this.ActivateRecord();
			e.Handled = true;
		}

		// Nor is it selected by dragging: the selection controller finds nothing to select here.
		internal override Infragistics.Windows.Selection.ISelectableItem SelectableItem
		{
			get { return null; }
		}

		private void ActivateRecord()
		{
			FilterCell cell = this.FilterCell;
			DataPresenterBase dp = this.DataPresenter;

			if (null != cell && null != dp)
				dp.SetActiveRecord(cell.RecordInternal, false);
		}

		private void SyncFilterCell()
		{
			FilterRecord record = this.DataContext as FilterRecord;
			Field field = this.Field;
			FilterCell cell = null != record && null != field && field.Owner == record.FieldLayout ? (FilterCell)record.Cells[field] : null;

			// the cell finds this presenter, e.g. to clear the value shown or to open the drop-down
			if (null != cell)
				cell.AssociatedCellValuePresenterInternal = this;

			this.SetValue(FilterCellPropertyKey, cell);
		}
	}

	#endregion //FilterCellValuePresenter Class
}
