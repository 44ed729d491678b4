using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region CellValuePresenter Class

	/// <summary>
	/// Displays the value of a cell (the <see cref="DataItemPresenter.Field"/> of the record in its
	/// DataContext) and edits it with a <see cref="ValueEditor"/> of the field's editor type.
	/// </summary>
	public class CellValuePresenter : DataItemPresenter, IWeakEventListener
	{
		#region Member Variables

		private Record _listenedRecord;

		// the cell being edited: a recycled presenter's DataContext already shows the next record
		// when its edit mode is ended
		private Cell _cellInEdit;

		#endregion //Member Variables

		#region Constructor

		static CellValuePresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CellValuePresenter), new FrameworkPropertyMetadata(typeof(CellValuePresenter)));
		}

		public CellValuePresenter()
		{
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
		}

		#endregion //Constructor

		#region Dependency properties

		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
			typeof(object), typeof(CellValuePresenter), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnValueChanged)));

		private static readonly DependencyPropertyKey EditorPropertyKey = DependencyProperty.RegisterReadOnly("Editor",
			typeof(ValueEditor), typeof(CellValuePresenter), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty EditorProperty = EditorPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsInEditModePropertyKey = DependencyProperty.RegisterReadOnly("IsInEditMode",
			typeof(bool), typeof(CellValuePresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		public static readonly DependencyProperty IsInEditModeProperty = IsInEditModePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsActivePropertyKey = DependencyProperty.RegisterReadOnly("IsActive",
			typeof(bool), typeof(CellValuePresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		public static readonly DependencyProperty IsActiveProperty = IsActivePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsSelectedPropertyKey = DependencyProperty.RegisterReadOnly("IsSelected",
			typeof(bool), typeof(CellValuePresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		public static readonly DependencyProperty IsSelectedProperty = IsSelectedPropertyKey.DependencyProperty;

		#endregion //Dependency properties

		#region Properties

		// the value shown, converted for display
		public object Value
		{
			get { return this.GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}

		public ValueEditor Editor { get { return (ValueEditor)this.GetValue(EditorProperty); } }
		public bool IsInEditMode { get { return (bool)this.GetValue(IsInEditModeProperty); } }
		public bool IsActive { get { return (bool)this.GetValue(IsActiveProperty); } }
		public bool IsSelected { get { return (bool)this.GetValue(IsSelectedProperty); } }

		public DataRecord Record
		{
			get { return this.DataContext as DataRecord; }
		}

		public Cell Cell
		{
			get
			{
				Field field = this.Field;

				if (null == field)
					return null;

				DataRecord dataRecord = this.Record;

				if (null != dataRecord)
					return dataRecord.Cells[field];

				FilterRecord filterRecord = this.DataContext as FilterRecord;

				return null != filterRecord ? filterRecord.Cells[field] : null;
			}
		}

		internal override bool IsLabel
		{
			get { return false; }
		}

		internal override ISelectableItem SelectableItem
		{
			get { return this.Cell; }
		}

		#endregion //Properties

		#region Methods

		#region FromRecordAndField

		/// <summary>
		/// Returns the presenter that currently shows the cell of the field in the record, if any.
		/// </summary>
		public static CellValuePresenter FromRecordAndField(Record record, Field field)
		{
			DataRecordPresenter drp = null != record ? record.AssociatedRecordPresenter as DataRecordPresenter : null;

			if (null == drp || null == field)
				return null;

			foreach (CellValuePresenter cvp in drp.GetChildCellValuePresenters())
			{
				if (cvp.Field == field)
					return cvp;
			}

			return null;
		}

		#endregion //FromRecordAndField

		#region StartEditMode

		/// <summary>
		/// Puts the cell into edit mode when its field allows editing and no handler of the
		/// EditModeStarting event cancels it. Returns whether the cell is in edit mode.
		/// </summary>
		public bool StartEditMode()
		{
			if (this.IsInEditMode)
				return true;

			Cell cell = this.Cell;
			DataRecord record = this.Record;
			DataPresenterBase dp = this.DataPresenter;

			if (null == cell || null == dp || !this.Field.GetIsEditingAllowed(record))
				return false;

			ValueEditor editor = this.EnsureEditor();

			if (null == editor)
				return false;

			// only one cell edits at a time
			CellValuePresenter inEdit = dp.CellValuePresenterInEdit;

			if (null != inEdit && inEdit != this && !inEdit.EndEditMode(true, false))
				return false;

			if (dp.ActiveCell != cell)
			{
				dp.ActiveCell = cell;

				if (dp.ActiveCell != cell)
					return false;
			}

			EditModeStartingEventArgs starting = new EditModeStartingEventArgs(cell, editor);
			dp.RaiseEditModeStarting(starting);

			if (starting.Cancel)
				return false;

			editor.Value = this.Value;
			this.Content = editor;
			editor.StartEditMode();

			this.SetValue(IsInEditModePropertyKey, KnownBoxes.TrueBox);
			dp.CellValuePresenterInEdit = this;
			this._cellInEdit = cell;

			// each change typed into the editor dirties the record (an add record gets its data item)
			DependencyPropertyDescriptor.FromProperty(ValueEditor.ValueProperty, typeof(ValueEditor)).AddValueChanged(editor, this.OnEditorValueChanged);

			dp.RaiseEditModeStarted(new EditModeStartedEventArgs(cell, editor));

			editor.Focus();

			return true;
		}

		#endregion //StartEditMode

		#region EndEditMode

		/// <summary>
		/// Leaves edit mode, writing the edited value to the cell when the changes are accepted. Returns
		/// false when the cell stays in edit mode (a handler cancelled, or the value was not stored).
		/// </summary>
		public bool EndEditMode(bool acceptChanges, bool force)
		{
			if (!this.IsInEditMode)
				return true;

			Cell cell = this._cellInEdit ?? this.Cell;
			ValueEditor editor = this.Editor;
			DataPresenterBase dp = this.DataPresenter;

			EditModeEndingEventArgs ending = new EditModeEndingEventArgs(cell, editor, acceptChanges, force);

			if (null != dp)
				dp.RaiseEditModeEnding(ending);

			if (ending.Cancel && !force)
				return false;

			bool accept = ending.AcceptChanges;
			bool hasValueChanged = accept && editor.HasValueChanged;
			object newValue = editor.Value;
			DataRecord record = null != cell ? cell.Record : null;

			// an invalid value keeps the cell in edit mode unless leaving is forced
			if (!editor.EndEditMode(accept, force))
			{
				if (null != dp)
					dp.RaiseEditModeValidationError(new EditModeValidationErrorEventArgs(cell, editor, force, null, null));

				return false;
			}

			if (hasValueChanged && null != record && !cell.Field.SetCellValue(record, newValue, true) && !force)
			{
				// the value was not stored: the cell goes on editing it
				editor.StartEditMode();
				return false;
			}

			this.SetValue(IsInEditModePropertyKey, KnownBoxes.FalseBox);
			this._cellInEdit = null;
			DependencyPropertyDescriptor.FromProperty(ValueEditor.ValueProperty, typeof(ValueEditor)).RemoveValueChanged(editor, this.OnEditorValueChanged);

			if (null != dp && dp.CellValuePresenterInEdit == this)
				dp.CellValuePresenterInEdit = null;

			this.RefreshValue();
			this.Content = this.Value;

			if (null != dp)
				dp.RaiseEditModeEnded(new EditModeEndedEventArgs(cell, editor, accept));

			return true;
		}

		#endregion //EndEditMode

		#region FocusIfAppropriate

		internal void FocusIfAppropriate()
		{
			DataPresenterBase dp = this.DataPresenter;

			if (null == dp || !dp.IsKeyboardFocusWithin)
				return;

			ValueEditor editor = this.Editor;

			if (this.IsInEditMode && null != editor)
				editor.Focus();
			else if (!this.IsKeyboardFocusWithin)
				this.Focus();
		}

		#endregion //FocusIfAppropriate

		#region Private methods

		// The editor of the cell's editor type, styled by the field settings; null when the type is
		// not a concrete ValueEditor.
		private ValueEditor EnsureEditor()
		{
			ValueEditor editor = this.Editor;

			if (null != editor)
				return editor;

			Cell cell = this.Cell;
			Type type = (null != cell ? cell.EditorTypeResolved : null) ?? this.Field.EditorTypeResolved;

			if (null == type || type.IsAbstract || !typeof(ValueEditor).IsAssignableFrom(type))
				return null;

			editor = (ValueEditor)Activator.CreateInstance(type);

			// the editor converts what is typed to the field's type, in the field's culture
			editor.ValueType = this.Field.EditAsTypeResolved;
			editor.Culture = this.Field.ConverterCultureResolved;

			DataPresenterBase dp = this.DataPresenter;
			Style style = null != dp ? dp.InternalEditorStyleSelector.SelectStyle(this, this) : null;

			if (null != style)
				editor.Style = style;

			this.SetValue(EditorPropertyKey, editor);

			return editor;
		}

		private Cell GetCellIfAllocated()
		{
			Field field = this.Field;

			if (null == field)
				return null;

			DataRecord dataRecord = this.Record;

			if (null != dataRecord)
				return dataRecord.GetCellIfAllocated(field);

			FilterRecord filterRecord = this.DataContext as FilterRecord;

			return null != filterRecord ? filterRecord.Cells.GetCellIfAllocated(field) : null;
		}

		private void RefreshValue()
		{
			Field field = this.Field;
			DataRecord record = this.Record;

			this.Value = null != field && null != record && field.Owner == record.FieldLayout
				? field.GetCellValue(record, true)
				: null;
		}

		// Takes up the record of the DataContext: its value, and its notifications about the active and
		// selected cells.
		private void InitializeRecord()
		{
			Record record = this.DataContext as Record;

			if (record != this._listenedRecord)
			{
				if (null != this._listenedRecord)
					PropertyChangedEventManager.RemoveListener(this._listenedRecord, this, string.Empty);

				if (null != record)
					PropertyChangedEventManager.AddListener(record, this, string.Empty);

				this._listenedRecord = record;
			}

			this.RefreshValue();
			this.SyncCellState();
		}

		private void SyncCellState()
		{
			Field field = this.Field;
			DataPresenterBase dp = this.DataPresenter;
			Cell active = null != dp ? dp.ActiveCell : null;
			bool isActive = null != active && null != field && active.Field == field && (object)active.Record == this.DataContext;

			if (isActive)
				active.AssociatedCellValuePresenterInternal = this;

			Cell cell = this.GetCellIfAllocated();

			this.SetValue(IsActivePropertyKey, KnownBoxes.FromValue(isActive));
			this.SetValue(IsSelectedPropertyKey, KnownBoxes.FromValue(null != cell && cell.IsSelected));
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// a recycled presenter stops editing the cell of its previous record
			if (this.IsInEditMode)
				this.EndEditMode(true, true);

			this.InitializeRecord();
		}

		private void OnEditorValueChanged(object sender, EventArgs e)
		{
			ValueEditor editor = this.Editor;
			DataRecord record = this.Record;
			DataPresenterBase dp = this.DataPresenter;

			if (!this.IsInEditMode || null == editor || !editor.HasValueChanged || null == record || null == dp)
				return;

			record.OnEditValueChanged();

			// a handler of RecordAdding may have cancelled the edit
			if (this.IsInEditMode)
				dp.RaiseCellChanged(new CellChangedEventArgs(this.Cell, editor));
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CellValuePresenter cvp = (CellValuePresenter)d;

			if (!cvp.IsInEditMode)
				cvp.Content = e.NewValue;
		}

		#endregion //Private methods

		#endregion //Methods

		#region Base class overrides

		internal override void OnFieldChanged(Field oldField, Field newField)
		{
			base.OnFieldChanged(oldField, newField);

			if (this.IsInEditMode)
				this.EndEditMode(true, true);

			this.ClearValue(EditorPropertyKey);

			DataPresenterBase dp = this.DataPresenter;

			if (null != dp)
				this.ApplySelectedStyle(dp.InternalCellValuePresenterStyleSelector);

			this.InitializeRecord();
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			Cell cell = this.Cell;
			DataPresenterBase dp = this.DataPresenter;

			if (e.Handled || this.IsInEditMode || null == cell || null == dp)
				return;

			bool wasActive = dp.ActiveCell == cell;

			RecordPresenter.ActivateAndSelect(dp, cell);

			// a click on the active cell (or a double click) edits it when the field asks for that
			if (this.Field.CellClickActionResolved == CellClickAction.EnterEditModeIfAllowed && (wasActive || e.ClickCount > 1) && dp.ActiveCell == cell)
				this.StartEditMode();

			if (!this.IsInEditMode && this.Focusable)
				this.Focus();

			e.Handled = true;
		}

		protected override AutomationPeer OnCreateAutomationPeer()
		{
			if (null == this.Cell)
				return base.OnCreateAutomationPeer();

			return new CellValuePresenterAutomationPeer(this);
		}

		#endregion //Base class overrides

		#region IWeakEventListener

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			PropertyChangedEventArgs args = e as PropertyChangedEventArgs;

			if (sender == this._listenedRecord && null != args)
			{
				switch (args.PropertyName)
				{
					case "ActiveCell":
					case "CellSelection":
					case "IsActive":
					case "":
						this.SyncCellState();
						break;
				}
			}

			return true;
		}

		#endregion //IWeakEventListener
	}

	#endregion //CellValuePresenter Class
}
