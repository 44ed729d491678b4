using System.Windows;
using System.Windows.Media;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// A set of bands repeated along the axis behind the events.
    /// </summary>
    public class StripeGroup
    {
        private Brush _fill;
        private Brush _stroke;
        private double _strokeThickness;
        private Style _style;
        private double _width = double.NaN;
        private double _unit;

        /// <summary>
        /// Gets or sets the fill of the bands.
        /// </summary>
        public Brush Fill
        {
            get { return _fill; }
            set { _fill = value; }
        }

        /// <summary>
        /// Gets or sets the outline of the bands.
        /// </summary>
        public Brush Stroke
        {
            get { return _stroke; }
            set { _stroke = value; }
        }

        /// <summary>
        /// Gets or sets the thickness of the outline.
        /// </summary>
        public double StrokeThickness
        {
            get { return _strokeThickness; }
            set { _strokeThickness = value; }
        }

        /// <summary>
        /// Gets or sets the style of the bands.
        /// </summary>
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// Gets or sets the width of a band in axis values; unset or zero is one axis unit.
        /// </summary>
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the distance between band starts in axis values; zero is two axis units.
        /// </summary>
        public double Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
    }
}
