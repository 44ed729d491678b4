using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Settings of a carousel view, held by XamDataCarousel and bound to its CarouselView.
	/// </summary>
	public class CarouselViewSettings : DependencyObjectNotifier
	{
	}
}
