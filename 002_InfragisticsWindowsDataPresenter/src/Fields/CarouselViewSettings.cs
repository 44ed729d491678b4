using System.Windows;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Settings of a carousel view, held by XamDataCarousel and bound to its CarouselView.
	/// </summary>
	public class CarouselViewSettings : DependencyObjectNotifier
	{
		/// <summary>
		/// Identifies the <see cref="ItemsPerPage"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ItemsPerPageProperty = DependencyProperty.Register("ItemsPerPage",
			typeof(int), typeof(CarouselViewSettings), new FrameworkPropertyMetadata(5));

		/// <summary>
		/// Returns or sets how many records the <see cref="CarouselViewPanel"/> shows along its path at a time.
		/// </summary>
		public int ItemsPerPage
		{
			get { return (int)this.GetValue(CarouselViewSettings.ItemsPerPageProperty); }
			set { this.SetValue(CarouselViewSettings.ItemsPerPageProperty, value); }
		}
	}
}
