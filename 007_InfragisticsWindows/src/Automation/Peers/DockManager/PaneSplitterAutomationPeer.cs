namespace Infragistics.Windows.Automation.Peers.DockManager
{
	using System.Windows.Automation.Peers;
	using Infragistics.Windows.DockManager;

	/// <summary>
	/// Base peer of the splitters of the dock manager. A splitter is reported as a Thumb, the
	/// control type of a bar that is dragged.
	/// </summary>
	public class PaneSplitterAutomationPeer : ThumbAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Initializes a new <see cref="PaneSplitterAutomationPeer"/>
		/// </summary>
		/// <param name="owner"><see cref="PaneSplitter"/> who owns this peer</param>
		public PaneSplitterAutomationPeer(PaneSplitter owner)
			: base(owner)
		{
		}

		#endregion // Constructor

		#region Base Class Overrides

		#region GetClassNameCore

		/// <summary>
		/// Gets the name of the class for this element.
		/// </summary>
		/// <returns>"PaneSplitter"</returns>
		protected override string GetClassNameCore()
		{
			return "PaneSplitter";
		}

		#endregion //GetClassNameCore

		#endregion //Base Class Overrides
	}
}
