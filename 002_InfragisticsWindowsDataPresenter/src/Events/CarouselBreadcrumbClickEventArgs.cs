using System.Windows;
namespace Infragistics.Windows.DataPresenter.Events
{
	///<summary>See <see cref="CarouselPresenterBase"/></summary>
	/// <seealso cref="CarouselPresenterBase"/>
	/// <seealso cref="DataPresenterEvents"/>
	public class CarouselBreadcrumbClickEventArgs : RoutedEventArgs
	{

		#region Constructor
		/// <summary>
		/// Created internally only; the breadcrumb may be read by several handlers as the event
		/// routes.
		/// </summary>
		internal CarouselBreadcrumbClickEventArgs(CarouselBreadcrumb breadcrumb)
		{
			_breadcrumb = breadcrumb;
		}
		#endregion Constructor

		#region Properties

		#region Breadcrumb

		/// <summary>
        /// Returns the breadcrumb that had the click event.
		/// </summary>
		public CarouselBreadcrumb Breadcrumb { get { return _breadcrumb; } }
		#endregion Breadcrumb

		#endregion //Properties

		#region Private Members

		private CarouselBreadcrumb _breadcrumb;

		#endregion member variables
	}
}
