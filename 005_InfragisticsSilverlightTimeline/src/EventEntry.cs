using System.Windows;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Base of the events that a series holds: a point in time, or a span when it has a duration.
    /// Subclasses hold the time in the type of their axis.
    /// </summary>
    public abstract class EventEntry
    {
        #region Fields

        private Series _series;
        private object _bindingObject;
        private object _title;
        private object _details;
        private object _toolTip;
        private Style _pointStyle;
        private Style _spanStyle;
        private Style _titleStyle;
        private Style _detailsStyle;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the title shown beside the event.
        /// </summary>
        public object Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Gets or sets the details shown when the thumb is on the event.
        /// </summary>
        public object Details
        {
            get { return _details; }
            set { _details = value; }
        }

        /// <summary>
        /// Gets or sets the tooltip of the event.
        /// </summary>
        public object ToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }

        /// <summary>
        /// Gets or sets the style of the event when it is a point; it overrides the series and timeline styles.
        /// </summary>
        public Style PointStyle
        {
            get { return _pointStyle; }
            set { _pointStyle = value; }
        }

        /// <summary>
        /// Gets or sets the style of the event when it is a span; it overrides the series and timeline styles.
        /// </summary>
        public Style SpanStyle
        {
            get { return _spanStyle; }
            set { _spanStyle = value; }
        }

        /// <summary>
        /// Gets or sets the style of the event's title; it overrides the series and timeline styles.
        /// </summary>
        public Style TitleStyle
        {
            get { return _titleStyle; }
            set { _titleStyle = value; }
        }

        /// <summary>
        /// Gets or sets the style of the event's details; it overrides the series and timeline styles.
        /// </summary>
        public Style DetailsStyle
        {
            get { return _detailsStyle; }
            set { _detailsStyle = value; }
        }

        /// <summary>
        /// The series that holds the entry; set when the entry is added to it.
        /// </summary>
        internal Series Series
        {
            get { return _series; }
            set { _series = value; }
        }

        /// <summary>
        /// The data record the entry was made from, or null; the event controls take it as their DataContext.
        /// </summary>
        internal object BindingObject
        {
            get { return _bindingObject; }
        }

        /// <summary>
        /// The start as an axis value.
        /// </summary>
        internal abstract double TimeValue { get; }

        /// <summary>
        /// The end as an axis value; the start for a point.
        /// </summary>
        internal abstract double EndTimeValue { get; }

        internal bool IsSpan
        {
            get { return EndTimeValue > TimeValue; }
        }

        #endregion

        #region Methods

        internal void SetBindingObject(object bindingObject)
        {
            _bindingObject = bindingObject;
        }

        /// <summary>
        /// Sets the value mapped by DataMapping to the property named in upper case (TITLE, DETAILS,
        /// TOOLTIP; subclasses add TIME, VALUE and DURATION). Other names match no property and are
        /// passed over.
        /// </summary>
        internal virtual void SetBindValue(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "TITLE":
                    Title = value;
                    break;
                case "DETAILS":
                    Details = value;
                    break;
                case "TOOLTIP":
                    ToolTip = value;
                    break;
            }
        }

        #endregion
    }
}
