namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Shows the time, title and details of an event that the thumb is on.
    /// </summary>
    public class EventDetails : EventControl
    {
        /// <summary>
        /// Creates an instance of the EventDetails class.
        /// </summary>
        public EventDetails()
        {
            DefaultStyleKey = typeof(EventDetails);
        }
    }
}
