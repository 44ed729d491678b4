using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Infragistics.Windows.Automation.Peers.DockManager;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// The splitter on the inner edge of the flyout that shows an unpinned pane beside a side of
	/// the manager; dragging it resizes the flyout's pane.
	/// </summary>
	public class UnpinnedTabFlyoutSplitter : PaneSplitter
	{
		#region Constructor

		static UnpinnedTabFlyoutSplitter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UnpinnedTabFlyoutSplitter), new FrameworkPropertyMetadata(typeof(UnpinnedTabFlyoutSplitter)));
		}

		internal UnpinnedTabFlyoutSplitter(FrameworkElement pane, Dock side)
			: base(pane, side)
		{
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region OnCreateAutomationPeer
		/// <summary>
		/// Returns the <see cref="UnpinnedTabFlyoutSplitterAutomationPeer"/> of the splitter.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new UnpinnedTabFlyoutSplitterAutomationPeer(this);
		}
		#endregion //OnCreateAutomationPeer

		#endregion //Base Class Overrides
	}
}
