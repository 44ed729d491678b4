using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;			// ContentPresenter class
using System.Windows.Media;				// VisualTreeHelper class
using System.Windows.Markup;			// ContentProperty attribute
using System.Collections.Generic;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Presenter element used to display a collection of <see cref="SummaryResult"/> objects
    /// </summary>
    /// <seealso cref="SummaryResult"/>
    /// <seealso cref="SummaryResultPresenter"/>
    /// <seealso cref="SummaryRecordPresenter.SummaryRecord"/>
    public class SummaryResultsPresenter : Control
    {
        #region Constructor

        static SummaryResultsPresenter()
        {
            // With AffectsMeasure, assigning a different collection re-measures the element.
            // Changing the contents of the same collection instance does not change this property,
            // so it does not trigger a measure.
            SummaryResultsPresenter.SummaryResultsProperty = DependencyProperty.Register("SummaryResults",
                typeof(System.Collections.Generic.IEnumerable<SummaryResult>), typeof(SummaryResultsPresenter), new FrameworkPropertyMetadata(null, 
                FrameworkPropertyMetadataOptions.AffectsMeasure));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryResultsPresenter), new FrameworkPropertyMetadata(typeof(SummaryResultsPresenter)));

            // The summary area is display-only and takes no keyboard focus.
            UIElement.FocusableProperty.OverrideMetadata(typeof(SummaryResultsPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
        }

        #endregion //Constructor	
		
		#region Properties

		#region Public Properties

		#region SummaryResults

        /// <summary>
        /// Identifies the <see cref="SummaryResults"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SummaryResultsProperty;

        /// <summary>
        /// Returns or sets the collection of <see cref="SummaryResult"/> objects associated with this object.
        /// </summary>
        /// <seealso cref="SummaryResultsProperty">SummaryResults Property</seealso>
        /// <seealso cref="SummaryResultPresenter.SummaryResult"/>
        /// <seealso cref="SummaryRecordPresenter.SummaryRecord"/>
        [Bindable(true)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public System.Collections.Generic.IEnumerable<SummaryResult> SummaryResults
        {
            get
            {
                // The default is null, and any IEnumerable<SummaryResult> can be assigned.
                return (System.Collections.Generic.IEnumerable<SummaryResult>)this.GetValue(SummaryResultsPresenter.SummaryResultsProperty);
            }
            set
            {
                this.SetValue(SummaryResultsPresenter.SummaryResultsProperty, value);
            }
        }
		#endregion //SummaryResults	
        
		#endregion //Public Properties
		
		#endregion //Properties	
	}
}
