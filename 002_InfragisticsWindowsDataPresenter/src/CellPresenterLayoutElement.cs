using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Automation.Peers.DataPresenter;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// An element that participates in the layout of the cell contents, drawing both the label (e.g. header) and the cell value presenter.
	/// </summary>
	/// <remarks>
	/// <para class="body"> 
	/// A <b>CellPresenterLayoutElement</b> is an element that is used in the layout of a <see cref="CellPresenter"/>. It draws the two elements that 
	/// make up the <see cref="CellPresenter"/>'s content, the <see cref="CellValuePresenter"/> 
	/// (which displays the actual value of the cell) and the <see cref="LabelPresenter"/> (which draws the label).
	/// </para>
	/// </remarks>
	public sealed class CellPresenterLayoutElement : CellPresenterLayoutElementBase
	{
		#region Member Vars

		private CellPresenter _cachedParentCellPresenter;

		#endregion //Member Vars

		#region Constructors

		/// <summary>
		/// Initializes a new <see cref="CellPresenterLayoutElement"/>
		/// </summary>
		public CellPresenterLayoutElement()
		{
		}

		#endregion //Constructors

		#region Base Class Overrides

		#region CreateCellValuePresenter

		/// <summary>
		/// Reuses the old element when it is a CellValuePresenter and retargets it to this Field if
		/// needed; a new one is built only when the old element is of another type.
		/// </summary>
		internal override FrameworkElement CreateCellValuePresenter(FrameworkElement oldElem)
		{
			CellValuePresenter ret = oldElem as CellValuePresenter;
			Field field = this.Field;

			if (null == ret ||
				ret.Field != field)
			{
				if (null == ret)
					ret = new CellValuePresenter();

				ret.Field = field;
			}

			return ret;
		}

		#endregion //CreateCellValuePresenter

		#region CreateLabelPresenter

		internal static LabelPresenter CreateLabelPresenter(FrameworkElement oldElem, Field field)
		{
			LabelPresenter ret = oldElem as LabelPresenter;

			if (null == ret ||
				ret.Field != field)
			{
				// Unlike the value presenter, a LabelPresenter bound to a different field is
				// replaced rather than retargeted, and the old one is not released here.
				ret = new LabelPresenter();
				ret.Field = field;
			}

			return ret;
		}

		internal override FrameworkElement CreateLabelPresenter(FrameworkElement oldElem)
		{
			return CreateLabelPresenter(oldElem, this.Field);
		}

		#endregion //CreateLabelPresenter

		#region GetFieldAndRecordForCaching

		internal override void GetFieldAndRecordForCaching(out Field field, out Record record)
		{
			// The parent lookup is cached once it succeeds and never refreshed; while no
			// CellPresenter ancestor is found, the search runs again on every call.
			if (_cachedParentCellPresenter == null)
			{
				_cachedParentCellPresenter =
					Utilities.GetAncestorFromType(this, typeof(CellPresenter), false, null, typeof(RecordListControl))
					as CellPresenter;
			}

			// The field comes from the parent CellPresenter, not from this.Field, and is null when
			// no such ancestor was found.
			field = _cachedParentCellPresenter != null ? _cachedParentCellPresenter.Field : null;
			// Null when the DataContext is not a Record.
			record = this.DataContext as Record;
		}

		#endregion //GetFieldAndRecordForCaching

		#region ReleaseCellValuePresenter

		internal override void ReleaseCellValuePresenter(FrameworkElement cellValuePresenter)
		{
			// The element is detached from both trees before it goes back to the field, so it has
			// no parent when reused; WPF refuses to add a visual that already has a parent.
			this.RemoveLogicalChild(cellValuePresenter);
			this.RemoveVisualChild(cellValuePresenter);

			CellValuePresenter cvp = cellValuePresenter as CellValuePresenter;
			Field field = this.Field;

			// Only CellValuePresenters return to the field's pool; any other element is just
			// detached.
			if (null != field && null != cvp)
				field.ReleaseCellValuePresenter(cvp);
		}

		#endregion //ReleaseCellValuePresenter

		#region ReleaseLabelPresenter

		/// <summary>
		/// Static so the summary layout element can share the same release rule.
		/// </summary>
		internal static void ReleaseLabelPresenter(FrameworkElement labelPresenter, Field field)
		{
			LabelPresenter lp = labelPresenter as LabelPresenter;

			if (null != field && null != lp)
				field.ReleaseLabelPresenter(lp);
		}

		internal override void ReleaseLabelPresenter(FrameworkElement labelPresenter)
		{
			this.RemoveLogicalChild(labelPresenter);
			this.RemoveVisualChild(labelPresenter);

			ReleaseLabelPresenter(labelPresenter, this.Field);
		}

		#endregion //ReleaseLabelPresenter

		#endregion //Base Class Overrides

		#region Properties

		#region CellValuePresenter

		internal CellValuePresenter CellValuePresenter
		{
			get
			{
				return base.CellValuePresenter as CellValuePresenter;
			}
		}

		#endregion //CellValuePresenter

		#region LabelPresenter

		internal LabelPresenter LabelPresenter
		{
			get
			{
				return base.LabelPresenter as LabelPresenter;
			}
		}

		#endregion //LabelPresenter

		#endregion //Properties
	}

	/// <summary>
	/// An element that participates in the layout of the summary cell contents, drawing both the label (e.g. header) and the summary value presenter.
	/// </summary>
	/// <remarks>
	/// <para class="body"> 
	/// A <b>SummaryCellPresenterLayoutElement</b> is an element that is used in the layout of a <see cref="SummaryCellPresenter"/>. It draws the two elements that 
	/// make up the <see cref="SummaryCellPresenter"/>'s content, the <see cref="SummaryResultsPresenter"/> 
	/// (which displays the actual value of the cell) and the <see cref="LabelPresenter"/> (which draws the label).
	/// </para>
	/// </remarks>
	public sealed class SummaryCellPresenterLayoutElement : CellPresenterLayoutElementBase
	{
		#region Member Vars

		private SummaryCellPresenter _cachedParentCellPresenter;

		/// <summary>
		/// Initializes a new <see cref="SummaryCellPresenterLayoutElement"/>
		/// </summary>
		public SummaryCellPresenterLayoutElement()
			: base()
		{
		}

		#endregion //Constructors 

		#region Base Class Overrides

		/// <summary>
		/// Any SummaryResultsPresenter is reused regardless of field, but its SummaryResults are
		/// recomputed on every call; they are null when the Record is not a SummaryRecord.
		/// </summary>
		internal override FrameworkElement CreateCellValuePresenter(FrameworkElement oldElem)
		{
			SummaryResultsPresenter ret = oldElem as SummaryResultsPresenter;

			if (null == ret)
			{
				ret = new SummaryResultsPresenter();
			}

			SummaryRecord record = this.Record as SummaryRecord;
			ret.SummaryResults = null == record ? null : record.GetFixedSummaryResults(this.Field, true);

			return ret;
		}

		internal override FrameworkElement CreateLabelPresenter(FrameworkElement oldElem)
		{
			return CellPresenterLayoutElement.CreateLabelPresenter(oldElem, this.Field);
		}

		internal override double GetExtent(bool label, bool width)
		{
			// The summary value part reports no height extent (NaN); every other label and width
			// combination defers to the base.
			if (!label && !width)
				return double.NaN;

			return base.GetExtent(label, width);
		}

		internal override void GetFieldAndRecordForCaching(out Field field, out Record record)
		{
			if (_cachedParentCellPresenter == null)
			{
				_cachedParentCellPresenter =
					Utilities.GetAncestorFromType(this, typeof(SummaryCellPresenter), false, null, typeof(RecordListControl))
					as SummaryCellPresenter;
			}

			field = _cachedParentCellPresenter != null ? _cachedParentCellPresenter.Field : null;
			record = this.DataContext as Record;
		}

		/// <summary>
		/// Summary value presenters are only detached, never pooled with the field.
		/// </summary>
		internal override void ReleaseCellValuePresenter(FrameworkElement cellValuePresenter)
		{
			this.RemoveLogicalChild(cellValuePresenter);
			this.RemoveVisualChild(cellValuePresenter);
		}

		internal override void ReleaseLabelPresenter(FrameworkElement labelPresenter)
		{
			this.RemoveLogicalChild(labelPresenter);
			this.RemoveVisualChild(labelPresenter);

			CellPresenterLayoutElement.ReleaseLabelPresenter(labelPresenter, this.Field);
		}

		#endregion //Base Class Overrides
	}
}
