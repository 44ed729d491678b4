/*
 * Declares the data presenters' routed commands as static fields and builds one shared instance of
 * this class the first time it is needed. Its private constructor hands the base class a table of
 * command wrappers. The command fields are static initializers, so they are set before
 * LoadCommands or Instance can touch s_instance, and the table never holds a null command. The
 * table has two kinds of entries: Wrap entries give a command a minimum state and no key, and
 * Gesture entries bind a key and modifiers to a command under a required and a disallowed state.
 */
using System.Windows.Input;
using Infragistics.Windows.Commands;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The routed commands of the data presenters, the states each one needs before it can run
	/// (see DataPresenterBase's ExecuteCommandImpl) and the keys that run them.
	/// </summary>
	public class DataPresenterCommands : Commands<DataPresenterBase>
	{
		#region Commands

		/// <summary>
		/// Every command comes from Create, with this class as owner type and a name equal to its
		/// field name. The fields are listed alphabetically, while CreateCommandWrappers lists them
		/// in its own order. A command that appears in no Gesture entry, such as FixFieldFar,
		/// RecordFirstDisplayed or CellPageLeft, gets no key here.
		/// </summary>
		public static readonly RoutedCommand CellAbove = Create("CellAbove");
		public static readonly RoutedCommand CellBelow = Create("CellBelow");
		public static readonly RoutedCommand CellFirstDisplayed = Create("CellFirstDisplayed");
		public static readonly RoutedCommand CellFirstInRecord = Create("CellFirstInRecord");
		public static readonly RoutedCommand CellFirstOverall = Create("CellFirstOverall");
		public static readonly RoutedCommand CellLastDisplayed = Create("CellLastDisplayed");
		public static readonly RoutedCommand CellLastInRecord = Create("CellLastInRecord");
		public static readonly RoutedCommand CellLastOverall = Create("CellLastOverall");
		public static readonly RoutedCommand CellLeft = Create("CellLeft");
		public static readonly RoutedCommand CellNext = Create("CellNext");
		public static readonly RoutedCommand CellNextByTab = Create("CellNextByTab");
		public static readonly RoutedCommand CellPageAbove = Create("CellPageAbove");
		public static readonly RoutedCommand CellPageBelow = Create("CellPageBelow");
		public static readonly RoutedCommand CellPageLeft = Create("CellPageLeft");
		public static readonly RoutedCommand CellPageRight = Create("CellPageRight");
		public static readonly RoutedCommand CellPrevious = Create("CellPrevious");
		public static readonly RoutedCommand CellPreviousByTab = Create("CellPreviousByTab");
		public static readonly RoutedCommand CellRight = Create("CellRight");
		public static readonly RoutedCommand ClearActiveCellFilters = Create("ClearActiveCellFilters");
		public static readonly RoutedCommand ClearActiveRecordCellFilters = Create("ClearActiveRecordCellFilters");
		public static readonly RoutedCommand ClearAllSelected = Create("ClearAllSelected");
		public static readonly RoutedCommand CollapseRecord = Create("CollapseRecord");
		public static readonly RoutedCommand CommitChangesToActiveRecord = Create("CommitChangesToActiveRecord");
		public static readonly RoutedCommand CommitChangesToAllRecords = Create("CommitChangesToAllRecords");
		public static readonly RoutedCommand DeleteSelectedDataRecords = Create("DeleteSelectedDataRecords");
		public static readonly RoutedCommand DiscardChangesToActiveRecord = Create("DiscardChangesToActiveRecord");
		public static readonly RoutedCommand DiscardChangesToAllRecords = Create("DiscardChangesToAllRecords");
		public static readonly RoutedCommand EndEditModeAndAcceptChanges = Create("EndEditModeAndAcceptChanges");
		public static readonly RoutedCommand EndEditModeAndCommitRecord = Create("EndEditModeAndCommitRecord");
		public static readonly RoutedCommand EndEditModeAndDiscardChanges = Create("EndEditModeAndDiscardChanges");
		public static readonly RoutedCommand ExpandRecord = Create("ExpandRecord");
		public static readonly RoutedCommand FixFieldFar = Create("FixFieldFar");
		public static readonly RoutedCommand FixFieldNear = Create("FixFieldNear");
		public static readonly RoutedCommand RecordAbove = Create("RecordAbove");
		public static readonly RoutedCommand RecordBelow = Create("RecordBelow");
		public static readonly RoutedCommand RecordFirstDisplayed = Create("RecordFirstDisplayed");
		public static readonly RoutedCommand RecordFirstOverall = Create("RecordFirstOverall");
		public static readonly RoutedCommand RecordLastDisplayed = Create("RecordLastDisplayed");
		public static readonly RoutedCommand RecordLastOverall = Create("RecordLastOverall");
		public static readonly RoutedCommand RecordLeft = Create("RecordLeft");
		public static readonly RoutedCommand RecordNext = Create("RecordNext");
		public static readonly RoutedCommand RecordPageAbove = Create("RecordPageAbove");
		public static readonly RoutedCommand RecordPageBelow = Create("RecordPageBelow");
		public static readonly RoutedCommand RecordPageLeft = Create("RecordPageLeft");
		public static readonly RoutedCommand RecordPageRight = Create("RecordPageRight");
		public static readonly RoutedCommand RecordPrevious = Create("RecordPrevious");
		public static readonly RoutedCommand RecordRight = Create("RecordRight");
		public static readonly RoutedCommand StartEditMode = Create("StartEditMode");
		public static readonly RoutedCommand ToggleActiveCellSelectionState = Create("ToggleActiveCellSelectionState");
		public static readonly RoutedCommand ToggleActiveRecordSelectionState = Create("ToggleActiveRecordSelectionState");
		/// <summary>
		/// ClearActiveCellFilters, ClearActiveRecordCellFilters and ToggleFilterOperatorDropDown,
		/// like the field-fixing commands, get States.None as their minimum and no key in the
		/// table.
		/// </summary>
		public static readonly RoutedCommand ToggleFilterOperatorDropDown = Create("ToggleFilterOperatorDropDown");
		public static readonly RoutedCommand UnfixField = Create("UnfixField");

		#endregion // Commands

		#region Member Variables

		/// <summary>
		/// Stays null until LoadCommands runs. After that it holds the only instance, because the
		/// constructor is private and LoadCommands assigns it only while it is null.
		/// </summary>
		private static DataPresenterCommands s_instance;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// CreateCommandWrappers runs while the base constructor's argument is evaluated, so the
		/// table is complete before the base class sees it, and it is built once per instance.
		/// </summary>
		private DataPresenterCommands()
			: base(CreateCommandWrappers())
		{
		}

		#endregion // Constructor

		#region Properties

		internal static DataPresenterCommands Instance
		{
			get
			{
				// Creating on read means Instance never returns null, even if no control has
				// called LoadCommands yet. Every later read returns the same object.
				LoadCommands();
				return s_instance;
			}
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Makes the commands of the data presenters known; done once, by the controls' static
		/// constructors.
		/// </summary>
		internal static void LoadCommands()
		{
			// Only the first call builds the object and its wrapper table, so repeated calls from
			// several controls' static constructors leave the existing instance in place.
			if (null == s_instance)
				s_instance = new DataPresenterCommands();
		}

		private static RoutedCommand Create(string name)
		{
			// The name and owner type go to the RoutedCommand; no input gestures are given here,
			// since keys come only from the wrapper table.
			return new RoutedCommand(name, typeof(DataPresenterCommands));
		}

		/// <summary>
		/// The first wrapper of a command gives its minimum state; further wrappers add keys,
		/// each run while its required states are present and its disallowed ones are not.
		/// </summary>
		private static CommandWrapper[] CreateCommandWrappers()
		{
			// The States values become long constants so they can be combined with | at compile
			// time. The constant none stands for States.None, used where a command needs no
			// minimum state or a gesture disallows nothing.
			const long none = (long)States.None;
			const long cell = (long)States.Cell;
			const long record = (long)States.Record;
			const long records = (long)States.Records;
			// F2 shows how one key serves two commands. With an active cell and no edit mode,
			// StartEditMode matches, because it requires cell and disallows edit. Once in edit
			// mode, only EndEditModeAndAcceptChanges matches, because it requires edit.
			const long edit = (long)States.IsInEditMode;
			// A gesture that disallows cellOrEdit is left out when either state is present. For Up
			// with an active cell outside edit mode, CellAbove matches and RecordAbove is
			// excluded. With only an active record, CellAbove lacks its required cell state and
			// RecordAbove matches.
			const long cellOrEdit = cell | edit;

			// The minimum-state entries come before the gestures. Escape in edit mode matches
			// EndEditModeAndDiscardChanges; outside edit mode with pending changes it matches
			// DiscardChangesToActiveRecord instead. Tab disallows nothing, so it still moves
			// between cells while editing. Right for ExpandRecord disallows RecordExpanded, so an
			// expanded record does not match it again.
			return new CommandWrapper[]
			{
				// minimum states; the keys below run them
				Wrap(ClearAllSelected, (long)States.ItemsSelected),
				Wrap(DeleteSelectedDataRecords, (long)States.DataRecordsSelected),
				Wrap(ExpandRecord, (long)States.RecordExpandable),
				Wrap(CollapseRecord, (long)States.RecordExpanded),
				Wrap(StartEditMode, cell),
				Wrap(EndEditModeAndAcceptChanges, edit),
				Wrap(EndEditModeAndCommitRecord, edit),
				Wrap(EndEditModeAndDiscardChanges, edit),
				Wrap(CommitChangesToActiveRecord, record),
				Wrap(CommitChangesToAllRecords, records),
				Wrap(DiscardChangesToActiveRecord, record),
				Wrap(DiscardChangesToAllRecords, records),
				Wrap(FixFieldFar, none),
				Wrap(FixFieldNear, none),
				Wrap(UnfixField, none),
				Wrap(RecordAbove, record),
				Wrap(RecordBelow, record),
				Wrap(RecordLeft, record),
				Wrap(RecordRight, record),
				Wrap(RecordNext, record),
				Wrap(RecordPrevious, record),
				Wrap(RecordFirstDisplayed, records),
				Wrap(RecordLastDisplayed, records),
				Wrap(RecordFirstOverall, records),
				Wrap(RecordLastOverall, records),
				Wrap(RecordPageAbove, record),
				Wrap(RecordPageBelow, record),
				Wrap(RecordPageLeft, record),
				Wrap(RecordPageRight, record),
				Wrap(CellAbove, cell),
				Wrap(CellBelow, cell),
				Wrap(CellLeft, cell),
				Wrap(CellRight, cell),
				Wrap(CellNext, cell),
				Wrap(CellPrevious, cell),
				Wrap(CellNextByTab, cell),
				Wrap(CellPreviousByTab, cell),
				Wrap(CellFirstDisplayed, records),
				Wrap(CellLastDisplayed, records),
				Wrap(CellFirstOverall, records),
				Wrap(CellLastOverall, records),
				Wrap(CellFirstInRecord, record),
				Wrap(CellLastInRecord, record),
				Wrap(CellPageAbove, cell),
				Wrap(CellPageBelow, cell),
				Wrap(CellPageLeft, cell),
				Wrap(CellPageRight, cell),
				Wrap(ToggleActiveCellSelectionState, cell),
				Wrap(ToggleActiveRecordSelectionState, record),
				Wrap(ClearActiveCellFilters, none),
				Wrap(ClearActiveRecordCellFilters, none),
				Wrap(ToggleFilterOperatorDropDown, none),

				// editing
				Gesture(StartEditMode, cell, edit, Key.F2, ModifierKeys.None),
				Gesture(EndEditModeAndAcceptChanges, edit, none, Key.F2, ModifierKeys.None),
				Gesture(EndEditModeAndCommitRecord, edit, none, Key.Enter, ModifierKeys.None),
				Gesture(EndEditModeAndDiscardChanges, edit, none, Key.Escape, ModifierKeys.None),
				Gesture(DiscardChangesToActiveRecord, (long)States.RecordHasPendingChanges, edit, Key.Escape, ModifierKeys.None),
				Gesture(CommitChangesToActiveRecord, (long)States.RecordHasPendingChanges, edit, Key.Enter, ModifierKeys.None),
				Gesture(DeleteSelectedDataRecords, (long)States.DataRecordsSelected, edit, Key.Delete, ModifierKeys.None),

				// cell navigation (not while editing, except by tab)
				Gesture(CellNextByTab, cell, none, Key.Tab, ModifierKeys.None),
				Gesture(CellPreviousByTab, cell, none, Key.Tab, ModifierKeys.Shift),
				Gesture(CellAbove, cell, edit, Key.Up, ModifierKeys.None),
				Gesture(CellBelow, cell, edit, Key.Down, ModifierKeys.None),
				Gesture(CellLeft, cell, edit, Key.Left, ModifierKeys.None),
				Gesture(CellRight, cell, edit, Key.Right, ModifierKeys.None),
				Gesture(CellFirstInRecord, cell, edit, Key.Home, ModifierKeys.None),
				Gesture(CellLastInRecord, cell, edit, Key.End, ModifierKeys.None),
				Gesture(CellFirstOverall, cell, edit, Key.Home, ModifierKeys.Control),
				Gesture(CellLastOverall, cell, edit, Key.End, ModifierKeys.Control),
				Gesture(CellPageAbove, cell, edit, Key.PageUp, ModifierKeys.None),
				Gesture(CellPageBelow, cell, edit, Key.PageDown, ModifierKeys.None),
				Gesture(ToggleActiveCellSelectionState, cell, edit, Key.Space, ModifierKeys.Control),

				// record navigation, when no cell is active
				Gesture(CollapseRecord, (long)States.RecordExpanded, cellOrEdit, Key.Left, ModifierKeys.None),
				Gesture(ExpandRecord, (long)States.RecordExpandable, cellOrEdit | (long)States.RecordExpanded, Key.Right, ModifierKeys.None),
				Gesture(CollapseRecord, (long)States.RecordExpanded, edit, Key.Subtract, ModifierKeys.None),
				Gesture(ExpandRecord, (long)States.RecordExpandable, edit | (long)States.RecordExpanded, Key.Add, ModifierKeys.None),
				Gesture(RecordAbove, record, cellOrEdit, Key.Up, ModifierKeys.None),
				Gesture(RecordBelow, record, cellOrEdit, Key.Down, ModifierKeys.None),
				Gesture(RecordLeft, record | (long)States.NavigationLayoutStyleGridViewHorizontal, cellOrEdit, Key.Left, ModifierKeys.None),
				Gesture(RecordRight, record | (long)States.NavigationLayoutStyleGridViewHorizontal, cellOrEdit, Key.Right, ModifierKeys.None),
				Gesture(RecordFirstOverall, records, cellOrEdit, Key.Home, ModifierKeys.Control),
				Gesture(RecordLastOverall, records, cellOrEdit, Key.End, ModifierKeys.Control),
				Gesture(RecordPageAbove, record, cellOrEdit, Key.PageUp, ModifierKeys.None),
				Gesture(RecordPageBelow, record, cellOrEdit, Key.PageDown, ModifierKeys.None),
				Gesture(ToggleActiveRecordSelectionState, record, cellOrEdit, Key.Space, ModifierKeys.Control),
			};
		}

		/// <summary>
		/// Builds a minimum-state entry: required and disallowed state are 0 and no KeyGesture is
		/// given. For example, CollapseRecord gets States.RecordExpanded as its minimum this way.
		/// </summary>
		private static CommandWrapper Wrap(RoutedCommand command, long minimumState)
		{
			return new CommandWrapper(command, minimumState, 0, 0, null);
		}

		/// <summary>
		/// Builds a key entry: the minimum state is 0 and the key and modifiers become a new
		/// KeyGesture. The same command may get several entries, as CollapseRecord does for Left
		/// and Subtract.
		/// </summary>
		private static CommandWrapper Gesture(RoutedCommand command, long requiredState, long disallowedState, Key key, ModifierKeys modifiers)
		{
			return new CommandWrapper(command, 0, requiredState, disallowedState, new KeyGesture(key, modifiers));
		}

		#endregion // Methods
	}
}
