/*
 * Exposes a GroupByArea to UI Automation as a Group control that supports the ExpandCollapse
 * pattern. GetPattern hands back the peer itself for that pattern, so Expand and Collapse calls
 * from automation clients set the owner's IsExpanded. The reported state is read back from the
 * same IsExpanded property. Both operations first require the peer to be enabled and throw
 * ElementNotEnabledException otherwise, before any state is touched.
 */
using System;
using System.Windows.Automation.Peers;
using Infragistics.Windows.DataPresenter;
using System.Windows.Automation.Provider;
using System.Windows.Automation;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
    /// <summary>
    /// AutomationPeer for GroupByArea class.
    /// </summary>
    public class GroupByAreaAutomationPeer : FrameworkElementAutomationPeer, IExpandCollapseProvider
    {
        #region Constructor

        /// <summary>
        /// Initializes a new <see cref="GroupByAreaAutomationPeer"/>
        /// </summary>
        /// <param name="owner">Corresponding <see cref="GroupByArea"/></param>
        public GroupByAreaAutomationPeer(GroupByArea owner)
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
            return AutomationControlType.Group;
        }

        #endregion //GetAutomationControlTypeCore

        #region GetClassNameCore

        /// <summary>
        /// Returns the name of the class for this peer.
        /// </summary>
        protected override string GetClassNameCore()
        {
            return "GroupByArea";
        }

        #endregion //GetClassNameCore

        #region GetPattern

        /// <summary>
        /// Returns the object that supports the specified pattern.
        /// </summary>
        /// <param name="patternInterface">An enumeration value that specifies the pattern interface.</param>
        public override object GetPattern(PatternInterface patternInterface)
        {
            // Only ExpandCollapse is answered by this peer; every other pattern request falls
            // through to the FrameworkElementAutomationPeer behavior.
            if (patternInterface == PatternInterface.ExpandCollapse)
                return this;

            return base.GetPattern(patternInterface);
        }

        #endregion //GetPattern

        #endregion //Base class overrides

        #region IExpandCollapseProvider Members

        void IExpandCollapseProvider.Collapse()
        {
            if ((this.IsEnabled()) != true)
            {
                throw new ElementNotEnabledException();
            }

            // The cast is needed because ExpandCollapseState is implemented explicitly, so it is
            // reachable only through the interface.
            if (((IExpandCollapseProvider)this).ExpandCollapseState == ExpandCollapseState.LeafNode)
            {
                throw new InvalidOperationException();
            }

            GroupByArea owner = (GroupByArea)this.Owner;
            // Changing IsExpanded on the owner is the whole effect; the state getter below reports
            // it back as Collapsed.
            owner.IsExpanded = false;
        }

        void IExpandCollapseProvider.Expand()
        {
            if ((this.IsEnabled()) != true)
            {
                throw new ElementNotEnabledException();
            }

            if (((IExpandCollapseProvider)this).ExpandCollapseState == ExpandCollapseState.LeafNode)
            {
                throw new InvalidOperationException();
            }

            GroupByArea owner = (GroupByArea)this.Owner;
            owner.IsExpanded = true;
        }

        /// <summary>
        /// Maps the owner's boolean IsExpanded to the automation enum: true gives Expanded, false
        /// gives Collapsed.
        /// </summary>
        ExpandCollapseState System.Windows.Automation.Provider.IExpandCollapseProvider.ExpandCollapseState
        {
            get
            {
                GroupByArea owner = (GroupByArea)this.Owner;
                if (owner.IsExpanded)
                    return ExpandCollapseState.Expanded;

                return ExpandCollapseState.Collapsed;
            }
        }

        #endregion //IExpandCollapseProvider Members
    }
}
