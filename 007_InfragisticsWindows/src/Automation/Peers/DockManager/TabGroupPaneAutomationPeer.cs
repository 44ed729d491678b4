namespace Infragistics.Windows.Automation.Peers.DockManager
{
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using Infragistics.Windows.DockManager;

    /// <summary>
    /// AutomationPeer for the <see cref="TabGroupPane"/> control
    /// </summary>
    public class TabGroupPaneAutomationPeer : System.Windows.Automation.Peers.TabControlAutomationPeer
    {
        #region Constructor
		/// <summary>
        /// Initializes a new <see cref="TabGroupPaneAutomationPeer"/>
		/// </summary>
        /// <param name="owner"><see cref="TabGroupPane"/> who owns this peer</param>
        public TabGroupPaneAutomationPeer(Infragistics.Windows.DockManager.TabGroupPane owner)
            : base(owner)
        {
        }
        #endregion //Constructor
        
        #region Base Class Overrides

			#region GetClassNameCore
		/// <summary>
		/// Gets the name of the class for this element.
		/// </summary>
		/// <returns>"TabGroupPane"</returns>
		protected override string GetClassNameCore()
		{
			// Control type, tab items and selection come from TabControlAutomationPeer; this name
			// is what lets automation clients tell a tab group from a plain TabControl.
			return "TabGroupPane";
		}
			#endregion //GetClassNameCore	
		
		#endregion //Base Class Overrides
    }

}
