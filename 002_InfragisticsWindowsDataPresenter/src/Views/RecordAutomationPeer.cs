using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	/// <summary>
	/// AutomationPeer for a <see cref="Record"/> in a <see cref="RecordListControl"/>: it can be
	/// selected and, where the record has children, expanded and collapsed.
	/// </summary>
	public class RecordAutomationPeer : ItemAutomationPeer, ISelectionItemProvider, IExpandCollapseProvider
	{
		/// <summary>
		/// Initializes a new <see cref="RecordAutomationPeer"/> and registers it with the record,
		/// which raises its selection and expansion events through it.
		/// </summary>
		public RecordAutomationPeer(Record record, RecordListControlAutomationPeer listPeer)
			: base(record, listPeer)
		{
			record.InitializeAutomationPeer(this);
		}

		private Record Record
		{
			get { return (Record)this.Item; }
		}

		/// <summary>
		/// Returns the ControlType for this peer
		/// </summary>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.DataItem;
		}

		/// <summary>
		/// Returns the name of the class for this peer.
		/// </summary>
		protected override string GetClassNameCore()
		{
			return "Record";
		}

		/// <summary>
		/// Returns the object that supports the specified pattern.
		/// </summary>
		public override object GetPattern(PatternInterface patternInterface)
		{
			if (patternInterface == PatternInterface.SelectionItem)
				return this;

			if (patternInterface == PatternInterface.ExpandCollapse && this.Record.CanExpand)
				return this;

			return base.GetPattern(patternInterface);
		}

		#region ISelectionItemProvider Members

		bool ISelectionItemProvider.IsSelected
		{
			get { return this.Record.IsSelected; }
		}

		IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
		{
			get { return this.ProviderFromPeer(this.ItemsControlAutomationPeer); }
		}

		void ISelectionItemProvider.AddToSelection()
		{
			this.Record.IsSelected = true;
		}

		void ISelectionItemProvider.RemoveFromSelection()
		{
			this.Record.IsSelected = false;
		}

		void ISelectionItemProvider.Select()
		{
			this.Record.IsSelected = true;
		}

		#endregion //ISelectionItemProvider Members

		#region IExpandCollapseProvider Members

		ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
		{
			get { return this.Record.IsExpanded ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed; }
		}

		void IExpandCollapseProvider.Collapse()
		{
			this.Record.IsExpanded = false;
		}

		void IExpandCollapseProvider.Expand()
		{
			this.Record.IsExpanded = true;
		}

		#endregion //IExpandCollapseProvider Members
	}
}
