using System.Windows;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Shows the title of an event in the series pane beside the axis.
    /// </summary>
    public class EventTitle : EventControl
    {
        /// <summary>
        /// Identifies the PreventOverlapping dependency property.
        /// </summary>
        public static readonly DependencyProperty PreventOverlappingProperty = DependencyProperty.Register("PreventOverlapping",
            typeof(bool), typeof(EventTitle), new PropertyMetadata(true));

        /// <summary>
        /// Creates an instance of the EventTitle class.
        /// </summary>
        public EventTitle()
        {
            DefaultStyleKey = typeof(EventTitle);
        }

        /// <summary>
        /// Gets or sets whether the title is left out where it would overlap the title before it.
        /// </summary>
        public bool PreventOverlapping
        {
            get { return (bool)GetValue(PreventOverlappingProperty); }
            set { SetValue(PreventOverlappingProperty, value); }
        }
    }
}
