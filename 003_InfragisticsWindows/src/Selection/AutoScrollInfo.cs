/*
 * Holds which ways a selection host may scroll, fixed at construction; the selection controller's
 * auto-scroll timer reads these flags on each tick and scrolls only toward an edge the mouse is
 * past whose flag is true.
 */
namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// The directions in which a selection host can scroll while an item is dragged over its edges.
	/// </summary>
	public class AutoScrollInfo
	{
		private ISelectionHost _selectionHost;
		private bool _canScrollDown;
		private bool _canScrollLeft;
		private bool _canScrollRight;
		private bool _canScrollUp;

		/// <summary>
		/// The flags come in the order down, left, right, up, so swapping two arguments lets the
		/// wrong edge scroll without any error.
		/// </summary>
		public AutoScrollInfo(ISelectionHost selectionHost, bool canScrollDown, bool canScrollLeft, bool canScrollRight, bool canScrollUp)
		{
			this._selectionHost = selectionHost;
			this._canScrollDown = canScrollDown;
			this._canScrollLeft = canScrollLeft;
			this._canScrollRight = canScrollRight;
			this._canScrollUp = canScrollUp;
		}

		public ISelectionHost SelectionHost { get { return this._selectionHost; } }
		public bool CanScrollDown { get { return this._canScrollDown; } }
		public bool CanScrollLeft { get { return this._canScrollLeft; } }
		public bool CanScrollRight { get { return this._canScrollRight; } }
		public bool CanScrollUp { get { return this._canScrollUp; } }
	}
}
