using System;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>Location of the add-new record.</summary>
	public enum AddNewRecordLocation
	{
		/// <summary>
		/// In these option enums, Default is zero. A field that is never assigned reads as Default,
		/// which defers to a setting elsewhere.
		/// </summary>
		Default = 0,
		OnTop = 1,
		OnTopFixed = 2,
		OnBottom = 3,
		OnBottomFixed = 4,
	}

	/// <summary>Determines whether fields can be fixed.</summary>
	public enum AllowFieldFixing
	{
		Default = 0,
		No = 1,
		Near = 2,
		Far = 3,
		NearOrFar = 4,
	}

	/// <summary>Determines how cells are arranged automatically.</summary>
	public enum AutoArrangeCells
	{
		Default = 0,
		Never = 1,
		LeftToRight = 2,
		TopToBottom = 3,
	}

	/// <summary>Determines the space reserved for the primary field.</summary>
	public enum AutoArrangePrimaryFieldReservation
	{
		Default = 0,
		None = 1,
		ReserveFirstRow = 2,
		ReserveFirstColumn = 3,
		ReserveFirstRowOrColumnBasedOnFlow = 4,
		ReserveFirstCell = 5,
	}

	/// <summary>Determines which records a calculation covers.</summary>
	public enum CalculationScope
	{
		Default = 0,
		FullUnsortedList = 1,
		FullSortedList = 2,
		FilteredSortedList = 3,
	}

	/// <summary>Action taken when a cell is clicked.</summary>
	public enum CellClickAction
	{
		Default = 0,
		SelectCell = 1,
		SelectRecord = 2,
		EnterEditModeIfAllowed = 3,
	}

	/// <summary>Determines how cell containers are generated.</summary>
	public enum CellContainerGenerationMode
	{
		/// <summary>
		/// The numbers are not contiguous, because 1 is unused. Code that casts or range-checks
		/// must not assume 0 to 2.
		/// </summary>
		Recycle = 0,
		LazyLoad = 2,
		PreLoad = 3,
	}

	/// <summary>Alignment of the label and value within a cell.</summary>
	public enum CellContentAlignment
	{
		Default = 0,
		LabelOnly = 1,
		ValueOnly = 2,
		LabelAboveValueAlignLeft = 3,
		LabelAboveValueAlignCenter = 4,
		LabelAboveValueAlignRight = 5,
		LabelAboveValueStretch = 6,
		LabelBelowValueAlignLeft = 7,
		LabelBelowValueAlignCenter = 8,
		LabelBelowValueAlignRight = 9,
		LabelBelowValueStretch = 10,
		LabelLeftOfValueAlignTop = 11,
		LabelLeftOfValueAlignMiddle = 12,
		LabelLeftOfValueAlignBottom = 13,
		LabelLeftOfValueStretch = 14,
		LabelRightOfValueAlignTop = 15,
		LabelRightOfValueAlignMiddle = 16,
		LabelRightOfValueAlignBottom = 17,
		LabelRightOfValueStretch = 18,
	}

	/// <summary>How cells are presented.</summary>
	public enum CellPresentation
	{
		GridView = 0,
		CardView = 1,
		// cells presented as in a grid view (the grid view's template generator reports GridView)
		Presenter = GridView,
	}

	internal enum CellTemplateType
	{
		ValueOnly = 0,
		LabelOnly = 1,
		ValueAndLabel = 2,
	}

	/// <summary>Type of a cell value.</summary>
	public enum CellValueType
	{
		/// <summary>
		/// Selects which form of a cell's value is requested.
		/// </summary>
		Raw = 0,
		Converted = 1,
		EditAsType = 2,
	}

	/// <summary>Types of customizations.</summary>
	[Flags]
	public enum CustomizationType
	{
		/// <summary>
		/// Flags: values combine with bitwise OR, for example GroupingAndSorting | Summaries is 17.
		/// </summary>
		None = 0,
		GroupingAndSorting = 1,
		FieldExtent = 2,
		FieldPosition = 4,
		RecordFilters = 8,
		Summaries = 16,
		/// <summary>
		/// All is int.MaxValue, which sets every bit, so it contains each defined flag.
		/// </summary>
		All = 2147483647,
	}

	internal enum DataChangeType
	{
		Reset = 0,
		CellDataChange = 1,
		RecordDataChange = 2,
		AddRecord = 3,
		RemoveRecord = 4,
		ItemMoved = 5,
		Unknown = 6,
	}

	/// <summary>How data is displayed.</summary>
	public enum DataDisplayMode
	{
		Flat = 0,
		Hierarchical = 1,
	}

	/// <summary>Operation during which a data error occurred.</summary>
	public enum DataErrorOperation
	{
		/// <summary>
		/// The members are numbered explicitly; changing a value alters what stored or cast numbers
		/// mean.
		/// </summary>
		CellValueGet = 0,
		CellValueSet = 1,
		RecordUpdate = 2,
		RecordAdd = 3,
		RecordDelete = 4,
		Other = 5,
	}

	/// <summary>How data records are sized.</summary>
	public enum DataRecordSizingMode
	{
		/// <summary>
		/// Default is zero, so an unset value defers to an inherited setting.
		/// </summary>
		Default = 0,
		Fixed = 1,
		IndividuallySizable = 2,
		SizedToContentAndFixed = 3,
		SizedToContentAndIndividuallySizable = 4,
		SizableSynchronized = 5,
	}

	/// <summary>How expandable field records expand.</summary>
	public enum ExpandableFieldRecordExpansionMode
	{
		Default = 0,
		ExpandAlways = 1,
		ShowExpansionIndicator = 2,
		ShowExpansionIndicatorIfSiblingsExist = 3,
		// never expanded for good, like ShowExpansionIndicator (see ExpandableFieldRecord.IsExpandedAlways)
		ShowExpansionIndicatorIfChildrenExist = ShowExpansionIndicator,
	}

	/// <summary>When the header of an expandable field record is displayed.</summary>
	public enum ExpandableFieldRecordHeaderDisplayMode
	{
		Default = 0,
		AlwaysDisplayHeader = 1,
		NeverDisplayHeader = 2,
		DisplayHeaderOnlyWhenExpanded = 3,
		DisplayHeaderOnlyWhenCollapsed = 4,
	}

	/// <summary>When the expansion indicator is displayed.</summary>
	public enum ExpansionIndicatorDisplayMode
	{
		Default = 0,
		Always = 1,
		Never = 2,
		CheckOnDisplay = 3,
		CheckOnExpand = 4,
	}

	/// <summary>How values of a field are grouped.</summary>
	public enum FieldGroupByMode
	{
		Default = 0,
		Date = 1,
		FirstCharacter = 2,
		First2Characters = 3,
		First3Characters = 4,
		First4Characters = 5,
		Hour = 6,
		Minute = 7,
		Month = 8,
		OutlookDate = 9,
		Quarter = 10,
		Second = 11,
		Text = 12,
		Value = 13,
		Year = 14,
	}

	/// <summary>Reason for a change of a field's position.</summary>
	public enum FieldPositionChangeReason
	{
		Moved = 0,
		Fixed = 1,
		Unfixed = 2,
		// a scrolling field was fixed
		FixedFromScrolling = Fixed,
	}

	/// <summary>How field values are compared when sorting.</summary>
	public enum FieldSortComparisonType
	{
		Default = 0,
		CaseInsensitive = 1,
		CaseSensitive = 2,
	}

	/// <summary>Location of the filter clear button.</summary>
	public enum FilterClearButtonLocation
	{
		Default = 0,
		None = 1,
		RecordSelector = 2,
		FilterCell = 3,
		RecordSelectorAndFilterCell = 4,
	}

	/// <summary>When filters are evaluated.</summary>
	public enum FilterEvaluationTrigger
	{
		Default = 0,
		OnCellValueChange = 1,
		OnLeaveCell = 2,
		OnLeaveRecord = 3,
		OnEnterKey = 4,
		OnEnterKeyOrLeaveCell = 5,
		OnEnterKeyOrLeaveRecord = 6,
	}

	/// <summary>UI used for filter operands.</summary>
	public enum FilterOperandUIType
	{
		Default = 0,
		None = 1,
		Disabled = 2,
		TextBox = 3,
		Combo = 4,
		DropDownList = 5,
		UseFieldEditor = 6,
	}

	/// <summary>Location of the filter record.</summary>
	public enum FilterRecordLocation
	{
		Default = 0,
		OnTop = 1,
		OnTopFixed = 2,
		OnBottom = 3,
		OnBottomFixed = 4,
	}

	/// <summary>UI used for filtering.</summary>
	public enum FilterUIType
	{
		Default = 0,
		LabelIcons = 1,
		FilterRecord = 2,
	}

	/// <summary>Where a field is fixed.</summary>
	public enum FixedFieldLocation
	{
		/// <summary>
		/// Scrollable is zero, so a field is unfixed unless a location is assigned.
		/// </summary>
		Scrollable = 0,
		FixedToNearEdge = 1,
		FixedToFarEdge = 2,
	}

	/// <summary>Type of fixed field splitter.</summary>
	public enum FixedFieldSplitterType
	{
		Near = 0,
		Far = 1,
	}

	/// <summary>UI used to fix fields.</summary>
	public enum FixedFieldUIType
	{
		Default = 0,
		None = 1,
		Button = 2,
		Splitter = 3,
		ButtonAndSplitter = 4,
	}

	internal enum FixedRecordLocation
	{
		Default = 0,
		None = 1,
		Top = 2,
		Bottom = 3,
		// no Top/Bottom override: the record's own fixed state applies
		Scrolling = Default,
	}

	/// <summary>Location of the group-by area.</summary>
	public enum GroupByAreaLocation
	{
		/// <summary>
		/// None is zero here, so the default places no group-by area.
		/// </summary>
		None = 0,
		AboveDataArea = 1,
		BelowDataArea = 2,
	}

	/// <summary>How summaries are displayed in group-by records.</summary>
	public enum GroupBySummaryDisplayMode
	{
		Default = 0,
		SummaryCellsAlwaysBelowDescription = 1,
		Text = 2,
	}

	/// <summary>Where headers are placed.</summary>
	public enum HeaderPlacement
	{
		Default = 0,
		OnTopOnly = 1,
		OnRecordBreak = 2,
	}

	/// <summary>Where headers are placed when records are grouped.</summary>
	public enum HeaderPlacementInGroupBy
	{
		Default = 0,
		OnTopOnly = 1,
		WithDataRecords = 2,
	}

	/// <summary>Whether the primary field is highlighted.</summary>
	public enum HighlightPrimaryField
	{
		Default = 0,
		Highlight = 1,
		SameAsOtherFields = 2,
	}

	/// <summary>Action taken when a label is clicked.</summary>
	public enum LabelClickAction
	{
		Default = 0,
		Nothing = 1,
		SortByOneFieldOnly = 2,
		SortByMultipleFields = 3,
		SelectField = 4,
		SortByOneFieldOnlyTriState = 5,
		SortByMultipleFieldsTriState = 6,
	}

	/// <summary>Location of field labels.</summary>
	public enum LabelLocation
	{
		Default = 0,
		InCells = 1,
		SeparateHeader = 2,
		Hidden = 3,
	}

	internal enum LayoutItemSize
	{
		MinWidth = 0,
		PreferredWidth = 1,
		MaxWidth = 2,
		MinHeight = 3,
		PreferredHeight = 4,
		MaxHeight = 5,
	}

	internal enum LayoutManagerType
	{
		Header = 0,
		Record = 1,
	}

	/// <summary>Layout style of a panel.</summary>
	public enum PanelLayoutStyle
	{
		GridViewVertical = 0,
		GridViewHorizontal = 1,
		Custom = 2,
	}

	/// <summary>Direction of navigation within a panel.</summary>
	public enum PanelNavigationDirection
	{
		Left = 0,
		Right = 1,
		Above = 2,
		Below = 3,
		Next = 4,
		Previous = 5,
		// next/previous in the panel's own order (what Next/Previous do)
		RelativeNext = Next,
		RelativePrevious = Previous,
	}

	/// <summary>Type of scroll within a panel.</summary>
	public enum PanelNavigationScrollType
	{
		PageAbove = 0,
		PageBelow = 1,
		PageLeft = 2,
		PageRight = 3,
	}

	/// <summary>How navigation between siblings behaves.</summary>
	public enum PanelSiblingNavigationStyle
	{
		AcrossParentsNoWrap = 0,
		AcrossParentsAndWrap = 1,
		StayWithinParentNoWrap = 2,
		StayWithinParentAndWrap = 3,
		// across parents through the overall scroll order, stopping at either end
		WithinBand = AcrossParentsNoWrap,
		StayWithinParentWrap = StayWithinParentAndWrap,
	}

	/// <summary>Action taken on records that are filtered out.</summary>
	public enum RecordFilterAction
	{
		Default = 0,
		Hide = 1,
		Disable = 2,
		None = 3,
	}

	/// <summary>Records that a filter applies to.</summary>
	public enum RecordFilterScope
	{
		Default = 0,
		AllRecords = 1,
		SiblingDataRecords = 2,
	}

	/// <summary>How records are loaded.</summary>
	public enum RecordLoadMode
	{
		PreloadRecords = 0,
		LoadOnDemand = 1,
		// every record is created up front
		Always = PreloadRecords,
	}

	/// <summary>Location of the record selector.</summary>
	public enum RecordSelectorLocation
	{
		Default = 0,
		AboveCellArea = 1,
		BelowCellArea = 2,
		LeftOfCellArea = 3,
		RightOfCellArea = 4,
		None = 5,
	}

	/// <summary>Records that show a separator.</summary>
	[Flags]
	public enum RecordSeparatorLocation
	{
		/// <summary>
		/// Flags: each record kind takes its own bit. FixedRecords | FilterRecord is 10.
		/// </summary>
		None = 0,
		TemplateAddRecord = 1,
		FixedRecords = 2,
		SummaryRecord = 4,
		FilterRecord = 8,
	}

	/// <summary>
	/// Before and After can be combined; 3 means separators on both sides.
	/// </summary>
	[Flags]
	internal enum RecordSeparatorVisibility
	{
		None = 0,
		Before = 1,
		After = 2,
	}

	/// <summary>Type of a record.</summary>
	public enum RecordType
	{
		DataRecord = 0,
		GroupByField = 1,
		GroupByFieldLayout = 2,
		ExpandableFieldRecord = 3,
		SummaryRecord = 4,
		FilterRecord = 5,
	}

	/// <summary>Action taken when a record is updating.</summary>
	public enum RecordUpdatingAction
	{
		ProceedWithUpdate = 0,
		CancelUpdateRetainChanges = 1,
		CancelUpdateDiscardChanges = 2,
	}

	/// <summary>How scrolling is performed.</summary>
	public enum ScrollingMode
	{
		DeferredWithScrollTips = 0,
		Deferred = 1,
		Immediate = 2,
		// deferred dragging with the record scroll tip
		Default = DeferredWithScrollTips,
	}

	/// <summary>States of the control used by commands.</summary>
	[Flags]
	public enum States : long
	{
		None = 0L,
		/// <summary>
		/// Each state is a distinct power of two in a long, so any combination fits in one value.
		/// The highest defined bit is 2 to the 26th (67108864).
		/// </summary>
		ItemsSelected = 1L,
		Records = 2L,
		Record = 4L,
		RecordExpandable = 8L,
		RecordExpanded = 16L,
		RecordFirstDisplayed = 32L,
		RecordLastDisplayed = 64L,
		RecordFirstOverall = 128L,
		RecordLastOverall = 256L,
		GroupByRecord = 512L,
		ExpandableFieldRecord = 1024L,
		Cell = 2048L,
		CellFirstInRecord = 4096L,
		CellLastInRecord = 8192L,
		CellFirstDisplayed = 16384L,
		CellLastDisplayed = 32768L,
		CellFirstOverall = 65536L,
		CellLastOverall = 131072L,
		NavigationLayoutStyleGridViewVertical = 262144L,
		NavigationLayoutStyleGridViewHorizontal = 524288L,
		IsInEditMode = 1048576L,
		DataRecordsSelected = 2097152L,
		RecordHasPendingChanges = 4194304L,
		FilterCell = 8388608L,
		FilterCellHasActiveFilters = 16777216L,
		FilterRecord = 33554432L,
		FilterRecordHasActiveFilters = 67108864L,
	}

	/// <summary>Areas where summaries are displayed.</summary>
	[Flags]
	public enum SummaryDisplayAreas
	{
		/// <summary>
		/// Flags: position bits (1 to 8) and scope bits (16 to 64) can be combined, for example
		/// Bottom | InGroupByRecords is 68.
		/// </summary>
		None = 0,
		Top = 1,
		TopFixed = 2,
		Bottom = 4,
		BottomFixed = 8,
		TopLevelOnly = 16,
		DataRecordsOnly = 32,
		InGroupByRecords = 64,
	}

	/// <summary>Position of a summary.</summary>
	public enum SummaryPosition
	{
		Default = 0,
		Left = 1,
		Center = 2,
		Right = 3,
		UseSummaryPositionField = 4,
	}

	/// <summary>UI used to select summaries.</summary>
	public enum SummaryUIType
	{
		Default = 0,
		SingleSelect = 1,
		SingleSelectForNumericsOnly = 2,
		MultiSelect = 3,
		MultiSelectForNumericsOnly = 4,
	}

	/// <summary>When changes are committed to the data source.</summary>
	public enum UpdateMode
	{
		/// <summary>
		/// Zero is the first member, so an unassigned UpdateMode means committing on record change
		/// or lost focus.
		/// </summary>
		OnRecordChangeOrLostFocus = 0,
		OnRecordChange = 1,
		OnCellChangeOrLostFocus = 2,
		OnCellChange = 3,
		OnUpdate = 4,
	}

	/// <summary>Action taken when the view state changes.</summary>
	public enum ViewStateChangedAction
	{
		/// <summary>
		/// InvalidateFieldLayouts is zero and is the value of an unassigned action.
		/// </summary>
		InvalidateFieldLayouts = 0,
		InvalidateArrange = 1,
		InvalidateMeasure = 2,
		InvalidateRender = 3,
	}
}
