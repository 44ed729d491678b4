using System.Windows;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Automation.Peers.DockManager;

namespace Infragistics.Windows.DockManager
{
	/// <summary>
	/// The splitter between two visible panes of a <see cref="SplitPane"/>; dragging it shares the
	/// space of the two panes out anew.
	/// </summary>
	public class SplitPaneSplitter : PaneSplitter
	{
		#region Member Variables

		private SplitPane _splitPane;
		private FrameworkElement _paneBefore;
		private FrameworkElement _paneAfter;

		#endregion //Member Variables

		#region Constructor

		static SplitPaneSplitter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitPaneSplitter), new FrameworkPropertyMetadata(typeof(SplitPaneSplitter)));
		}

		internal SplitPaneSplitter(SplitPane splitPane)
		{
			this._splitPane = splitPane;
		}

		#endregion //Constructor

		#region Base Class Overrides

		#region OnCreateAutomationPeer
		/// <summary>
		/// Returns the <see cref="SplitPaneSplitterAutomationPeer"/> of the splitter.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new SplitPaneSplitterAutomationPeer(this);
		}
		#endregion //OnCreateAutomationPeer

		#region ProcessDelta
		internal override void ProcessDelta(double delta)
		{
			this._splitPane.MoveSplitter(this, delta);
		}
		#endregion //ProcessDelta

		#endregion //Base Class Overrides

		#region Properties

		// the visible panes before and after the splitter, set when the split pane arranges them
		internal FrameworkElement PaneBefore
		{
			get { return this._paneBefore; }
			set { this._paneBefore = value; }
		}

		internal FrameworkElement PaneAfter
		{
			get { return this._paneAfter; }
			set { this._paneAfter = value; }
		}

		#endregion //Properties
	}
}
