/*
 * Holds layout settings as dependency properties. Each is a static field registered with this type
 * as owner, plus a CLR wrapper that reads through GetValue and writes through SetValue. Only
 * locally set values count: ShouldSerialize reports whether any exist, and OnPropertyChanged hands
 * each change of effective value on by property name. Defaults depend on the type: a Default
 * member for most enums, null for nullable values, styles and elements, NaN for
 * RecordSelectorExtent and 0 for MaxFieldsToAutoGenerate. No property registers a validation or
 * coercion callback, so any value of the declared type is stored as given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Settings of field layouts, given to one layout or to the whole presenter. An unset property
	/// reads as its default (null, NaN, 0 or Default) and leaves the value to the next level.
	/// </summary>
	public class FieldLayoutSettings : DependencyObjectNotifier
	{
		#region Properties

		/// <summary>
		/// The name string given to Register is the name OnPropertyChanged passes on, so it has to
		/// stay equal to the CLR property name. Registering the same name twice for this owner type
		/// throws during type initialization.
		/// </summary>
		public static readonly DependencyProperty AddNewRecordLocationProperty = DependencyProperty.Register("AddNewRecordLocation",
			typeof(AddNewRecordLocation), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(AddNewRecordLocation.Default));

		/// <summary>
		/// The getter unboxes the stored object; the cast succeeds because the property was
		/// registered with this enum type and a default of that type. Setting
		/// AddNewRecordLocation.Default explicitly still stores a local value, which
		/// ShouldSerialize counts; only ClearValue removes it.
		/// </summary>
		public AddNewRecordLocation AddNewRecordLocation
		{
			get { return (AddNewRecordLocation)this.GetValue(FieldLayoutSettings.AddNewRecordLocationProperty); }
			set { this.SetValue(FieldLayoutSettings.AddNewRecordLocationProperty, value); }
		}

		/// <summary>
		/// The default passed to the metadata must match the registered type or Register throws. A
		/// null default is accepted for bool? because it is a nullable value type.
		/// </summary>
		public static readonly DependencyProperty AllowAddNewProperty = DependencyProperty.Register("AllowAddNew",
			typeof(bool?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Setting true or false stores a boxed bool, and the getter's cast back to bool? accepts
		/// it. Setting null keeps a local value of null, which still counts for ShouldSerialize,
		/// unlike an unset property.
		/// </summary>
		public bool? AllowAddNew
		{
			get { return (bool?)this.GetValue(FieldLayoutSettings.AllowAddNewProperty); }
			set { this.SetValue(FieldLayoutSettings.AllowAddNewProperty, value); }
		}

		public static readonly DependencyProperty AllowDeleteProperty = DependencyProperty.Register("AllowDelete",
			typeof(bool?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public bool? AllowDelete
		{
			get { return (bool?)this.GetValue(FieldLayoutSettings.AllowDeleteProperty); }
			set { this.SetValue(FieldLayoutSettings.AllowDeleteProperty, value); }
		}

		public static readonly DependencyProperty AllowFieldFixingProperty = DependencyProperty.Register("AllowFieldFixing",
			typeof(AllowFieldFixing), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(AllowFieldFixing.Default));

		public AllowFieldFixing AllowFieldFixing
		{
			get { return (AllowFieldFixing)this.GetValue(FieldLayoutSettings.AllowFieldFixingProperty); }
			set { this.SetValue(FieldLayoutSettings.AllowFieldFixingProperty, value); }
		}

		/// <summary>
		/// FieldDragManager.OnDragEnd checks the layout's AllowFieldMovingResolved and moves no
		/// field when it is No. The default registered here is the enum's zero member.
		/// </summary>
		public static readonly DependencyProperty AllowFieldMovingProperty = DependencyProperty.Register("AllowFieldMoving",
			typeof(AllowFieldMoving), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(AllowFieldMoving.Default));

		public AllowFieldMoving AllowFieldMoving
		{
			get { return (AllowFieldMoving)this.GetValue(FieldLayoutSettings.AllowFieldMovingProperty); }
			set { this.SetValue(FieldLayoutSettings.AllowFieldMovingProperty, value); }
		}

		public static readonly DependencyProperty AutoArrangeCellsProperty = DependencyProperty.Register("AutoArrangeCells",
			typeof(AutoArrangeCells), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(AutoArrangeCells.Default));

		public AutoArrangeCells AutoArrangeCells
		{
			get { return (AutoArrangeCells)this.GetValue(FieldLayoutSettings.AutoArrangeCellsProperty); }
			set { this.SetValue(FieldLayoutSettings.AutoArrangeCellsProperty, value); }
		}

		/// <summary>
		/// Registered with a null default like the other bool? settings, so false here is an
		/// explicit value, not the unset state.
		/// </summary>
		public static readonly DependencyProperty AutoGenerateFieldsProperty = DependencyProperty.Register("AutoGenerateFields",
			typeof(bool?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public bool? AutoGenerateFields
		{
			get { return (bool?)this.GetValue(FieldLayoutSettings.AutoGenerateFieldsProperty); }
			set { this.SetValue(FieldLayoutSettings.AutoGenerateFieldsProperty, value); }
		}

		public static readonly DependencyProperty CalculationScopeProperty = DependencyProperty.Register("CalculationScope",
			typeof(CalculationScope), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(CalculationScope.Default));

		public CalculationScope CalculationScope
		{
			get { return (CalculationScope)this.GetValue(FieldLayoutSettings.CalculationScopeProperty); }
			set { this.SetValue(FieldLayoutSettings.CalculationScopeProperty, value); }
		}

		/// <summary>
		/// For a reference-type property the metadata default is one object shared by every
		/// instance. With null as the default, no Style is shared until one is set on a particular
		/// settings object.
		/// </summary>
		public static readonly DependencyProperty DataRecordCellAreaStyleProperty = DependencyProperty.Register("DataRecordCellAreaStyle",
			typeof(Style), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Style DataRecordCellAreaStyle
		{
			get { return (Style)this.GetValue(FieldLayoutSettings.DataRecordCellAreaStyleProperty); }
			set { this.SetValue(FieldLayoutSettings.DataRecordCellAreaStyleProperty, value); }
		}

		/// <summary>
		/// A StyleSelector is stored alongside DataRecordCellAreaStyle as a separate property; both
		/// can be set on the same object, and each is counted by ShouldSerialize on its own.
		/// </summary>
		public static readonly DependencyProperty DataRecordCellAreaStyleSelectorProperty = DependencyProperty.Register("DataRecordCellAreaStyleSelector",
			typeof(StyleSelector), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector DataRecordCellAreaStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldLayoutSettings.DataRecordCellAreaStyleSelectorProperty); }
			set { this.SetValue(FieldLayoutSettings.DataRecordCellAreaStyleSelectorProperty, value); }
		}

		/// <summary>
		/// The property type is Grid, so only a Grid or a derived element can be set through the
		/// wrapper; GetValue with another type would fail the cast.
		/// </summary>
		public static readonly DependencyProperty DataRecordCellAreaTemplateGridProperty = DependencyProperty.Register("DataRecordCellAreaTemplateGrid",
			typeof(Grid), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Grid DataRecordCellAreaTemplateGrid
		{
			get { return (Grid)this.GetValue(FieldLayoutSettings.DataRecordCellAreaTemplateGridProperty); }
			set { this.SetValue(FieldLayoutSettings.DataRecordCellAreaTemplateGridProperty, value); }
		}

		public static readonly DependencyProperty DataRecordPresenterStyleProperty = DependencyProperty.Register("DataRecordPresenterStyle",
			typeof(Style), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Style DataRecordPresenterStyle
		{
			get { return (Style)this.GetValue(FieldLayoutSettings.DataRecordPresenterStyleProperty); }
			set { this.SetValue(FieldLayoutSettings.DataRecordPresenterStyleProperty, value); }
		}

		public static readonly DependencyProperty DataRecordPresenterStyleSelectorProperty = DependencyProperty.Register("DataRecordPresenterStyleSelector",
			typeof(StyleSelector), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector DataRecordPresenterStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldLayoutSettings.DataRecordPresenterStyleSelectorProperty); }
			set { this.SetValue(FieldLayoutSettings.DataRecordPresenterStyleSelectorProperty, value); }
		}

		public static readonly DependencyProperty DataRecordSizingModeProperty = DependencyProperty.Register("DataRecordSizingMode",
			typeof(DataRecordSizingMode), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(DataRecordSizingMode.Default));

		public DataRecordSizingMode DataRecordSizingMode
		{
			get { return (DataRecordSizingMode)this.GetValue(FieldLayoutSettings.DataRecordSizingModeProperty); }
			set { this.SetValue(FieldLayoutSettings.DataRecordSizingModeProperty, value); }
		}

		/// <summary>
		/// ColumnDefinition and RowDefinition are stored by reference, so a change made later to
		/// the set definition object is not seen as a change of this property and raises nothing.
		/// </summary>
		public static readonly DependencyProperty DefaultColumnDefinitionProperty = DependencyProperty.Register("DefaultColumnDefinition",
			typeof(ColumnDefinition), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public ColumnDefinition DefaultColumnDefinition
		{
			get { return (ColumnDefinition)this.GetValue(FieldLayoutSettings.DefaultColumnDefinitionProperty); }
			set { this.SetValue(FieldLayoutSettings.DefaultColumnDefinitionProperty, value); }
		}

		public static readonly DependencyProperty DefaultRowDefinitionProperty = DependencyProperty.Register("DefaultRowDefinition",
			typeof(RowDefinition), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public RowDefinition DefaultRowDefinition
		{
			get { return (RowDefinition)this.GetValue(FieldLayoutSettings.DefaultRowDefinitionProperty); }
			set { this.SetValue(FieldLayoutSettings.DefaultRowDefinitionProperty, value); }
		}

		public static readonly DependencyProperty ExpansionIndicatorDisplayModeProperty = DependencyProperty.Register("ExpansionIndicatorDisplayMode",
			typeof(ExpansionIndicatorDisplayMode), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(ExpansionIndicatorDisplayMode.Default));

		public ExpansionIndicatorDisplayMode ExpansionIndicatorDisplayMode
		{
			get { return (ExpansionIndicatorDisplayMode)this.GetValue(FieldLayoutSettings.ExpansionIndicatorDisplayModeProperty); }
			set { this.SetValue(FieldLayoutSettings.ExpansionIndicatorDisplayModeProperty, value); }
		}

		/// <summary>
		/// No range is enforced: zero or a negative count is stored as given. Null is the
		/// registered default and the unset state.
		/// </summary>
		public static readonly DependencyProperty FieldMovingMaxColumnsProperty = DependencyProperty.Register("FieldMovingMaxColumns",
			typeof(int?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public int? FieldMovingMaxColumns
		{
			get { return (int?)this.GetValue(FieldLayoutSettings.FieldMovingMaxColumnsProperty); }
			set { this.SetValue(FieldLayoutSettings.FieldMovingMaxColumnsProperty, value); }
		}

		/// <summary>
		/// FieldMovingMaxRows follows the same int? pattern as FieldMovingMaxColumns, with its own
		/// registration and name.
		/// </summary>
		public static readonly DependencyProperty FieldMovingMaxRowsProperty = DependencyProperty.Register("FieldMovingMaxRows",
			typeof(int?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public int? FieldMovingMaxRows
		{
			get { return (int?)this.GetValue(FieldLayoutSettings.FieldMovingMaxRowsProperty); }
			set { this.SetValue(FieldLayoutSettings.FieldMovingMaxRowsProperty, value); }
		}

		public static readonly DependencyProperty FilterRecordLocationProperty = DependencyProperty.Register("FilterRecordLocation",
			typeof(FilterRecordLocation), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(FilterRecordLocation.Default));

		public FilterRecordLocation FilterRecordLocation
		{
			get { return (FilterRecordLocation)this.GetValue(FieldLayoutSettings.FilterRecordLocationProperty); }
			set { this.SetValue(FieldLayoutSettings.FilterRecordLocationProperty, value); }
		}

		public static readonly DependencyProperty FilterUITypeProperty = DependencyProperty.Register("FilterUIType",
			typeof(FilterUIType), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(FilterUIType.Default));

		public FilterUIType FilterUIType
		{
			get { return (FilterUIType)this.GetValue(FieldLayoutSettings.FilterUITypeProperty); }
			set { this.SetValue(FieldLayoutSettings.FilterUITypeProperty, value); }
		}

		public static readonly DependencyProperty GroupBySummaryDisplayModeProperty = DependencyProperty.Register("GroupBySummaryDisplayMode",
			typeof(GroupBySummaryDisplayMode), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(GroupBySummaryDisplayMode.Default));

		public GroupBySummaryDisplayMode GroupBySummaryDisplayMode
		{
			get { return (GroupBySummaryDisplayMode)this.GetValue(FieldLayoutSettings.GroupBySummaryDisplayModeProperty); }
			set { this.SetValue(FieldLayoutSettings.GroupBySummaryDisplayModeProperty, value); }
		}

		public static readonly DependencyProperty HeaderLabelAreaStyleProperty = DependencyProperty.Register("HeaderLabelAreaStyle",
			typeof(Style), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Style HeaderLabelAreaStyle
		{
			get { return (Style)this.GetValue(FieldLayoutSettings.HeaderLabelAreaStyleProperty); }
			set { this.SetValue(FieldLayoutSettings.HeaderLabelAreaStyleProperty, value); }
		}

		public static readonly DependencyProperty HeaderPrefixAreaStyleProperty = DependencyProperty.Register("HeaderPrefixAreaStyle",
			typeof(Style), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Style HeaderPrefixAreaStyle
		{
			get { return (Style)this.GetValue(FieldLayoutSettings.HeaderPrefixAreaStyleProperty); }
			set { this.SetValue(FieldLayoutSettings.HeaderPrefixAreaStyleProperty, value); }
		}

		public static readonly DependencyProperty HeaderPresenterStyleProperty = DependencyProperty.Register("HeaderPresenterStyle",
			typeof(Style), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Style HeaderPresenterStyle
		{
			get { return (Style)this.GetValue(FieldLayoutSettings.HeaderPresenterStyleProperty); }
			set { this.SetValue(FieldLayoutSettings.HeaderPresenterStyleProperty, value); }
		}

		public static readonly DependencyProperty HighlightAlternateRecordsProperty = DependencyProperty.Register("HighlightAlternateRecords",
			typeof(bool?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public bool? HighlightAlternateRecords
		{
			get { return (bool?)this.GetValue(FieldLayoutSettings.HighlightAlternateRecordsProperty); }
			set { this.SetValue(FieldLayoutSettings.HighlightAlternateRecordsProperty, value); }
		}

		public static readonly DependencyProperty HighlightPrimaryFieldProperty = DependencyProperty.Register("HighlightPrimaryField",
			typeof(HighlightPrimaryField), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(HighlightPrimaryField.Default));

		public HighlightPrimaryField HighlightPrimaryField
		{
			get { return (HighlightPrimaryField)this.GetValue(FieldLayoutSettings.HighlightPrimaryFieldProperty); }
			set { this.SetValue(FieldLayoutSettings.HighlightPrimaryFieldProperty, value); }
		}

		public static readonly DependencyProperty LabelLocationProperty = DependencyProperty.Register("LabelLocation",
			typeof(LabelLocation), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(LabelLocation.Default));

		public LabelLocation LabelLocation
		{
			get { return (LabelLocation)this.GetValue(FieldLayoutSettings.LabelLocationProperty); }
			set { this.SetValue(FieldLayoutSettings.LabelLocationProperty, value); }
		}

		/// <summary>
		/// Unlike the other counts this is a plain int, so 0 is both its default and a value that
		/// can be set explicitly. The boxed default 0 is an int, which matches typeof(int); a
		/// default of another numeric type would make Register throw.
		/// </summary>
		public static readonly DependencyProperty MaxFieldsToAutoGenerateProperty = DependencyProperty.Register("MaxFieldsToAutoGenerate",
			typeof(int), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(0));

		public int MaxFieldsToAutoGenerate
		{
			get { return (int)this.GetValue(FieldLayoutSettings.MaxFieldsToAutoGenerateProperty); }
			set { this.SetValue(FieldLayoutSettings.MaxFieldsToAutoGenerateProperty, value); }
		}

		/// <summary>
		/// The selection limits are int?, so an explicit 0 can be told apart from the unset null.
		/// </summary>
		public static readonly DependencyProperty MaxSelectedCellsProperty = DependencyProperty.Register("MaxSelectedCells",
			typeof(int?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public int? MaxSelectedCells
		{
			get { return (int?)this.GetValue(FieldLayoutSettings.MaxSelectedCellsProperty); }
			set { this.SetValue(FieldLayoutSettings.MaxSelectedCellsProperty, value); }
		}

		public static readonly DependencyProperty MaxSelectedRecordsProperty = DependencyProperty.Register("MaxSelectedRecords",
			typeof(int?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public int? MaxSelectedRecords
		{
			get { return (int?)this.GetValue(FieldLayoutSettings.MaxSelectedRecordsProperty); }
			set { this.SetValue(FieldLayoutSettings.MaxSelectedRecordsProperty, value); }
		}

		public static readonly DependencyProperty RecordListControlStyleProperty = DependencyProperty.Register("RecordListControlStyle",
			typeof(Style), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Style RecordListControlStyle
		{
			get { return (Style)this.GetValue(FieldLayoutSettings.RecordListControlStyleProperty); }
			set { this.SetValue(FieldLayoutSettings.RecordListControlStyleProperty, value); }
		}

		/// <summary>
		/// NaN never equals itself, so readers have to test it with double.IsNaN, as
		/// GetSynchronizedSize does for sizes, rather than with ==. An explicit 0 is a real extent,
		/// not the unset state.
		/// </summary>
		public static readonly DependencyProperty RecordSelectorExtentProperty = DependencyProperty.Register("RecordSelectorExtent",
			typeof(double), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(double.NaN));

		public double RecordSelectorExtent
		{
			get { return (double)this.GetValue(FieldLayoutSettings.RecordSelectorExtentProperty); }
			set { this.SetValue(FieldLayoutSettings.RecordSelectorExtentProperty, value); }
		}

		public static readonly DependencyProperty RecordSelectorLocationProperty = DependencyProperty.Register("RecordSelectorLocation",
			typeof(RecordSelectorLocation), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(RecordSelectorLocation.Default));

		public RecordSelectorLocation RecordSelectorLocation
		{
			get { return (RecordSelectorLocation)this.GetValue(FieldLayoutSettings.RecordSelectorLocationProperty); }
			set { this.SetValue(FieldLayoutSettings.RecordSelectorLocationProperty, value); }
		}

		public static readonly DependencyProperty RecordSelectorStyleProperty = DependencyProperty.Register("RecordSelectorStyle",
			typeof(Style), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Style RecordSelectorStyle
		{
			get { return (Style)this.GetValue(FieldLayoutSettings.RecordSelectorStyleProperty); }
			set { this.SetValue(FieldLayoutSettings.RecordSelectorStyleProperty, value); }
		}

		public static readonly DependencyProperty RecordSelectorStyleSelectorProperty = DependencyProperty.Register("RecordSelectorStyleSelector",
			typeof(StyleSelector), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector RecordSelectorStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldLayoutSettings.RecordSelectorStyleSelectorProperty); }
			set { this.SetValue(FieldLayoutSettings.RecordSelectorStyleSelectorProperty, value); }
		}

		/// <summary>
		/// Unlike the other enum settings this one is nullable and registered with null instead of
		/// an enum member, so null is its unset state.
		/// </summary>
		public static readonly DependencyProperty RecordSeparatorLocationProperty = DependencyProperty.Register("RecordSeparatorLocation",
			typeof(RecordSeparatorLocation?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public RecordSeparatorLocation? RecordSeparatorLocation
		{
			get { return (RecordSeparatorLocation?)this.GetValue(FieldLayoutSettings.RecordSeparatorLocationProperty); }
			set { this.SetValue(FieldLayoutSettings.RecordSeparatorLocationProperty, value); }
		}

		public static readonly DependencyProperty ResizingModeProperty = DependencyProperty.Register("ResizingMode",
			typeof(ResizingMode), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(ResizingMode.Default));

		public ResizingMode ResizingMode
		{
			get { return (ResizingMode)this.GetValue(FieldLayoutSettings.ResizingModeProperty); }
			set { this.SetValue(FieldLayoutSettings.ResizingModeProperty, value); }
		}

		/// <summary>
		/// SelectionTypeCell, SelectionTypeField and SelectionTypeRecord share one enum type but
		/// are three separate registrations, each set and serialized independently.
		/// </summary>
		public static readonly DependencyProperty SelectionTypeCellProperty = DependencyProperty.Register("SelectionTypeCell",
			typeof(SelectionType), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(SelectionType.Default));

		public SelectionType SelectionTypeCell
		{
			get { return (SelectionType)this.GetValue(FieldLayoutSettings.SelectionTypeCellProperty); }
			set { this.SetValue(FieldLayoutSettings.SelectionTypeCellProperty, value); }
		}

		public static readonly DependencyProperty SelectionTypeFieldProperty = DependencyProperty.Register("SelectionTypeField",
			typeof(SelectionType), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(SelectionType.Default));

		public SelectionType SelectionTypeField
		{
			get { return (SelectionType)this.GetValue(FieldLayoutSettings.SelectionTypeFieldProperty); }
			set { this.SetValue(FieldLayoutSettings.SelectionTypeFieldProperty, value); }
		}

		public static readonly DependencyProperty SelectionTypeRecordProperty = DependencyProperty.Register("SelectionTypeRecord",
			typeof(SelectionType), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(SelectionType.Default));

		public SelectionType SelectionTypeRecord
		{
			get { return (SelectionType)this.GetValue(FieldLayoutSettings.SelectionTypeRecordProperty); }
			set { this.SetValue(FieldLayoutSettings.SelectionTypeRecordProperty, value); }
		}

		/// <summary>
		/// A nullable Visibility, so an unset property reads as null rather than
		/// Visibility.Visible, the first member of the enum.
		/// </summary>
		public static readonly DependencyProperty SummaryDescriptionVisibilityProperty = DependencyProperty.Register("SummaryDescriptionVisibility",
			typeof(Visibility?), typeof(FieldLayoutSettings), new FrameworkPropertyMetadata(null));

		public Visibility? SummaryDescriptionVisibility
		{
			get { return (Visibility?)this.GetValue(FieldLayoutSettings.SummaryDescriptionVisibilityProperty); }
			set { this.SetValue(FieldLayoutSettings.SummaryDescriptionVisibilityProperty, value); }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// True when any property has been set on this object.
		/// </summary>
		public bool ShouldSerialize()
		{
			// GetLocalValueEnumerator lists only entries set on this object, such as a value given
			// through a setter or a binding set here; defaults are not listed. A new object
			// returns false. After AllowAddNew = false it returns true, and after
			// ClearValue(AllowAddNewProperty) it returns false again.
			return this.GetLocalValueEnumerator().Count > 0;
		}

		/// <summary>
		/// Every change of a property is passed on to the PropertyChanged listeners under its name.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// WPF calls this only when the effective value changes, so setting a property to the
			// value it already has raises nothing. ClearValue on a set property does raise, with
			// the default as the new value.
			base.OnPropertyChanged(e);

			// e.Property.Name is the string given to Register. This runs for any dependency
			// property whose value changes on this object, including properties not declared in
			// this class.
			this.RaisePropertyChangedEvent(e.Property.Name);
		}

		#endregion // Methods
	}
}
