using System.Windows;
using Infragistics.Silverlight.Timeline;

namespace Infragistics.Silverlight.Drawing
{
    /// <summary>
    /// Base of the mouse tools of a view. On a mouse press the view records the input and asks
    /// each tool whether it can start.
    /// </summary>
    public abstract class Tool
    {
        private readonly XamWebTimeline _view;
        private ToolInput _lastInput;

        /// <summary>
        /// Creates a tool for the given view.
        /// </summary>
        protected Tool(XamWebTimeline view)
        {
            _view = view;
        }

        /// <summary>
        /// Gets the view that the tool works on.
        /// </summary>
        protected XamWebTimeline View
        {
            get { return _view; }
        }

        /// <summary>
        /// Gets the input of the last mouse press.
        /// </summary>
        protected ToolInput LastInput
        {
            get { return _lastInput; }
        }

        /// <summary>
        /// Gets whether the tool can start on the last input.
        /// </summary>
        public abstract bool CanStart();

        /// <summary>
        /// Records a mouse press at the given position on the view's canvas and asks the tool
        /// whether it can start.
        /// </summary>
        internal bool OnMouseDown(Point docMousePosition)
        {
            _lastInput = new ToolInput(docMousePosition);
            return CanStart();
        }
    }

    /// <summary>
    /// A mouse input as a tool sees it.
    /// </summary>
    public class ToolInput
    {
        private readonly Point _docMousePosition;

        internal ToolInput(Point docMousePosition)
        {
            _docMousePosition = docMousePosition;
        }

        /// <summary>
        /// Gets the mouse position on the view's canvas.
        /// </summary>
        public Point DocMousePosition
        {
            get { return _docMousePosition; }
        }
    }
}
