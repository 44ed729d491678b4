using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Reporting;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterReportControl Class

	/// <summary>
	/// The data presenter that a report prints in place of a source <see cref="DataPresenterBase"/>
	/// (created by the source's IEmbeddedVisualPaginatorFactory.Create). It shows the source's data
	/// in the source's <see cref="DataPresenterBase.ReportView"/> (a <see cref="TabularReportView"/>
	/// when none is set), with copies of the source's field layouts and settings, and its records
	/// take over the state (expansion, visibility, cell settings) of the source's records.
	/// </summary>
	public class DataPresenterReportControl : DataPresenterBase, IEmbeddedVisualPaginator
	{
		#region Member Variables

		private DataPresenterBase _sourceDataPresenter;
		private Dictionary<FieldLayout, FieldLayout> _clonedFieldLayouts = new Dictionary<FieldLayout, FieldLayout>();
		private ReportSection _section;
		private int _reportVersion;

		// The part of the laid out control that each page shows, and the scale the pages print it at.
		private List<Rect> _pageRects = new List<Rect>();
		private double _pageScale = 1;

		#endregion //Member Variables

		#region Constructor

		static DataPresenterReportControl()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataPresenterReportControl), new FrameworkPropertyMetadata(typeof(DataPresenterReportControl)));
		}

		internal DataPresenterReportControl(DataPresenterBase sourceDataPresenter)
		{
			this._sourceDataPresenter = sourceDataPresenter;

			this.BeginInit();

			this.CurrentViewInternal = sourceDataPresenter.ReportView != null ? (ViewBase)sourceDataPresenter.ReportView : new TabularReportView();

			// A report shows no group-by area, but the records are grouped as in the source.
			this.GroupByAreaLocation = GroupByAreaLocation.None;
			this.AutoFit = sourceDataPresenter.AutoFit;
			this.Theme = sourceDataPresenter.Theme;

			if (sourceDataPresenter.HasFieldLayoutSettings)
				this.FieldLayoutSettings = CloneHelper(sourceDataPresenter.FieldLayoutSettings) as FieldLayoutSettings;

			if (sourceDataPresenter.HasFieldSettings)
				this.FieldSettings = CloneHelper(sourceDataPresenter.FieldSettings) as FieldSettings;

			// The same list, so that each record has its associated record at the same index in the source.
			this.DataSource = sourceDataPresenter.DataSourceInternal as IEnumerable;

			this.EndInit();
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// The presenter whose data and state this report prints.
		/// </summary>
		internal DataPresenterBase SourceDataPresenter
		{
			get { return this._sourceDataPresenter; }
		}

		/// <summary>
		/// Bumped each time a section is assigned, so that the records' cached associations with
		/// the source's records are rebuilt for the new pagination.
		/// </summary>
		internal int ReportVersion
		{
			get { return this._reportVersion; }
		}

		/// <summary>
		/// Returns or sets the report section that this control is printed in; the report that
		/// paginates the control assigns it (null when none).
		/// </summary>
		public ReportSection Section
		{
			get { return this._section; }
			set
			{
				if (value != this._section)
				{
					this._section = value;
					this._reportVersion++;
				}
			}
		}

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Returns a copy of a DependencyObject (e.g. a settings object) with its set values.
		/// </summary>
		internal static object CloneHelper(object source)
		{
			return new CloneManager().Clone(source);
		}

		/// <summary>
		/// Returns this report's copy of a field layout of the source, creating it the first time:
		/// the fields (with their settings, sizes and moved positions), settings, sort and group-by
		/// fields and summaries.
		/// </summary>
		internal FieldLayout GetClonedFieldLayout(FieldLayout source)
		{
			FieldLayout clone;

			if (this._clonedFieldLayouts.TryGetValue(source, out clone))
				return clone;

			clone = new FieldLayout();
			clone.Key = source.Key;
			clone.Description = source.Description;
			clone.Tag = source.Tag;

			if (source.HasSettings)
				clone.Settings = CloneHelper(source.Settings) as FieldLayoutSettings;

			if (source.HasFieldSettings)
				clone.FieldSettings = CloneHelper(source.FieldSettings) as FieldSettings;

			Dictionary<Field, Field> clonedFields = new Dictionary<Field, Field>();

			foreach (Field field in source.Fields)
			{
				Field clonedField = field.Clone(true);
				clonedFields[field] = clonedField;
				clone.Fields.Add(clonedField);
			}

			source.CloneDragFieldLayoutInfo(clone);

			foreach (FieldSortDescription sortDescription in source.SortedFields)
			{
				Field clonedField;

				if (sortDescription.Field == null || !clonedFields.TryGetValue(sortDescription.Field, out clonedField))
					continue;

				FieldSortDescription clonedDescription = new FieldSortDescription();
				clonedDescription.Field = clonedField;
				clonedDescription.Direction = sortDescription.Direction;
				clonedDescription.IsGroupBy = sortDescription.IsGroupBy;
				clone.SortedFields.Add(clonedDescription);
			}

			foreach (SummaryDefinition summary in source.SummaryDefinitions)
			{
				SummaryDefinition clonedSummary = new SummaryDefinition();
				clonedSummary.SourceFieldName = summary.SourceFieldName;
				clonedSummary.Calculator = summary.Calculator;
				clonedSummary.DisplayArea = summary.DisplayArea;
				clonedSummary.StringFormat = summary.StringFormat;
				clone.SummaryDefinitions.Add(clonedSummary);
			}

			this._clonedFieldLayouts[source] = clone;
			this.FieldLayouts.Add(clone);

			return clone;
		}

		#endregion //Methods

		#region Base class overrides

		/// <summary>
		/// Gives each record the state of its associated record in the source before the event is raised.
		/// </summary>
		protected internal override void OnInitializeRecord(InitializeRecordEventArgs args)
		{
			ReportViewBase reportView = this.CurrentViewInternal as ReportViewBase;
			Record record = args.Record;
			Record associatedRecord = record != null ? record.GetAssociatedRecord() : null;

			if (reportView != null && associatedRecord != null)
				record.CloneAssociatedRecordSettings(associatedRecord, reportView);

			base.OnInitializeRecord(args);
		}

		#endregion //Base class overrides

		#region IEmbeddedVisualPaginator Members

		/// <summary>
		/// Lays the report out at its full size and divides it into pages: across, as the section's
		/// report says (HorizontalPaginationMode): Scale shrinks a layout wider than a page to the
		/// page's width, Mosaic spreads it over pages side by side, broken where the ReportLayoutInfo
		/// starts each page when the view keeps cells whole (CellPageSpanStrategy), else every page
		/// width; and down, every page height.
		/// </summary>
		int IEmbeddedVisualPaginator.Paginate(Size pageSize)
		{
			bool scale = this._section != null && this._section.Report.ReportSettings.HorizontalPaginationMode == HorizontalPaginationMode.Scale;

			// Laid out first at the page's width, the panel extent that the report layout info divides
			// the fields of the cells' layout over.
			this.LayOut(new Size(pageSize.Width, double.PositiveInfinity));

			VirtualizingDataRecordCellPanel cells = Utilities.GetDescendantFromType(this, typeof(VirtualizingDataRecordCellPanel), true) as VirtualizingDataRecordCellPanel;
			FieldLayout fieldLayout = cells != null ? cells.FieldLayout : null;
			ReportLayoutInfo info = null;
			double cellsLeft = 0;

			if (fieldLayout != null && this.CurrentPanel != null && cells.IsDescendantOf(this.CurrentPanel))
			{
				cellsLeft = cells.TransformToAncestor(this).Transform(new Point()).X;
				info = fieldLayout.TemplateDataRecordCache.GetReportLayoutInfoForRecord(null, cells.TransformToAncestor(this.CurrentPanel).Transform(new Point()).X);
			}

			Size size = this.LayOut(new Size(double.PositiveInfinity, double.PositiveInfinity));

			this._pageScale = scale && size.Width > pageSize.Width ? pageSize.Width / size.Width : 1;

			List<double> lefts = new List<double>();
			lefts.Add(0);

			if (scale)
				lefts.Add(size.Width);
			else if (info != null)
			{
				for (int i = 1; i < info.PageCount; i++)
				{
					double left = cellsLeft + fieldLayout.LogicalColumnSizeManager.GetSizeHolder(0, info.GetPageFirstSlot(i)).Size;

					// a field too large for any page starts no page of its own
					if (left > lefts[lefts.Count - 1] && left < size.Width)
						lefts.Add(left);
				}
			}
			else
			{
				for (double left = pageSize.Width; left < size.Width; left += pageSize.Width)
					lefts.Add(left);
			}

			if (lefts[lefts.Count - 1] < size.Width)
				lefts.Add(size.Width);

			double pageHeight = pageSize.Height / this._pageScale;
			this._pageRects.Clear();

			for (double top = 0; top < size.Height; top += pageHeight)
			{
				for (int i = 0; i + 1 < lefts.Count; i++)
					this._pageRects.Add(new Rect(lefts[i], top, lefts[i + 1] - lefts[i], System.Math.Min(pageHeight, size.Height - top)));
			}

			return this._pageRects.Count;
		}

		/// <summary>
		/// Returns a page that draws its part of the laid out control.
		/// </summary>
		Visual IEmbeddedVisualPaginator.GetPage(int pageIndex)
		{
			Rect part = this._pageRects[pageIndex];
			VisualBrush brush = new VisualBrush(this);
			brush.ViewboxUnits = BrushMappingMode.Absolute;
			brush.Viewbox = part;

			DrawingVisual page = new DrawingVisual();

			using (DrawingContext dc = page.RenderOpen())
				dc.DrawRectangle(brush, null, new Rect(0, 0, part.Width * this._pageScale, part.Height * this._pageScale));

			return page;
		}

		// Measures and arranges the control (not in a window) in the size, and returns the size it takes.
		private Size LayOut(Size availableSize)
		{
			this.Measure(availableSize);
			this.Arrange(new Rect(new Size(double.IsInfinity(availableSize.Width) ? this.DesiredSize.Width : availableSize.Width, this.DesiredSize.Height)));
			this.UpdateLayout();

			return this.RenderSize;
		}

		#endregion //IEmbeddedVisualPaginator Members
	}

	#endregion //DataPresenterReportControl Class
}
