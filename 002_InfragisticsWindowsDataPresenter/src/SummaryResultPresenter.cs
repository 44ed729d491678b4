/*
 * Presents a single SummaryResult and keeps it calculated. A tracker created in the constructor
 * watches SummaryResult.SummaryDefinition.CalculationVersion, and when that value changes it calls
 * RecalculateSummary, which asks the current result to ensure its calculation. The SummaryResult
 * dependency property is registered in the static constructor, together with the default style key
 * and a non-focusable default.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;			// ContentPresenter class
using System.Windows.Media;				// VisualTreeHelper class
using System.Windows.Markup;			// ContentProperty attribute
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Control used to present an individual <see cref="SummaryResult"/>
    /// </summary>
    /// <seealso cref="SummaryResult"/>
    /// <seealso cref="SummaryResultsPresenter"/>
    /// <seealso cref="SummaryResultsPresenter.SummaryResults">SummaryResultsPresenter.SummaryResults</seealso>
    /// <seealso cref="SummaryRecordPresenter.SummaryRecord"/>
    public class SummaryResultPresenter : Control
    {
        #region Private Members

        /// <summary>
        /// Holds the tracker whose handler is bound to this instance's RecalculateSummary.
        /// </summary>
        private GridUtilities.PropertyValueTracker _summaryDataVersionTracker;

        #endregion //Private Members

        #region Constructor

        static SummaryResultPresenter()
        {
            // The static readonly field is assigned here instead of in its declaration; that is
            // allowed because it happens inside the static constructor.
            SummaryResultPresenter.SummaryResultProperty = DependencyProperty.Register("SummaryResult",
                typeof(SummaryResult), typeof(SummaryResultPresenter), new FrameworkPropertyMetadata(null));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryResultPresenter), new FrameworkPropertyMetadata(typeof(SummaryResultPresenter)));

            UIElement.FocusableProperty.OverrideMetadata(typeof(SummaryResultPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
        }

        /// <summary>
        /// Initializes a new <see cref="SummaryResultPresenter"/>
        /// </summary>
        public SummaryResultPresenter()
        {
            // The tracker's path starts at this presenter's SummaryResult, so assigning a
            // different result also changes the tracked value.
            this._summaryDataVersionTracker = new GridUtilities.PropertyValueTracker(
                this, "SummaryResult.SummaryDefinition.CalculationVersion",
                new GridUtilities.PropertyValueTracker.PropertyValueChangedHandler(this.RecalculateSummary), true);
        }

        #endregion //Constructor	

        #region Methods

        #region RecalculateSummary



        /// <summary>
        /// Does nothing when no result is assigned; otherwise the result itself decides whether a
        /// calculation is needed.
        /// </summary>
        private void RecalculateSummary()
        {
            SummaryResult summaryResult = this.SummaryResult;

            if (null != summaryResult)
                summaryResult.EnsureCalculated();
        }



        #endregion //RecalculateSummary

        #endregion //Methods	

        #region Properties

        #region Public Properties

        #region SummaryResult

        /// <summary>
        /// Identifies the <see cref="SummaryResult"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SummaryResultProperty;

        /// <summary>
        /// Returns or sets the <see cref="SummaryResult"/> object associated with this presenter.
        /// </summary>
        /// <seealso cref="SummaryResultProperty">SummaryResult Dependency Property</seealso>
        /// <seealso cref="SummaryResultsPresenter.SummaryResults"/>
        /// <seealso cref="SummaryRecordPresenter.SummaryRecord"/>
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [ReadOnly(true)]
        public SummaryResult SummaryResult
        {
            get
            {
                return (SummaryResult)this.GetValue(SummaryResultPresenter.SummaryResultProperty);
            }
            set
            {
                this.SetValue(SummaryResultPresenter.SummaryResultProperty, value);
            }
        }
        #endregion //SummaryResult	

        #endregion //Public Properties

        #endregion //Properties	
    }
}
