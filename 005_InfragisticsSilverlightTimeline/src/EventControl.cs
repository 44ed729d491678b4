using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Base of the controls that show an event: its point or span on the axis, its title and its details.
    /// </summary>
    public abstract class EventControl : Control
    {
        #region Fields

        private EventEntry _eventEntry;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the Title dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
            typeof(object), typeof(EventControl), null);

        /// <summary>
        /// Gets or sets the title of the event.
        /// </summary>
        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Identifies the Details dependency property.
        /// </summary>
        public static readonly DependencyProperty DetailsProperty = DependencyProperty.Register("Details",
            typeof(object), typeof(EventControl), null);

        /// <summary>
        /// Gets or sets the details of the event.
        /// </summary>
        public object Details
        {
            get { return GetValue(DetailsProperty); }
            set { SetValue(DetailsProperty, value); }
        }

        /// <summary>
        /// Identifies the Time dependency property.
        /// </summary>
        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time",
            typeof(object), typeof(EventControl), null);

        /// <summary>
        /// Gets the time of the event: a DateTime on a date-time axis, a double on a numeric one.
        /// </summary>
        public object Time
        {
            get { return GetValue(TimeProperty); }
            private set { SetValue(TimeProperty, value); }
        }

        /// <summary>
        /// Identifies the Fill dependency property.
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill",
            typeof(Brush), typeof(EventControl), null);

        /// <summary>
        /// Gets or sets the fill of the event.
        /// </summary>
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// Identifies the HollowFill dependency property.
        /// </summary>
        public static readonly DependencyProperty HollowFillProperty = DependencyProperty.Register("HollowFill",
            typeof(Brush), typeof(EventControl), null);

        /// <summary>
        /// Gets or sets the fill that the event takes when its title is not shown.
        /// </summary>
        public Brush HollowFill
        {
            get { return (Brush)GetValue(HollowFillProperty); }
            set { SetValue(HollowFillProperty, value); }
        }

        /// <summary>
        /// Identifies the Stroke dependency property.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke",
            typeof(Brush), typeof(EventControl), null);

        /// <summary>
        /// Gets or sets the outline of the event.
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The entry that the control shows.
        /// </summary>
        internal EventEntry EventEntry
        {
            get { return _eventEntry; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the entry's title, details and time (as the axis shows it), and the series brushes;
        /// a null series brush leaves the one from the style. The data record, or else the entry,
        /// becomes the DataContext so that templates can bind to it.
        /// </summary>
        internal void SetProperties(EventEntry entry, Axis axis)
        {
            _eventEntry = entry;
            Title = entry.Title;
            Details = entry.Details;
            Time = axis.GetDisplayValue(entry.TimeValue);
            DataContext = entry.BindingObject ?? entry;

            if (entry.Series.Fill != null)
                Fill = entry.Series.Fill;
            if (entry.Series.Stroke != null)
                Stroke = entry.Series.Stroke;
        }

        #endregion
    }
}
