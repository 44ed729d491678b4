using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Infragistics.Windows.Reporting
{
	/// <summary>
	/// Implemented by a visual that paginates its content when it is embedded in a report.
	/// </summary>
	public interface IEmbeddedVisualPaginator
	{
		/// <summary>Returns or sets the report section the paginator prints in.</summary>
		ReportSection Section { get; set; }

		/// <summary>Lays the content out for pages of <paramref name="pageSize"/> and returns the number of pages.</summary>
		int Paginate(Size pageSize);

		/// <summary>Returns the visual of the page at <paramref name="pageIndex"/>, as laid out by the last <see cref="Paginate"/>.</summary>
		Visual GetPage(int pageIndex);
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
		private List<ReportSection> _sections = new List<ReportSection>();

		/// <summary>
		/// Returns the sections of the report, printed one after the other.
		/// </summary>
		public IList<ReportSection> Sections
		{
			get { return this._sections; }
		}

		/// <summary>
		/// Returns a paginator whose pages, of <paramref name="pageSize"/>, are those of the sections in turn.
		/// </summary>
		public DocumentPaginator CreatePaginator(Size pageSize)
		{
			return new ReportPaginator(this, pageSize);
		}

		/// <summary>
		/// Prints the report on the printer, and with the page size, that the user picks in the print
		/// dialog; returns false when the user cancels.
		/// </summary>
		public bool Print()
		{
			PrintDialog dialog = new PrintDialog();

			if (dialog.ShowDialog() != true)
				return false;

			dialog.PrintDocument(this.CreatePaginator(new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight)), string.Empty);
			return true;
		}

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
		private Visual _visual;
		private IEmbeddedVisualPaginator _paginator;

		/// <summary>
		/// Initializes a section of <paramref name="report"/>.
		/// </summary>
		public ReportSection(Report report)
		{
			this._report = report;
		}

		/// <summary>
		/// Initializes a section of <paramref name="report"/> printed from <paramref name="visual"/>. A
		/// visual that is an <see cref="IEmbeddedVisualPaginatorFactory"/> is printed by the paginator
		/// it creates; any other is printed on one page, scaled down to the page when larger.
		/// </summary>
		public ReportSection(Report report, Visual visual) : this(report)
		{
			this._visual = visual;

			IEmbeddedVisualPaginatorFactory factory = visual as IEmbeddedVisualPaginatorFactory;

			if (factory != null)
			{
				this._paginator = factory.Create();
				this._paginator.Section = this;
			}
		}

		/// <summary>
		/// Returns the report the section belongs to.
		/// </summary>
		public Report Report
		{
			get { return this._report; }
		}

		// Lays the section out for pages of the size and returns its number of pages.
		internal int Paginate(Size pageSize)
		{
			return this._paginator != null ? this._paginator.Paginate(pageSize) : 1;
		}

		// The visual of the section's page at the index.
		internal Visual GetPage(int pageIndex, Size pageSize)
		{
			if (this._paginator != null)
				return this._paginator.GetPage(pageIndex);

			Rect bounds = VisualTreeHelper.GetDescendantBounds(this._visual);
			double scale = Math.Min(1, Math.Min(pageSize.Width / bounds.Width, pageSize.Height / bounds.Height));
			VisualBrush brush = new VisualBrush(this._visual);
			DrawingVisual page = new DrawingVisual();

			using (DrawingContext dc = page.RenderOpen())
				dc.DrawRectangle(brush, null, new Rect(0, 0, bounds.Width * scale, bounds.Height * scale));

			return page;
		}
	}

	/// <summary>
	/// The paginator of a <see cref="Report"/>: the pages of its sections, in turn.
	/// </summary>
	internal class ReportPaginator : DocumentPaginator
	{
		private Report _report;
		private Size _pageSize;
		private List<int> _sectionPageCounts;

		internal ReportPaginator(Report report, Size pageSize)
		{
			this._report = report;
			this._pageSize = pageSize;
		}

		// Lays the sections out for the page size the first time the pages are asked for.
		private List<int> SectionPageCounts
		{
			get
			{
				if (this._sectionPageCounts == null)
				{
					this._sectionPageCounts = new List<int>();

					foreach (ReportSection section in this._report.Sections)
						this._sectionPageCounts.Add(section.Paginate(this._pageSize));
				}

				return this._sectionPageCounts;
			}
		}

		public override DocumentPage GetPage(int pageNumber)
		{
			List<int> counts = this.SectionPageCounts;

			for (int i = 0; i < counts.Count; i++)
			{
				if (pageNumber < counts[i])
				{
					Visual page = this._report.Sections[i].GetPage(pageNumber, this._pageSize);
					return new DocumentPage(page, this._pageSize, new Rect(this._pageSize), new Rect(this._pageSize));
				}

				pageNumber -= counts[i];
			}

			return DocumentPage.Missing;
		}

		// The page count is worked out at once, when it is first asked for.
		public override bool IsPageCountValid
		{
			get { return true; }
		}

		public override int PageCount
		{
			get
			{
				int count = 0;

				foreach (int sectionCount in this.SectionPageCounts)
					count += sectionCount;

				return count;
			}
		}

		public override Size PageSize
		{
			get { return this._pageSize; }
			set
			{
				this._pageSize = value;
				this._sectionPageCounts = null;
			}
		}

		public override IDocumentPaginatorSource Source
		{
			get { return null; }
		}
	}
}
