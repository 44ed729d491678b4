/*
 * Holds one bundle of display, sizing, editing, grouping, sorting and summary options as WPF
 * dependency properties, each with a plain getter and setter over GetValue and SetValue. None of
 * the registrations attach a change callback, coercion or validation, so a value is stored exactly
 * as assigned once it passes the type check of its registration. Any effective-value change flows
 * through the OnPropertyChanged override, which forwards the property's registered name to the
 * notifier base. ShouldSerialize reports whether any property holds a local value, so a settings
 * object nobody touched can be skipped.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Settings of fields, given to one field, to a field layout or to the whole presenter. An
	/// unset property reads as its default (null, NaN or Default) and leaves the value to the next level.
	/// </summary>
	public class FieldSettings : DependencyObjectNotifier
	{
		#region Properties

		/// <summary>
		/// Each static field registers one dependency property from the name string, value type,
		/// owner type and default value. This runs once in the static initializer. The name string
		/// must equal the CLR property name, because OnPropertyChanged forwards that string to
		/// listeners.
		/// </summary>
		public static readonly DependencyProperty AllowCellVirtualizationProperty = DependencyProperty.Register("AllowCellVirtualization",
			typeof(bool?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The nullable bool gives three states: null for unset, and true or false as an explicit
		/// choice at this level.
		/// </summary>
		public bool? AllowCellVirtualization
		{
			// GetValue returns a boxed object. A stored null unboxes to a null bool?, so the
			// getter never throws on an unset property.
			get { return (bool?)this.GetValue(FieldSettings.AllowCellVirtualizationProperty); }
			// XAML and bindings call SetValue directly and skip this wrapper. Logic added to any
			// setter in this class would not run for them, so reactions to changes belong in
			// OnPropertyChanged.
			set { this.SetValue(FieldSettings.AllowCellVirtualizationProperty, value); }
		}

		/// <summary>
		/// Setting false stores an explicit local value, while leaving it null keeps the unset
		/// state. Setting it back to null still leaves a local entry that ShouldSerialize counts.
		/// </summary>
		public static readonly DependencyProperty AllowEditProperty = DependencyProperty.Register("AllowEdit",
			typeof(bool?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public bool? AllowEdit
		{
			get { return (bool?)this.GetValue(FieldSettings.AllowEditProperty); }
			set { this.SetValue(FieldSettings.AllowEditProperty, value); }
		}

		/// <summary>
		/// Same three-state pattern as AllowEdit. Only null means nothing was chosen at this level.
		/// </summary>
		public static readonly DependencyProperty AllowGroupByProperty = DependencyProperty.Register("AllowGroupBy",
			typeof(bool?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public bool? AllowGroupBy
		{
			get { return (bool?)this.GetValue(FieldSettings.AllowGroupByProperty); }
			set { this.SetValue(FieldSettings.AllowGroupByProperty, value); }
		}

		public static readonly DependencyProperty AllowLabelVirtualizationProperty = DependencyProperty.Register("AllowLabelVirtualization",
			typeof(bool?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public bool? AllowLabelVirtualization
		{
			get { return (bool?)this.GetValue(FieldSettings.AllowLabelVirtualizationProperty); }
			set { this.SetValue(FieldSettings.AllowLabelVirtualizationProperty, value); }
		}

		public static readonly DependencyProperty AllowResizeProperty = DependencyProperty.Register("AllowResize",
			typeof(bool?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public bool? AllowResize
		{
			get { return (bool?)this.GetValue(FieldSettings.AllowResizeProperty); }
			set { this.SetValue(FieldSettings.AllowResizeProperty, value); }
		}

		/// <summary>
		/// Registered with the same nullable-bool shape as the other Allow properties. This class
		/// does not relate it to SummaryUIType; each holds its own value.
		/// </summary>
		public static readonly DependencyProperty AllowSummariesProperty = DependencyProperty.Register("AllowSummaries",
			typeof(bool?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public bool? AllowSummaries
		{
			get { return (bool?)this.GetValue(FieldSettings.AllowSummariesProperty); }
			set { this.SetValue(FieldSettings.AllowSummariesProperty, value); }
		}

		/// <summary>
		/// Enum-typed properties use the enum member Default, not null, as their unset value. An
		/// explicit assignment of Default still creates a local value and makes ShouldSerialize
		/// return true.
		/// </summary>
		public static readonly DependencyProperty CellClickActionProperty = DependencyProperty.Register("CellClickAction",
			typeof(CellClickAction), typeof(FieldSettings), new FrameworkPropertyMetadata(CellClickAction.Default));

		public CellClickAction CellClickAction
		{
			get { return (CellClickAction)this.GetValue(FieldSettings.CellClickActionProperty); }
			set { this.SetValue(FieldSettings.CellClickActionProperty, value); }
		}

		/// <summary>
		/// Same enum-with-Default pattern as CellClickAction. The stored value is whatever member
		/// is assigned.
		/// </summary>
		public static readonly DependencyProperty CellContentAlignmentProperty = DependencyProperty.Register("CellContentAlignment",
			typeof(CellContentAlignment), typeof(FieldSettings), new FrameworkPropertyMetadata(CellContentAlignment.Default));

		public CellContentAlignment CellContentAlignment
		{
			get { return (CellContentAlignment)this.GetValue(FieldSettings.CellContentAlignmentProperty); }
			set { this.SetValue(FieldSettings.CellContentAlignmentProperty, value); }
		}

		/// <summary>
		/// Size properties default to double.NaN as their unset marker. NaN never compares equal,
		/// even to itself, so CellHeight == double.NaN is false even when unset; test with
		/// double.IsNaN instead.
		/// </summary>
		public static readonly DependencyProperty CellHeightProperty = DependencyProperty.Register("CellHeight",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		/// <summary>
		/// No range check is registered, so values such as -5 or PositiveInfinity are stored here
		/// as given. Any limits must come from the code that reads the value.
		/// </summary>
		public double CellHeight
		{
			get { return (double)this.GetValue(FieldSettings.CellHeightProperty); }
			set { this.SetValue(FieldSettings.CellHeightProperty, value); }
		}

		/// <summary>
		/// Each minimum, maximum and exact size is a separate property with no cross-check in this
		/// class. For example, CellMinHeight 50 and CellMaxHeight 20 are both stored unchanged.
		/// </summary>
		public static readonly DependencyProperty CellMaxHeightProperty = DependencyProperty.Register("CellMaxHeight",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double CellMaxHeight
		{
			get { return (double)this.GetValue(FieldSettings.CellMaxHeightProperty); }
			set { this.SetValue(FieldSettings.CellMaxHeightProperty, value); }
		}

		public static readonly DependencyProperty CellMaxWidthProperty = DependencyProperty.Register("CellMaxWidth",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double CellMaxWidth
		{
			get { return (double)this.GetValue(FieldSettings.CellMaxWidthProperty); }
			set { this.SetValue(FieldSettings.CellMaxWidthProperty, value); }
		}

		public static readonly DependencyProperty CellMinHeightProperty = DependencyProperty.Register("CellMinHeight",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double CellMinHeight
		{
			get { return (double)this.GetValue(FieldSettings.CellMinHeightProperty); }
			set { this.SetValue(FieldSettings.CellMinHeightProperty, value); }
		}

		/// <summary>
		/// Width limits follow the same independent NaN-default pattern as the height limits above.
		/// </summary>
		public static readonly DependencyProperty CellMinWidthProperty = DependencyProperty.Register("CellMinWidth",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double CellMinWidth
		{
			get { return (double)this.GetValue(FieldSettings.CellMinWidthProperty); }
			set { this.SetValue(FieldSettings.CellMinWidthProperty, value); }
		}

		/// <summary>
		/// A Style property and its StyleSelector counterpart are two independent properties.
		/// Setting one does not clear the other, and this class does not decide which is used.
		/// </summary>
		public static readonly DependencyProperty CellPresenterStyleProperty = DependencyProperty.Register("CellPresenterStyle",
			typeof(Style), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Style CellPresenterStyle
		{
			get { return (Style)this.GetValue(FieldSettings.CellPresenterStyleProperty); }
			set { this.SetValue(FieldSettings.CellPresenterStyleProperty, value); }
		}

		/// <summary>
		/// A StyleSelector chooses a Style per item at run time through SelectStyle, unlike the
		/// single fixed Style in the property above.
		/// </summary>
		public static readonly DependencyProperty CellPresenterStyleSelectorProperty = DependencyProperty.Register("CellPresenterStyleSelector",
			typeof(StyleSelector), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector CellPresenterStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldSettings.CellPresenterStyleSelectorProperty); }
			set { this.SetValue(FieldSettings.CellPresenterStyleSelectorProperty, value); }
		}

		public static readonly DependencyProperty CellValuePresenterStyleProperty = DependencyProperty.Register("CellValuePresenterStyle",
			typeof(Style), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Style CellValuePresenterStyle
		{
			get { return (Style)this.GetValue(FieldSettings.CellValuePresenterStyleProperty); }
			set { this.SetValue(FieldSettings.CellValuePresenterStyleProperty, value); }
		}

		public static readonly DependencyProperty CellValuePresenterStyleSelectorProperty = DependencyProperty.Register("CellValuePresenterStyleSelector",
			typeof(StyleSelector), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector CellValuePresenterStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldSettings.CellValuePresenterStyleSelectorProperty); }
			set { this.SetValue(FieldSettings.CellValuePresenterStyleSelectorProperty, value); }
		}

		/// <summary>
		/// The nullable Visibility lets null mean unset, separate from an explicit Visible, Hidden
		/// or Collapsed.
		/// </summary>
		public static readonly DependencyProperty CellVisibilityWhenGroupedProperty = DependencyProperty.Register("CellVisibilityWhenGrouped",
			typeof(Visibility?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Visibility? CellVisibilityWhenGrouped
		{
			get { return (Visibility?)this.GetValue(FieldSettings.CellVisibilityWhenGroupedProperty); }
			set { this.SetValue(FieldSettings.CellVisibilityWhenGroupedProperty, value); }
		}

		public static readonly DependencyProperty CellWidthProperty = DependencyProperty.Register("CellWidth",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double CellWidth
		{
			get { return (double)this.GetValue(FieldSettings.CellWidthProperty); }
			set { this.SetValue(FieldSettings.CellWidthProperty, value); }
		}

		/// <summary>
		/// The registration only checks that the value is a Type or null. Any Type is accepted
		/// here, whether or not an editor can handle it.
		/// </summary>
		public static readonly DependencyProperty EditAsTypeProperty = DependencyProperty.Register("EditAsType",
			typeof(Type), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Type EditAsType
		{
			get { return (Type)this.GetValue(FieldSettings.EditAsTypeProperty); }
			set { this.SetValue(FieldSettings.EditAsTypeProperty, value); }
		}

		public static readonly DependencyProperty EditorStyleProperty = DependencyProperty.Register("EditorStyle",
			typeof(Style), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Style EditorStyle
		{
			get { return (Style)this.GetValue(FieldSettings.EditorStyleProperty); }
			set { this.SetValue(FieldSettings.EditorStyleProperty, value); }
		}

		public static readonly DependencyProperty EditorStyleSelectorProperty = DependencyProperty.Register("EditorStyleSelector",
			typeof(StyleSelector), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector EditorStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldSettings.EditorStyleSelectorProperty); }
			set { this.SetValue(FieldSettings.EditorStyleSelectorProperty, value); }
		}

		/// <summary>
		/// As with EditAsType, the stored Type is not checked against any editor base class in this
		/// class.
		/// </summary>
		public static readonly DependencyProperty EditorTypeProperty = DependencyProperty.Register("EditorType",
			typeof(Type), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Type EditorType
		{
			get { return (Type)this.GetValue(FieldSettings.EditorTypeProperty); }
			set { this.SetValue(FieldSettings.EditorTypeProperty, value); }
		}

		/// <summary>
		/// The enum pattern with Default as unset also covers both expandable-record modes that
		/// follow.
		/// </summary>
		public static readonly DependencyProperty ExpandableFieldRecordExpansionModeProperty = DependencyProperty.Register("ExpandableFieldRecordExpansionMode",
			typeof(ExpandableFieldRecordExpansionMode), typeof(FieldSettings), new FrameworkPropertyMetadata(ExpandableFieldRecordExpansionMode.Default));

		public ExpandableFieldRecordExpansionMode ExpandableFieldRecordExpansionMode
		{
			get { return (ExpandableFieldRecordExpansionMode)this.GetValue(FieldSettings.ExpandableFieldRecordExpansionModeProperty); }
			set { this.SetValue(FieldSettings.ExpandableFieldRecordExpansionModeProperty, value); }
		}

		public static readonly DependencyProperty ExpandableFieldRecordHeaderDisplayModeProperty = DependencyProperty.Register("ExpandableFieldRecordHeaderDisplayMode",
			typeof(ExpandableFieldRecordHeaderDisplayMode), typeof(FieldSettings), new FrameworkPropertyMetadata(ExpandableFieldRecordHeaderDisplayMode.Default));

		public ExpandableFieldRecordHeaderDisplayMode ExpandableFieldRecordHeaderDisplayMode
		{
			get { return (ExpandableFieldRecordHeaderDisplayMode)this.GetValue(FieldSettings.ExpandableFieldRecordHeaderDisplayModeProperty); }
			set { this.SetValue(FieldSettings.ExpandableFieldRecordHeaderDisplayModeProperty, value); }
		}

		public static readonly DependencyProperty ExpandableFieldRecordPresenterStyleProperty = DependencyProperty.Register("ExpandableFieldRecordPresenterStyle",
			typeof(Style), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Style ExpandableFieldRecordPresenterStyle
		{
			get { return (Style)this.GetValue(FieldSettings.ExpandableFieldRecordPresenterStyleProperty); }
			set { this.SetValue(FieldSettings.ExpandableFieldRecordPresenterStyleProperty, value); }
		}

		public static readonly DependencyProperty ExpandableFieldRecordPresenterStyleSelectorProperty = DependencyProperty.Register("ExpandableFieldRecordPresenterStyleSelector",
			typeof(StyleSelector), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector ExpandableFieldRecordPresenterStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldSettings.ExpandableFieldRecordPresenterStyleSelectorProperty); }
			set { this.SetValue(FieldSettings.ExpandableFieldRecordPresenterStyleSelectorProperty, value); }
		}

		public static readonly DependencyProperty ExpandedCellStyleProperty = DependencyProperty.Register("ExpandedCellStyle",
			typeof(Style), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Style ExpandedCellStyle
		{
			get { return (Style)this.GetValue(FieldSettings.ExpandedCellStyleProperty); }
			set { this.SetValue(FieldSettings.ExpandedCellStyleProperty, value); }
		}

		public static readonly DependencyProperty ExpandedCellStyleSelectorProperty = DependencyProperty.Register("ExpandedCellStyleSelector",
			typeof(StyleSelector), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector ExpandedCellStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldSettings.ExpandedCellStyleSelectorProperty); }
			set { this.SetValue(FieldSettings.ExpandedCellStyleSelectorProperty, value); }
		}

		/// <summary>
		/// The comparer is stored by reference, and one instance may be shared by several settings
		/// objects. Changing the comparer's internal state raises no notification here; only
		/// assigning a different instance changes the property value.
		/// </summary>
		public static readonly DependencyProperty GroupByComparerProperty = DependencyProperty.Register("GroupByComparer",
			typeof(IComparer), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public IComparer GroupByComparer
		{
			get { return (IComparer)this.GetValue(FieldSettings.GroupByComparerProperty); }
			set { this.SetValue(FieldSettings.GroupByComparerProperty, value); }
		}

		/// <summary>
		/// The evaluator is held by reference like the comparers. Only reassignment triggers
		/// OnPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty GroupByEvaluatorProperty = DependencyProperty.Register("GroupByEvaluator",
			typeof(IGroupByEvaluator), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public IGroupByEvaluator GroupByEvaluator
		{
			get { return (IGroupByEvaluator)this.GetValue(FieldSettings.GroupByEvaluatorProperty); }
			set { this.SetValue(FieldSettings.GroupByEvaluatorProperty, value); }
		}

		/// <summary>
		/// The enum-with-Default pattern lets the grouping mode stay unset at this level.
		/// </summary>
		public static readonly DependencyProperty GroupByModeProperty = DependencyProperty.Register("GroupByMode",
			typeof(FieldGroupByMode), typeof(FieldSettings), new FrameworkPropertyMetadata(FieldGroupByMode.Default));

		public FieldGroupByMode GroupByMode
		{
			get { return (FieldGroupByMode)this.GetValue(FieldSettings.GroupByModeProperty); }
			set { this.SetValue(FieldSettings.GroupByModeProperty, value); }
		}

		public static readonly DependencyProperty GroupByRecordPresenterStyleProperty = DependencyProperty.Register("GroupByRecordPresenterStyle",
			typeof(Style), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Style GroupByRecordPresenterStyle
		{
			get { return (Style)this.GetValue(FieldSettings.GroupByRecordPresenterStyleProperty); }
			set { this.SetValue(FieldSettings.GroupByRecordPresenterStyleProperty, value); }
		}

		public static readonly DependencyProperty GroupByRecordPresenterStyleSelectorProperty = DependencyProperty.Register("GroupByRecordPresenterStyleSelector",
			typeof(StyleSelector), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector GroupByRecordPresenterStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldSettings.GroupByRecordPresenterStyleSelectorProperty); }
			set { this.SetValue(FieldSettings.GroupByRecordPresenterStyleSelectorProperty, value); }
		}

		/// <summary>
		/// The enum default of Default marks the behavior as not chosen here.
		/// </summary>
		public static readonly DependencyProperty InvalidValueBehaviorProperty = DependencyProperty.Register("InvalidValueBehavior",
			typeof(InvalidValueBehavior), typeof(FieldSettings), new FrameworkPropertyMetadata(InvalidValueBehavior.Default));

		public InvalidValueBehavior InvalidValueBehavior
		{
			get { return (InvalidValueBehavior)this.GetValue(FieldSettings.InvalidValueBehaviorProperty); }
			set { this.SetValue(FieldSettings.InvalidValueBehaviorProperty, value); }
		}

		public static readonly DependencyProperty LabelClickActionProperty = DependencyProperty.Register("LabelClickAction",
			typeof(LabelClickAction), typeof(FieldSettings), new FrameworkPropertyMetadata(LabelClickAction.Default));

		public LabelClickAction LabelClickAction
		{
			get { return (LabelClickAction)this.GetValue(FieldSettings.LabelClickActionProperty); }
			set { this.SetValue(FieldSettings.LabelClickActionProperty, value); }
		}

		/// <summary>
		/// Label sizes mirror the cell sizes: NaN means unset, and there is no range or min/max
		/// check.
		/// </summary>
		public static readonly DependencyProperty LabelHeightProperty = DependencyProperty.Register("LabelHeight",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double LabelHeight
		{
			get { return (double)this.GetValue(FieldSettings.LabelHeightProperty); }
			set { this.SetValue(FieldSettings.LabelHeightProperty, value); }
		}

		public static readonly DependencyProperty LabelMaxHeightProperty = DependencyProperty.Register("LabelMaxHeight",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double LabelMaxHeight
		{
			get { return (double)this.GetValue(FieldSettings.LabelMaxHeightProperty); }
			set { this.SetValue(FieldSettings.LabelMaxHeightProperty, value); }
		}

		/// <summary>
		/// The registration order of dependency properties has no effect, so this property sitting
		/// among the label sizes changes nothing. Null means unset.
		/// </summary>
		public static readonly DependencyProperty FilterOperatorVisibilityProperty = DependencyProperty.Register("FilterOperatorVisibility",
			typeof(FilterOperatorVisibility?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public FilterOperatorVisibility? FilterOperatorVisibility
		{
			get { return (FilterOperatorVisibility?)this.GetValue(FieldSettings.FilterOperatorVisibilityProperty); }
			set { this.SetValue(FieldSettings.FilterOperatorVisibilityProperty, value); }
		}

		public static readonly DependencyProperty LabelMaxWidthProperty = DependencyProperty.Register("LabelMaxWidth",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double LabelMaxWidth
		{
			get { return (double)this.GetValue(FieldSettings.LabelMaxWidthProperty); }
			set { this.SetValue(FieldSettings.LabelMaxWidthProperty, value); }
		}

		public static readonly DependencyProperty LabelMinHeightProperty = DependencyProperty.Register("LabelMinHeight",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double LabelMinHeight
		{
			get { return (double)this.GetValue(FieldSettings.LabelMinHeightProperty); }
			set { this.SetValue(FieldSettings.LabelMinHeightProperty, value); }
		}

		public static readonly DependencyProperty LabelMinWidthProperty = DependencyProperty.Register("LabelMinWidth",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double LabelMinWidth
		{
			get { return (double)this.GetValue(FieldSettings.LabelMinWidthProperty); }
			set { this.SetValue(FieldSettings.LabelMinWidthProperty, value); }
		}

		public static readonly DependencyProperty LabelPresenterStyleProperty = DependencyProperty.Register("LabelPresenterStyle",
			typeof(Style), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public Style LabelPresenterStyle
		{
			get { return (Style)this.GetValue(FieldSettings.LabelPresenterStyleProperty); }
			set { this.SetValue(FieldSettings.LabelPresenterStyleProperty, value); }
		}

		public static readonly DependencyProperty LabelPresenterStyleSelectorProperty = DependencyProperty.Register("LabelPresenterStyleSelector",
			typeof(StyleSelector), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public StyleSelector LabelPresenterStyleSelector
		{
			get { return (StyleSelector)this.GetValue(FieldSettings.LabelPresenterStyleSelectorProperty); }
			set { this.SetValue(FieldSettings.LabelPresenterStyleSelectorProperty, value); }
		}

		/// <summary>
		/// Label text options use nullable WPF enums. Null is unset, and any defined TextAlignment,
		/// TextTrimming or TextWrapping member is an explicit value.
		/// </summary>
		public static readonly DependencyProperty LabelTextAlignmentProperty = DependencyProperty.Register("LabelTextAlignment",
			typeof(TextAlignment?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public TextAlignment? LabelTextAlignment
		{
			get { return (TextAlignment?)this.GetValue(FieldSettings.LabelTextAlignmentProperty); }
			set { this.SetValue(FieldSettings.LabelTextAlignmentProperty, value); }
		}

		public static readonly DependencyProperty LabelTextTrimmingProperty = DependencyProperty.Register("LabelTextTrimming",
			typeof(TextTrimming?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public TextTrimming? LabelTextTrimming
		{
			get { return (TextTrimming?)this.GetValue(FieldSettings.LabelTextTrimmingProperty); }
			set { this.SetValue(FieldSettings.LabelTextTrimmingProperty, value); }
		}

		public static readonly DependencyProperty LabelTextWrappingProperty = DependencyProperty.Register("LabelTextWrapping",
			typeof(TextWrapping?), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public TextWrapping? LabelTextWrapping
		{
			get { return (TextWrapping?)this.GetValue(FieldSettings.LabelTextWrappingProperty); }
			set { this.SetValue(FieldSettings.LabelTextWrappingProperty, value); }
		}

		public static readonly DependencyProperty LabelWidthProperty = DependencyProperty.Register("LabelWidth",
			typeof(double), typeof(FieldSettings), new FrameworkPropertyMetadata(double.NaN));

		public double LabelWidth
		{
			get { return (double)this.GetValue(FieldSettings.LabelWidthProperty); }
			set { this.SetValue(FieldSettings.LabelWidthProperty, value); }
		}

		/// <summary>
		/// SortComparer and SortComparisonType are stored independently. This class does not
		/// resolve which one applies when both are set.
		/// </summary>
		public static readonly DependencyProperty SortComparerProperty = DependencyProperty.Register("SortComparer",
			typeof(IComparer), typeof(FieldSettings), new FrameworkPropertyMetadata(null));

		public IComparer SortComparer
		{
			get { return (IComparer)this.GetValue(FieldSettings.SortComparerProperty); }
			set { this.SetValue(FieldSettings.SortComparerProperty, value); }
		}

		public static readonly DependencyProperty SortComparisonTypeProperty = DependencyProperty.Register("SortComparisonType",
			typeof(FieldSortComparisonType), typeof(FieldSettings), new FrameworkPropertyMetadata(FieldSortComparisonType.Default));

		public FieldSortComparisonType SortComparisonType
		{
			get { return (FieldSortComparisonType)this.GetValue(FieldSettings.SortComparisonTypeProperty); }
			set { this.SetValue(FieldSettings.SortComparisonTypeProperty, value); }
		}

		/// <summary>
		/// The last enum property follows the same Default-as-unset rule as the others.
		/// </summary>
		public static readonly DependencyProperty SummaryUITypeProperty = DependencyProperty.Register("SummaryUIType",
			typeof(SummaryUIType), typeof(FieldSettings), new FrameworkPropertyMetadata(SummaryUIType.Default));

		public SummaryUIType SummaryUIType
		{
			get { return (SummaryUIType)this.GetValue(FieldSettings.SummaryUITypeProperty); }
			set { this.SetValue(FieldSettings.SummaryUITypeProperty, value); }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// True when any property has been set on this object.
		/// </summary>
		public bool ShouldSerialize()
		{
			// The enumerator lists every property with a local value, including one explicitly set
			// to null, NaN or Default. For example, a new object gives Count 0 and returns false,
			// and after AllowEdit = null it gives 1 and returns true. Only ClearValue removes an
			// entry and brings the count back down.
			return this.GetLocalValueEnumerator().Count > 0;
		}

		/// <summary>
		/// Every change of a property is passed on to the PropertyChanged listeners under its name.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// The base DependencyObject handling runs first, so any processing it does completes
			// before listeners are told of the change.
			base.OnPropertyChanged(e);

			// e.Property.Name is the string passed to Register, such as "CellWidth". WPF calls
			// this only when the effective value changes, so assigning the current value again
			// raises nothing. ClearValue on a set property does raise a notification, for example
			// AllowEdit going from true back to null.
			this.RaisePropertyChangedEvent(e.Property.Name);
		}

		#endregion // Methods
	}
}
