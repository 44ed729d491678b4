using System;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Specifies available Axis modes for the Timeline control
    /// </summary>
    public enum DateTimeUnitType
    {
        /// <summary>
        /// Axis mode is based on the user selection
        /// </summary>
        Auto,

        /// <summary>
        /// Axis mode is based on Years
        /// </summary>
        Years,

        /// <summary>
        /// Axis mode is based on Months
        /// </summary>
        Months,

        /// <summary>
        /// Axis mode is based on Weeks
        /// </summary>
        Weeks,

        /// <summary>
        /// Axis mode is based on Days
        /// </summary>
        Days,

        /// <summary>
        /// Axis mode is based on Hours
        /// </summary>
        Hours,

        /// <summary>
        /// Axis mode is based on Minutes
        /// </summary>
        Minutes,

        /// <summary>
        /// Axis mode is based on Seconds
        /// </summary>
        Seconds,

        /// <summary>
        /// Axis mode is based on Milliseconds
        /// </summary>
        Milliseconds
    }

    /// <summary>
    /// Specifies the type of the Axis values
    /// </summary>
    internal enum DataType
    {
        /// <summary>
        /// Axis values are Numeric
        /// </summary>
        Numeric,

        /// <summary>
        /// Axis values are DateTime
        /// </summary>
        DateTime
    }

    /// <summary>
    /// Specifies on which side of the Axis a series is placed
    /// </summary>
    public enum Position
    {
        /// <summary>
        /// The series is placed at the top or on the left
        /// </summary>
        TopOrLeft,

        /// <summary>
        /// The series is placed at the bottom or on the right
        /// </summary>
        BottomOrRight
    }
}
