using System.Windows;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Layout
{
	// Built with the data presenter (its only user): the sizes are asked for with the data
	// presenter's LayoutItemSize.

	/// <summary>An item placed by a layout.</summary>
	internal interface ILayoutItem
	{
		Visibility Visibility { get; }
	}

	/// <summary>Where a layout item goes in a grid bag layout: its cells, weights, alignment and margin.</summary>
	internal interface IGridBagConstraint
	{
		int Column { get; }
		int ColumnSpan { get; }
		float ColumnWeight { get; }
		HorizontalAlignment HorizontalAlignment { get; }
		Thickness Margin { get; }
		int Row { get; }
		int RowSpan { get; }
		float RowWeight { get; }
		VerticalAlignment VerticalAlignment { get; }
	}

	/// <summary>Gives a layout its bounds and receives the rectangle of each item it places.</summary>
	internal interface ILayoutContainer
	{
		Rect GetBounds(object containerContext);
		void PositionItem(ILayoutItem item, Rect rect, object containerContext);
	}

	/// <summary>
	/// A layout item with minimum, preferred and maximum sizes; the preferred sizes can be set.
	/// </summary>
	internal abstract class LayoutItem : ILayoutItem
	{
		public abstract double PreferredWidth { get; set; }

		public abstract double PreferredHeight { get; set; }

		public abstract double GetSize(LayoutItemSize size);

		protected abstract Visibility GetVisibility();

		Visibility ILayoutItem.Visibility
		{
			get { return this.GetVisibility(); }
		}
	}
}
