using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Base of the timeline axes. It keeps the whole range and the visible window, draws the tick
    /// marks and labels, and maps axis values to pixels.
    /// </summary>
    [TemplatePart(Name = RootCanvasElementName, Type = typeof(Canvas))]
    [StyleTypedProperty(Property = "MajorGridLineStyle", StyleTargetType = typeof(Mark))]
    [StyleTypedProperty(Property = "MinorGridLineStyle", StyleTargetType = typeof(Mark))]
    public abstract class Axis : Control
    {
        #region Fields

        private const string RootCanvasElementName = "RootCanvasElement";

        private Canvas _rootCanvas;
        private XamWebTimeline _timeline;
        private bool _suspendPropertyUpdates;
        private double _internalMinimum;
        private double _internalMaximum;
        private double _windowMinimum;
        private double _windowMaximum;
        private double _actualUnit;
        private readonly ObservableCollection<StripeGroup> _stripes = new ObservableCollection<StripeGroup>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Axis"/> class.
        /// </summary>
        protected Axis()
        {
            // Both axis kinds share the theme style keyed on Axis, which supplies RootCanvasElement.
            DefaultStyleKey = typeof(Axis);
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the AutoRange dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoRangeProperty = DependencyProperty.Register("AutoRange",
            typeof(bool), typeof(Axis), new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// Gets or sets whether the range is taken from the series; when false Minimum and Maximum are used.
        /// </summary>
        public bool AutoRange
        {
            get { return (bool)GetValue(AutoRangeProperty); }
            set { SetValue(AutoRangeProperty, value); }
        }

        /// <summary>
        /// Identifies the Unit dependency property.
        /// </summary>
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit",
            typeof(double), typeof(Axis), new PropertyMetadata(0d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the interval between tick marks; zero picks it from the visible window and the width.
        /// </summary>
        public double Unit
        {
            get { return (double)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        /// <summary>
        /// Identifies the ScrollEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrollEnabledProperty = DependencyProperty.Register("ScrollEnabled",
            typeof(bool), typeof(Axis), new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// Gets or sets whether the axis shows a zoomed, scrollable window; when false the whole range is shown.
        /// </summary>
        public bool ScrollEnabled
        {
            get { return (bool)GetValue(ScrollEnabledProperty); }
            set { SetValue(ScrollEnabledProperty, value); }
        }

        /// <summary>
        /// Identifies the ScrollPosition dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrollPositionProperty = DependencyProperty.Register("ScrollPosition",
            typeof(double), typeof(Axis), new PropertyMetadata(0d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets where the visible window lies in the range, from 0 (at the start) to 1 (at the end).
        /// </summary>
        public double ScrollPosition
        {
            get { return (double)GetValue(ScrollPositionProperty); }
            set { SetValue(ScrollPositionProperty, value); }
        }

        /// <summary>
        /// Identifies the ScrollScale dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrollScaleProperty = DependencyProperty.Register("ScrollScale",
            typeof(double), typeof(Axis), new PropertyMetadata(1d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the share of the range that the visible window shows; 1 shows all of it.
        /// </summary>
        public double ScrollScale
        {
            get { return (double)GetValue(ScrollScaleProperty); }
            set { SetValue(ScrollScaleProperty, value); }
        }

        /// <summary>
        /// Identifies the ShowThumb dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowThumbProperty = DependencyProperty.Register("ShowThumb",
            typeof(bool), typeof(Axis), new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// Gets or sets whether the thumb and the details of the selected events are shown.
        /// </summary>
        public bool ShowThumb
        {
            get { return (bool)GetValue(ShowThumbProperty); }
            set { SetValue(ShowThumbProperty, value); }
        }

        /// <summary>
        /// Identifies the ShowMajorGridLines dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowMajorGridLinesProperty = DependencyProperty.Register("ShowMajorGridLines",
            typeof(bool), typeof(Axis), new PropertyMetadata(true, OnPropertyChanged));

        /// <summary>
        /// Gets or sets whether major grid lines are drawn.
        /// </summary>
        public bool ShowMajorGridLines
        {
            get { return (bool)GetValue(ShowMajorGridLinesProperty); }
            set { SetValue(ShowMajorGridLinesProperty, value); }
        }

        /// <summary>
        /// Identifies the ShowMinorGridLines dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowMinorGridLinesProperty = DependencyProperty.Register("ShowMinorGridLines",
            typeof(bool), typeof(Axis), new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// Gets or sets whether minor grid lines are drawn.
        /// </summary>
        public bool ShowMinorGridLines
        {
            get { return (bool)GetValue(ShowMinorGridLinesProperty); }
            set { SetValue(ShowMinorGridLinesProperty, value); }
        }

        /// <summary>
        /// Identifies the MajorGridLineStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty MajorGridLineStyleProperty = DependencyProperty.Register("MajorGridLineStyle",
            typeof(Style), typeof(Axis), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the style of the major grid lines.
        /// </summary>
        public Style MajorGridLineStyle
        {
            get { return (Style)GetValue(MajorGridLineStyleProperty); }
            set { SetValue(MajorGridLineStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the MinorGridLineStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty MinorGridLineStyleProperty = DependencyProperty.Register("MinorGridLineStyle",
            typeof(Style), typeof(Axis), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the style of the minor grid lines.
        /// </summary>
        public Style MinorGridLineStyle
        {
            get { return (Style)GetValue(MinorGridLineStyleProperty); }
            set { SetValue(MinorGridLineStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the TickMarksHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty TickMarksHeightProperty = DependencyProperty.Register("TickMarksHeight",
            typeof(double), typeof(Axis), new PropertyMetadata(20d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the height of the tick marks, which is also the height of the event points and spans.
        /// </summary>
        public double TickMarksHeight
        {
            get { return (double)GetValue(TickMarksHeightProperty); }
            set { SetValue(TickMarksHeightProperty, value); }
        }

        /// <summary>
        /// Any axis setting redraws the timeline, unless updates are suspended or the timeline is
        /// not initialized yet.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Axis axis = (Axis)d;
            if (axis.Timeline != null && axis.Timeline.Initialized && !axis.SuspendPropertyUpdates)
                axis.Timeline.Refresh();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the groups of background stripes drawn behind the events.
        /// </summary>
        public ObservableCollection<StripeGroup> Stripes
        {
            get { return _stripes; }
        }

        internal XamWebTimeline Timeline
        {
            get { return _timeline; }
            set { _timeline = value; }
        }

        internal bool SuspendPropertyUpdates
        {
            get { return _suspendPropertyUpdates; }
            set { _suspendPropertyUpdates = value; }
        }

        /// <summary>
        /// The canvas that holds the tick marks, the labels, the thumb and the event controls.
        /// </summary>
        internal Canvas RootCanvas
        {
            get { return _rootCanvas; }
        }

        internal double InternalMinimum
        {
            get { return _internalMinimum; }
            set { _internalMinimum = value; }
        }

        internal double InternalMaximum
        {
            get { return _internalMaximum; }
            set { _internalMaximum = value; }
        }

        internal double WindowMinimum
        {
            get { return _windowMinimum; }
        }

        internal double WindowMaximum
        {
            get { return _windowMaximum; }
        }

        /// <summary>
        /// The interval between tick marks in axis values, as set by Unit or picked by the axis.
        /// </summary>
        internal double ActualUnit
        {
            get { return _actualUnit; }
        }

        #endregion

        #region Abstract Members

        internal abstract DataType DataType { get; }

        /// <summary>
        /// The selected time as an axis value; double.MinValue means that nothing is selected.
        /// </summary>
        internal abstract double SelectedTimeValue { get; set; }

        /// <summary>
        /// Reports an invalid manual range through the timeline and returns false.
        /// </summary>
        internal abstract bool ValidateRange();

        /// <summary>
        /// Sets InternalMinimum and InternalMaximum from the manual range.
        /// </summary>
        protected internal abstract void SetMinMax();

        /// <summary>
        /// Picks the tick interval for the given range at the axis width.
        /// </summary>
        protected abstract double DetermineAutoInterval(double minimum, double maximum);

        /// <summary>
        /// The axis values, across the whole range, at which a mark with the given interval falls.
        /// </summary>
        internal abstract IEnumerable<double> GetIntervals(double interval);

        #endregion

        #region Methods

        /// <summary>
        /// Called when the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _rootCanvas = GetTemplateChild(RootCanvasElementName) as Canvas;
        }

        /// <summary>
        /// The tick interval: Unit when it is set, else one picked for the visible window.
        /// </summary>
        protected virtual double CalculateUnit()
        {
            if (Unit > 0)
                return Unit;
            return DetermineAutoInterval(WindowMinimum, WindowMaximum);
        }

        /// <summary>
        /// Works out the range, the visible window and the tick interval. An automatic range spans
        /// the entries of all series; with no entries the manual range is used. A range of a single
        /// value is widened by one so that it can be drawn.
        /// </summary>
        internal void Calculate()
        {
            double minimum = double.MaxValue;
            double maximum = double.MinValue;
            if (AutoRange && Timeline != null)
            {
                foreach (Series series in Timeline.Series)
                {
                    minimum = Math.Min(minimum, series.MinTimeValue);
                    maximum = Math.Max(maximum, series.MaxTimeValue);
                }
            }

            if (minimum <= maximum)
            {
                InternalMinimum = minimum;
                InternalMaximum = maximum;
            }
            else
            {
                SetMinMax();
            }

            // A zero range would give a zero interval, and GetIntervals would never end.
            if (InternalMinimum == InternalMaximum)
                InternalMaximum += 1;

            double range = InternalMaximum - InternalMinimum;
            if (ScrollEnabled)
            {
                double size = range * ScrollScale;
                _windowMinimum = InternalMinimum + (range - size) * ScrollPosition;
                _windowMaximum = _windowMinimum + size;
            }
            else
            {
                _windowMinimum = InternalMinimum;
                _windowMaximum = InternalMaximum;
            }

            _actualUnit = CalculateUnit();
        }

        /// <summary>
        /// The value that labels and details show for an axis value; a numeric axis shows it as it is.
        /// </summary>
        internal virtual object GetDisplayValue(double value)
        {
            return value;
        }

        /// <summary>
        /// Maps an axis value to a pixel position across the visible window: the window minimum is
        /// at 0 and the window maximum at Width.
        /// </summary>
        internal double GetWindowBasedPosition(double value)
        {
            return (value - WindowMinimum) * Width / (WindowMaximum - WindowMinimum);
        }

        /// <summary>
        /// Redraws the axis: one tick mark and label per interval inside the window, then the thumb.
        /// The event controls are added to the same canvas by the scene afterwards.
        /// </summary>
        internal void ArrangeElements()
        {
            Calculate();

            RootCanvas.Children.Clear();
            RootCanvas.Width = Width;

            foreach (double time in GetIntervals(ActualUnit))
            {
                if (time < WindowMinimum || time > WindowMaximum)
                    continue;

                double x = GetWindowBasedPosition(time);

                Mark mark = new Mark();
                RootCanvas.Children.Add(mark);
                mark.Height = TickMarksHeight;
                Canvas.SetLeft(mark, double.IsNaN(mark.Width) ? x : x - mark.Width / 2);

                AxisLabel label = new AxisLabel();
                label.DataContext = GetDisplayValue(time);
                RootCanvas.Children.Add(label);
                label.SetFormatting(this);
                Canvas.SetTop(label, TickMarksHeight);
                Canvas.SetLeft(label, double.IsNaN(label.Width) ? x : x - label.Width / 2);
            }

            Timeline.ArrangeThumb();
        }

        /// <summary>
        /// Prepares the axis to draw the preview: the canvas is emptied and the axis takes its
        /// width. The caller has switched scrolling off, so the window is the whole range.
        /// </summary>
        internal void CreatePreview(Canvas canvas)
        {
            canvas.Children.Clear();
            Width = canvas.ActualWidth;
            Calculate();
        }

        /// <summary>
        /// Rounds away the noise that repeated double arithmetic leaves, keeping 15 significant
        /// digits: 0.1 + 0.2 gives 0.3.
        /// </summary>
        protected static double RemoveNoiseFromDoubleMath(double value)
        {
            return double.Parse(value.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
