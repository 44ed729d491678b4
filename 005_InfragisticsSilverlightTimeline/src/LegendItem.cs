using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// One entry of the legend: a marker in the series brushes and the series title.
    /// </summary>
    public class LegendItem : ContentControl
    {
        /// <summary>
        /// Identifies the Fill dependency property.
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill",
            typeof(Brush), typeof(LegendItem), null);

        /// <summary>
        /// Identifies the Stroke dependency property.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke",
            typeof(Brush), typeof(LegendItem), null);

        /// <summary>
        /// Creates an instance of the LegendItem class.
        /// </summary>
        public LegendItem()
        {
            DefaultStyleKey = typeof(LegendItem);
        }

        /// <summary>
        /// Gets or sets the fill of the marker.
        /// </summary>
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// Gets or sets the outline of the marker.
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }
    }
}
