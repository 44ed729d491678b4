namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// A series of events for a <see cref="DateTimeAxis"/>.
    /// </summary>
    public class DateTimeSeries : EventSeries<DateTimeEntry>
    {
        internal override DataType DataType
        {
            get { return DataType.DateTime; }
        }
    }
}
