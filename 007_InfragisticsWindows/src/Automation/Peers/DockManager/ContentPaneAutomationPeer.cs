namespace Infragistics.Windows.Automation.Peers.DockManager
{
    using System.Windows.Automation.Peers;
    using Infragistics.Windows.DockManager;

    /// <summary>
    /// AutomationPeer class for the <see cref="ContentPane"/> control.
    /// </summary>
    public class ContentPaneAutomationPeer : System.Windows.Automation.Peers.FrameworkElementAutomationPeer
    {
        /// <summary>
        /// Initializes a new <see cref="ContentPaneAutomationPeer"/>
        /// </summary>
        /// <param name="owner">Our owner</param>
        public ContentPaneAutomationPeer(Infragistics.Windows.DockManager.ContentPane owner)
            : base(owner)
        {
        }
		#region Base Class Overrides

			#region GetAutomationControlTypeCore
		/// <summary>
		///  Gets the <see cref="AutomationControlType" /> for the element.
		/// </summary>
		/// <returns><see cref="AutomationControlType.Custom"/></returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			// Reported as Custom, so screen readers and test tools must rely on the class name
			// below to recognise a content pane.
			return AutomationControlType.Custom;
		}
			#endregion //GetAutomationControlTypeCore

			#region GetClassNameCore
		/// <summary>
		/// Gets the name of the class for this element.
		/// </summary>
		/// <returns>"ContentPane"</returns>
		protected override string GetClassNameCore()
		{
			// Automation clients and test scripts may match on this literal, so changing it breaks
			// their lookups even when the type name stays the same.
			return "ContentPane";
		}
			#endregion //GetClassNameCore

		#endregion //Base Class Overrides
    }
}
