using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Infragistics.Windows.Themes;

namespace Infragistics.Windows.DataPresenter
{
	#region GroupByRecordPresenter Class

	/// <summary>
	/// A control that can be used to display group by records.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// The <b>GroupByRecordPresenter</b> control can be placed on a Window to display a group by record. 
	/// </para>
	/// <para class="note"><b>Note:</b> when display a <b>GroupByRecordPresenter</b> outside the scope of
	/// a <see cref="XamDataGrid"/> the <see cref="RecordPresenter.Record"/> should be
	/// bound to the <see cref="Infragistics.Windows.Controls.SnapshotDataProvider.LastSelectedRecord"/>
	/// property of the <see cref="Infragistics.Windows.Controls.SnapshotDataProvider"/> control, the
	/// <see cref="RecordPresenter.DataProvider"/> property should be set to the <b>SnapshotDataProvider</b>,
	/// and the <see cref="PresenterSettings"/> should be set to a <see cref="FieldLayoutPresenterSettings"/>
	/// instance to provide the <see cref="FieldLayoutSettings"/> and <see cref="FieldLayoutResourceSet"/>.</para> 
	/// <para class="body">
	/// Please note this control is designed to simply render a single group by record. If specific behaviors are needed that it doesn't provide, 
	/// creating a customized version of the <i>GroupByRecordPresenter</i> control is discussed in the 
	/// topic <a href="XamDataGrid_Appearance_And_Behaviors_Overview.html#_Behaviors">Creating Custom Behavior for DataPresenter</a>.
	/// </para>
	/// </remarks>
	/// <seealso cref="RecordPresenter"/>
	/// <seealso cref="FieldLayout"/>
	/// <seealso cref="Field"/>
	/// <seealso cref="FieldLayoutPresenterSettings"/>
	/// <seealso cref="FieldLayoutSettings"/>
	/// <seealso cref="FieldLayoutResourceSet"/>
	public class GroupByRecordPresenter : RecordPresenter
	{
		#region Private Vars

		// Initialize all templates to be supported
		private static bool s_DefaultTemplatesCached = false;
		private static System.Windows.Controls.ControlTemplate s_DefaultTemplate = null;
		private static System.Windows.Controls.ControlTemplate s_DefaultTemplateTabluar = null;
		private static System.Windows.Controls.ControlTemplate s_DefaultTemplateCardView = null;
		#endregion //Private Vars

		#region Constructor
		static GroupByRecordPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupByRecordPresenter), new FrameworkPropertyMetadata(typeof(GroupByRecordPresenter)));
		}
		#endregion //Constructor	

		#region Base Class Overrides

		#region GetDefaultTemplateProperty

		internal override System.Windows.Controls.ControlTemplate GetDefaultTemplateProperty(DependencyProperty templateProperty)
		{
			// The cache is filled only once per process, with the same single-attempt behaviour as
			// the other presenters.
			if (false == GroupByRecordPresenter.s_DefaultTemplatesCached)
			{
				lock (typeof(GroupByRecordPresenter))
				{
					if (false == GroupByRecordPresenter.s_DefaultTemplatesCached)
					{
						GroupByRecordPresenter.s_DefaultTemplatesCached = true;

						Style style = DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.GroupByRecordPresenter;
						if (null != style)
						{
							GroupByRecordPresenter.s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(style, Control.TemplateProperty, true, false) as System.Windows.Controls.ControlTemplate;
							GroupByRecordPresenter.s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle(style, TemplateGridViewProperty, true, false) as System.Windows.Controls.ControlTemplate;
							GroupByRecordPresenter.s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(style, TemplateCardViewProperty, true, false) as System.Windows.Controls.ControlTemplate;
						}
					}
				}
			}

			if (templateProperty == Control.TemplateProperty)
				return GroupByRecordPresenter.s_DefaultTemplate;

			if (templateProperty == TemplateGridViewProperty)
				return GroupByRecordPresenter.s_DefaultTemplateTabluar;

			if (templateProperty == TemplateCardViewProperty)
				return GroupByRecordPresenter.s_DefaultTemplateCardView;

			return null;
		}

		#endregion //GetDefaultTemplateProperty

		#region GetRecordDescriptionOverride

		internal override string GetRecordDescription()
		{
			GroupByRecord groupByRecord = this.Record as GroupByRecord;

			// This uses the description text including summaries. Non-group-by records get null.
			return groupByRecord != null ? groupByRecord.DescriptionWithSummaries : null;
		}
		
		#endregion //GetRecordDescriptionOverride

		#region OnRecordChanged

		/// <summary>
		/// Called when the value of the <see cref="RecordPresenter.Record"/> property is to be changed.
		/// </summary>
		/// <param name="oldRecord">The current value of the <b>Record</b> property.</param>
		/// <param name="newRecord">The new value of the <b>Record</b> property.</param>
		protected override void OnRecordChanged(Record oldRecord, Record newRecord)
		{
			base.OnRecordChanged(oldRecord, newRecord);

			// Summary cell display depends on the record and its layout, so it is recomputed for
			// every new record, including null.
			this.UpdateShouldDisplaySummaries();
		}
		#endregion //OnRecordChanged	
    
		#endregion //Base Class Overrides	

		#region Properties

		#region Public

		#region ShouldDisplaySummaryCells

		/// <summary>
		/// This defaults to false so that summary cells stay hidden until a qualifying record is
		/// assigned.
		/// </summary>
		private static readonly DependencyPropertyKey ShouldDisplaySummaryCellsPropertyKey =
			DependencyProperty.RegisterReadOnly("ShouldDisplaySummaryCells", typeof(bool), typeof(GroupByRecordPresenter), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Identifies the <see cref="ShouldDisplaySummaryCells"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ShouldDisplaySummaryCellsProperty =
			GroupByRecordPresenter.ShouldDisplaySummaryCellsPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns whether the summary cells should be displayed (read-only)
		/// </summary>
		[Bindable(true)]
		[ReadOnly(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShouldDisplaySummaryCells
		{
			get
			{
				return (bool)GetValue(GroupByRecordPresenter.ShouldDisplaySummaryCellsProperty);
			}
		}

		#endregion //ShouldDisplaySummaryCells
  
		#endregion //Public

		#endregion //Properties

		#region Methods

		#region Internal

		#region UpdateShouldDisplaySummaries

		/// <summary>
		/// This is true only when the layout places summary cells below the description and the
		/// record actually has summary results.
		/// </summary>
		internal void UpdateShouldDisplaySummaries()
		{
			GroupByRecord record = this.Record as GroupByRecord;

			// if we don't have a record or a field layout then force this value back to false
			FieldLayout fl = record != null ? record.FieldLayout : null;
			// A missing record or layout resolves to Default. Default does not match the
			// below-description mode, so the value becomes false.
			GroupBySummaryDisplayMode displayMode = fl != null ? fl.GroupBySummaryDisplayModeResolved : GroupBySummaryDisplayMode.Default;

			// if we aren't going to display the cells below the description then we are done.
			bool value = GroupBySummaryDisplayMode.SummaryCellsAlwaysBelowDescription == displayMode;
			
			if (value)
			{
				// A qualifying mode with no summary results still hides the cells, so no empty
				// summary row is shown.
				value = record != null && record.HasSummaryResults();
			}

			this.SetValue(ShouldDisplaySummaryCellsPropertyKey, value);
		}
		#endregion //UpdateShouldDisplaySummaries

		#endregion //Internal	

		#endregion //Methods
	}

	#endregion //GroupByRecordPresenter Class
}
