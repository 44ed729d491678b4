using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	#region ReportViewBase Class

	/// <summary>
	/// Abstract base for the views of a report (<see cref="DataPresenterBase.ReportView"/>), used by
	/// the <see cref="DataPresenterReportControl"/> that prints or exports a data presenter.
	/// </summary>
	/// <seealso cref="TabularReportView"/>
	public abstract class ReportViewBase : ViewBase
	{
		#region CellPageSpanStrategy

		/// <summary>
		/// Identifies the <see cref="CellPageSpanStrategy"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CellPageSpanStrategyProperty = DependencyProperty.Register("CellPageSpanStrategy",
			typeof(CellPageSpanStrategy), typeof(ReportViewBase), new FrameworkPropertyMetadata(CellPageSpanStrategy.Continue, new PropertyChangedCallback(ViewBase.OnLayoutPropertyChanged)));

		/// <summary>
		/// Returns or sets what happens to a cell that does not fit on the rest of a page.
		/// </summary>
		[Bindable(true)]
		public CellPageSpanStrategy CellPageSpanStrategy
		{
			get { return (CellPageSpanStrategy)this.GetValue(ReportViewBase.CellPageSpanStrategyProperty); }
			set { this.SetValue(ReportViewBase.CellPageSpanStrategyProperty, value); }
		}

		#endregion //CellPageSpanStrategy

		#region ExcludeExpandedState

		/// <summary>
		/// Identifies the <see cref="ExcludeExpandedState"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ExcludeExpandedStateProperty = DependencyProperty.Register("ExcludeExpandedState",
			typeof(bool), typeof(ReportViewBase), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Returns or sets whether the report ignores the expanded state of the records and prints every record expanded.
		/// </summary>
		[Bindable(true)]
		public bool ExcludeExpandedState
		{
			get { return (bool)this.GetValue(ReportViewBase.ExcludeExpandedStateProperty); }
			set { this.SetValue(ReportViewBase.ExcludeExpandedStateProperty, value); }
		}

		#endregion //ExcludeExpandedState

		#region ExcludeRecordVisibility

		/// <summary>
		/// Identifies the <see cref="ExcludeRecordVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ExcludeRecordVisibilityProperty = DependencyProperty.Register("ExcludeRecordVisibility",
			typeof(bool), typeof(ReportViewBase), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Returns or sets whether the report ignores the visibility of the records and prints hidden records too.
		/// </summary>
		[Bindable(true)]
		public bool ExcludeRecordVisibility
		{
			get { return (bool)this.GetValue(ReportViewBase.ExcludeRecordVisibilityProperty); }
			set { this.SetValue(ReportViewBase.ExcludeRecordVisibilityProperty, value); }
		}

		#endregion //ExcludeRecordVisibility

		#region Base class overrides

		// A report is printed, not edited, scrolled or resized by the user.
		internal override bool IsAddNewRecordSupported { get { return false; } }
		internal override bool IsLogicalFieldHeightResizingAllowed { get { return false; } }
		internal override bool IsLogicalFieldWidthResizingAllowed { get { return false; } }
		internal override bool ShouldDisplayRecordSelectors { get { return false; } }
		internal override ScrollBarVisibility HorizontalScrollBarVisibility { get { return ScrollBarVisibility.Hidden; } }
		internal override ScrollBarVisibility VerticalScrollBarVisibility { get { return ScrollBarVisibility.Hidden; } }

		#endregion //Base class overrides
	}

	#endregion //ReportViewBase Class
}
