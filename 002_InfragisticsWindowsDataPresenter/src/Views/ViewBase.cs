using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
	#region ViewBase Class

	/// <summary>
	/// Abstract base for the views of a <see cref="DataPresenterBase"/>: a view names the panel that
	/// lays out the records, creates the template generator of each <see cref="FieldLayout"/> and
	/// supplies the defaults and capabilities that the presenter resolves its settings against.
	/// </summary>
	/// <seealso cref="GridView"/>
	/// <seealso cref="CarouselView"/>
	/// <seealso cref="ReportViewBase"/>
	public abstract class ViewBase : DependencyObject
	{
		#region Abstract members

		/// <summary>
		/// Returns the type of the panel that the records are laid out in (a concrete Panel).
		/// </summary>
		internal abstract Type ItemsPanelType { get; }

		/// <summary>
		/// Creates the template generator for the specified field layout.
		/// </summary>
		internal abstract FieldLayoutTemplateGenerator GetFieldLayoutTemplateGenerator(FieldLayout fieldLayout);

		#endregion //Abstract members

		#region Capabilities and defaults

		// Each view overrides only what differs from these base values.

		internal virtual bool HasLogicalOrientation { get { return false; } }
		internal virtual Orientation LogicalOrientation { get { return Orientation.Vertical; } }

		internal virtual bool IsAddNewRecordSupported { get { return true; } }
		internal virtual bool IsAutoFitHeightSupported { get { return true; } }
		internal virtual bool IsAutoFitWidthSupported { get { return true; } }
		internal virtual bool IsFixedRecordsSupported { get { return false; } }
		internal virtual bool IsGroupBySupported { get { return true; } }
		internal virtual bool IsLogicalFieldHeightResizingAllowed { get { return true; } }
		internal virtual bool IsLogicalFieldWidthResizingAllowed { get { return true; } }
		internal virtual bool IsNestedPanelsSupported { get { return true; } }
		internal virtual bool IsSummaryRecordSupported { get { return true; } }
		internal virtual bool ShouldDisplayRecordSelectors { get { return true; } }
		internal virtual DataDisplayMode SupportedDataDisplayMode { get { return DataDisplayMode.Hierarchical; } }

		/// <summary>
		/// True when each record is fitted into its own container of type <see cref="RecordPresenterContainerType"/>.
		/// </summary>
		internal virtual bool AutoFitToRecord { get { return false; } }
		internal virtual Type RecordPresenterContainerType { get { return null; } }

		internal virtual bool DefaultAutoFit { get { return false; } }
		internal virtual AutoArrangeCells DefaultAutoArrangeCells { get { return AutoArrangeCells.Default; } }
		internal virtual CellClickAction DefaultCellClickAction { get { return CellClickAction.Default; } }
		internal virtual DataRecordSizingMode DefaultDataRecordSizingMode { get { return DataRecordSizingMode.Default; } }
		internal virtual LabelClickAction DefaultLabelClickAction { get { return LabelClickAction.Default; } }
		internal virtual LabelLocation DefaultLabelLocation { get { return LabelLocation.Default; } }

		internal virtual ScrollBarVisibility HorizontalScrollBarVisibility { get { return ScrollBarVisibility.Auto; } }
		internal virtual ScrollBarVisibility VerticalScrollBarVisibility { get { return ScrollBarVisibility.Auto; } }

		#endregion //Capabilities and defaults

		#region SetBinding

		/// <summary>
		/// Binds a property of this view (e.g. its view settings) to a source.
		/// </summary>
		public BindingExpressionBase SetBinding(DependencyProperty dp, BindingBase binding)
		{
			return BindingOperations.SetBinding(this, dp, binding);
		}

		#endregion //SetBinding

		#region ViewStateChanged

		/// <summary>
		/// Raised when a change to the view requires the presenter to regenerate its field layouts,
		/// or to re-measure, re-arrange or re-render.
		/// </summary>
		public event EventHandler<ViewStateChangedEventArgs> ViewStateChanged;

		/// <summary>
		/// Raises the <see cref="ViewStateChanged"/> event.
		/// </summary>
		protected void RaiseViewStateChanged(ViewStateChangedAction action)
		{
			EventHandler<ViewStateChangedEventArgs> handler = this.ViewStateChanged;

			if (handler != null)
				handler(this, new ViewStateChangedEventArgs(action));
		}

		/// <summary>
		/// Property changed callback for view properties whose change affects the layout of the records.
		/// </summary>
		internal static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ViewBase)d).RaiseViewStateChanged(ViewStateChangedAction.InvalidateMeasure);
		}

		#endregion //ViewStateChanged
	}

	#endregion //ViewBase Class
}
