/*
 * Declares a timeline event control whose constructor points the default style key at its own
 * type.
 */
namespace Infragistics.Silverlight.Timeline

{
    /// <summary>

    /// EventPoint control

    /// </summary>

    public class EventPoint : EventControl

    {

        #region Constructor

        public EventPoint()

        {

            this.DefaultStyleKey = typeof( EventPoint );

        }

        #endregion 

    }

}
