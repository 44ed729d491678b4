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
		#region Member Variables

		private FrameworkElement _pane;
		private Dock _side;

		#endregion //Member Variables

		#region Constructor

		static UnpinnedTabFlyoutSplitter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UnpinnedTabFlyoutSplitter), new FrameworkPropertyMetadata(typeof(UnpinnedTabFlyoutSplitter)));
		}

		internal UnpinnedTabFlyoutSplitter(FrameworkElement pane, Dock side)
		{
			this._pane = pane;
			this._side = side;
			this.SetOrientation(side);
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

		#region ProcessDelta
		internal override void ProcessDelta(double delta)
		{
			ResizeElement(this._pane, this._side, delta);
		}
		#endregion //ProcessDelta

		#endregion //Base Class Overrides
	}
}
