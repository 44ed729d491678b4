using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
	#region CarouselBreadcrumb Class

	/// <summary>
	/// A clickable breadcrumb of a carousel; a click raises the <see cref="CarouselBreadcrumbClickEvent"/>.
	/// </summary>
	/// <seealso cref="CarouselBreadcrumbClickEventArgs"/>
	public class CarouselBreadcrumb : ContentControl
	{
		static CarouselBreadcrumb()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CarouselBreadcrumb), new FrameworkPropertyMetadata(typeof(CarouselBreadcrumb)));
		}

		/// <summary>
		/// Identifies the CarouselBreadcrumbClick routed event.
		/// </summary>
		public static readonly RoutedEvent CarouselBreadcrumbClickEvent = EventManager.RegisterRoutedEvent("CarouselBreadcrumbClick",
			RoutingStrategy.Bubble, typeof(System.EventHandler<CarouselBreadcrumbClickEventArgs>), typeof(CarouselBreadcrumb));

		internal void OnCarouselBreadcrumbClick()
		{
			CarouselBreadcrumbClickEventArgs args = new CarouselBreadcrumbClickEventArgs(this);
			args.RoutedEvent = CarouselBreadcrumbClickEvent;
			args.Source = this;
			this.RaiseEvent(args);
		}

		/// <summary>
		/// Raises the click event when the left mouse button is released over the breadcrumb.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			if (!e.Handled)
			{
				e.Handled = true;
				this.OnCarouselBreadcrumbClick();
			}
		}

		/// <summary>
		/// Returns a <see cref="CarouselBreadcrumbAutomationPeer"/>.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new CarouselBreadcrumbAutomationPeer(this);
		}
	}

	#endregion //CarouselBreadcrumb Class
}
