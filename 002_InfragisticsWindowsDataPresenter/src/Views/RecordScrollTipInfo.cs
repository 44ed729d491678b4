namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// What a <see cref="RecordScrollTip"/> shows for a record: the text of its scroll tip field
	/// (<see cref="FieldLayout.ScrollTipField"/>) for a data record, else the record's description.
	/// </summary>
	public class RecordScrollTipInfo
	{
		private Record _record;
		private Field _field;
		private string _text;

		private RecordScrollTipInfo(Record record, Field field, string text)
		{
			this._record = record;
			this._field = field;
			this._text = text;
		}

		internal static RecordScrollTipInfo Create(Record record)
		{
			DataRecord dataRecord = record as DataRecord;
			Field field = dataRecord != null && dataRecord.FieldLayout != null ? dataRecord.FieldLayout.ScrollTipField : null;

			string text;
			if (field != null)
				text = dataRecord.GetCellText(field);
			else
				text = record != null ? record.Description : string.Empty;

			return new RecordScrollTipInfo(record, field, text);
		}

		/// <summary>
		/// Returns the record.
		/// </summary>
		public Record Record { get { return this._record; } }

		/// <summary>
		/// Returns the field whose value is shown, or null when the description is shown.
		/// </summary>
		public Field Field { get { return this._field; } }

		/// <summary>
		/// Returns the text shown for the record.
		/// </summary>
		public string Text { get { return this._text; } }

		/// <summary>
		/// Returns the <see cref="Text"/>.
		/// </summary>
		public override string ToString()
		{
			return this._text;
		}
	}
}
