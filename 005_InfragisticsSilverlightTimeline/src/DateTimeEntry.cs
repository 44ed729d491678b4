using System;
using System.Globalization;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// An event on a date-time axis.
    /// </summary>
    public class DateTimeEntry : EventEntry
    {
        private DateTime _time;
        private TimeSpan _duration;

        /// <summary>
        /// Gets or sets the time of the event.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// Gets or sets the length of the event; above zero the event is a span.
        /// </summary>
        public TimeSpan Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        internal override double TimeValue
        {
            get { return DateTimeHelper.ToDouble(Time); }
        }

        internal override double EndTimeValue
        {
            get { return DateTimeHelper.ToDouble(Time + Duration); }
        }

        /// <summary>
        /// TIME, or VALUE for a mapping that names only a column, sets Time; DURATION sets Duration
        /// from a TimeSpan or its text.
        /// </summary>
        internal override void SetBindValue(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "TIME":
                case "VALUE":
                    Time = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    break;
                case "DURATION":
                    Duration = value is TimeSpan ? (TimeSpan)value : TimeSpan.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    break;
                default:
                    base.SetBindValue(propertyName, value);
                    break;
            }
        }
    }
}
