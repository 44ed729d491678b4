namespace Infragistics.Windows.Automation.Peers.DockManager
{
	using System.Windows.Automation.Peers;
	using Infragistics.Windows.DockManager;

	/// <summary>
	/// Peer for a <see cref="DockedPaneSplitter"/>
	/// </summary>
    public class DockedPaneSplitterAutomationPeer : PaneSplitterAutomationPeer
    {
        #region Constructor

		/// <summary>
		/// Initializes a new <see cref="DockedPaneSplitterAutomationPeer"/>
		/// </summary>
		/// <param name="owner"><see cref="DockedPaneSplitter"/> who owns this peer</param>
        public DockedPaneSplitterAutomationPeer(DockedPaneSplitter owner)
            : base(owner)
        {
        }

        #endregion // Constructor

        #region Base Class Overrides

            #region GetClassNameCore

        /// <summary>
        /// Returns the Class Name
        /// </summary>
        protected override string GetClassNameCore()
        {
            // Only the class name is overridden; the control type and everything else come from
            // PaneSplitterAutomationPeer. Clients match on this literal, so it stays fixed even if
            // the type is renamed.
            return "DockedPaneSplitter";
        }

            #endregion //GetClassNameCore	
            
        #endregion //Base Class Overrides
    }
}
