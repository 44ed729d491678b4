namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// A series of events for a <see cref="NumericTimeAxis"/>.
    /// </summary>
    public class NumericTimeSeries : EventSeries<NumericTimeEntry>
    {
        internal override DataType DataType
        {
            get { return DataType.Numeric; }
        }
    }
}
