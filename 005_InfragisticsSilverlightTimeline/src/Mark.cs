using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// A vertical line: a tick mark on the axis or a grid line behind the events.
    /// </summary>
    public class Mark : Control
    {
        /// <summary>
        /// Identifies the Unit dependency property.
        /// </summary>
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit",
            typeof(double), typeof(Mark), new PropertyMetadata(0d));

        /// <summary>
        /// Creates an instance of the Mark class.
        /// </summary>
        public Mark()
        {
            DefaultStyleKey = typeof(Mark);
        }

        /// <summary>
        /// Gets or sets the interval, in axis values, between grid lines of this style; zero follows the axis unit.
        /// </summary>
        public double Unit
        {
            get { return (double)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }
    }
}
