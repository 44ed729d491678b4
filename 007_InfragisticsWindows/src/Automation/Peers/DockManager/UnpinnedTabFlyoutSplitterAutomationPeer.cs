namespace Infragistics.Windows.Automation.Peers.DockManager
{
	using System.Windows.Automation.Peers;
	using Infragistics.Windows.DockManager;

	/// <summary>
	/// Peer of the <see cref="UnpinnedTabFlyoutSplitter"/>
	/// </summary>
    public class UnpinnedTabFlyoutSplitterAutomationPeer : PaneSplitterAutomationPeer
    {
        #region Constructor

		/// <summary>
		/// Initializes a new <see cref="UnpinnedTabFlyoutSplitterAutomationPeer"/>
		/// </summary>
		/// <param name="owner"><see cref="UnpinnedTabFlyoutSplitter"/> who owns this peer</param>
        public UnpinnedTabFlyoutSplitterAutomationPeer(UnpinnedTabFlyoutSplitter owner)
            : base(owner)
        {
        }

        #endregion // Constructor

        #region Base Class Overrides

		#region GetClassNameCore

		/// <summary>
		/// Gets the name of the class for this element.
		/// </summary>
		/// <returns>"UnpinnedTabFlyoutSplitter"</returns>
        protected override string GetClassNameCore()
        {
			// Behaviour comes from PaneSplitterAutomationPeer; this literal is what clients use to
			// tell the flyout splitter from the docked and split pane splitters.
			return "UnpinnedTabFlyoutSplitter";
		}

		#endregion //GetClassNameCore	

        #endregion //Base Class Overrides
    }
}
