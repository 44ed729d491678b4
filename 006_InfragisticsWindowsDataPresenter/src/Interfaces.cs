using System;
using System.Collections;
using Infragistics.Windows.Layout;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region ICellPanelLayoutItem Interface
	/// <summary>
	/// Lets a layout item track which record cell panel currently hosts it; the setter allows it to
	/// be moved between panels.
	/// </summary>
	internal interface ICellPanelLayoutItem
	{
		VirtualizingDataRecordCellPanel CurrentPanel { get; set; }
	}
	#endregion // ICellPanelLayoutItem Interface

	#region IGroupByEvaluator Interface
	/// <summary>
	/// Provides custom grouping logic for group-by records.
	/// </summary>
	public interface IGroupByEvaluator
	{
		/// <summary>
		/// Returns the value used to group the specified record.
		/// </summary>
		object GetGroupByValue( GroupByRecord groupByRecord, DataRecord record );

		/// <summary>
		/// Returns whether the specified record belongs to the group.
		/// </summary>
		bool DoesGroupContainRecord( GroupByRecord groupByRecord, DataRecord record );

		/// <summary>
		/// Returns the comparer used to sort the records.
		/// </summary>
		IComparer SortComparer { get; }
	}
	#endregion // IGroupByEvaluator Interface

	#region IRecordPresenterContainer Interface
	/// <summary>
	/// Implemented by elements that contain a <see cref="RecordPresenter"/>.
	/// </summary>
	public interface IRecordPresenterContainer
	{
		/// <summary>
		/// Returns the contained record presenter.
		/// </summary>
		RecordPresenter RecordPresenter { get; }
	}
	#endregion // IRecordPresenterContainer Interface

	#region IViewPanel Interface
	/// <summary>
	/// Implemented by panels that display records for a view.
	/// </summary>
	public interface IViewPanel
	{
		/// <summary>
		/// Returns the record to navigate to from the current record.
		/// </summary>
		Record GetNavigationTargetRecord( Record currentRecord, PanelNavigationDirection navigationDirection, ISelectionHost selectionHost, bool shiftKeyDown, bool ctlKeyDown, PanelSiblingNavigationStyle siblingNavigationStyle, Type restrictToRecordType );

		/// <summary>
		/// Makes sure the specified record is visible.
		/// </summary>
		bool EnsureRecordIsVisible( Record record );

		/// <summary>
		/// Makes sure the specified cell is visible.
		/// </summary>
		bool EnsureCellIsVisible( Cell cell );

		/// <summary>
		/// Scrolls the panel.
		/// </summary>
		void Scroll( PanelNavigationScrollType scrollType );

		/// <summary>
		/// Called when the active record has changed.
		/// </summary>
		void OnActiveRecordChanged( Record record );

		/// <summary>
		/// Called when the selected items have changed.
		/// </summary>
		void OnSelectedItemsChanged( );

		/// <summary>
		/// Returns the first displayed record of the specified type.
		/// </summary>
		Record GetFirstDisplayedRecord( Type recordType );

		/// <summary>
		/// Returns the last displayed record of the specified type.
		/// </summary>
		Record GetLastDisplayedRecord( Type recordType );

		/// <summary>
		/// Returns the first overall record of the specified type.
		/// </summary>
		Record GetFirstOverallRecord( Type recordType );

		/// <summary>
		/// Returns the last overall record of the specified type.
		/// </summary>
		Record GetLastOverallRecord( Type recordType );

		/// <summary>
		/// Returns the layout style of the panel.
		/// </summary>
		PanelLayoutStyle LayoutStyle { get; }
	}
	#endregion // IViewPanel Interface

	#region IViewPanelInfo Interface
	/// <summary>
	/// Provides scrolling information to view panels.
	/// </summary>
	public interface IViewPanelInfo
	{
		/// <summary>
		/// Returns the overall scroll count.
		/// </summary>
		int OverallScrollCount { get; }

		/// <summary>
		/// Returns or sets the overall scroll position.
		/// </summary>
		int OverallScrollPosition { get; set; }

		/// <summary>
		/// Returns the overall scroll position of the specified record.
		/// </summary>
		int GetOverallScrollPositionForRecord( Record record );

		/// <summary>
		/// Returns the record at the specified overall scroll position.
		/// </summary>
		Record GetRecordAtOverallScrollPosition( int scrollPosition );

		/// <summary>
		/// Returns whether scrolling is allowed.
		/// </summary>
		bool IsOkToScroll( );

		/// <summary>
		/// Called when the records in view have changed.
		/// </summary>
		void OnRecordsInViewChanged( );
	}
	#endregion // IViewPanelInfo Interface

	#region IWrapperLayoutItem Interface
	/// <summary>
	/// A null value for ExplicitWidth or ExplicitHeight means no explicit size is set for that
	/// dimension.
	/// </summary>
	internal interface IWrapperLayoutItem
	{
		ILayoutItem InnerLayoutItem { get; }
		double? ExplicitWidth { get; set; }
		double? ExplicitHeight { get; set; }
	}
	#endregion // IWrapperLayoutItem Interface
}
