namespace Infragistics.Windows.Automation.Peers.DockManager
{
	using System.Windows.Automation.Peers;
	using Infragistics.Windows.DockManager;

	/// <summary>
	/// Peer for the <see cref="SplitPaneSplitter"/>
	/// </summary>
    public class SplitPaneSplitterAutomationPeer : PaneSplitterAutomationPeer
    {
        #region Constructor

		/// <summary>
		/// Initializes a new <see cref="SplitPaneSplitterAutomationPeer"/>
		/// </summary>
		/// <param name="owner"><see cref="SplitPaneSplitter"/> who owns this peer</param>
        public SplitPaneSplitterAutomationPeer(SplitPaneSplitter owner)
            : base(owner)
        {
        }

        #endregion // Constructor

        #region Base Class Overrides

		#region GetClassNameCore

		/// <summary>
		/// Gets the name of the class for this element.
		/// </summary>
		/// <returns>"SplitPaneSplitter"</returns>
		protected override string GetClassNameCore()
        {
			// Control type and other behaviour come from PaneSplitterAutomationPeer; this literal
			// alone tells clients that the splitter sits between the children of a split pane.
			return "SplitPaneSplitter";
		}

		#endregion //GetClassNameCore	
		
        #endregion //Base Class Overrides
    }
}
