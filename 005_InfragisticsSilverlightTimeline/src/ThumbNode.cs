/*
 * Wraps an AxisThumb as a ShapeElement, passing it to the base constructor and adding nothing
 * else.
 */
using System.Windows.Controls;
using Infragistics.Silverlight.Drawing;

namespace Infragistics.Silverlight.Timeline
{
    internal class ThumbNode : ShapeElement
    {
        public ThumbNode(AxisThumb thumb)
            : base(thumb)
        {
        }
    }
}
