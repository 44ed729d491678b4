using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A special record that shows the summary results of the records of its parent collection.
	/// </summary>
	public class SummaryRecord : Record
	{
		internal SummaryRecord(FieldLayout layout, RecordCollectionBase parentCollection)
			: base(layout, parentCollection)
		{
		}

		#region Base Class Overrides

		internal override RecordCollectionBase ChildRecordsInternal
		{
			get { return null; }
		}

		internal override bool HasChildrenInternal
		{
			get { return false; }
		}

		internal override bool IsSpecialRecord
		{
			get { return true; }
		}

		/// <summary>
		/// Summary records are display-only.
		/// </summary>
		protected internal override bool IsSelectable
		{
			get { return false; }
		}

		/// <summary>
		/// Returns <see cref="Infragistics.Windows.DataPresenter.RecordType.SummaryRecord"/>.
		/// </summary>
		public override RecordType RecordType
		{
			get { return RecordType.SummaryRecord; }
		}

		internal override RecordPresenter CreateRecordPresenter()
		{
			return new SummaryRecordPresenter();
		}

		internal override Record GetAssociatedRecord()
		{
			return this.ParentCollection.ParentRecordManager.GetAssociatedRecordInternal(this);
		}

		internal override void SortChildren()
		{
			// a summary record has no children
		}

		#endregion //Base Class Overrides

		#region Methods

		/// <summary>
		/// Returns the summary results of the parent collection that are calculated on the specified field.
		/// </summary>
		/// <param name="field">The field whose results are returned.</param>
		/// <param name="allocate">Whether to create the parent collection's results if they have not been created yet.</param>
		internal IEnumerable<SummaryResult> GetFixedSummaryResults(Field field, bool allocate)
		{
			SummaryResultCollection results = allocate ? this.ParentCollection.SummaryResults : this.ParentCollection.SummaryResultsIfAllocated;
			List<SummaryResult> fieldResults = new List<SummaryResult>();

			if (results != null)
			{
				foreach (SummaryResult result in results)
				{
					if (result.SourceField == field)
						fieldResults.Add(result);
				}
			}

			return fieldResults;
		}

		#endregion //Methods
	}
}
