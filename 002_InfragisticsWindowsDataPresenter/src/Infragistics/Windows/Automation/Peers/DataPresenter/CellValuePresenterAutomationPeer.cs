using System.Windows.Automation.Peers;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
    /// <summary>
    /// AutomationPeer for CellValuePresenter class.
    /// </summary>
    public class CellValuePresenterAutomationPeer : FrameworkElementAutomationPeer
    {
        #region Constructor

        /// <summary>
        /// Initializes a new <see cref="CellValuePresenterAutomationPeer"/>
        /// </summary>
        /// <param name="owner">Corresponding <see cref="CellValuePresenter"/></param>
        public CellValuePresenterAutomationPeer(CellValuePresenter owner)
            : base(owner)
        {
            // Creating the peer links the cell back to this presenter; owner.Cell must be non-null
            // here or the constructor throws.
            owner.Cell.AssociatedCellValuePresenterInternal = owner;
        }
        #endregion //Constructor

        #region Base class overrides

        #region GetAutomationControlTypeCore

        /// <summary>
        /// Returns the System.Windows.Automation.Provider.IRawElementProviderSimple.ControlType for this peer
        /// </summary>
        protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            // Custom is used because no built-in control type matches a cell value presenter.
            return AutomationControlType.Custom;
        }

        #endregion //GetAutomationControlTypeCore

        #region GetClassNameCore

        /// <summary>
        /// Returns the name of the class for this peer.
        /// </summary>
        protected override string GetClassNameCore()
        {
            // A fixed name, so derived presenters report the same class name.
            return "CellValuePresenter";
        }

        #endregion //GetClassNameCore

        #endregion //Base class overrides
    }
}
