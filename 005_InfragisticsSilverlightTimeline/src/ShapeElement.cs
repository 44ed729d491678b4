using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Silverlight.Drawing
{
    /// <summary>
    /// Wraps an element placed on a Canvas, to position and measure it.
    /// </summary>
    public class ShapeElement
    {
        private readonly FrameworkElement _frameworkElement;

        /// <summary>
        /// Creates a shape element for the given element.
        /// </summary>
        public ShapeElement(FrameworkElement frameworkElement)
        {
            _frameworkElement = frameworkElement;
        }

        /// <summary>
        /// Gets the wrapped element.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get { return _frameworkElement; }
        }

        /// <summary>
        /// Gets or sets the left edge on the canvas.
        /// </summary>
        public double Left
        {
            get { return Canvas.GetLeft(_frameworkElement); }
            set { Canvas.SetLeft(_frameworkElement, value); }
        }

        /// <summary>
        /// Gets or sets the top edge on the canvas.
        /// </summary>
        public double Top
        {
            get { return Canvas.GetTop(_frameworkElement); }
            set { Canvas.SetTop(_frameworkElement, value); }
        }

        /// <summary>
        /// Gets the right edge on the canvas.
        /// </summary>
        public double Right
        {
            get { return Left + Width; }
        }

        /// <summary>
        /// Gets the width: the set one, else the laid-out one.
        /// </summary>
        public double Width
        {
            get { return double.IsNaN(_frameworkElement.Width) ? _frameworkElement.ActualWidth : _frameworkElement.Width; }
        }

        /// <summary>
        /// Gets or sets the height: the set one, else the laid-out one.
        /// </summary>
        public double Height
        {
            get { return double.IsNaN(_frameworkElement.Height) ? _frameworkElement.ActualHeight : _frameworkElement.Height; }
            set { _frameworkElement.Height = value; }
        }
    }
}
