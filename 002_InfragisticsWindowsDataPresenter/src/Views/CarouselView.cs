using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	#region CarouselView Class

	/// <summary>
	/// The view of a <see cref="XamDataCarousel"/>: each record is shown as a card, and the cards are
	/// placed along a path by the <see cref="CarouselViewPanel"/>.
	/// </summary>
	/// <seealso cref="CarouselViewSettings"/>
	public class CarouselView : ViewBase
	{
		#region ViewSettings

		/// <summary>
		/// Identifies the <see cref="ViewSettings"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ViewSettingsProperty = DependencyProperty.Register("ViewSettings",
			typeof(CarouselViewSettings), typeof(CarouselView), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ViewBase.OnLayoutPropertyChanged)));

		/// <summary>
		/// Returns or sets the <see cref="CarouselViewSettings"/> of the view.
		/// </summary>
		[Bindable(true)]
		public CarouselViewSettings ViewSettings
		{
			get { return (CarouselViewSettings)this.GetValue(CarouselView.ViewSettingsProperty); }
			set { this.SetValue(CarouselView.ViewSettingsProperty, value); }
		}

		#endregion //ViewSettings

		#region Base class overrides

		internal override Type ItemsPanelType { get { return typeof(CarouselViewPanel); } }

		internal override FieldLayoutTemplateGenerator GetFieldLayoutTemplateGenerator(FieldLayout fieldLayout)
		{
			return new CardViewFieldLayoutTemplateGenerator(fieldLayout);
		}

		// Cards show flat data records: no group-by, summary or nested child records.
		internal override bool IsGroupBySupported { get { return false; } }
		internal override bool IsSummaryRecordSupported { get { return false; } }
		internal override DataDisplayMode SupportedDataDisplayMode { get { return DataDisplayMode.Flat; } }

		// The panel moves the cards along its path itself; it takes the size it is given.
		internal override ScrollBarVisibility HorizontalScrollBarVisibility { get { return ScrollBarVisibility.Disabled; } }
		internal override ScrollBarVisibility VerticalScrollBarVisibility { get { return ScrollBarVisibility.Disabled; } }

		#endregion //Base class overrides
	}

	#endregion //CarouselView Class
}
