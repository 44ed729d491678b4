using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// A pane representing the container of the Canvas on which the General Series are displayed.
    /// </summary>
    [TemplatePart(Name = CanvasElementName, Type = typeof(Canvas))]
    public class SeriesPane : Control
    {
        #region Members

        private const string CanvasElementName = "CanvasElement";
        private XamWebTimeline _timeline;
        private Canvas _canvas;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SeriesPane class.
        /// </summary>
        public SeriesPane()
        {
            // Selects the theme style for SeriesPane, whose template is expected to provide the
            // canvas named CanvasElement.
            this.DefaultStyleKey = typeof(SeriesPane);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="XamWebTimeline"/> that owns this pane.
        /// </summary>
        public XamWebTimeline Timeline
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
        /// Gets or sets the Canvas on which the series are displayed.
        /// </summary>
        internal Canvas Canvas
        {
            get
            {
                return _canvas;
            }
            set
            {
                _canvas = value;
            }

        }

        #endregion

        #region Methods

        #region Overrides

        /// <summary>
        /// This function is called in the Template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Canvas is null when the template lacks a Canvas with this name, and ArrangeElements
            // has no check for that.
            Canvas = this.GetTemplateChild(CanvasElementName) as Canvas;
        }

        #endregion

        /// <summary>
        /// Releases the content of the event controls and clears the Canvas.
        /// </summary>
        internal void ArrangeElements()
        {
            // This must run after OnApplyTemplate has set Canvas, otherwise it throws a
            // NullReferenceException.
            foreach (var child in Canvas.Children)
            {
                EventControl ec = child as EventControl;
                if (ec != null)
                {
                    // Title and Details are cleared before the controls are removed so the
                    // released controls drop their references to that content.
                    ec.Title = null;
                    ec.Details = null;
                }
            }
            // Clearing the children leaves an empty canvas; the events are drawn again by whatever
            // calls this method.
            Canvas.Children.Clear();
        }

        #endregion
    }
}
