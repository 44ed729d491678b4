using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	#region TabularReportView Class

	/// <summary>
	/// A report view that prints the records as a table, one record under the other, with the
	/// field labels in a header.
	/// </summary>
	public class TabularReportView : ReportViewBase
	{
		#region LevelIndentation

		/// <summary>
		/// Identifies the <see cref="LevelIndentation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LevelIndentationProperty = DependencyProperty.Register("LevelIndentation",
			typeof(double), typeof(TabularReportView), new FrameworkPropertyMetadata(10d, new PropertyChangedCallback(ViewBase.OnLayoutPropertyChanged)));

		/// <summary>
		/// Returns or sets the indentation of each nesting level of the records, from which the
		/// report estimates where the cells of a nested record start on a page.
		/// </summary>
		[Bindable(true)]
		public double LevelIndentation
		{
			get { return (double)this.GetValue(TabularReportView.LevelIndentationProperty); }
			set { this.SetValue(TabularReportView.LevelIndentationProperty, value); }
		}

		#endregion //LevelIndentation

		#region Base class overrides

		internal override Type ItemsPanelType { get { return typeof(GridViewPanel); } }

		internal override FieldLayoutTemplateGenerator GetFieldLayoutTemplateGenerator(FieldLayout fieldLayout)
		{
			return new HeaderedGridViewFieldLayoutTemplateGenerator(fieldLayout, Orientation.Vertical);
		}

		internal override bool HasLogicalOrientation { get { return true; } }

		#endregion //Base class overrides
	}

	#endregion //TabularReportView Class
}
