using System.Windows;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents an object that is used for event spans visualization. Should not be interracted directly.
    /// </summary>
    public class EventSpan : EventControl
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of the EventSpan class.
        /// <see cref="EventSpan"/>
        /// </summary>
        public EventSpan()
            :
            base()
        {
            // Without a MinWidth, spans whose start and end map to nearly the same pixel would
            // have no visible width.
            DefaultStyleKey = typeof(EventSpan);
            MinWidth = 5;
            
        }

        #endregion
    }
}
