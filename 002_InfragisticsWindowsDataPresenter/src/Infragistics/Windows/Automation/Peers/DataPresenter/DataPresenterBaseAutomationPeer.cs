using System.Windows.Automation.Peers;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	/// <summary>
	/// AutomationPeer for DataPresenterBase
	/// </summary>
    public class DataPresenterBaseAutomationPeer : FrameworkElementAutomationPeer
    {
		#region Constructor

		/// <summary>
		/// Initializes a new <see cref="DataPresenterBaseAutomationPeer"/>
		/// </summary>
		/// <param name="owner">Corresponding <see cref="DataPresenterBase"/></param>
        public DataPresenterBaseAutomationPeer(DataPresenterBase owner)
            : base(owner)
        {
        }
		#endregion //Constructor

		#region Base class overrides

			#region GetAutomationControlTypeCore

		/// <summary>
		/// Returns the System.Windows.Automation.Provider.IRawElementProviderSimple.ControlType for this peer
		/// </summary>
        protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            // Custom is used because no built-in control type matches the grid presenter.
            return System.Windows.Automation.Peers.AutomationControlType.Custom;
        }

			#endregion //GetAutomationControlTypeCore

			#region GetClassNameCore

		/// <summary>
		/// Returns the name of the class for this peer.
		/// </summary>
        protected override string GetClassNameCore()
        {
            // Returned unchanged for derived presenters as well, since it is a constant and not
            // the runtime type name.
            return "DataPresenterBase";
        }

			#endregion //GetClassNameCore

		#endregion //Base class overrides
    }
}
