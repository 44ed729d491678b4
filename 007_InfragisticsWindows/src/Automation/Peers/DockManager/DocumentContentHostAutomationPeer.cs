namespace Infragistics.Windows.Automation.Peers.DockManager
{
	using System.Windows.Automation.Peers;
    using Infragistics.Windows.DockManager;
	using System.Collections.Generic;
    using System.Windows.Automation.Provider;

    /// <summary>
    /// AutomationPeer for the <see cref="DocumentContentHost"/> control.
    /// </summary>
    public class DocumentContentHostAutomationPeer : System.Windows.Automation.Peers.FrameworkElementAutomationPeer, ISelectionProvider
    {
        #region Constructor
		/// <summary>
        /// Initializes a new <see cref="DocumentContentHostAutomationPeer"/>
		/// </summary>
        /// <param name="owner"><see cref="DocumentContentHost"/> who owns this peer</param>
        public DocumentContentHostAutomationPeer(Infragistics.Windows.DockManager.DocumentContentHost owner)
            : base(owner)
        {
        }
        #endregion //Constructor

		#region Base Class Overrides

			#region GetAutomationControlTypeCore
		/// <summary>
		/// Gets the <see cref="AutomationControlType" /> for the element.
		/// </summary>
		/// <returns><see cref="AutomationControlType.Custom"/></returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			// Custom control type; what a host adds for clients is the Selection pattern, which
			// exposes the active document.
			return AutomationControlType.Custom;
		}
			#endregion //GetAutomationControlTypeCore

			#region GetClassNameCore

		/// <summary>
		/// Gets the name of the class for this element.
		/// </summary>
		/// <returns>"DocumentContentHost"</returns>
		protected override string GetClassNameCore()
		{
			return "DocumentContentHost";
		}

			#endregion //GetClassNameCore	
		
			#region GetPattern
        /// <summary>
        /// Returns an object that supports the control pattern for the specified pattern interface.
        /// </summary>
        /// <param name="patternInterface">A value from the <see cref="PatternInterface"/> enumeration.</param>
        /// <returns>An object that implements the control pattern interface; otherwise null if this element does not support the pattern.</returns>
        public override object GetPattern(PatternInterface patternInterface)
        {
            // Only the Selection pattern is answered here, with this peer itself acting as the
            // provider; every other pattern request falls through to the base peer.
            if (patternInterface == PatternInterface.Selection)
                return this;

            return base.GetPattern(patternInterface);
        }
			#endregion //GetPattern
		#endregion //Base Class Overrides

        #region ISelectionProvider Implementation

            #region CanSelectMultiple
        bool ISelectionProvider.CanSelectMultiple
        {
            // The selection is built from the single active document, so it never holds more than
            // one item.
            get { return false; }
        }
            #endregion //CanSelectMultiple

            #region GetSelection
        IRawElementProviderSimple[] ISelectionProvider.GetSelection()
        {
            DocumentContentHost host = (DocumentContentHost)this.Owner;
            // The selection is the host's ActiveDocument; when no document is active, null is
            // returned instead of an array.
            ContentPane cp = host.ActiveDocument;
            if (null != cp)
            {
                List<IRawElementProviderSimple> selected = new List<IRawElementProviderSimple>(1);
                if (null != cp)
                {
                    // Gets the pane's peer and wraps it as a provider, so UI Automation can hand
                    // the selected document to clients.
                    AutomationPeer cpPeer = UIElementAutomationPeer.CreatePeerForElement(cp);
                    selected.Add(this.ProviderFromPeer(cpPeer));
                }

                return selected.ToArray();
            }

            return null;
        }
            #endregion //GetSelection

            #region IsSelectionRequired
        bool ISelectionProvider.IsSelectionRequired
        {
            // Having no active document is allowed, so clients must accept a host with nothing
            // selected.
            get { return false; }
        }
            #endregion //IsSelectionRequired

        #endregion //ISelectionProvider Implementation

    }
}
