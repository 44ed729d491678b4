/*
 * Lays out one timeline scene: a hosted axis, a grid area and top and bottom series panes, with
 * event markers drawn on the axis canvas and their titles on the panes. Size changes are flagged
 * in SizeChanged and handled once in the next LayoutUpdated, which resizes the axis and rearranges
 * everything. ArrangeSeries gathers every series' entries, sorts each side by time and adds
 * points, spans and titles. Each marker is recorded in AxisControls so that a hidden title can
 * mark its marker hollow. Details panels are rebuilt beside the thumb on the timeline's
 * DetailsCanvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;





namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents a Scene control that is inside the Timeline control
    /// </summary>
    [TemplatePart(Name = AxisPaneElementName, Type = typeof(Panel))]
    [StyleTypedProperty(Property = "SceneGridStyle", StyleTargetType = typeof(Grid))]
    [TemplatePart(Name = SeriesPaneBottomElementName, Type = typeof(SeriesPane))]
    [TemplatePart(Name = GridAreaElementName, Type = typeof(GridArea))]
    [TemplatePart(Name = SeriesPaneTopElementName, Type = typeof(SeriesPane))]
    public class Scene : Control
    {
        #region Fields

        private const string AxisPaneElementName = "AxisPaneElement";
        private const string SeriesPaneTopElementName = "SeriesPaneTopElement";
        private const string SeriesPaneBottomElementName = "SeriesPaneBottomElement";
        private const string GridAreaElementName = "GridAreaElement";

        private Axis _axis;
        private Panel _axisPane;
        private SeriesPane _seriesPaneTop;
        private SeriesPane _seriesPaneBottom;
        private GridArea _gridArea;
        private XamWebTimeline _timeline;
        private Canvas _detailsCanvas;
        /// <summary>
        /// Maps each entry to the marker placed for it in the last non-preview arrangement; cleared
        /// at the start of every such pass.
        /// </summary>
        private Dictionary<EventEntry, EventControl> _axisControls;
        /// <summary>
        /// Right edge of the last title placed on the current side, or double.MinValue at the start
        /// of a side, used to hide overlapping titles.
        /// </summary>
        private double _lastX;
        /// <summary>
        /// Set by SizeChanged and consumed by LayoutUpdated, so a resize is handled once, after
        /// layout has run.
        /// </summary>
        private bool _isSizeChanged;

        #endregion


        #region Constructor

        /// <summary>
        /// Creates an instance of the Scene class
        /// <see cref="Scene"/>
        /// </summary>
        public Scene()
        {
            DefaultStyleKey = typeof(Scene);
            AxisControls = new Dictionary<EventEntry, EventControl>();
            // SizeChanged only raises a flag; the rearrangement waits for LayoutUpdated, when
            // ActualWidth and ActualHeight hold the new size.
            SizeChanged += new SizeChangedEventHandler(Scene_SizeChanged);
            LayoutUpdated += new EventHandler(Scene_LayoutUpdated);
        }

        #endregion

        #region SceneGridStyle

        /// <summary>
        /// Identifies the SceneGridStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty SceneGridStyleProperty = DependencyProperty.Register("SceneGridStyle",
            typeof(System.Windows.Style),
            typeof(Scene),
            null);

        /// <summary>
        /// Gets or sets the style for SeriesPane's internal grid
        /// </summary>
        public System.Windows.Style SceneGridStyle
        {
            get
            {
                return (Style)GetValue(SceneGridStyleProperty);
            }
            set
            {
                SetValue(SceneGridStyleProperty, value);
            }
        }

        #endregion


        #region Internal Properties

        internal Axis Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }


        private Panel AxisPane
        {
            get { return _axisPane; }
            set { _axisPane = value; }
        }

        internal SeriesPane SeriesPaneTop
        {
            get { return _seriesPaneTop; }
            set { _seriesPaneTop = value; }
        }


        internal SeriesPane SeriesPaneBottom
        {
            get { return _seriesPaneBottom; }
            set { _seriesPaneBottom = value; }
        }

        internal GridArea GridArea
        {
            get { return _gridArea; }
            set { _gridArea = value; }
        }


        internal XamWebTimeline Timeline
        {
            get { return _timeline; }
            set { _timeline = value; }
        }

        private Canvas DetailsCanvas
        {
            get { return _detailsCanvas; }
            set { _detailsCanvas = value; }
        }

        private Dictionary<EventEntry, EventControl> AxisControls
        {
            get { return _axisControls; }
            set { _axisControls = value; }
        }

        private double LastX
        {
            get { return _lastX; }
            set { _lastX = value; }
        }

        #endregion


        #region Overridden Methods


        /// <summary>
        /// Occurs when template is applied to the element
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            GridArea = GetTemplateChild(GridAreaElementName) as GridArea;
            // Timeline is read here and dereferenced for DetailsCanvas below, so it has to be
            // assigned before the template is applied.
            GridArea.Timeline = Timeline;

            AxisPane = GetTemplateChild(AxisPaneElementName) as Panel;

            SeriesPaneTop = GetTemplateChild(SeriesPaneTopElementName) as SeriesPane;
            SeriesPaneTop.Timeline = Timeline;

            SeriesPaneBottom = GetTemplateChild(SeriesPaneBottomElementName) as SeriesPane;
            SeriesPaneBottom.Timeline = Timeline;

            DetailsCanvas = Timeline.DetailsCanvas;

        }


        #endregion

        #region SizeChanged

        internal bool IsSizeChanged
        {
            get { return _isSizeChanged; }
            set { _isSizeChanged = value; }
        }


        void Scene_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            IsSizeChanged = true;
        }

        void Scene_LayoutUpdated(object sender, EventArgs e)
        {

            // LayoutUpdated fires after every layout pass; the flag limits the work to passes that
            // follow a resize, and clearing it afterwards keeps later passes from repeating it.
            if (!IsSizeChanged)
                return;
            SizeUpdated();
            IsSizeChanged = false;
        }

        private void SizeUpdated()
        {
            if (Timeline.Initialized == false)
                return;
            // The axis takes the scene's width before arranging, so marker positions are computed
            // against the new size.
            Axis.Width = ActualWidth;
            ArrangeElements();
            Timeline.ArrangeDetails();
        }


        #endregion

        #region Preview



        internal void CreatePreview(Canvas canvas)
        {
            Axis axis = Timeline.Axis;

            // Scrolling and width are saved and scrolling is turned off while the preview is
            // drawn, then both are restored and the axis recalculated so the main view keeps its
            // state.
            bool isScrollEnabled = axis.ScrollEnabled;
            double width = axis.Width;
            if (isScrollEnabled)
                axis.ScrollEnabled = false;

            Axis.CreatePreview(canvas);


            // With preview true, markers are drawn on the given canvas but no titles, tooltips or
            // AxisControls entries are made.
            ArrangeSeries(canvas, true);



            if (isScrollEnabled)
                axis.ScrollEnabled = true;
            axis.Width = width;
            axis.Calculate();

        }


        #endregion



        #region Internal Methods

        internal void ArrangeElements()
        {
            // Nothing is laid out while the scene has no size or the timeline is showing an error.
            if (ActualWidth == 0 || ActualHeight == 0)
                return;

            if (Timeline.ExceptionOccured)
                return;



            RectangleGeometry rg = new RectangleGeometry();
            // Clipping to the scene's own bounds hides markers and titles that reach past its
            // edges.
            rg.Rect = new Rect(0, 0, ActualWidth, ActualHeight);
            Clip = rg;





            // The axis is arranged before the markers, which are placed through its
            // GetWindowBasedPosition and drawn on its RootCanvas.
            Axis.ArrangeElements();
            GridArea.ArrangeElements();
            SeriesPaneTop.ArrangeElements();
            SeriesPaneBottom.ArrangeElements();

            ArrangeSeries(Axis.RootCanvas, false);


        }

        internal void ArrangeAxis()
        {
            // Replaces whatever axis the pane held with the timeline's current axis; UpdateLayout
            // forces a measure and arrange so the axis has a size at once.
            AxisPane.Children.Clear();
            Axis = Timeline.Axis;
            AxisPane.Children.Add(Axis);

            AxisPane.UpdateLayout();
        }

        private void ArrangeSeries(Canvas canvas, bool preview)
        {
            // A preview pass leaves the recorded markers of the main view untouched.
            if (preview == false)
                AxisControls.Clear();

            List<EventEntry> topEntries = new List<EventEntry>();
            List<EventEntry> bottomEntries = new List<EventEntry>();
            foreach (var item in Timeline.Series)
            {
                if (item.Position == Position.TopOrLeft)
                    topEntries.AddRange(item.EventEntries);
                else
                    bottomEntries.AddRange(item.EventEntries);
            }

            // Each side is sorted by ascending TimeValue so titles are placed left to right, which
            // the LastX overlap check depends on. List.Sort is not stable, so entries with equal
            // times can come in any order.
            topEntries.Sort(CompareEntries);
            bottomEntries.Sort(CompareEntries);




            // LastX restarts for each side, since top and bottom titles sit on different panes.
            LastX = double.MinValue;
            ArrangeTopEntries(canvas, topEntries, preview);

            LastX = double.MinValue;
            ArrangeBottomEntries(canvas, bottomEntries, preview);



        }

        private void ArrangeTopEntries(Canvas canvas, IList<EventEntry> topEntries, bool preview)
        {
            EventControl control;

            foreach (EventEntry entry in topEntries)
            {

                if (entry.IsSpan)
                {
                    control = AddEventSpan(canvas, entry);
                }
                else
                {
                    control = AddEventPoint(canvas, entry);
                }
                if (preview == false)
                {
                    if (control != null)
                    {
                        SetToolTip(control, entry);
                        // Dictionary.Add throws if the same entry reaches this point twice in one
                        // pass. The marker is recorded before its title is placed so AddEventTitle
                        // can find it.
                        AxisControls.Add(entry, control);
                    }
                    // The title is tried even when the marker was culled; AddEventTitle does its
                    // own bounds check.
                    AddEventTitle(SeriesPaneTop.Canvas, entry);

                }
            }
        }

        private void ArrangeBottomEntries(Canvas canvas, IList<EventEntry> bottomEntries, bool preview)
        {
            EventControl control;
            foreach (EventEntry entry in bottomEntries)
            {

                if (entry.IsSpan)
                {
                    control = AddEventSpan(canvas, entry);
                }
                else
                {
                    control = AddEventPoint(canvas, entry);
                }


                if (preview == false)
                {

                    if (control != null)
                    {
                        SetToolTip(control, entry);
                        // As on the top side, the marker is recorded before its title is placed on
                        // the bottom pane.
                        AxisControls.Add(entry, control);
                    }
                    AddEventTitle(SeriesPaneBottom.Canvas, entry);



                }
            }
        }

        

        private EventControl AddEventPoint(Canvas canvas, EventEntry entry)
        {
            double position = Timeline.Axis.GetWindowBasedPosition(entry.TimeValue);

            EventPoint point = new EventPoint();
            // Style precedence is entry, then series, then timeline.
            if (entry.PointStyle != null)
                point.Style = entry.PointStyle;
            else if (entry.Series.EventPointStyle != null)
                point.Style = entry.Series.EventPointStyle;
            else
                point.Style = entry.Series.Timeline.EventPointStyle;

            point.SetProperties(entry, Axis);

            canvas.Children.Add(point);
            point.Height = Axis.TickMarksHeight;
            // An unset Width is NaN; then the point is neither centred nor culled and its left
            // edge sits at the time position. Example: position 100 and width 10 give left 95 and
            // right 105; the point is dropped and null returned only if right is below 0 or left
            // is beyond canvas.Width.
            if (!double.IsNaN(point.Width))
            {
                position -= point.Width / 2;

                double right = position + point.Width;
                if (right < 0 || position > canvas.Width)
                {
                    canvas.Children.Remove(point);
                    return null;
                }
            }

            Canvas.SetLeft(point, position);

            return point;
        }



        private EventControl AddEventSpan(Canvas canvas, EventEntry entry)
        {
            double start = Timeline.Axis.GetWindowBasedPosition(entry.TimeValue);
            double end = Timeline.Axis.GetWindowBasedPosition(entry.EndTimeValue);
            // Spans are culled before any control is made: one ending before 0 or starting past
            // the canvas width returns null.
            if (end < 0 || start > canvas.Width)
            {
                return null;
            }

            EventSpan span = new EventSpan();
            if (entry.SpanStyle != null)
                span.Style = entry.SpanStyle;
            else if (entry.Series.EventSpanStyle != null)
                span.Style = entry.Series.EventSpanStyle;
            else
            {
                if (entry.Series.Position == Position.TopOrLeft)
                    span.Style = entry.Series.Timeline.EventSpanTopStyle;
                else
                    span.Style = entry.Series.Timeline.EventSpanBottomStyle;
            }


            span.SetProperties(entry, Axis);
            span.Height = Axis.TickMarksHeight;

            double width = end - start;
            // Very short spans are widened to MinWidth, 5 from the EventSpan constructor unless a
            // style changes it: start 40 and end 42 give width 2, drawn as 5.
            if (width < span.MinWidth)
                width = span.MinWidth;

            span.Width = width;
            Canvas.SetLeft(span, start);

            canvas.Children.Add(span);

            return span;
        }



        private void AddEventTitle(Canvas canvas, EventEntry entry)
        {
            // Entries with a null Title get no title element.
            if (entry.Title == null)
                return;
            EventTitle title = new EventTitle();
            if (entry.TitleStyle != null)
                title.Style = entry.TitleStyle;
            else if (entry.Series.EventTitleStyle != null)
                title.Style = entry.Series.EventTitleStyle;
            else
            {
                if (entry.Series.Position == Position.TopOrLeft)
                    title.Style = entry.Series.Timeline.EventTitleTopStyle;
                else
                    title.Style = entry.Series.Timeline.EventTitleBottomStyle;
            }

            title.SetProperties(entry, Axis);

            canvas.Children.Add(title);
            // The title fills the pane's full height.
            title.Height = canvas.ActualHeight;


            double position = Timeline.Axis.GetWindowBasedPosition(entry.TimeValue);
            if (!double.IsNaN(title.Width))
            {
                // Titles are centred on their time like points. Example: position 125 and width 20
                // give left 115 and right 135.
                position -= title.Width / 2;

                double right = position + title.Width;
                if (title.PreventOverlapping)
                {
                    // A title is dropped if it lies off the canvas or its left edge falls before
                    // the previous title's right edge: after one ending at 120, the title from 115
                    // to 135 is dropped and its marker switched to HollowFill to show the hidden
                    // title.
                    if (right < 0 || position > canvas.Width || position < LastX)
                    {
                        if (AxisControls.ContainsKey(entry))
                            AxisControls[entry].Fill = AxisControls[entry].HollowFill;
                        canvas.Children.Remove(title);
                        // ignore text
                        return;
                    }
                }
                // Only titles that are kept, or that are not checked for overlap, move LastX
                // forward.
                LastX = right;
            }

            Canvas.SetLeft(title, position);
        }





        #endregion

        #region Private Methods


        private static void SetToolTip(DependencyObject obj, EventEntry entry)
        {


            if (entry.ToolTip != null)
            {
                // The same ToolTip content is reused on every arrangement, and a Silverlight
                // element can have only one parent, so any ToolTip already holding it is emptied
                // before it is attached again.
                ClearTooltip(entry.ToolTip);
                ToolTipService.SetToolTip(obj, entry.ToolTip);


            }
        }

        private static void ClearTooltip(object obj)
        {
            FrameworkElement element = obj as FrameworkElement;
            if (element != null && element.Parent != null)
            {
                ToolTip tooltip = element.Parent as ToolTip;
                if (tooltip != null)
                {
                    tooltip.Content = null;
                }
            }
        }




        private bool IsThumbVisible()
        {
            ThumbNode thumbNode = Timeline.ThumbNode;
            if (thumbNode == null)
                return false;

            // The thumb counts as visible when any part of it lies between 0 and the axis width.
            if (thumbNode.Right < 0 || thumbNode.Left > Axis.Width)
                return false;

            return true;
        }



        internal static void ClearParent(FrameworkElement element)
        {
            if (element != null && element.Parent != null)
            {
                var panel = element.Parent as Panel;
                if (panel != null)
                {
                    // Only a Panel parent is handled; an element under any other parent is left in
                    // place.
                    if (panel.Children.Contains(element))
                        panel.Children.Remove(element);
                }

            }
        }


        internal void ArrangeDetailses(IList<EventEntry> entries)
        {
            if (ActualWidth == 0 || ActualHeight == 0)
                return;

            // Iterates backwards because ClearParent removes from this same Children collection,
            // which would skip items going forward. Title and Details are nulled first so the
            // discarded panels no longer hold their content and it can be shown again.
            for (int i = DetailsCanvas.Children.Count - 1; i >= 0; i--)
            {
                EventDetails details = DetailsCanvas.Children[i] as EventDetails;
                if (details != null)
                {
                    details.Title = null;
                    details.Details = null;
                    ClearParent(details);
                }
            }

            // Old panels are always removed; new ones are built only while the thumb is shown and
            // on screen.
            if (Axis.ShowThumb == false)
                return;

            if (!IsThumbVisible())
                return;

            foreach (var entry in entries)
                ArrangeEntryDetails(entry);
        }


        private void ArrangeEntryDetails(EventEntry entry)
        {
            if (entry.Details == null)
                return;

            string text = entry.Details as string;
            // A null Details or an empty string produces no panel; any other content object is
            // shown.
            if (text != null && text == String.Empty)
                return;




            EventDetails details = new EventDetails();
            if (entry.DetailsStyle != null)
                details.Style = entry.DetailsStyle;
            else if (entry.Series.EventDetailsStyle != null)
                details.Style = entry.Series.EventDetailsStyle;
            else
            {
                if (entry.Series.Position == Position.TopOrLeft)
                    details.Style = entry.Series.Timeline.EventDetailsTopStyle;
                else
                    details.Style = entry.Series.Timeline.EventDetailsBottomStyle;
            }

            details.SetProperties(entry, Axis);


            Canvas panel;
            Point loc = Timeline.GetThumbLocation();

            double top;
            // Top-side details sit above the thumb, raised by the pane's height; bottom-side ones
            // start just below the thumb's bottom edge.
            if (entry.Series.Position == Position.TopOrLeft)
            {

                panel = SeriesPaneTop.Canvas;
                top = loc.Y - panel.ActualHeight;

            }
            else
            {
                panel = SeriesPaneBottom.Canvas;
                top = loc.Y + Timeline.ThumbNode.Height;
            }


            details.Height = panel.ActualHeight;



            DetailsCanvas.Children.Add(details);

            Canvas.SetTop(details, top);

            double left = loc.X;
            // The horizontal start is the thumb element's Canvas.Left, replacing the X from
            // GetThumbLocation.
            left = Canvas.GetLeft(Timeline.ThumbNode.FrameworkElement);
            double width = Timeline.ThumbNode.Width;
            if (!double.IsNaN(details.Width))
            {
                // Aligns the panel to the thumb when it has a Width. Example: thumb left 200,
                // width 20, details width 100: Center gives 160, so both centre on 210; Right
                // gives 120, so right edges meet at 220; Left and Stretch keep 200.
                switch (details.HorizontalAlignment)
                {
                    case HorizontalAlignment.Center:
                        left -= (details.Width - width) / 2;
                        break;
                    case HorizontalAlignment.Left:
                    case HorizontalAlignment.Stretch:
                        break;
                    case HorizontalAlignment.Right:
                        left -= details.Width - width;
                        break;
                }

            }


            Canvas.SetLeft(details, left);


        }






        #endregion

        #region Static Methods

        /// <summary>
        /// Orders entries by ascending TimeValue and reports equal times as 0.
        /// </summary>
        private static int CompareEntries(EventEntry entry1, EventEntry entry2)
        {
            if (entry1.TimeValue > entry2.TimeValue)
                return 1;
            if (entry1.TimeValue < entry2.TimeValue)
                return -1;

            return 0;

        }

        #endregion







    }
}
