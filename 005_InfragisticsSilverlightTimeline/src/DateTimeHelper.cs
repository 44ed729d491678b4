/*
 * Converts a DateTime to a double holding its tick count and back; a negative double trips a debug
 * assertion and is clamped to tick 0.
 */
using System;
using System.Diagnostics;

namespace Infragistics.Silverlight.Timeline
{
    internal static class DateTimeHelper
    {
        public static double ToDouble(DateTime dateTime)
        {
            return dateTime.Ticks;
        }

        public static DateTime FromDouble(double value)
        {
            if (value < 0)
            {
                Debug.Assert(false, "Ticks must be positive.");
                value = 0;
            }
            
            return new DateTime((long)value);
        }

    }
}
