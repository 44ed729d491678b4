using System;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The value of a <see cref="Field"/> in a <see cref="DataRecord"/>. Cells are created on demand
	/// by the record's <see cref="CellCollection"/>.
	/// </summary>
	public class Cell : PropertyChangeNotifier, ISelectableItem
	{
		#region Member Variables

		private Record					_record;
		private Field					_field;
		private bool					_isSelected;
		private bool					_isDataChanged;
		private WeakReference			_associatedCellValuePresenter;

		#endregion //Member Variables

		#region Constructor

		internal Cell(Record record, Field field)
		{
			_record = record;
			_field = field;
		}

		#endregion //Constructor

		#region Public Properties

		/// <summary>
		/// Returns the <see cref="CellValuePresenter"/> that displays this cell, or null if it is not displayed.
		/// </summary>
		public CellValuePresenter AssociatedCellValuePresenter
		{
			get
			{
				CellValuePresenter cvp = this.AssociatedCellValuePresenterInternal;

				if (cvp == null && this.Record != null)
					cvp = CellValuePresenter.FromRecordAndField(this.Record, _field);

				return cvp;
			}
		}

		/// <summary>
		/// Returns the value of the cell after the field's converter has been applied.
		/// </summary>
		public object ConvertedValue
		{
			get { return _field.ConvertValue(this.Value); }
		}

		/// <summary>
		/// Returns the <see cref="DataPresenterBase"/> that the cell belongs to.
		/// </summary>
		public DataPresenterBase DataPresenter
		{
			get { return _record.DataPresenter; }
		}

		/// <summary>
		/// Returns the type of editor used to edit the cell.
		/// </summary>
		public Type EditorTypeResolved
		{
			get { return _field.EditorTypeResolved; }
		}

		/// <summary>
		/// Returns the <see cref="Field"/> of the cell.
		/// </summary>
		public Field Field
		{
			get { return _field; }
		}

		/// <summary>
		/// Returns whether the cell is the active cell.
		/// </summary>
		public bool IsActive
		{
			get
			{
				DataPresenterBase dp = this.DataPresenter;
				return dp != null && dp.ActiveCell == this;
			}
		}

		/// <summary>
		/// Returns whether the value of the cell was changed since the record was last committed.
		/// </summary>
		public bool IsDataChanged
		{
			get { return _isDataChanged; }
		}

		/// <summary>
		/// Returns whether the cell may be edited.
		/// </summary>
		public bool IsEditingAllowed
		{
			get { return _field.GetIsEditingAllowed(this.Record); }
		}

		/// <summary>
		/// Returns whether the editor of the cell is in edit mode.
		/// </summary>
		public bool IsInEditMode
		{
			get
			{
				CellValuePresenter cvp = this.AssociatedCellValuePresenter;
				return cvp != null && cvp.IsInEditMode;
			}
		}

		/// <summary>
		/// Returns whether the cell is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
		}

		/// <summary>
		/// Indicates whether the field of the cell is unbound.
		/// </summary>
		public virtual bool IsUnbound
		{
			get { return false; }
		}

		/// <summary>
		/// Returns the <see cref="DataRecord"/> of the cell.
		/// </summary>
		public DataRecord Record
		{
			get { return _record as DataRecord; }
		}

		/// <summary>
		/// Returns or sets the value of the cell in the record's data item.
		/// </summary>
		public virtual object Value
		{
			get { return this.Record.GetCellValue(_field, false); }
			set { this.Record.SetCellValue(_field, value, false); }
		}

		#endregion //Public Properties

		#region Internal Properties

		/// <summary>
		/// The presenter last tied to the cell; it is dropped once it shows another cell.
		/// </summary>
		internal CellValuePresenter AssociatedCellValuePresenterInternal
		{
			get
			{
				CellValuePresenter cvp = _associatedCellValuePresenter != null
					? Utilities.GetWeakReferenceTargetSafe(_associatedCellValuePresenter) as CellValuePresenter : null;

				if (cvp != null && cvp.Cell != this)
					cvp = null;

				if (cvp == null)
					_associatedCellValuePresenter = null;

				return cvp;
			}
			set
			{
				_associatedCellValuePresenter = value != null ? new WeakReference(value) : null;
			}
		}

		/// <summary>
		/// The record of the cell, a filter record included (<see cref="Record"/> returns data records only).
		/// </summary>
		internal Record RecordInternal
		{
			get { return _record; }
		}

		/// <summary>
		/// Besides what the data item holds, a cell keeps only whether its value was changed.
		/// </summary>
		internal virtual bool HasCloneableSettings
		{
			get { return _isDataChanged; }
		}

		#endregion //Internal Properties

		#region Public Methods

		/// <summary>
		/// Ends edit mode, keeping the edited value.
		/// </summary>
		/// <returns>True if the cell is no longer in edit mode.</returns>
		public bool EndEditMode()
		{
			return this.EndEditMode(true, false);
		}

		/// <summary>
		/// Ends edit mode, keeping or discarding the edited value.
		/// </summary>
		/// <returns>True if the cell is no longer in edit mode.</returns>
		public bool EndEditMode(bool acceptChanges)
		{
			return this.EndEditMode(acceptChanges, false);
		}

		/// <summary>
		/// Ends edit mode, keeping or discarding the edited value; when force is true edit mode ends even if the value is not valid.
		/// </summary>
		/// <returns>True if the cell is no longer in edit mode.</returns>
		public bool EndEditMode(bool acceptChanges, bool force)
		{
			CellValuePresenter cvp = this.AssociatedCellValuePresenter;

			if (cvp != null && cvp.IsInEditMode)
				cvp.EndEditMode(acceptChanges, force);

			return !this.IsInEditMode;
		}

		#endregion //Public Methods

		#region Internal Methods

		internal virtual void CloneAssociatedCellSettings(Cell associatedCell)
		{
			_isDataChanged = associatedCell._isDataChanged;
		}

		internal void FocusIfActive()
		{
			if (!this.IsActive)
				return;

			CellValuePresenter cvp = this.AssociatedCellValuePresenter;

			if (cvp != null)
				cvp.FocusIfAppropriate();
		}

		internal void InternalSelect(bool value)
		{
			if (_isSelected == value)
				return;

			_isSelected = value;

			this.RaisePropertyChangedEvent("IsSelected");
			_record.OnCellSelectionChange();
		}

		internal void InternalSetDataChanged(bool value)
		{
			if (_isDataChanged == value)
				return;

			_isDataChanged = value;
			this.RaisePropertyChangedEvent("IsDataChanged");
		}

		/// <summary>
		/// Returns whether the two cells are on the same line across the orientation: the same
		/// column of the layout for a vertical orientation, the same row for a horizontal one.
		/// </summary>
		internal bool IsOnSameTier(Cell cell, Orientation orientation)
		{
			if (cell == null || cell._field.Owner != _field.Owner)
				return false;

			Field.FieldGridPosition position = _field.GridPosition;
			Field.FieldGridPosition otherPosition = cell._field.GridPosition;

			return orientation == Orientation.Vertical
				? position.Column == otherPosition.Column
				: position.Row == otherPosition.Row;
		}

		internal void OnActiveCellChanged()
		{
			this.RaisePropertyChangedEvent("IsActive");
			_record.OnActiveCellChanged();
		}

		internal void RaiseAutomationValueChanged(object oldValue, object newValue)
		{
			CellValuePresenter cvp = this.AssociatedCellValuePresenterInternal;
			AutomationPeer peer = cvp != null ? UIElementAutomationPeer.FromElement(cvp) : null;

			if (peer != null)
				peer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
		}

		internal void RaiseValueChangedNotifications()
		{
			this.RaisePropertyChangedEvent("Value");
			this.RaisePropertyChangedEvent("ConvertedValue");
		}

		#endregion //Internal Methods

		#region ISelectableItem Members

		bool ISelectableItem.IsDraggable
		{
			get { return false; }
		}

		bool ISelectableItem.IsSelectable
		{
			get
			{
				SelectionStrategyBase strategy = _field.Owner != null ? _field.Owner.GetSelectionStrategyForItem(this) : null;

				return strategy != null && !(strategy is SelectionStrategyNone) && _record.Enabled;
			}
		}

		bool ISelectableItem.IsSelected
		{
			get { return _isSelected; }
		}

		/// <summary>
		/// The cells of a disabled record are skipped by tab navigation.
		/// </summary>
		bool ISelectableItem.IsTabStop
		{
			get { return _record.Enabled; }
		}

		#endregion //ISelectableItem Members
	}
}
