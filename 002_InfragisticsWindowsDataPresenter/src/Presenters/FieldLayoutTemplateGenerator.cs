/*
 * Lazily works out, from a FieldLayout, the grid slot of each visible field, the column and row
 * definitions of the cell, header and summary areas, the fields sorted by slot, and sealed
 * DataTemplates that host the cell panels. Every accessor calls EnsureTemplatesGenerated first, so
 * the work runs on the first request and again after InvalidateGeneratedTemplates clears the flag.
 * Cell panels then call InitializeCellArea to get definitions bound one way to the shared ones. A
 * per-generator name prefix keeps the SharedSizeGroup names of one layout apart from those of
 * every other generator.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
	#region FieldLayoutTemplateGenerator Class

	/// <summary>
	/// Places the fields of a <see cref="FieldLayout"/> in the slots of a grid and builds the templates
	/// of the cell, header and summary areas from those slots. Each view supplies a derived generator
	/// with its own defaults.
	/// </summary>
	public abstract class FieldLayoutTemplateGenerator
	{
		#region Member Variables

		/// <summary>
		/// Shared by all generators. Interlocked.Increment gives each constructed generator its own
		/// number, even when generators are built on different threads.
		/// </summary>
		private static int s_nextId;

		private FieldLayout _fieldLayout;
		private GridFieldMap _gridFieldMap;
		private string _sharedSizeGroupPrefix;
		/// <summary>
		/// Cleared by InvalidateGeneratedTemplates and set only after GenerateTemplates returns
		/// without throwing.
		/// </summary>
		private bool _isGenerated;
		/// <summary>
		/// Re-entry guard. An accessor reached while generation is running returns the fields as
		/// they stand, which may still be null on a first run, instead of recursing.
		/// </summary>
		private bool _isGeneratingTemplates;

		private List<Field> _fieldsSortedByRow;
		private List<Field> _fieldsSortedByColumn;

		private ColumnDefinition[] _cellAreaColumns;
		private RowDefinition[] _cellAreaRows;
		private ColumnDefinition[] _headerAreaColumns;
		private RowDefinition[] _headerAreaRows;
		private ColumnDefinition[] _summaryAreaColumns;
		private RowDefinition[] _summaryAreaRows;

		private DataTemplate _recordContentAreaTemplate;
		private DataTemplate _virtualRecordContentAreaTemplate;
		private DataTemplate _summaryRecordContentAreaTemplate;
		private DataTemplate _headerTemplate;

		#endregion //Member Variables

		#region Constructor

		protected FieldLayoutTemplateGenerator(FieldLayout fieldLayout)
		{
			this._fieldLayout = fieldLayout;
			// For example, the first generator gets "L1_" and the second "L2_". The leading letter
			// matters because WPF rejects SharedSizeGroup names that begin with a digit.
			this._sharedSizeGroupPrefix = "L" + System.Threading.Interlocked.Increment(ref s_nextId) + "_";
		}

		#endregion //Constructor

		#region Defaults supplied by the views

		public abstract CellPresentation CellPresentation { get; }

		public abstract AutoArrangeCells DefaultAutoArrangeCells { get; }

		protected virtual AutoArrangePrimaryFieldReservation DefaultAutoArrangePrimaryFieldReservation
		{
			// None means PositionFields never moves the primary field to the front unless a
			// derived view overrides this.
			get { return AutoArrangePrimaryFieldReservation.None; }
		}

		public virtual CellContentAlignment DefaultCellContentAlignment
		{
			get { return CellContentAlignment.LabelAboveValueStretch; }
		}

		public virtual CellContentAlignment PrimaryFieldDefaultCellContentAlignment
		{
			get { return this.DefaultCellContentAlignment; }
		}

		public virtual bool HasLogicalOrientation
		{
			get { return false; }
		}

		public virtual Orientation LogicalOrientation
		{
			get { return Orientation.Vertical; }
		}

		public virtual bool SupportsLabelHeaders
		{
			get { return false; }
		}

		#endregion //Defaults supplied by the views

		#region Properties

		public FieldLayout FieldLayout
		{
			get { return this._fieldLayout; }
		}

		public DataTemplate GeneratedHeaderTemplate
		{
			get { this.EnsureTemplatesGenerated(); return this._headerTemplate; }
		}

		public DataTemplate GeneratedRecordContentAreaTemplate
		{
			get { this.EnsureTemplatesGenerated(); return this._recordContentAreaTemplate; }
		}

		public DataTemplate GeneratedSummaryRecordContentAreaTemplate
		{
			get { this.EnsureTemplatesGenerated(); return this._summaryRecordContentAreaTemplate; }
		}

		public DataTemplate GeneratedVirtualRecordContentAreaTemplate
		{
			get { this.EnsureTemplatesGenerated(); return this._virtualRecordContentAreaTemplate; }
		}

		// the visible cell fields, row by row
		internal List<Field> FieldsSortedByRow
		{
			get { this.EnsureTemplatesGenerated(); return this._fieldsSortedByRow; }
		}

		// the visible cell fields, column by column
		internal List<Field> FieldsSortedByColumn
		{
			get { this.EnsureTemplatesGenerated(); return this._fieldsSortedByColumn; }
		}

		internal GridFieldMap GridFieldMap
		{
			get
			{
				this.EnsureTemplatesGenerated();

				// Created only after generation and kept across invalidations; later changes reset
				// its map instead of replacing it.
				if (null == this._gridFieldMap)
					this._gridFieldMap = new GridFieldMap(this);

				return this._gridFieldMap;
			}
		}

		internal bool IsGeneratingTemplates
		{
			get { return this._isGeneratingTemplates; }
		}

		// Labels are shown inside the cells (CellPresenters) unless they have a header of their own
		// or are hidden.
		internal bool UseCellPresenters
		{
			get
			{
				FieldLayout fl = this._fieldLayout;

				// Reads HasSeparateHeader, which GenerateTemplates sets from LabelLocationResolved
				// on each run.
				return !fl.HasSeparateHeader && fl.LabelLocationResolved == LabelLocation.InCells;
			}
		}

		#endregion //Properties

		#region Methods

		/// <summary>
		/// These return the shared arrays themselves, not copies. Width changes made on their
		/// elements reach every panel bound through InitializeCellArea.
		/// </summary>
		internal ColumnDefinition[] GetCellAreaColumnDefinitions() { this.EnsureTemplatesGenerated(); return this._cellAreaColumns; }
		internal RowDefinition[] GetCellAreaRowDefinitions() { this.EnsureTemplatesGenerated(); return this._cellAreaRows; }
		internal ColumnDefinition[] GetHeaderAreaColumnDefinitions() { this.EnsureTemplatesGenerated(); return this._headerAreaColumns; }
		internal RowDefinition[] GetHeaderAreaRowDefinitions() { this.EnsureTemplatesGenerated(); return this._headerAreaRows; }
		internal ColumnDefinition[] GetSummaryCellAreaColumnDefinitions() { this.EnsureTemplatesGenerated(); return this._summaryAreaColumns; }
		internal RowDefinition[] GetSummaryCellAreaRowDefinitions() { this.EnsureTemplatesGenerated(); return this._summaryAreaRows; }

		/// <summary>
		/// Discards the generated grid slots and templates; they are generated again when next asked for.
		/// </summary>
		public void InvalidateGeneratedTemplates()
		{
			// The arrays and templates are left in place here and replaced on the next generation,
			// so stale results stay reachable until then.
			this._isGenerated = false;

			if (null != this._gridFieldMap)
				this._gridFieldMap.ResetMap();
		}

		#region InitializeCellArea

		// Gives a cell panel the column and row definitions of its area. The panel's definitions follow
		// the shared ones (which resizing changes), and the definitions along the fields share their size
		// with the other records and the header within the data presenter's shared size scope.
		internal void InitializeCellArea(Grid grid, bool isLabelArea, bool isSummaryArea)
		{
			this.EnsureTemplatesGenerated();

			// A label area takes precedence over a summary area when both flags are set.
			ColumnDefinition[] columns = isLabelArea ? this._headerAreaColumns : isSummaryArea ? this._summaryAreaColumns : this._cellAreaColumns;
			RowDefinition[] rows = isLabelArea ? this._headerAreaRows : isSummaryArea ? this._summaryAreaRows : this._cellAreaRows;
			// In a vertical layout records stack, so their columns must line up and are shared; in
			// a horizontal layout the rows are shared instead.
			bool shareColumns = !this._fieldLayout.IsHorizontal;

			// Clearing first means a grid initialized again gets exactly one definition per slot
			// rather than an appended set.
			grid.ColumnDefinitions.Clear();
			grid.RowDefinitions.Clear();

			for (int i = 0; i < columns.Length; i++)
			{
				ColumnDefinition column = new ColumnDefinition();
				// OneWay makes the shared definition the source: resizing it moves every panel,
				// while a panel's own changes never flow back.
				column.SetBinding(ColumnDefinition.WidthProperty, Utilities.CreateBindingObject(ColumnDefinition.WidthProperty, BindingMode.OneWay, columns[i]));
				column.SetBinding(ColumnDefinition.MinWidthProperty, Utilities.CreateBindingObject(ColumnDefinition.MinWidthProperty, BindingMode.OneWay, columns[i]));
				column.SetBinding(ColumnDefinition.MaxWidthProperty, Utilities.CreateBindingObject(ColumnDefinition.MaxWidthProperty, BindingMode.OneWay, columns[i]));

				// star sized definitions take no part in size sharing
				if (shareColumns && !columns[i].Width.IsStar)
					column.SharedSizeGroup = this._sharedSizeGroupPrefix + "C" + i;

				grid.ColumnDefinitions.Add(column);
			}

			for (int i = 0; i < rows.Length; i++)
			{
				RowDefinition row = new RowDefinition();
				row.SetBinding(RowDefinition.HeightProperty, Utilities.CreateBindingObject(RowDefinition.HeightProperty, BindingMode.OneWay, rows[i]));
				row.SetBinding(RowDefinition.MinHeightProperty, Utilities.CreateBindingObject(RowDefinition.MinHeightProperty, BindingMode.OneWay, rows[i]));
				row.SetBinding(RowDefinition.MaxHeightProperty, Utilities.CreateBindingObject(RowDefinition.MaxHeightProperty, BindingMode.OneWay, rows[i]));

				// With three non-star rows in a horizontal layout, the groups are "L1_R0", "L1_R1"
				// and "L1_R2", matched across every record and the header.
				if (!shareColumns && !rows[i].Height.IsStar)
					row.SharedSizeGroup = this._sharedSizeGroupPrefix + "R" + i;

				grid.RowDefinitions.Add(row);
			}
		}

		#endregion //InitializeCellArea

		#region EnsureTemplatesGenerated

		private void EnsureTemplatesGenerated()
		{
			if (this._isGenerated || this._isGeneratingTemplates)
				return;

			this._isGeneratingTemplates = true;

			try
			{
				// If GenerateTemplates throws, _isGenerated stays false and the finally block
				// clears the guard, so the next request tries again.
				this.GenerateTemplates();
				this._isGenerated = true;

				// from now on the presenter regenerates templates when the fields change
				if (null != this._fieldLayout.DataPresenter)
					this._fieldLayout.DataPresenter.OnFieldLayoutTemplateGeneration();
			}
			finally
			{
				this._isGeneratingTemplates = false;
			}

			// size managers created while generating are filled now that the slots are known
			this._fieldLayout.OnTemplatesGenerated();
		}

		#endregion //EnsureTemplatesGenerated

		#region GenerateTemplates

		private void GenerateTemplates()
		{
			FieldLayout fl = this._fieldLayout;

			// This must come before anything reads UseCellPresenters, which depends on
			// HasSeparateHeader.
			fl.SetHasSeparateHeader(fl.LabelLocationResolved == LabelLocation.SeparateHeader);

			// the fields that get a cell: expandable fields are shown as child records instead
			List<Field> fields = new List<Field>();

			foreach (Field field in fl.Fields)
			{
				if (!field.IsExpandableResolved && field.VisibilityResolved != Visibility.Collapsed)
					fields.Add(field);
			}

			Grid templateGrid = fl.DataRecordCellAreaTemplateGridResolved;
			// A template grid's definitions set the minimum counts; fields placed beyond them
			// widen the grid.
			int columnCount = templateGrid != null ? templateGrid.ColumnDefinitions.Count : 0;
			int rowCount = templateGrid != null ? templateGrid.RowDefinitions.Count : 0;

			// Slots must be assigned before GridPosition is read below.
			this.PositionFields(fields);

			foreach (Field field in fields)
			{
				Field.FieldGridPosition pos = field.GridPosition;
				// A field at Column 2 with ColumnSpan 2 needs at least 4 columns.
				columnCount = Math.Max(columnCount, pos.Column + pos.ColumnSpan);
				rowCount = Math.Max(rowCount, pos.Row + pos.RowSpan);
			}

			// At least one column and one row are always made. With no fields and no template
			// grid, the [0] indexing below still has an element.
			columnCount = Math.Max(1, columnCount);
			rowCount = Math.Max(1, rowCount);

			fl.SetGridCounts(columnCount, rowCount);

			this._cellAreaColumns = CreateColumns(columnCount, templateGrid, fl.DefaultColumnDefinitionResolved);
			this._cellAreaRows = CreateRows(rowCount, templateGrid, fl.DefaultRowDefinitionResolved);
			// With no template grid, every header and summary slot takes MinWidth and MaxWidth
			// from cell column 0. Only the width is copied per slot, in the loops that follow.
			this._headerAreaColumns = CreateColumns(columnCount, null, this._cellAreaColumns[0]);
			this._headerAreaRows = CreateRows(rowCount, null, this._cellAreaRows[0]);
			this._summaryAreaColumns = CreateColumns(columnCount, null, this._cellAreaColumns[0]);
			this._summaryAreaRows = CreateRows(rowCount, null, this._cellAreaRows[0]);

			// header and summary areas start out like the cell area, slot by slot
			for (int i = 0; i < columnCount; i++)
				this._headerAreaColumns[i].Width = this._summaryAreaColumns[i].Width = this._cellAreaColumns[i].Width;

			for (int i = 0; i < rowCount; i++)
				this._headerAreaRows[i].Height = this._summaryAreaRows[i].Height = this._cellAreaRows[i].Height;

			// These are separate copies, each sorted its own way. List.Sort is unstable, so fields
			// sharing a slot may come out in either order.
			this._fieldsSortedByRow = new List<Field>(fields);
			this._fieldsSortedByRow.Sort(new GridSlotComparer(false));
			this._fieldsSortedByColumn = new List<Field>(fields);
			this._fieldsSortedByColumn.Sort(new GridSlotComparer(true));

			// Only the record content template names its panel "ContentItemGrid"; the virtual and
			// summary panels stay unnamed. Seal makes each template immutable so it can be shared.
			this._recordContentAreaTemplate = CreatePanelTemplate(typeof(VirtualizingDataRecordCellPanel), "ContentItemGrid");
			this._virtualRecordContentAreaTemplate = CreatePanelTemplate(typeof(VirtualizingDataRecordCellPanel), null);
			this._summaryRecordContentAreaTemplate = CreatePanelTemplate(typeof(VirtualizingSummaryCellPanel), null);

			FrameworkElementFactory header = new FrameworkElementFactory(typeof(HeaderLabelArea));
			// A Binding with no path sets FieldLayout to the DataContext of the generated
			// HeaderLabelArea.
			header.SetBinding(HeaderLabelArea.FieldLayoutProperty, new Binding());
			this._headerTemplate = new DataTemplate();
			this._headerTemplate.VisualTree = header;
			this._headerTemplate.Seal();

			// The map reflects the old slots, so it is reset whenever new ones are made.
			if (null != this._gridFieldMap)
				this._gridFieldMap.ResetMap();
		}

		#endregion //GenerateTemplates

		#region PositionFields

		// Gives each field its slot: the slot it was dragged to, else the next slot in the flow of the
		// auto arrangement (the primary field first when it reserves a cell), else its Row and Column;
		// then the fixed fields are moved to their areas.
		private void PositionFields(List<Field> fields)
		{
			FieldLayout fl = this._fieldLayout;
			Dictionary<Field, ItemLayoutInfo> dragged = fl._dragFieldLayoutInfo;

			// AutoArrangeCells resolves in this order: the layout's own settings, then the data
			// presenter's field layout settings, then the view's default.
			AutoArrangeCells arrange = AutoArrangeCells.Default;

			if (fl.HasSettings)
				arrange = fl.Settings.AutoArrangeCells;

			if (arrange == AutoArrangeCells.Default && fl.DataPresenter != null && fl.DataPresenter.HasFieldLayoutSettings)
				arrange = fl.DataPresenter.FieldLayoutSettings.AutoArrangeCells;

			if (arrange == AutoArrangeCells.Default)
				arrange = this.DefaultAutoArrangeCells;

			List<Field> ordered = new List<Field>(fields);
			Field primary = fl.PrimaryField;
			AutoArrangePrimaryFieldReservation reservation = this.DefaultAutoArrangePrimaryFieldReservation;

			// The primary field moves to the front only for a reservation other than None or
			// Default. If the primary field is not among the visible fields, Remove returns false
			// and nothing is inserted.
			if (primary != null && reservation != AutoArrangePrimaryFieldReservation.None &&
				reservation != AutoArrangePrimaryFieldReservation.Default && ordered.Remove(primary))
				ordered.Insert(0, primary);

			// Next free column or row in the auto flow. For LeftToRight with column spans 1, 2 and
			// 1, the fields land in columns 0, 1 and 3.
			int next = 0;

			foreach (Field field in ordered)
			{
				RowColInfo rc;
				SpanInfo span;
				ItemLayoutInfo info;

				span.ColumnSpan = field.ColumnSpan;
				span.RowSpan = field.RowSpan;

				// A dragged field that is not collapsed keeps its dragged slot and spans, and does
				// not advance next.
				if (null != dragged && dragged.TryGetValue(field, out info) && !info._isCollapsed)
				{
					rc.Column = info.Column;
					rc.Row = info.Row;
					span.ColumnSpan = info.ColumnSpan;
					span.RowSpan = info.RowSpan;
				}
				else if (arrange == AutoArrangeCells.LeftToRight)
				{
					rc.Column = next;
					rc.Row = 0;
					next += span.ColumnSpan;
				}
				else if (arrange == AutoArrangeCells.TopToBottom)
				{
					rc.Column = 0;
					rc.Row = next;
					next += span.RowSpan;
				}
				else
				{
					// Any other arrangement takes the field's own Row and Column, with the spans
					// read above.
					rc.Column = field.Column;
					rc.Row = field.Row;
				}

				field.SetGridPositions(ref rc, ref span);
			}

			// The slots of fixed fields are moved through the layout info: the fields fixed near
			// stand first and those fixed far last; unfixed, a field keeps the slot given above.
			if (!fields.Exists(delegate(Field field) { return field.FixedLocation != FixedFieldLocation.Scrollable; }))
				return;

			// Every field in the list, fixed or not, is given the slot held by the layout info
			// after overlap removal and packing. That slot can differ from the one set in the
			// first pass.
			LayoutInfo layoutInfo = LayoutInfo.Create(fl);
			layoutInfo.EnsureFixedLocationsDontOverlap();
			layoutInfo.PackLayout();

			foreach (Field field in fields)
			{
				ItemLayoutInfo info = layoutInfo[field];
				RowColInfo rc;
				SpanInfo span;

				rc.Column = info.Column;
				rc.Row = info.Row;
				span.ColumnSpan = info.ColumnSpan;
				span.RowSpan = info.RowSpan;
				field.SetGridPositions(ref rc, ref span);
			}
		}

		#endregion //PositionFields

		#region Helpers

		/// <summary>
		/// The definitions are new objects, so resizing the shared ones never alters the template
		/// grid's definitions. With count 4 and a template of 2 columns, slots 0 and 1 copy the
		/// template and slots 2 and 3 copy source.
		/// </summary>
		private static ColumnDefinition[] CreateColumns(int count, Grid templateGrid, ColumnDefinition source)
		{
			ColumnDefinition[] columns = new ColumnDefinition[count];

			for (int i = 0; i < count; i++)
			{
				ColumnDefinition from = templateGrid != null && i < templateGrid.ColumnDefinitions.Count ? templateGrid.ColumnDefinitions[i] : source;

				columns[i] = new ColumnDefinition();
				columns[i].Width = from.Width;
				columns[i].MinWidth = from.MinWidth;
				columns[i].MaxWidth = from.MaxWidth;
			}

			return columns;
		}

		private static RowDefinition[] CreateRows(int count, Grid templateGrid, RowDefinition source)
		{
			RowDefinition[] rows = new RowDefinition[count];

			for (int i = 0; i < count; i++)
			{
				RowDefinition from = templateGrid != null && i < templateGrid.RowDefinitions.Count ? templateGrid.RowDefinitions[i] : source;

				rows[i] = new RowDefinition();
				rows[i].Height = from.Height;
				rows[i].MinHeight = from.MinHeight;
				rows[i].MaxHeight = from.MaxHeight;
			}

			return rows;
		}

		private static DataTemplate CreatePanelTemplate(Type panelType, string name)
		{
			FrameworkElementFactory panel = new FrameworkElementFactory(panelType);

			if (null != name)
				panel.Name = name;

			DataTemplate template = new DataTemplate();
			template.VisualTree = panel;
			template.Seal();

			return template;
		}

		#endregion //Helpers

		#endregion //Methods

		#region Nested types

		/// <summary>
		/// These structs are filled field by field and passed by ref to SetGridPositions.
		/// </summary>
		internal struct RowColInfo
		{
			internal int Row;
			internal int Column;
		}

		internal struct SpanInfo
		{
			internal int RowSpan;
			internal int ColumnSpan;
		}

		/// <summary>
		/// Orders fields by their grid slot: row by row, or column by column when sortByColumn is true.
		/// </summary>
		internal class GridSlotComparer : IComparer<Field>
		{
			private bool _sortByColumn;

			internal GridSlotComparer(bool sortByColumn)
			{
				this._sortByColumn = sortByColumn;
			}

			public int Compare(Field x, Field y)
			{
				Field.FieldGridPosition px = x.GridPosition;
				Field.FieldGridPosition py = y.GridPosition;

				// Spans are ignored. For a row sort, (row 0, column 2) comes before (row 1, column
				// 0); on equal rows the lower column comes first, and equal slots compare as 0.
				int result = this._sortByColumn ? px.Column.CompareTo(py.Column) : px.Row.CompareTo(py.Row);

				if (result == 0)
					result = this._sortByColumn ? px.Row.CompareTo(py.Row) : px.Column.CompareTo(py.Column);

				return result;
			}
		}

		#endregion //Nested types
	}

	#endregion //FieldLayoutTemplateGenerator Class
}
