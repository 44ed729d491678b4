using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Infragistics.Windows.Automation.Peers.DockManager;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// The splitter on the inner edge of a <see cref="SplitPane"/> docked on a side of the
	/// <see cref="XamDockManager"/>; dragging it resizes the docked pane.
	/// </summary>
	public class DockedPaneSplitter : PaneSplitter
	{
		#region Member Variables

		private FrameworkElement _pane;
		private Dock _side;

		#endregion //Member Variables

		#region Constructor

		static DockedPaneSplitter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DockedPaneSplitter), new FrameworkPropertyMetadata(typeof(DockedPaneSplitter)));
		}

		internal DockedPaneSplitter(FrameworkElement pane, Dock side)
		{
			this._pane = pane;
			this._side = side;
			this.SetOrientation(side);
			DockPanel.SetDock(this, side);
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region OnCreateAutomationPeer
		/// <summary>
		/// Returns the <see cref="DockedPaneSplitterAutomationPeer"/> of the splitter.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new DockedPaneSplitterAutomationPeer(this);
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
