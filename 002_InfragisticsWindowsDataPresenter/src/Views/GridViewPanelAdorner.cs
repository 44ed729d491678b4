using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Adorner of a root <see cref="GridViewPanel"/> that shows the separate header (the field
	/// labels) of the records at the top of the panel; the panel leaves the header's extent free
	/// in front of its records. The header scrolls with the panel across the orientation.
	/// </summary>
	internal class GridViewPanelAdorner : Adorner
	{
		#region Member Variables

		private GridViewPanel _panel;
		private RecordPresenter _headerPresenter;
		private bool _isVertical;
		private double _offset;

		#endregion //Member Variables

		#region Constructor

		internal GridViewPanelAdorner(GridViewPanel panel)
			: base(panel)
		{
			this._panel = panel;
			this.ClipToBounds = true;
		}

		#endregion //Constructor

		#region Methods

		/// <summary>
		/// Shows the header of the record's field layout, measured within the constraint, at the
		/// offset across the orientation, and returns its size.
		/// </summary>
		internal Size CreateAndMeasureHeaderRecordPresenter(Record record, Size constraint, bool isVertical, double offset)
		{
			if (this._headerPresenter != null && this._headerPresenter.FieldLayout != record.FieldLayout)
				this.ClearHeaderRecordPresenters();

			if (this._headerPresenter == null)
			{
				this._headerPresenter = record.CreateRecordPresenter();

				// The panel is the logical parent, so the header inherits and finds resources as its records do.
				this._panel.AddLogicalChildInternal(this._headerPresenter);
				this.AddVisualChild(this._headerPresenter);
			}

			if (this._headerPresenter.Record != record)
				this._headerPresenter.PrepareContainerForItem(record, true);

			this._isVertical = isVertical;
			this._offset = offset;

			this._headerPresenter.Measure(constraint);
			this.InvalidateArrange();

			return this._headerPresenter.DesiredSize;
		}

		/// <summary>
		/// Removes the header.
		/// </summary>
		internal void ClearHeaderRecordPresenters()
		{
			if (this._headerPresenter == null)
				return;

			this.RemoveVisualChild(this._headerPresenter);
			this._panel.RemoveLogicalChildInternal(this._headerPresenter);
			this._headerPresenter = null;
		}

		#endregion //Methods

		#region Base class overrides

		protected override int VisualChildrenCount
		{
			get { return this._headerPresenter != null ? 1 : 0; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return this._headerPresenter;
		}

		/// <summary>
		/// The header was measured by the panel; the adorner covers the panel.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			return this.AdornedElement.RenderSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (this._headerPresenter != null)
			{
				Point location = this._isVertical ? new Point(this._offset, 0) : new Point(0, this._offset);
				this._headerPresenter.Arrange(new Rect(location, this._headerPresenter.DesiredSize));
			}

			return finalSize;
		}

		#endregion //Base class overrides
	}
}
