using System;
using System.Globalization;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// An event on a numeric axis.
    /// </summary>
    public class NumericTimeEntry : EventEntry
    {
        private double _time;
        private double _duration;

        /// <summary>
        /// Gets or sets the time of the event.
        /// </summary>
        public double Time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// Gets or sets the length of the event; above zero the event is a span.
        /// </summary>
        public double Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        internal override double TimeValue
        {
            get { return Time; }
        }

        internal override double EndTimeValue
        {
            get { return Time + Duration; }
        }

        /// <summary>
        /// TIME, or VALUE for a mapping that names only a column, sets Time; DURATION sets Duration.
        /// </summary>
        internal override void SetBindValue(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "TIME":
                case "VALUE":
                    Time = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    break;
                case "DURATION":
                    Duration = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    break;
                default:
                    base.SetBindValue(propertyName, value);
                    break;
            }
        }
    }
}
