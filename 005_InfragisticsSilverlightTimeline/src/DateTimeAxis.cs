using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents an Axis of dates and times. Axis values are DateTime ticks (see DateTimeHelper);
    /// the tick marks fall on whole units, from years down to milliseconds.
    /// </summary>
    public class DateTimeAxis : Axis
    {
        #region Fields

        private const double TicksPerDay = TimeSpan.TicksPerDay;
        private const double TicksPerYear = 365.2425 * TicksPerDay;
        private const double TicksPerMonth = TicksPerYear / 12;

        /// <summary>
        /// The units tried, smallest first, when UnitType is Auto.
        /// </summary>
        private static readonly DateTimeUnitType[] AutoUnitTypes =
        {
            DateTimeUnitType.Milliseconds, DateTimeUnitType.Seconds, DateTimeUnitType.Minutes, DateTimeUnitType.Hours,
            DateTimeUnitType.Days, DateTimeUnitType.Weeks, DateTimeUnitType.Months, DateTimeUnitType.Years
        };

        /// <summary>
        /// The width in pixels that a label needs, so that an automatic interval keeps labels apart.
        /// </summary>
        private const double LabelSpacing = 80;

        private DateTimeUnitType _actualUnitType;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the Minimum dependency property.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum",
            typeof(DateTime), typeof(DateTimeAxis), new PropertyMetadata(DateTime.MinValue, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the minimum of a manual range (AutoRange false).
        /// </summary>
        [Category("Range")]
        public DateTime Minimum
        {
            get { return (DateTime)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Identifies the Maximum dependency property.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum",
            typeof(DateTime), typeof(DateTimeAxis), new PropertyMetadata(DateTime.MinValue, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the maximum of a manual range (AutoRange false).
        /// </summary>
        [Category("Range")]
        public DateTime Maximum
        {
            get { return (DateTime)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Identifies the UnitType dependency property.
        /// </summary>
        public static readonly DependencyProperty UnitTypeProperty = DependencyProperty.Register("UnitType",
            typeof(DateTimeUnitType), typeof(DateTimeAxis), new PropertyMetadata(DateTimeUnitType.Auto, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the unit of the tick marks; with Auto the axis picks it. Unit then counts
        /// how many of these units lie between two tick marks.
        /// </summary>
        public DateTimeUnitType UnitType
        {
            get { return (DateTimeUnitType)GetValue(UnitTypeProperty); }
            set { SetValue(UnitTypeProperty, value); }
        }

        /// <summary>
        /// Identifies the SelectedTime dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register("SelectedTime",
            typeof(DateTime), typeof(DateTimeAxis), new PropertyMetadata(DateTime.MinValue, OnSelectedTimeChanged));

        /// <summary>
        /// Gets or sets the selected time; DateTime.MinValue means that nothing is selected.
        /// </summary>
        [Category("Data")]
        public DateTime SelectedTime
        {
            get { return (DateTime)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }

        private static void OnSelectedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimeAxis axis = (DateTimeAxis)d;
            if (axis.Timeline == null || axis.SuspendPropertyUpdates || !axis.Timeline.Initialized)
                return;

            axis.Timeline.ArrangeThumb();
            axis.Timeline.ArrangeDetails();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unit of the tick marks in use: UnitType, or the one picked when it is Auto.
        /// </summary>
        public DateTimeUnitType ActualUnitType
        {
            get { return _actualUnitType; }
        }

        #endregion

        #region Overrides

        internal override DataType DataType
        {
            get { return DataType.DateTime; }
        }

        internal override double SelectedTimeValue
        {
            get
            {
                if (SelectedTime == DateTime.MinValue)
                    return double.MinValue;
                return DateTimeHelper.ToDouble(SelectedTime);
            }
            set
            {
                SelectedTime = DateTimeHelper.FromDouble(value);
            }
        }

        /// <summary>
        /// The time for an axis value, to the nearest millisecond: a double holds today's tick
        /// counts only to some 64 ticks, so midnight could otherwise show as the day before.
        /// </summary>
        internal override object GetDisplayValue(double value)
        {
            return new DateTime((long)Math.Round(value / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond);
        }

        internal override bool ValidateRange()
        {
            if (AutoRange == false && Minimum >= Maximum)
            {
                Timeline.ErrorMessage(new ArgumentException(SR.GetString("Error_If_AutoRange_False")));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The manual Minimum and Maximum, as ticks, become the internal range.
        /// </summary>
        protected internal override void SetMinMax()
        {
            InternalMinimum = DateTimeHelper.ToDouble(Minimum);
            InternalMaximum = DateTimeHelper.ToDouble(Maximum);
        }

        /// <summary>
        /// A set UnitType gives Unit (at least one) of its units; Auto picks the interval.
        /// </summary>
        protected override double CalculateUnit()
        {
            if (UnitType == DateTimeUnitType.Auto)
                return DetermineAutoInterval(WindowMinimum, WindowMaximum);

            _actualUnitType = UnitType;
            return Math.Max(Unit, 1) * GetUnitTicks(UnitType);
        }

        /// <summary>
        /// Takes the smallest unit and count (1, 2, 5, 10, 20, 50, ... of it, below one of the next
        /// unit) that leaves at least LabelSpacing pixels per interval, and makes that unit the
        /// actual unit type. Example: ten days on 400 pixels allow five intervals, so two days.
        /// </summary>
        protected override double DetermineAutoInterval(double minimum, double maximum)
        {
            double range = Math.Abs(maximum - minimum);
            double maxCount = Width > LabelSpacing ? Width / LabelSpacing : 1;

            for (int i = 0; ; i++)
            {
                DateTimeUnitType unitType = AutoUnitTypes[i];
                double unit = GetUnitTicks(unitType);
                bool last = i == AutoUnitTypes.Length - 1;
                double limit = last ? double.MaxValue : GetUnitTicks(AutoUnitTypes[i + 1]);

                for (double count = 1; count * unit < limit; count *= (count.ToString()[0] == '2') ? 2.5 : 2)
                {
                    if (range / (count * unit) <= maxCount)
                    {
                        _actualUnitType = unitType;
                        return count * unit;
                    }
                }
            }
        }

        /// <summary>
        /// Starts at the beginning of the unit that holds the range minimum (a year, a month, the
        /// Sunday of a week, ...). Intervals of half a month or more step by calendar months, so
        /// that marks stay on month and year starts; shorter ones step by ticks.
        /// </summary>
        internal override IEnumerable<double> GetIntervals(double interval)
        {
            DateTime time = Truncate(DateTimeHelper.FromDouble(InternalMinimum), ActualUnitType);
            int months = (int)Math.Round(interval / TicksPerMonth);

            while (time.Ticks <= InternalMaximum)
            {
                yield return DateTimeHelper.ToDouble(time);
                time = months >= 1 ? time.AddMonths(months) : time.AddTicks((long)interval);
            }
        }

        #endregion

        #region Static Methods

        private static double GetUnitTicks(DateTimeUnitType unitType)
        {
            switch (unitType)
            {
                case DateTimeUnitType.Years:
                    return TicksPerYear;
                case DateTimeUnitType.Months:
                    return TicksPerMonth;
                case DateTimeUnitType.Weeks:
                    return 7 * TicksPerDay;
                case DateTimeUnitType.Days:
                    return TicksPerDay;
                case DateTimeUnitType.Hours:
                    return TimeSpan.TicksPerHour;
                case DateTimeUnitType.Minutes:
                    return TimeSpan.TicksPerMinute;
                case DateTimeUnitType.Seconds:
                    return TimeSpan.TicksPerSecond;
                default:
                    return TimeSpan.TicksPerMillisecond;
            }
        }

        private static DateTime Truncate(DateTime time, DateTimeUnitType unitType)
        {
            switch (unitType)
            {
                case DateTimeUnitType.Years:
                    return new DateTime(time.Year, 1, 1);
                case DateTimeUnitType.Months:
                    return new DateTime(time.Year, time.Month, 1);
                case DateTimeUnitType.Weeks:
                    return time.Date.AddDays(-(int)time.DayOfWeek);
                case DateTimeUnitType.Days:
                    return time.Date;
                case DateTimeUnitType.Hours:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
                case DateTimeUnitType.Minutes:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
                case DateTimeUnitType.Seconds:
                    return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
                default:
                    return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerMillisecond);
            }
        }

        #endregion
    }
}
