namespace Infragistics.Windows.Reporting
{
	/// <summary>
	/// Implemented by a visual that paginates its content when it is embedded in a report.
	/// </summary>
	public interface IEmbeddedVisualPaginator
	{
	}

	/// <summary>
	/// Implemented by a control that supplies the paginator used when it is embedded in a report.
	/// </summary>
	public interface IEmbeddedVisualPaginatorFactory
	{
		/// <summary>Creates the paginator of the control.</summary>
		IEmbeddedVisualPaginator Create();
	}

	/// <summary>
	/// How content wider than a page is printed.
	/// </summary>
	public enum HorizontalPaginationMode
	{
		/// <summary>The content is spread over as many pages across as it needs.</summary>
		Mosaic,

		/// <summary>The content is scaled to the width of one page.</summary>
		Scale
	}

	/// <summary>
	/// The settings of a report.
	/// </summary>
	public class ReportSettings
	{
		private HorizontalPaginationMode _horizontalPaginationMode;

		/// <summary>
		/// Gets or sets how content wider than a page is printed.
		/// </summary>
		public HorizontalPaginationMode HorizontalPaginationMode
		{
			get { return this._horizontalPaginationMode; }
			set { this._horizontalPaginationMode = value; }
		}
	}

	/// <summary>
	/// A report: the sections printed together, with their settings.
	/// </summary>
	public class Report
	{
		private ReportSettings _reportSettings = new ReportSettings();

		/// <summary>
		/// Returns the settings of the report.
		/// </summary>
		public ReportSettings ReportSettings
		{
			get { return this._reportSettings; }
		}
	}

	/// <summary>
	/// A part of a report, printed from one visual.
	/// </summary>
	public class ReportSection
	{
		private Report _report;

		/// <summary>
		/// Initializes a section of <paramref name="report"/>.
		/// </summary>
		public ReportSection(Report report)
		{
			this._report = report;
		}

		/// <summary>
		/// Returns the report the section belongs to.
		/// </summary>
		public Report Report
		{
			get { return this._report; }
		}
	}
}
