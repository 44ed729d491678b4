namespace Infragistics.Windows.Automation.Peers.DockManager
{
	using System.Windows.Automation.Peers;
	using Infragistics.Windows.DockManager;

	/// <summary>
	/// Peer of the <see cref="SplitPane"/>
	/// </summary>
    public class SplitPaneAutomationPeer : System.Windows.Automation.Peers.FrameworkElementAutomationPeer
    {
        #region Constructor

		/// <summary>
		/// Initializes a new <see cref="SplitPaneAutomationPeer"/>
		/// </summary>
		/// <param name="owner"><see cref="SplitPane"/> who owns this peer</param>
		public SplitPaneAutomationPeer(SplitPane owner)
            : base(owner)
        {
			
        }

        #endregion // Constructor

        #region Base Class Overrides

		#region GetClassNameCore

		/// <summary>
		/// Gets the name of the class for this element.
		/// </summary>
		/// <returns>"SplitPane"</returns>
		protected override string GetClassNameCore()
		{
			// Only the class name is overridden, so the control type and children come from
			// FrameworkElementAutomationPeer; clients find split panes by matching this literal.
			return "SplitPane";
		}

		#endregion //GetClassNameCore	

		#endregion //Base Class Overrides
	}
}
