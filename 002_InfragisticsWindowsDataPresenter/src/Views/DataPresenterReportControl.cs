using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Infragistics.Windows.DataPresenter.Events;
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
	}

	#endregion //DataPresenterReportControl Class
}
