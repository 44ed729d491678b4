#region Using directives

using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Infragistics.Windows.DataPresenter;

#endregion // Using directives

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	/// <summary>
	/// AutomationPeer for <see cref="CarouselBreadcrumb"/>.
	/// </summary>
	public class CarouselBreadcrumbAutomationPeer : FrameworkElementAutomationPeer, IInvokeProvider
	{
		#region Constructor

		/// <summary>
		/// Initializes a new <see cref="CarouselBreadcrumbAutomationPeer"/>
		/// </summary>
		/// <param name="owner">The corresponding <see cref="CarouselBreadcrumb"/></param>
		public CarouselBreadcrumbAutomationPeer( CarouselBreadcrumb owner )
			: base(owner)
		{
		}
		#endregion //Constructor

		#region Base class overrides

			#region GetAutomationControlTypeCore

		/// <summary>
		/// Returns the ControlType for this peer
		/// </summary>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			// Exposed as a hyperlink, so screen readers announce the breadcrumb as something that
			// can be followed, and Invoke performs that action.
			return AutomationControlType.Hyperlink;
		}

			#endregion //GetAutomationControlTypeCore

			#region GetClassNameCore

		/// <summary>
		/// Returns the name of the class for this peer.
		/// </summary>
		protected override string GetClassNameCore()
		{
			return "CarouselBreadcrumb";
		}

			#endregion //GetClassNameCore

			#region GetPattern

		/// <summary>
		/// Returns the object that supports the specified pattern.
		/// </summary>
		/// <param name="patternInterface">An enumeration value that specifies the pattern interface.</param>
		public override object GetPattern( PatternInterface patternInterface )
		{
			// Only Invoke is handled here; every other pattern is left to the base peer.
			switch( patternInterface )
			{
				case PatternInterface.Invoke:
					{
						return this;
					}
			}
			return base.GetPattern( patternInterface );
		}

			#endregion //GetPattern

		#endregion //Base class overrides

		#region IInvokeProvider Members

		void IInvokeProvider.Invoke()
		{
			// UI Automation expects ElementNotEnabledException when a disabled element is invoked,
			// rather than silently doing nothing.
			if( ( this.IsEnabled() ) != true )
			{
				throw new ElementNotEnabledException();
			}

			// The cast holds because the constructor accepts only a CarouselBreadcrumb.
			CarouselBreadcrumb owner = (CarouselBreadcrumb)this.Owner;
			owner.OnCarouselBreadcrumbClick();
		}

		#endregion //IInvokeProvider Members
	}
}
