using System.Collections.Generic;
using System.Windows.Automation.Peers;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	/// <summary>
	/// AutomationPeer for <see cref="RecordListControl"/>; each record is exposed by a <see cref="RecordAutomationPeer"/>.
	/// </summary>
	public class RecordListControlAutomationPeer : ItemsControlAutomationPeer
	{
		// As with list boxes, larger selection changes are reported as one invalidation.
		private const int MaxSelectionEvents = 20;

		/// <summary>
		/// Initializes a new <see cref="RecordListControlAutomationPeer"/>
		/// </summary>
		public RecordListControlAutomationPeer(RecordListControl owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Returns a <see cref="RecordAutomationPeer"/> for a record.
		/// </summary>
		protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
		{
			Record record = item as Record;

			return record != null ? new RecordAutomationPeer(record, this) : null;
		}

		/// <summary>
		/// Returns the ControlType for this peer
		/// </summary>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.List;
		}

		/// <summary>
		/// Returns the name of the class for this peer.
		/// </summary>
		protected override string GetClassNameCore()
		{
			return "RecordListControl";
		}

		/// <summary>
		/// Raises the selection events of the records whose selected state differs between the two selections.
		/// </summary>
		internal static void RaiseAutomationSelectionEvents(DataPresenterBase.SelectedItemHolder oldSelection, DataPresenterBase.SelectedItemHolder newSelection)
		{
			HashSet<Record> removed = new HashSet<Record>();
			foreach (Record record in oldSelection.Records)
				removed.Add(record);

			List<Record> added = new List<Record>();
			foreach (Record record in newSelection.Records)
			{
				if (!removed.Remove(record))
					added.Add(record);
			}

			if (added.Count + removed.Count > MaxSelectionEvents)
			{
				RecordListControl rlc = newSelection.DataPresenter.RootRecordListControl;
				AutomationPeer peer = rlc != null ? UIElementAutomationPeer.FromElement(rlc) : null;

				if (peer != null)
					peer.RaiseAutomationEvent(AutomationEvents.SelectionPatternOnInvalidated);

				return;
			}

			// A record that is now the only selected one was selected on its own.
			if (added.Count == 1 && newSelection.Records.Count == 1)
			{
				added[0].RaiseAutomationSelectedChange(AutomationEvents.SelectionItemPatternOnElementSelected);
				return;
			}

			foreach (Record record in added)
				record.RaiseAutomationSelectedChange(AutomationEvents.SelectionItemPatternOnElementAddedToSelection);

			foreach (Record record in removed)
				record.RaiseAutomationSelectedChange(AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection);
		}
	}
}
