using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.ComponentModel;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Represents an Axis control that is used in the Timeline control
    /// </summary>
    public class NumericTimeAxis : Infragistics.Silverlight.Timeline.Axis
    {
        #region Events

        /// <summary>
        /// Raised when SelectedTime is changed
        /// </summary>
        public event EventHandler<NumericTimeChangedEventArgs> SelectedTimeChanged;

        #endregion


        #region Dependency Properties



        /// <summary>
        /// Identifies the SelectedTime dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register("SelectedTime",
            typeof(double),
            typeof(NumericTimeAxis),
            new PropertyMetadata(double.MinValue, OnSelectedTimeChanged));

        /// <summary>
        /// Gets or sets the selected time.
        /// </summary>
        [Description("Gets or sets the selected time.")]
        [Category("Data")]
        public double SelectedTime
        {
            get
            {
                return (double)GetValue(SelectedTimeProperty);
            }
            set
            {
                SetValue(SelectedTimeProperty, value);
            }
        }

        private static void OnSelectedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericTimeAxis axis = d as NumericTimeAxis;
            axis.OnSelectedTimeChanged((double)e.NewValue);
        }

        private void OnSelectedTimeChanged(double newTime)
        {
            // Changes while updates are suspended neither move the thumb nor raise
            // SelectedTimeChanged.
            if (Timeline == null || SuspendPropertyUpdates == true)
                return;

            if (Timeline.Initialized)
            {
                Timeline.ArrangeThumb();
                Timeline.ArrangeDetails();
            }

            NumericTimeChangedEventArgs args = new NumericTimeChangedEventArgs(newTime);
            OnSelectedTimeChanged(args);
        }

        /// <summary>
        /// Raises SelectedTimeChanged event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSelectedTimeChanged(NumericTimeChangedEventArgs e)
        {
            if (SelectedTimeChanged != null)
                SelectedTimeChanged(this, e);
        }

        #endregion

        #region Range


        /// <summary>
        /// Identifies the Maximum dependency property.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum",
            typeof(double),
            typeof(NumericTimeAxis),
            new PropertyMetadata(0d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the maximum limit of the Axis range. To create manual range AutoRange property has to be set to false and Minimum and Maximum have to be set.
        /// </summary>
        [Description("Gets or sets the maximum limit of the Axis range. To create manual range AutoRange property has to be set to false and Minimum and Maximum have to be set.")]
        [Category("Range")]
        public double Maximum
        {
            get
            {
                return (double)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }


        /// <summary>
        /// Identifies the Minimum dependency property.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum",
            typeof(double),
            typeof(NumericTimeAxis),
            new PropertyMetadata(0d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the minimum limit of the Axis range. To create manual range AutoRange property has to be set to false and Minimum and Maximum have to be set.
        /// </summary>
        [Description("Gets or sets the minimum limit of the Axis range. To create manual range AutoRange property has to be set to false and Minimum and Maximum have to be set.")]
        [Category("Range")]
        public double Minimum
        {
            get
            {
                return (double)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }


        /// <summary>
        /// Gets the actual minimum.
        /// </summary>
        [Description("Gets the actual minimum.")]
        [Category("Range")]
        public double ActualMinimum
        {
            get
            {
                return InternalMinimum;
            }
        }

        /// <summary>
        /// Gets the actual maximum.
        /// </summary>
        [Description("Gets the actual maximum.")]
        [Category("Range")]
        public double ActualMaximum
        {
            get
            {
                return InternalMaximum;
            }
        }

        /// <summary>
        /// Gets the visible minimum.
        /// </summary>
        [Description("Gets the visible minimum.")]
        [Category("Range")]
        public double VisibleMinimum
        {
            get
            {
                return WindowMinimum;
            }
        }

        /// <summary>
        /// Gets the visible maximum.
        /// </summary>
        [Description("Gets the visible maximum.")]
        [Category("Range")]
        public double VisibleMaximum
        {
            get
            {
                return WindowMaximum;
            }
        }

        #endregion


        #region Overrides

        /// <summary>
        /// The manual Minimum and Maximum become the internal range; for an automatic range these
        /// values are used as set.
        /// </summary>
        protected internal override void SetMinMax()
        {
            InternalMinimum = Minimum;
            InternalMaximum = Maximum;
        }

        /// <summary>
        /// Steps the interval down from the power of ten above the range, through the 1, 5, 2
        /// sequence (each step divides by 2 or 2.5), and keeps the last step that still gives no
        /// more than about 6.4 intervals per 200 units of width. Example: range 73 on a width of
        /// 400 gives maxWidth 12.8 and reference 100; 50 gives 1.46 intervals, 20 gives 3.65, 10
        /// gives 7.3, 5 gives 14.6, which is above 12.8, so the result is 10.
        /// </summary>
        protected override double DetermineAutoInterval(double minimum, double maximum)
        {
            Func<double, double> exponent = x => Math.Ceiling(Math.Log(x, 10));
            Func<double, double> firstDigit = (x) => x / Math.Pow(10, exponent(x) - 1); 
            double desiredIntervalsCount = 6.4; 
            var maxWidth = Width / 200 * desiredIntervalsCount; 
            var range = Math.Abs(minimum - maximum); 
            var reference = Math.Pow(10, exponent(range)); 
            var result = reference;
            var temp = reference;
            while (true)
            { 
                // The first digit is 10 when the value is an exact power of ten, since exponent
                // then rounds to the value's own power; it is handled like 1.
                switch ((int)firstDigit(temp)) 
                {
                    case 5: 
                        temp = RemoveNoiseFromDoubleMath(temp / 2.5); 
                        break; 
                    case 1: 
                    case 2: 
                    case 10: 
                        temp = RemoveNoiseFromDoubleMath(temp / 2); 
                        break; 
                    default: 
                        return result; 
                } 
                if ((range / temp) > maxWidth) 
                { 
                    break; 
                } 
                result = temp; 
            }
            return result;

        }

        internal override System.Collections.Generic.IEnumerable<double> GetIntervals(double interval)
        {
            // Each step removes the noise of the addition, so the last tick is not lost to drift.
            // A zero interval would never end the loop.
            for (double d = InternalMinimum; d <= InternalMaximum; d = GetNextPosition(d, true, false, interval))
            {
                yield return d;
            }
        }

        private static double GetNextPosition(double current, bool forward, bool alignToInterval, double interval)
        {
            double value = current;
            if (!alignToInterval)
            {
                // When not aligning, moving forward adds one interval and moving backward
                // subtracts one.
                double coef = forward == true ? 1 : -1;
                value = RemoveNoiseFromDoubleMath(current + RemoveNoiseFromDoubleMath(coef * interval));
            }
            else
            {
                if (forward == true)
                {
                    // Aligning snaps to the nearest multiple of the interval in the given
                    // direction: 23 with interval 10 goes to 30 forward and 20 backward.
                    value = RemoveNoiseFromDoubleMath(RemoveNoiseFromDoubleMath(Math.Ceiling(current / interval)) * interval);
                }
                else
                {
                    value = RemoveNoiseFromDoubleMath(RemoveNoiseFromDoubleMath(Math.Floor(current / interval)) * interval);
                }
            }


            return value;

        }


        internal override DataType DataType
        {
            get
            {
                return DataType.Numeric;
            }
        }


        internal override double SelectedTimeValue
        {
            get
            {
                if (SelectedTime == double.MinValue)
                    return double.MinValue;
                return SelectedTime;
            }
            set
            {
                SelectedTime = value;
            }
        }

        internal override bool ValidateRange()
        {
            if (this.AutoRange == false)
            {
                // With a manual range an empty or inverted range is reported through the
                // timeline's error message instead of being thrown.
                if (Minimum >= Maximum)
                {
                    string message = SR.GetString("Error_If_AutoRange_False");
                    ArgumentException exception = new ArgumentException(message);
                    Timeline.ErrorMessage(exception);
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
