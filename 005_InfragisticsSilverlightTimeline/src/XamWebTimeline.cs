using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents the timeline control: an axis with series of events above and below it, a
    /// preview of the whole range with a scroll bar, and a legend. The mouse wheel zooms the
    /// visible window, and a click on an event moves the thumb to it and shows its details.
    /// </summary>
    [TemplatePart(Name = SceneElementName, Type = typeof(Scene))]
    [TemplatePart(Name = DetailsCanvasElementName, Type = typeof(Canvas))]
    [TemplatePart(Name = PreviewElementName, Type = typeof(Canvas))]
    [TemplatePart(Name = ScrollBarElementName, Type = typeof(ScrollBar))]
    [TemplatePart(Name = MessageElementName, Type = typeof(MessageControl))]
    [StyleTypedProperty(Property = "EventPointStyle", StyleTargetType = typeof(EventPoint))]
    [StyleTypedProperty(Property = "EventSpanTopStyle", StyleTargetType = typeof(EventSpan))]
    [StyleTypedProperty(Property = "EventSpanBottomStyle", StyleTargetType = typeof(EventSpan))]
    [StyleTypedProperty(Property = "EventTitleTopStyle", StyleTargetType = typeof(EventTitle))]
    [StyleTypedProperty(Property = "EventTitleBottomStyle", StyleTargetType = typeof(EventTitle))]
    [StyleTypedProperty(Property = "EventDetailsTopStyle", StyleTargetType = typeof(EventDetails))]
    [StyleTypedProperty(Property = "EventDetailsBottomStyle", StyleTargetType = typeof(EventDetails))]
    public class XamWebTimeline : Control
    {
        #region Fields

        private const string SceneElementName = "SceneElement";
        private const string DetailsCanvasElementName = "DetailsCanvasElement";
        private const string PreviewElementName = "PreviewElement";
        private const string ScrollBarElementName = "ScrollBarElement";
        private const string MessageElementName = "MessageElement";

        /// <summary>
        /// The smallest share of the range that zooming in with the wheel shows.
        /// </summary>
        private const double MinimumScrollScale = 0.01;

        private readonly ObservableCollection<Series> _series = new ObservableCollection<Series>();
        private readonly ThumbNode _thumbNode;
        private readonly AxisClickTool _clickTool;
        private Scene _scene;
        private Canvas _detailsCanvas;
        private Canvas _previewCanvas;
        private ScrollBar _scrollBar;
        private MessageControl _messageControl;
        private bool _initialized = true;
        private bool _loaded;
        private bool _exceptionOccured;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of the XamWebTimeline class, with a numeric axis and a legend.
        /// </summary>
        public XamWebTimeline()
        {
            DefaultStyleKey = typeof(XamWebTimeline);

            _series.CollectionChanged += Series_CollectionChanged;

            AxisThumb thumb = new AxisThumb();
            Panel.SetZIndex(thumb, 1);
            _thumbNode = new ThumbNode(thumb);
            _thumbNode.Top = 0;

            _clickTool = new AxisClickTool(this);

            Legend = new Legend();
            Axis = new NumericTimeAxis();

            Loaded += XamWebTimeline_Loaded;
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the Axis dependency property.
        /// </summary>
        public static readonly DependencyProperty AxisProperty = DependencyProperty.Register("Axis",
            typeof(Axis), typeof(XamWebTimeline), new PropertyMetadata(null, OnAxisChanged));

        /// <summary>
        /// Gets or sets the axis: a NumericTimeAxis or a DateTimeAxis.
        /// </summary>
        public Axis Axis
        {
            get { return (Axis)GetValue(AxisProperty); }
            set { SetValue(AxisProperty, value); }
        }

        private static void OnAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamWebTimeline timeline = (XamWebTimeline)d;
            ((Axis)e.NewValue).Timeline = timeline;
            if (timeline.Scene != null)
            {
                timeline.Scene.ArrangeAxis();
                timeline.Refresh();
            }
        }

        /// <summary>
        /// Identifies the Legend dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendProperty = DependencyProperty.Register("Legend",
            typeof(Legend), typeof(XamWebTimeline), new PropertyMetadata(null, OnLegendChanged));

        /// <summary>
        /// Gets or sets the legend of the series.
        /// </summary>
        public Legend Legend
        {
            get { return (Legend)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }

        private static void OnLegendChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Legend)e.NewValue).Timeline = (XamWebTimeline)d;
        }

        /// <summary>
        /// Identifies the EventPointStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty EventPointStyleProperty = DependencyProperty.Register("EventPointStyle",
            typeof(Style), typeof(XamWebTimeline), new PropertyMetadata(null, OnStylePropertyChanged));

        /// <summary>
        /// Gets or sets the style of the event points of all series.
        /// </summary>
        public Style EventPointStyle
        {
            get { return (Style)GetValue(EventPointStyleProperty); }
            set { SetValue(EventPointStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the EventSpanTopStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty EventSpanTopStyleProperty = DependencyProperty.Register("EventSpanTopStyle",
            typeof(Style), typeof(XamWebTimeline), new PropertyMetadata(null, OnStylePropertyChanged));

        /// <summary>
        /// Gets or sets the style of the event spans of the series above the axis.
        /// </summary>
        public Style EventSpanTopStyle
        {
            get { return (Style)GetValue(EventSpanTopStyleProperty); }
            set { SetValue(EventSpanTopStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the EventSpanBottomStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty EventSpanBottomStyleProperty = DependencyProperty.Register("EventSpanBottomStyle",
            typeof(Style), typeof(XamWebTimeline), new PropertyMetadata(null, OnStylePropertyChanged));

        /// <summary>
        /// Gets or sets the style of the event spans of the series below the axis.
        /// </summary>
        public Style EventSpanBottomStyle
        {
            get { return (Style)GetValue(EventSpanBottomStyleProperty); }
            set { SetValue(EventSpanBottomStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the EventTitleTopStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty EventTitleTopStyleProperty = DependencyProperty.Register("EventTitleTopStyle",
            typeof(Style), typeof(XamWebTimeline), new PropertyMetadata(null, OnStylePropertyChanged));

        /// <summary>
        /// Gets or sets the style of the event titles of the series above the axis.
        /// </summary>
        public Style EventTitleTopStyle
        {
            get { return (Style)GetValue(EventTitleTopStyleProperty); }
            set { SetValue(EventTitleTopStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the EventTitleBottomStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty EventTitleBottomStyleProperty = DependencyProperty.Register("EventTitleBottomStyle",
            typeof(Style), typeof(XamWebTimeline), new PropertyMetadata(null, OnStylePropertyChanged));

        /// <summary>
        /// Gets or sets the style of the event titles of the series below the axis.
        /// </summary>
        public Style EventTitleBottomStyle
        {
            get { return (Style)GetValue(EventTitleBottomStyleProperty); }
            set { SetValue(EventTitleBottomStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the EventDetailsTopStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty EventDetailsTopStyleProperty = DependencyProperty.Register("EventDetailsTopStyle",
            typeof(Style), typeof(XamWebTimeline), new PropertyMetadata(null, OnStylePropertyChanged));

        /// <summary>
        /// Gets or sets the style of the event details of the series above the axis.
        /// </summary>
        public Style EventDetailsTopStyle
        {
            get { return (Style)GetValue(EventDetailsTopStyleProperty); }
            set { SetValue(EventDetailsTopStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the EventDetailsBottomStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty EventDetailsBottomStyleProperty = DependencyProperty.Register("EventDetailsBottomStyle",
            typeof(Style), typeof(XamWebTimeline), new PropertyMetadata(null, OnStylePropertyChanged));

        /// <summary>
        /// Gets or sets the style of the event details of the series below the axis.
        /// </summary>
        public Style EventDetailsBottomStyle
        {
            get { return (Style)GetValue(EventDetailsBottomStyleProperty); }
            set { SetValue(EventDetailsBottomStyleProperty, value); }
        }

        private static void OnStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamWebTimeline)d).Refresh();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the series of the timeline.
        /// </summary>
        public ObservableCollection<Series> Series
        {
            get { return _series; }
        }

        /// <summary>
        /// True once the control is loaded and while no series is rebuilding its entries; the
        /// series set it to false during a rebuild. Nothing is laid out while it is false.
        /// </summary>
        internal new bool Initialized
        {
            get { return _initialized && _loaded; }
            set { _initialized = value; }
        }

        /// <summary>
        /// True after the last validation reported an error, until the next redraw.
        /// </summary>
        internal bool ExceptionOccured
        {
            get { return _exceptionOccured; }
        }

        private Scene Scene
        {
            get { return _scene; }
        }

        /// <summary>
        /// The canvas over the scene that holds the details of the selected events.
        /// </summary>
        internal Canvas DetailsCanvas
        {
            get { return _detailsCanvas; }
        }

        /// <summary>
        /// The canvas that the mouse tools work on: the axis canvas with the events and the thumb.
        /// </summary>
        internal Canvas Canvas
        {
            get { return Axis.RootCanvas; }
        }

        internal ThumbNode ThumbNode
        {
            get { return _thumbNode; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Takes the template parts and places the axis in the scene. The scene's template is
        /// applied at once, since it needs the Timeline and the details canvas when it is.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _detailsCanvas = GetTemplateChild(DetailsCanvasElementName) as Canvas;
            _messageControl = GetTemplateChild(MessageElementName) as MessageControl;

            _previewCanvas = GetTemplateChild(PreviewElementName) as Canvas;
            _previewCanvas.SizeChanged += PreviewCanvas_SizeChanged;

            _scrollBar = GetTemplateChild(ScrollBarElementName) as ScrollBar;
            _scrollBar.ValueChanged += ScrollBar_ValueChanged;

            _scene = GetTemplateChild(SceneElementName) as Scene;
            _scene.Timeline = this;
            _scene.ApplyTemplate();
            _scene.ArrangeAxis();
        }

        /// <summary>
        /// A click hands the position on the axis canvas to the click tool, which selects the
        /// event under it.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (Initialized)
                _clickTool.OnMouseDown(e.GetPosition(Canvas));
        }

        /// <summary>
        /// The wheel zooms the visible window: each notch shows 0.8 times (in) or 1.25 times (out)
        /// as much of the range, between MinimumScrollScale and the whole range.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!Axis.ScrollEnabled)
                return;

            double scale = Axis.ScrollScale * (e.Delta > 0 ? 0.8 : 1.25);
            Axis.ScrollScale = Math.Max(MinimumScrollScale, Math.Min(1, scale));
            e.Handled = true;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// A series was added, removed, restyled or rebound: the legend and the scene are redrawn.
        /// </summary>
        internal void SeriesChanged()
        {
            if (!Initialized)
                return;
            Legend.ArrangeElements();
            Refresh();
        }

        /// <summary>
        /// The entries of a series changed: the scene is redrawn.
        /// </summary>
        internal void EntryChanged()
        {
            Refresh();
        }

        /// <summary>
        /// Redraws the scene, the preview and the details. An invalid range shows the error message
        /// instead, and the scene keeps what it showed before.
        /// </summary>
        internal void Refresh()
        {
            if (!Initialized)
                return;

            _exceptionOccured = false;
            _messageControl.Visibility = Visibility.Collapsed;
            if (!Axis.ValidateRange())
                return;

            // The scene sets the axis width only when its own size changes, which a new axis or
            // the first layout before loading does not report.
            Axis.Width = Scene.ActualWidth;
            Scene.ArrangeElements();
            CreatePreview();
            UpdateScrollBar();
            ArrangeDetails();
        }

        /// <summary>
        /// Shows the error message over the timeline; the scene is not redrawn until a later
        /// redraw validates again.
        /// </summary>
        internal void ErrorMessage(Exception exception)
        {
            _exceptionOccured = true;
            _messageControl.Content = exception.Message;
            _messageControl.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Puts the thumb on the axis canvas at the selected time, as high as the canvas. It is
        /// hidden when nothing is selected or ShowThumb is off.
        /// </summary>
        internal void ArrangeThumb()
        {
            Canvas canvas = Axis.RootCanvas;
            FrameworkElement thumb = ThumbNode.FrameworkElement;
            if (thumb.Parent != canvas)
            {
                Scene.ClearParent(thumb);
                canvas.Children.Add(thumb);
            }

            double time = Axis.SelectedTimeValue;
            bool selected = time != double.MinValue;
            thumb.Visibility = Axis.ShowThumb && selected ? Visibility.Visible : Visibility.Collapsed;
            ThumbNode.Height = canvas.ActualHeight;
            if (selected)
                ThumbNode.Left = Axis.GetWindowBasedPosition(time) - ThumbNode.Width / 2;
        }

        /// <summary>
        /// Shows the details of the entries at the selected time: points at that time and spans
        /// that hold it.
        /// </summary>
        internal void ArrangeDetails()
        {
            double time = Axis.SelectedTimeValue;
            List<EventEntry> entries = new List<EventEntry>();
            foreach (Series series in Series)
            {
                foreach (EventEntry entry in series.EventEntries)
                {
                    if (entry.TimeValue <= time && time <= entry.EndTimeValue)
                        entries.Add(entry);
                }
            }
            Scene.ArrangeDetailses(entries);
        }

        /// <summary>
        /// The top left corner of the thumb on the details canvas.
        /// </summary>
        internal Point GetThumbLocation()
        {
            return Axis.RootCanvas.TransformToVisual(DetailsCanvas).Transform(new Point(ThumbNode.Left, ThumbNode.Top));
        }

        #endregion

        #region Private Methods

        private void XamWebTimeline_Loaded(object sender, RoutedEventArgs e)
        {
            _loaded = true;
            SeriesChanged();
        }

        private void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Series series in e.OldItems)
                    series.Timeline = null;
            }
            if (e.NewItems != null)
            {
                foreach (Series series in e.NewItems)
                    series.Timeline = this;
            }
            SeriesChanged();
        }

        /// <summary>
        /// Draws the events of the whole range on the preview canvas. Axis updates are suspended
        /// meanwhile, since the scene switches scrolling off and on again to draw it.
        /// </summary>
        private void CreatePreview()
        {
            if (!Initialized || ExceptionOccured)
                return;

            Axis.SuspendPropertyUpdates = true;
            Scene.CreatePreview(_previewCanvas);
            Axis.SuspendPropertyUpdates = false;
        }

        private void PreviewCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CreatePreview();
        }

        /// <summary>
        /// The scroll bar runs from 0 to 1 like ScrollPosition; its thumb takes the share of the
        /// range that the window shows (a viewport of s / (1 - s) for a share s).
        /// </summary>
        private void UpdateScrollBar()
        {
            double scale = Axis.ScrollScale;
            double viewport = scale < 1 ? scale / (1 - scale) : double.MaxValue;
            _scrollBar.ViewportSize = viewport;
            _scrollBar.LargeChange = viewport;
            _scrollBar.SmallChange = viewport / 10;
            _scrollBar.Value = Axis.ScrollPosition;
            _scrollBar.IsEnabled = Axis.ScrollEnabled && scale < 1;
        }

        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Axis.ScrollPosition = e.NewValue;
        }

        #endregion
    }
}
