/*
 * Sets the timeline axis's selected time when the pointer lands on an event. On a start check it
 * hit-tests the view canvas at the last mouse position and collects the hit element and all its
 * ancestors. Unless an AxisThumb is among them, it copies the TimeValue of each EventPoint or
 * EventSpan found to the axis. The check itself never reports that the tool can start.
 */
using System.Collections.Generic;
using Infragistics.Silverlight.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents a tool that set a selected time on timeline axis.
    /// </summary>
    public class AxisClickTool : Tool
    {
        #region Fields

        private XamWebTimeline _timeline;

        #endregion


        #region Constructor

        /// <summary>
        /// Creates an instance of the AxisClickTool class
        /// <see cref="AxisClickTool"/>
        /// </summary>
        /// <param name="timeline">Timeline control instance</param>
        public AxisClickTool(XamWebTimeline timeline)
            :
            base(timeline)
        {
            Timeline = timeline;
        }

        #endregion

        #region Internal Properties

        private XamWebTimeline Timeline
        {
            get { return _timeline; }
            set { _timeline = value; }
        }


        #endregion


        #region Overridden Methods

        /// <summary>
        /// Gets whether the AxisClickTool can execute.
        /// </summary>
        public override bool CanStart()
        {
            IEnumerable<UIElement> elements = GetSelectedElements();
            // A thumb anywhere in the chain means the click is on the thumb, so nothing is
            // selected.
            foreach (UIElement element in elements)
            {
                if (element is AxisThumb)
                    return false;
            }


            foreach (UIElement element in elements)
            {
                if (element is EventPoint || element is EventSpan)
                {
                    EventControl entry = element as EventControl;

                    // The chain runs from the hit element upward, so when several events are in it
                    // the one nearest the root is set last and wins.
                    Timeline.Axis.SelectedTimeValue = entry.EventEntry.TimeValue;


                }
            }

            return false;
        }


        #endregion

        #region Private Methods

        private IList<UIElement> GetSelectedElements()
        {
            List<UIElement> elements = new List<UIElement>();
            IInputElement item = View.Canvas.InputHitTest(LastInput.DocMousePosition);
            FrameworkElement element = item as FrameworkElement;
            // Climbs through Parent, falling back to TemplatedParent for template parts, until
            // neither is a FrameworkElement; the list is empty when the hit is not a
            // FrameworkElement.
            while (element != null)
            {
                elements.Add(element);
                if (element.Parent != null)
                    element = element.Parent as FrameworkElement;
                else
                    element = element.TemplatedParent as FrameworkElement;
            }
            return elements;
        }


        #endregion

        
    }
}
