using System.Windows;
using System.Windows.Controls;
using Infragistics.Silverlight.Drawing;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents a thumb element for the Axis
    /// </summary>
    
    public class AxisThumb : Control
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of the AxisThumb class
        /// <see cref="AxisThumb"/>
        /// </summary>
        public AxisThumb()
        {
            // The key makes the thumb use the implicit AxisThumb style from the theme.
            DefaultStyleKey = typeof(AxisThumb);

        }

        #endregion
    }
}
