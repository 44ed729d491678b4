using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents the Legend of all the <see cref="XamWebTimeline"/> Series on the Silverlight data chart.
    /// </summary>
    [TemplatePart(Name = LegendItemsAreaName, Type = typeof(Panel))]
    [StyleTypedPropertyAttribute(Property = "LegendItemStyle", StyleTargetType = typeof(LegendItem))]
    [StyleTypedPropertyAttribute(Property = "TitleStyle", StyleTargetType = typeof(Title))]
    public class Legend : Control
    {
        #region Members

        private const string LegendItemsAreaName = "LegendItemsArea";
        private Panel _legendItemsArea;
        private XamWebTimeline _timeline;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates a <see cref="Legend"/> instance.
        /// </summary>
        public Legend() 
        {
            // DefaultStyleKey makes the control look up the implicit style keyed on Legend, so the
            // template that supplies LegendItemsArea comes from the theme and not from a derived
            // type.
            this.DefaultStyleKey = typeof(Legend);
        }

        #endregion Constructors


        #region Properties


        #region Title

        /// <summary>
        /// Gets or sets the text for the Title of the Legend. The title may be a string,
        /// or an element.
        /// </summary>
        public object Title
        {
            get
            {
                return this.GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="Title"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
                                                                                              typeof(object),
                                                                                              typeof(Legend),
                                                                                              new PropertyMetadata(null, OnTitlePropertyChanged));

        private static void OnTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion Title

        #region TitleStyle

        /// <summary>
        /// Gets or sets the Style of the Title in the Legend
        /// </summary>
        public Style TitleStyle
        {
            get
            {
                return this.GetValue(TitleStyleProperty) as Style;
            }
            set
            {
                this.SetValue(TitleStyleProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="TitleStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleStyleProperty = DependencyProperty.Register("TitleStyle",
                                                                                           typeof(Style),
                                                                                           typeof(Legend),
                                                                                           null);

        #endregion TitleStyle

        #region LegendItemStyle

        /// <summary>
        /// Gets or sets the Style of the LegendItem(s) in the Legend.
        /// </summary>
        public Style LegendItemStyle
        {
            get
            {
                return this.GetValue(LegendItemStyleProperty) as Style;
            }
            set
            {
                this.SetValue(LegendItemStyleProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="LegendItemStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendItemStyleProperty =
            DependencyProperty.Register(
                "LegendItemStyle", typeof(Style), typeof(Legend),
                new PropertyMetadata(OnLegendItemStylePropertyChanged));

        private static void OnLegendItemStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as Legend;
            // The callback runs only for instances of this class, so the cast is expected to
            // succeed; a non-Legend sender would make owner null here.
            owner.OnLegendItemStylePropertyChanged(e);
        }
        private void OnLegendItemStylePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A style change rebuilds every item, because each item copies the style once when it
            // is created and does not track this property afterwards.
            this.ArrangeElements();
        }


        #endregion LegendItemStyle


        #endregion Properties

        #region Methods


        #region Overrides

        /// <summary>
        /// This function is called in the Template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The cast gives null when the template has no Panel with this name, and
            // ArrangeElements then skips its work instead of throwing.
            LegendItemsArea = this.GetTemplateChild(LegendItemsAreaName) as Panel;
        }

        #endregion Overrides


        #endregion Methods

        #region Internal Methods

        /// <summary>
        /// Gets or sets the Legend Items Area.
        /// </summary>
        private Panel LegendItemsArea
        {
            get
            {
                return _legendItemsArea;
            }
            set
            {
                _legendItemsArea = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="XamWebTimeline"/>.
        /// </summary>
        internal XamWebTimeline Timeline
        {
            get
            {
                return _timeline;
            }
            set
            {
                _timeline = value;
            }
        }

        /// <summary>
        /// Creates legend items as children of LegendItemsArea
        /// for each series in the Timeline.
        /// </summary>
        internal void ArrangeElements()
        {
            // A collapsed legend keeps its old items; they are rebuilt only by a later call made
            // while the legend is visible.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }

            if (LegendItemsArea == null)
            {
                return;
            }

            // Items are rebuilt from scratch on every call, so none are left over from series that
            // have been removed.
            LegendItemsArea.Children.Clear();
            // Timeline must be assigned before this runs; there is no null check on it.
            for (int i = 0; i < Timeline.Series.Count; i++)
            {
                var s = Timeline.Series[i];

                LegendItem item = new LegendItem();

                // A null series brush is not copied, so the item keeps the brush it has by default
                // or from its style.
                if (s.Fill != null)
                {
                    item.Fill = s.Fill;
                }

                if (s.Stroke != null)
                {
                    item.Stroke = s.Stroke;
                }

                // A per-series style overrides the legend-wide one; when both are null the item's
                // Style is set to null.
                if (s.LegendItemStyle != null)
                {
                    item.Style = s.LegendItemStyle;
                }
                else
                {
                    item.Style = this.LegendItemStyle;
                }

                object title = s.Title;
                if (title == null)
                {
                    // The default name joins the resource text with the zero-based series index,
                    // so the third untitled series gets the text followed by 2.
                    title = SR.GetString("Series") + i;
                }
                else
                {
                    // A non-string title such as an element is used as it is; only a null or empty
                    // string gets the default name.
                    var titleString = title as string;
                    if (titleString != null && titleString.Length == 0)
                    {
                        title = SR.GetString("Series") + i;
                    }
                }

                // An element title becomes the item's content, so the same element cannot be shown
                // in two places at once.
                item.Content = title;

                LegendItemsArea.Children.Add(item);
            }
        }


        #endregion Internal Methods        
    }
}
