using System.Windows;
using System.Windows.Input;

namespace Infragistics.Windows.Resizing
{
	/// <summary>
	/// A control whose elements can be resized with the mouse; its <see cref="ResizeController"/>
	/// finds the resizable edges and asks the host to resize.
	/// </summary>
	public interface IResizeHost
	{
		ResizeController Controller { get; }
		FrameworkElement RootElement { get; }

		void AddResizerBar(FrameworkElement resizerBar);
		void RemoveResizerBar(FrameworkElement resizerBar);
		bool CanResize(FrameworkElement resizableItem, bool resizeInXAxis);
		FrameworkElement GetResizeAreaForItem(FrameworkElement resizableItem);
		Cursor GetResizeCursor(FrameworkElement resizableItem, bool resizeInXAxis, Cursor cursor);
		void InitializeResizeConstraints(FrameworkElement resizeArea, FrameworkElement resizableItem, ResizeConstraints constraints);
		void Resize(FrameworkElement resizableItem, bool resizeInXAxis, double delta);
	}

	/// <summary>
	/// An element that can be resized; the context tells the host what it stands for.
	/// </summary>
	public interface IResizableElement
	{
		object ResizeContext { get; }
	}

	/// <summary>
	/// Settings of one resize operation, filled in by the host when it starts.
	/// </summary>
	public class ResizeConstraints
	{
		private bool _resizeWhileDragging;

		/// <summary>True to resize while the mouse moves, false to resize when it is released.</summary>
		public bool ResizeWhileDragging
		{
			get { return this._resizeWhileDragging; }
			set { this._resizeWhileDragging = value; }
		}
	}
}
