using System.Windows.Controls;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents a message control
    /// </summary>
    public class MessageControl : ContentControl
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of the MessageControl class
        /// <see cref="MessageControl"/>
        /// </summary>
        public MessageControl()
        {
            // The key makes the control use the implicit MessageControl style from the theme.
            DefaultStyleKey = typeof(MessageControl);
        }

        #endregion
    }
}
