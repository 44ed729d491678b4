using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.Automation.Peers.DockManager;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// The splitter on the inner edge of a <see cref="SplitPane"/> docked on a side of the
	/// <see cref="XamDockManager"/>; dragging it resizes the docked pane.
	/// </summary>
	public class DockedPaneSplitter : PaneSplitter
	{
		#region Constructor

		static DockedPaneSplitter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DockedPaneSplitter), new FrameworkPropertyMetadata(typeof(DockedPaneSplitter)));
		}

		internal DockedPaneSplitter(FrameworkElement pane, Dock side)
			: base(pane, side)
		{
			DockPanel.SetDock(this, side);

			// shown while its pane is
			this.SetBinding(UIElement.VisibilityProperty, new Binding("Visibility") { Source = pane });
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

		#endregion //Base Class Overrides
	}
}
