using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Windows.Scrolling
{
	/// <summary>
	/// A control whose scroll panel can defer scrolling while a scroll bar thumb is dragged.
	/// </summary>
	public interface IDeferredScrollHost
	{
		IDeferredScrollPanel ScrollPanel { get; }
	}

	/// <summary>
	/// A panel that keeps its offset while a thumb is dragged and applies it when the drag ends.
	/// </summary>
	public interface IDeferredScrollPanel
	{
		bool SupportsDeferredScrolling(Orientation scrollBarOrientation, ScrollViewer scrollViewer);
		void OnThumbDragStart(Thumb thumb, Orientation scrollBarOrientation);
		void OnThumbDragComplete(bool cancelled);
	}
}
