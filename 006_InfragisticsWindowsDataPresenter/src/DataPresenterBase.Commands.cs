/*
 * Dispatches a routed command to the data presenter action it names and reports whether that
 * action took effect. A single method first checks that the control's current state allows the
 * command at all. When asked to, it raises a cancelable ExecutingCommand event. It then compares
 * the command against a long chain of DataPresenterCommands branches covering selection,
 * expansion, edit mode, committing and discarding changes, fixed fields, record and cell
 * navigation, paging and filter clearing. Navigation branches read the live keyboard modifiers,
 * ask the current panel for a target, select it through the selection strategy from
 * ISelectionHost, then bring it into view and focus it. Some branches call the method again with
 * events turned off, and ExecutedCommand is raised only after a successful call that raised
 * events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Infragistics.Shared;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// An abstract class providing the base implementation for controls which use an underlying <see cref="RecordManager"/> to manage interaction with business objects.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo
	{
		#region Base Class Overrides

        #region Commands

			#region ExecuteCommandImpl

			/// <summary>
			/// Returns the commandExecuted flag, whose meaning is set by each branch: sometimes a
			/// re-read of the resulting state, sometimes plain true once the branch ran. It returns
			/// false for a command no branch matches, a state check that fails, a cancelled
			/// ExecutingCommand, or a branch that found nothing to act on.
			/// </summary>
			private bool ExecuteCommandImpl( RoutedCommand command, object commandParameter, bool raiseEvents )
			{
				// A null command throws instead of returning false, so callers must always supply
				// one.
				if ( command == null )
					throw new ArgumentNullException( "command" );

				// The command must be appropriate for the current state.
				// We are following this pattern because knowing that the command 
				// does not apply because of the state alone allows us to handle 
				// PreviewQueryEnabled for toolbars...etc.
				//
				if ( false == Commands<DataPresenterBase>.IsMinimumStatePresentForCommand( this, command ) )
					return false;

				// The recursive calls made by the paging and add-record branches pass false here,
				// so those nested executions raise neither ExecutingCommand nor ExecutedCommand.
				if ( raiseEvents )
				{
					// Raise the cancelable ExecutingCommand event.
					ExecutingCommandEventArgs e = new ExecutingCommandEventArgs( command, commandParameter );
					// A handler that cancels the event stops execution before any state changes,
					// and the method returns false.
					bool continueExecution = this.RaiseExecutingCommand( e );
					if ( false == continueExecution )
						return false;
				}

				// Null when there is no current panel or it does not implement IViewPanel; most
				// navigation branches test for null before using it.
				IViewPanel currentPanel = this.CurrentPanel as IViewPanel;
				// The modifiers are read from the keyboard state at execution time, not from the
				// gesture that fired the command; for example, holding Shift and Ctrl makes both
				// flags true, so a navigation command then extends selection with Ctrl semantics.
				bool isShiftPressed = Keyboard.Modifiers	!= ModifierKeys.None && ( ( Keyboard.Modifiers & ModifierKeys.Shift )	!= 0 );
				bool isCtrlPressed	= Keyboard.Modifiers	!= ModifierKeys.None && ( ( Keyboard.Modifiers & ModifierKeys.Control )	!= 0 );

				// The real Tab key state is checked separately because the tab-navigation branches
				// behave differently when Tab is physically down: Shift is dropped, the add-record
				// commit may run, and a missing target reports failure.
				bool isTabPressed = Keyboard.IsKeyDown( Key.Tab );

				// Stays false when no branch below matches the command.
				bool commandExecuted = false;

				#region DataPresenterCommands

				// The result is whatever ClearAllSelected reports.
				if ( command == DataPresenterCommands.ClearAllSelected )
				{
					commandExecuted = this.ClearAllSelected();
				}
				else 
					if ( command == DataPresenterCommands.DeleteSelectedDataRecords )
				{
					// The command's result is whatever DeleteSelectedRecords reports for this
					// call.
					commandExecuted = this.DeleteSelectedRecords( true );
				}
				else 
					if ( command == DataPresenterCommands.ExpandRecord )
				{
					// Expand and collapse act only on the active record; with no active record the
					// command reports false.
					Record record = this.ActiveRecord;
					if ( null != record )
					{
						// The property is set and then read back, so if the record did not
						// actually expand, the command reports failure.
						record.IsExpanded = true;
						// Success is whatever the record reports after the setter ran, not the
						// value that was requested.
						commandExecuted = record.IsExpanded;
					}
				}
				else 
					if ( command == DataPresenterCommands.CollapseRecord )
				{
					Record record = this.ActiveRecord;
					if ( null != record )
					{
						record.IsExpanded = false;
						// Mirrors the expand branch: success is true only if the record is
						// collapsed after the setter ran.
						commandExecuted = false == record.IsExpanded;
					}
				}

				else 
					if (
						command == DataPresenterCommands.StartEditMode )
				{
					// Edit mode starts through the cell's presenter, so an active cell that has no
					// realized presenter leaves the command reporting false.
					Cell activeCell = this.ActiveCell;
					if ( null != activeCell )
					{
						CellValuePresenter cvp = activeCell.AssociatedCellValuePresenter;
						if (null != cvp )
						commandExecuted = cvp.StartEditMode();
					}
				}


				else 
					if (
						command == DataPresenterCommands.EndEditModeAndAcceptChanges || 
						command == DataPresenterCommands.EndEditModeAndDiscardChanges || 
						command == DataPresenterCommands.EndEditModeAndCommitRecord )
				{
					// All three end-edit commands require an active cell; without one they report
					// false.
					Cell activeCell = this.ActiveCell;
					if ( null != activeCell )
					{
						// Both accept and commit keep the edited value; only the discard command
						// passes false.
						if( command == DataPresenterCommands.EndEditModeAndAcceptChanges || command == DataPresenterCommands.EndEditModeAndCommitRecord )
						{
							activeCell.EndEditMode( true ); 
						}
						else
						{
							activeCell.EndEditMode( false );                    
						}

						// The record is committed only if ending edit mode actually left the cell
						// out of edit mode, so an edit that stays open is never committed.
						if( command == DataPresenterCommands.EndEditModeAndCommitRecord && !activeCell.IsInEditMode )
							this.CommitChangesToRecord( activeCell.Record ); 

						// Reported as executed whenever there is an active cell, even if the cell
						// stayed in edit mode.
						commandExecuted = true; 
					}
				}

				else 
					if ( command == DataPresenterCommands.CommitChangesToActiveRecord )
				{
					// Only data records can be committed; a non-data active record, such as a
					// filter or group record, makes this cast null and the command reports false.
					DataRecord dr = this.ActiveRecord as DataRecord;

					if ( null != dr )
					{
						this.CommitChangesToRecord( dr );
						// Success means the record no longer has pending data changes after the
						// commit.
						commandExecuted = false == dr.IsDataChanged;
					}
				}
				else 
					if ( command == DataPresenterCommands.CommitChangesToAllRecords )
				{
					// Commit-all and discard-all call the same record manager method and differ
					// only in the first argument: false here and true for discard.
					if ( null != _recordManager )
						_recordManager.UpdateRecordsWithPendingChanges( false, true );

					// Reported as executed unconditionally, even when there is no record manager.
					commandExecuted = true;
				}
				else 
					if ( command == DataPresenterCommands.DiscardChangesToActiveRecord )
				{
					DataRecord dr = this.ActiveRecord as DataRecord;

					if ( null != dr )
					{
						// CancelUpdate runs only when there are pending changes, so a record
						// without changes skips it and still reports success at the next step.
						if ( dr.IsDataChanged )
							dr.CancelUpdate();
						// Success means no pending changes remain, which is already true for an
						// unchanged record.
						commandExecuted = false == dr.IsDataChanged;
					}
				}
				else 
					if ( command == DataPresenterCommands.DiscardChangesToAllRecords )
				{
					if ( null != _recordManager )
						_recordManager.UpdateRecordsWithPendingChanges( true, true );

					commandExecuted = true;

				}
                else if (command == DataPresenterCommands.FixFieldFar || command == DataPresenterCommands.FixFieldNear || command == DataPresenterCommands.UnfixField)
                {
                    // The target field must come in the command parameter; any other parameter
                    // type, or null, leaves the command reporting false.
                    Field field = commandParameter as Field;
                    if (null != field)
                    {
                        // FixFieldNear maps to the near edge, FixFieldFar to the far edge, and
                        // UnfixField to scrollable.
                        FixedFieldLocation newLocation;
                        if (command == DataPresenterCommands.FixFieldNear)
                            newLocation = FixedFieldLocation.FixedToNearEdge;
                        else if (command == DataPresenterCommands.FixFieldFar)
                            newLocation = FixedFieldLocation.FixedToFarEdge;
                        else
                            newLocation = FixedFieldLocation.Scrollable;

                        // Nothing is raised when the field is already at the requested location or
                        // that location is not allowed for it.
                        if (field.FixedLocation != newLocation && field.IsFixedLocationAllowed(newLocation))
                        {
                            // Moving to scrollable is reported as Unfixed; fixing to either edge
                            // is reported as FixedFromScrolling.
                            FieldPositionChangeReason reason = newLocation == FixedFieldLocation.Scrollable ? FieldPositionChangeReason.Unfixed : FieldPositionChangeReason.FixedFromScrolling;
                            FieldPositionChangingEventArgs fieldPositionChangingArgs = new FieldPositionChangingEventArgs(field, reason);
                            // The changing event is raised before anything changes, so a handler
                            // can veto the move.
                            this.RaiseFieldPositionChanging(fieldPositionChangingArgs);

                            // A cancelled move leaves the field untouched and the command
                            // reporting false.
                            if (!fieldPositionChangingArgs.Cancel)
                            {
                                // The new location is applied first, then the owning layout's
                                // generated styles are invalidated, and only then is the changed
                                // event raised.
                                field.SetFixedLocation(newLocation);

                                // Update the associated FieldLayout if we have one
                                if (field.Owner != null)
                                    field.Owner.InvalidateGeneratedStyles(true, false);

                                commandExecuted = true;

                                // FieldPositionChanged is raised only after the location was
                                // applied and the command marked as executed.
                                this.RaiseFieldPositionChanged(new FieldPositionChangedEventArgs(field, reason));
                            }
                        }
                    }
                }
				#endregion //DataPresenterCommands

				#region NavigationCommands

				else 
					if (
						command == DataPresenterCommands.RecordAbove ||
						command == DataPresenterCommands.RecordBelow ||
						command == DataPresenterCommands.RecordLeft ||
						command == DataPresenterCommands.RecordRight ||
						command == DataPresenterCommands.RecordNext ||
						command == DataPresenterCommands.RecordPrevious )
				{
					// Without an IViewPanel the record navigation commands do nothing and report
					// false.
					if ( null != currentPanel )
					{
						// The four directional commands map directly. RecordNext and
						// RecordPrevious depend on the panel layout: GridViewVertical gives Below
						// or Above, GridViewHorizontal gives Right or Left, and Custom gives
						// RelativeNext or RelativePrevious. Any other combination gives
						// RelativePrevious.
						PanelNavigationDirection direction = command == DataPresenterCommands.RecordAbove ? PanelNavigationDirection.Above :
							command == DataPresenterCommands.RecordBelow ? PanelNavigationDirection.Below :
							command == DataPresenterCommands.RecordLeft ? PanelNavigationDirection.Left :
							command == DataPresenterCommands.RecordRight ? PanelNavigationDirection.Right :
							command == DataPresenterCommands.RecordNext && currentPanel.LayoutStyle == PanelLayoutStyle.GridViewVertical ? PanelNavigationDirection.Below :
							command == DataPresenterCommands.RecordNext && currentPanel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal ? PanelNavigationDirection.Right :
							command == DataPresenterCommands.RecordPrevious && currentPanel.LayoutStyle == PanelLayoutStyle.GridViewVertical ? PanelNavigationDirection.Above :
							command == DataPresenterCommands.RecordPrevious && currentPanel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal ? PanelNavigationDirection.Left:
							command == DataPresenterCommands.RecordNext && currentPanel.LayoutStyle == PanelLayoutStyle.Custom ? PanelNavigationDirection.RelativeNext :
							command == DataPresenterCommands.RecordPrevious && currentPanel.LayoutStyle == PanelLayoutStyle.Custom ? PanelNavigationDirection.RelativePrevious :
							PanelNavigationDirection.RelativePrevious;

						// The target is searched across parent records without wrapping, using the
						// same modifier flags that later drive selection.
						Record record = currentPanel.GetNavigationTargetRecord( this.ActiveRecord, direction, this, isShiftPressed, isCtrlPressed, PanelSiblingNavigationStyle.AcrossParentsNoWrap, typeof( Record ) );
						if ( null != record )
						{
							SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( record );
							if ( null != strategy )
							{
								// RecordPrevious clears Shift before selecting, so it never
								// extends the selection even when Shift is held.
								if ( command == DataPresenterCommands.RecordPrevious )
									isShiftPressed = false;

								strategy.SelectItemViaKeyboard( record, isShiftPressed, isCtrlPressed, false );

								// For RecordNext and RecordPrevious, success requires that a
								// selection strategy existed for the target record.
								commandExecuted = true;
							}
							// The target is brought into view even when no selection strategy was
							// found.
							this.BringRecordIntoView( record );

							// Focus moves to the record only when keyboard focus is already inside
							// the control, so executing the command from code does not pull focus
							// into it.
							if ( null != record && this.IsKeyboardFocusWithin )
								record.FocusIfActive();
						}

						// The four directional commands report success even when no target record
						// was found, whereas RecordNext and RecordPrevious do not.
						if (
							command == DataPresenterCommands.RecordAbove ||
							command == DataPresenterCommands.RecordBelow ||
							command == DataPresenterCommands.RecordLeft ||
							command == DataPresenterCommands.RecordRight )
						{
							commandExecuted = true;
						}
					}
				}
				else 
					if (
						command == DataPresenterCommands.RecordFirstDisplayed ||
						command == DataPresenterCommands.RecordLastDisplayed ||
						command == DataPresenterCommands.RecordFirstOverall ||
						command == DataPresenterCommands.RecordLastOverall )
				{
					// The first and last overall records are looked up through the panel, just
					// like the first and last displayed ones.
					Record record =
						command == DataPresenterCommands.RecordFirstDisplayed ? currentPanel.GetFirstDisplayedRecord( typeof( Record ) ) :
						command == DataPresenterCommands.RecordLastDisplayed ? currentPanel.GetLastDisplayedRecord( typeof( Record ) ) :
						command == DataPresenterCommands.RecordFirstOverall ? currentPanel.GetFirstOverallRecord( typeof( Record ) ) :
						currentPanel.GetLastOverallRecord( typeof( Record ) );

					// Without a strategy the record is not selected and the command reports false,
					// although focus may still move below.
					SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( record );
					if ( null != strategy )
					{
						strategy.SelectItemViaKeyboard( record, isShiftPressed, isCtrlPressed, false );

						// For the overall commands the target may lie outside the displayed area.
						// Pending generated styles are applied and layout is updated first, so the
						// panel works from current layout when it scrolls to the record.
						if (command == DataPresenterCommands.RecordFirstOverall || command == DataPresenterCommands.RecordLastOverall )
						{
							if (this._invalidateGeneratedStylesPending)
								this.OnInvalidateGeneratedStyles();

							this.UpdateLayout();

							currentPanel.EnsureRecordIsVisible( record );
						}

						commandExecuted = true;
					}

					if ( null != record && this.IsKeyboardFocusWithin )
						record.FocusIfActive();
				}
				else 
					if (
						command == DataPresenterCommands.RecordPageAbove ||
						command == DataPresenterCommands.RecordPageBelow ||
						command == DataPresenterCommands.RecordPageLeft ||
						command == DataPresenterCommands.RecordPageRight )
				{
					if ( null != currentPanel )
					{
						// The current state is a set of flags, and the paging branch tests them
						// bit by bit.
						States state = (States)((ICommandHost)this).CurrentState;

						// when the edge record is not yet active, move to it instead of scrolling
						bool movedToEdge = false;

						// The first Page Down or Page Right only moves to the last displayed
						// record. Scrolling happens only when that record is already reached; for
						// example, a first press on row 3 of 20 visible rows jumps to row 20, and
						// a second press scrolls.
						if ( command == DataPresenterCommands.RecordPageBelow || command == DataPresenterCommands.RecordPageRight )
						{
							if ( ( state & States.RecordLastDisplayed ) == 0 )
							{
								// The nested call passes false for raiseEvents, so only this outer
								// command raises events, and its result becomes this command's
								// result.
								commandExecuted = this.ExecuteCommandImpl( DataPresenterCommands.RecordLastDisplayed, null, false );
								movedToEdge = true;
							}
						}
						else 
							if ( command == DataPresenterCommands.RecordPageAbove || command == DataPresenterCommands.RecordPageLeft )
						{
							// Page Up and Page Left move to the first displayed record in the same
							// way before any scrolling.
							if ( ( state & States.RecordFirstDisplayed ) == 0 )
							{
								commandExecuted = this.ExecuteCommandImpl( DataPresenterCommands.RecordFirstDisplayed, null, false );
								movedToEdge = true;
							}
						}

						if ( false == movedToEdge )
						{
							// The scroll type follows the command directly; the final else covers
							// RecordPageRight.
							if ( command == DataPresenterCommands.RecordPageAbove )
								currentPanel.Scroll( PanelNavigationScrollType.PageAbove );
							else
								if ( command == DataPresenterCommands.RecordPageBelow )
								currentPanel.Scroll( PanelNavigationScrollType.PageBelow );
							else
								if ( command == DataPresenterCommands.RecordPageLeft )
								currentPanel.Scroll( PanelNavigationScrollType.PageLeft );
							else
								currentPanel.Scroll( PanelNavigationScrollType.PageRight );

							if ( command == DataPresenterCommands.RecordPageAbove || command == DataPresenterCommands.RecordPageLeft )
							{
								// Measure is invalidated and layout forced so that the first
								// displayed record is read from the scrolled content, not from the
								// old view.
								this.CurrentPanel.InvalidateMeasure();
								this.CurrentPanel.UpdateLayout();

								// After paging up or left, the first displayed record is selected;
								// after paging down or right, the last displayed record is
								// selected.
								Record record = currentPanel.GetFirstDisplayedRecord( typeof( Record ) );
								SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( record );
								if ( null != strategy )
								{
									strategy.SelectItemViaKeyboard( record, isShiftPressed, isCtrlPressed, false );
								}
							}
							else
							{
								this.CurrentPanel.InvalidateMeasure();
								this.CurrentPanel.UpdateLayout();

								// Same as the backward case but picks the last displayed record,
								// so repeated Page Down keeps the selection at the bottom edge of
								// each new page.
								Record record = currentPanel.GetLastDisplayedRecord( typeof( Record ) );
								SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( record );
								if ( null != strategy )
								{
									strategy.SelectItemViaKeyboard( record, isShiftPressed, isCtrlPressed, false );
								}
							}


							// Once the panel scrolled, the command reports success whether or not
							// a strategy selected anything.
							commandExecuted = true;
						}
					}
				}
				else 
					if (
						command == DataPresenterCommands.CellAbove ||
						command == DataPresenterCommands.CellBelow ||
						command == DataPresenterCommands.CellLeft ||
						command == DataPresenterCommands.CellRight ||
						command == DataPresenterCommands.CellNext ||
						command == DataPresenterCommands.CellPrevious ||
						command == DataPresenterCommands.CellNextByTab ||
						command == DataPresenterCommands.CellPreviousByTab )
				{
					// In right-to-left layout the left and right commands are swapped so they
					// follow the mirrored visual layout; the swapped command is also the one later
					// passed to ExecutedCommand.
					if ( this.FlowDirection == FlowDirection.RightToLeft )
					{
						if ( command == DataPresenterCommands.CellRight )
							command = DataPresenterCommands.CellLeft;
						else if ( command == DataPresenterCommands.CellLeft )
							command = DataPresenterCommands.CellRight;
					}

					if ( null != currentPanel )
					{
						Cell activeCell = this.ActiveCell;
						// Recorded before navigating, because the tab branch below decides whether
						// to reopen edit mode from the old cell's state.
						bool wasInEditMode = activeCell != null && activeCell.IsInEditMode;

						// map the commands to pan commands
						PanelNavigationDirection direction = command == DataPresenterCommands.CellAbove ? PanelNavigationDirection.Above :
							command == DataPresenterCommands.CellBelow ? PanelNavigationDirection.Below :
							command == DataPresenterCommands.CellLeft ? PanelNavigationDirection.Left :
							command == DataPresenterCommands.CellRight ? PanelNavigationDirection.Right :
							( command == DataPresenterCommands.CellNext || command == DataPresenterCommands.CellNextByTab ) ? PanelNavigationDirection.RelativeNext :
							( command == DataPresenterCommands.CellPrevious || command == DataPresenterCommands.CellPreviousByTab ) ? PanelNavigationDirection.RelativePrevious :
							PanelNavigationDirection.RelativeNext;

						// dont wrap over parents when using the tab
						PanelSiblingNavigationStyle wrap = PanelSiblingNavigationStyle.AcrossParentsNoWrap;

						// Shift+Tab arrives as CellPreviousByTab with Shift held; clearing Shift
						// makes it move backward without extending the selection.
						if ( isTabPressed && command == DataPresenterCommands.CellPreviousByTab )
							isShiftPressed = false;

						// A null result means there is no cell in that direction, for example
						// tabbing past the last cell.
						Cell targetCell = GetNavigationTargetCell( activeCell, direction, this, isShiftPressed, isCtrlPressed, wrap );

						if ( null != targetCell )
						{
							SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( targetCell );

							if ( null != strategy )
							{
								// During a Shift-extended selection with a pivot cell on the same
								// tier as the active cell, a move across the tiers sets _snaking.
								// In vertical orientation that is CellLeft or CellRight; in
								// horizontal orientation it is CellAbove or CellBelow.
								if ( isShiftPressed && null != _pivotCell )
								{
                                    ViewBase view = this.CurrentViewInternal;

                                    if (view != null)
                                    {
                                        Orientation orientation = view.LogicalOrientation;

                                        if (_pivotCell.IsOnSameTier(activeCell, orientation))
                                        {
                                            if (orientation == Orientation.Vertical)
                                            {
                                                if (command == DataPresenterCommands.CellLeft || command == DataPresenterCommands.CellRight)
                                                    _snaking = true;
                                            }
                                            else
                                                if (command == DataPresenterCommands.CellAbove || command == DataPresenterCommands.CellBelow)
                                                _snaking = true;
                                        }
                                    }
								}

								// The cell is brought into view only when keyboard selection
								// reports success; when no strategy exists, it is brought into
								// view unconditionally in the else branch.
								if ( strategy.SelectItemViaKeyboard( targetCell, isShiftPressed, isCtrlPressed, false ) )
								{
									this.BringCellIntoView( targetCell );
								}

								// If we are TABBING then automatically go into edit mode if the click action is EnterEditModeIfAllowed
								// or is SelectRecord or SelectCell and the cell was in edit mode before switching the target cell
								if ( ( command == DataPresenterCommands.CellPreviousByTab || command == DataPresenterCommands.CellNextByTab )
									&& targetCell.IsEditingAllowed
									&& targetCell.IsActive )
								{
									// EnterEditModeIfAllowed always enters edit mode after
									// tabbing. SelectCell and SelectRecord enter it only if the
									// previous cell was editing. Every other click action leaves
									// edit mode off.
									bool enterEditMode = false;

									switch( targetCell.Record.GetCellClickActionResolved(targetCell.Field) )
									{
										case CellClickAction.EnterEditModeIfAllowed:
											enterEditMode = true;
											break;
										case CellClickAction.SelectCell:
										case CellClickAction.SelectRecord:
											enterEditMode = wasInEditMode;
											break;
									}

									if ( enterEditMode )
										this.ExecuteCommand( DataPresenterCommands.StartEditMode );
								}
							}
							else
								this.BringCellIntoView( targetCell );

							// As with records, focus follows only when keyboard focus is already
							// inside the control.
							if ( this.IsKeyboardFocusWithin )
								targetCell.FocusIfActive();
						}
                         else
                        {
                            // The field layout is taken from the active cell's field and is null
                            // when there is no active cell.
                            FieldLayout layout = null != activeCell ? activeCell.Field.Owner : null; 

                            // Tabbing forward past the last cell of an add record with the add row
                            // on the bottom commits that record and re-runs the same command, so
                            // Tab continues into whatever follows the committed record.
                            if (isTabPressed && command == DataPresenterCommands.CellNextByTab &&
                                activeCell != null && activeCell.Record.IsAddRecord )
                            {
                                // Requiring raiseEvents keeps the nested call, which passes false,
                                // from committing and recursing a second time.
                                if (raiseEvents && layout != null && layout.AddNewRecordLocationResolved == AddNewRecordLocation.OnBottom)
								{
									this.CommitChangesToRecord( activeCell.Record );
                                    ExecuteCommandImpl(command, commandParameter, false ); 
                              }
                            }
                        }


						// Success means a target cell was found, or Tab was not physically
						// pressed. For example, Tab on the last cell with no target reports false,
						// while CellRight at the edge issued without Tab reports true.
						commandExecuted = ( null != targetCell || false == isTabPressed );
					}
				}
				else 
					if (
						command == DataPresenterCommands.CellFirstDisplayed ||
						command == DataPresenterCommands.CellLastDisplayed ||
						command == DataPresenterCommands.CellFirstOverall ||
						command == DataPresenterCommands.CellLastOverall ||
						command == DataPresenterCommands.CellFirstInRecord ||
						command == DataPresenterCommands.CellLastInRecord )
				{
					// Only data records carry cells; if the active record is not a DataRecord,
					// CellFirstInRecord and CellLastInRecord find nothing and report false.
					DataRecord record = null;

					if ( command == DataPresenterCommands.CellFirstDisplayed )
						record = currentPanel.GetFirstDisplayedRecord( typeof( DataRecord ) ) as DataRecord;
					else
						if ( command == DataPresenterCommands.CellLastDisplayed )
						record = currentPanel.GetLastDisplayedRecord( typeof( DataRecord ) ) as DataRecord;
					else
						if ( command == DataPresenterCommands.CellFirstOverall )
						record = this.FirstOverallDataRecord;
					else
						if ( command == DataPresenterCommands.CellLastOverall )
						record = this.LastOverallDataRecord;
					else 
						if ( command == DataPresenterCommands.CellFirstInRecord || command == DataPresenterCommands.CellLastInRecord )
						record = this.ActiveRecord as DataRecord;

					if ( null != record )
					{
						Cell cell = null;

						if (
							command == DataPresenterCommands.CellFirstDisplayed ||
							command == DataPresenterCommands.CellFirstOverall ||
							command == DataPresenterCommands.CellFirstInRecord )
						{
							// The first-style commands use the record's first displayed cell and
							// the rest use its last displayed cell.
							cell = record.FirstDisplayedCell;
						}
						else
						{
							cell = record.LastDisplayedCell;
						}

						if ( null != cell )
						{
							SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( cell );

							if ( null != strategy )
							{
								// The cell is selected before layout is updated, so the scrolling
								// calls that follow work from the layout after the selection.
								strategy.SelectItemViaKeyboard( cell, isShiftPressed, isCtrlPressed, false );

								this.UpdateLayout();

								// Only the overall commands may target a record outside the view,
								// so only they ask the panel to scroll the record into view first.
								if (command == DataPresenterCommands.CellFirstOverall || command == DataPresenterCommands.CellLastOverall)
									currentPanel.EnsureRecordIsVisible( record ); 

								this.BringCellIntoView( cell );

								commandExecuted = true;
							}

							if ( null != this && this.IsKeyboardFocusWithin )
								cell.FocusIfActive();
						}
					}
				}
				else 
					if (
						command == DataPresenterCommands.CellPageAbove ||
						command == DataPresenterCommands.CellPageBelow ||
						command == DataPresenterCommands.CellPageLeft ||
						command == DataPresenterCommands.CellPageRight )
				{
					// Paging by cell needs an active cell whose record the panel can make visible;
					// otherwise nothing happens and the command reports false.
					Cell activeCell = this.ActiveCell;

					// first verify that the active cells record is visible
					if ( null != activeCell && null != currentPanel && currentPanel.EnsureRecordIsVisible( activeCell.Record ) )
					{
						// Layout is updated after the record scroll so the cell visibility check
						// sees the scrolled positions.
						this.UpdateLayout();

						// then scroll it into view if necessary
						if ( currentPanel.EnsureCellIsVisible( activeCell ) )
						{
							// For example, CellPageBelow is forward and vertical, and CellPageLeft
							// is backward and horizontal.
							bool isForward = command == DataPresenterCommands.CellPageRight || command == DataPresenterCommands.CellPageBelow;
							bool isHorizontal = command == DataPresenterCommands.CellPageRight || command == DataPresenterCommands.CellPageLeft;

							this.UpdateLayout();

							List<RecordPresenter> orderedRecordPresenters = new List<RecordPresenter>();
							// The list is filled with the record presenters currently in view, and
							// the code below treats it as ordered from first to last along the
							// paging direction.
							GetRecordPresentersInViewHelper( this, this.CurrentPanel, orderedRecordPresenters, true, isHorizontal, !isHorizontal, true );

							// Stays -1 when the active cell's record has no presenter in the list,
							// in which case the command does nothing and reports false.
							int activeIndex = -1;

							for ( int i = 0; i < orderedRecordPresenters.Count; i++ )
							{
								DataRecordPresenter drp = orderedRecordPresenters[i] as DataRecordPresenter;

								if ( null != drp && drp.Record == activeCell.Record )
								{
									activeIndex = i;
									break;
								}
							}

							if ( activeIndex >= 0 )
							{
								RecordPresenter selectedRecordPresenter = null;

								// The active cell's bounds are taken in this control's
								// coordinates, so they can be compared with cells of other records
								// after scrolling; without a presenter the rectangle is empty.
								CellValuePresenter cvp = activeCell.AssociatedCellValuePresenter;
								Rect cellRect;

								if ( null != cvp )
								{
									cellRect = new Rect( cvp.TranslatePoint( new Point( 0, 0 ), this ), new Size( cvp.ActualWidth, cvp.ActualHeight ) );
								}
								else
									cellRect = Rect.Empty;

								bool scrolled = false;

								// Paging forward from any presenter but the last jumps to the last
								// presenter in view without scrolling; for example, with 10
								// presenters and the active record at index 4, the target is index
								// 9, and only from index 9 does the panel scroll.
								if ( isForward )
								{
									if ( activeIndex >= orderedRecordPresenters.Count - 1 )
									{
										// since we were already on the last record presenter we'll need to scroll to what's 
										// after it and see what that ends up being 
										scrolled = true;
										if ( isHorizontal )
											currentPanel.Scroll( PanelNavigationScrollType.PageRight );
										else
											currentPanel.Scroll( PanelNavigationScrollType.PageBelow );
									}
								}
								else
								{
									// Backward paging scrolls only from index 0; from any other
									// index it jumps to the first presenter in view.
									if ( activeIndex < 1 )
									{
										scrolled = true;

										// similarily, since we were already on the first rp, scroll and see what's in its place
										if ( isHorizontal )
											currentPanel.Scroll( PanelNavigationScrollType.PageLeft );
										else
											currentPanel.Scroll( PanelNavigationScrollType.PageAbove );
									}
								}

								if ( scrolled )
								{
									this.UpdateLayout();

									List<RecordPresenter> newRecordPresenters = new List<RecordPresenter>();
									GetRecordPresentersInViewHelper( this, this.CurrentPanel, newRecordPresenters, true, isHorizontal, !isHorizontal, true );

									// return some record if the loaded record presenters are different
									if ( newRecordPresenters.Count > 0 && newRecordPresenters[0] != orderedRecordPresenters[0] )
									{
										selectedRecordPresenter = newRecordPresenters[Math.Min( activeIndex, newRecordPresenters.Count - 1 )];
									}
								}

								// If scrolling did not change the view, or no scroll happened, the
								// target is the edge presenter in the paging direction.
								if ( null == selectedRecordPresenter )
								{
									if ( isForward )
										selectedRecordPresenter = orderedRecordPresenters[orderedRecordPresenters.Count - 1];
									else
										selectedRecordPresenter = orderedRecordPresenters[0];
								}

								if ( null != selectedRecordPresenter )
								{
									DataRecordPresenter drp = selectedRecordPresenter as DataRecordPresenter;
									Cell selectedCell = null;

									if ( null != drp )
									{
										// When the target record shares the active cell's field
										// layout, the same field's cell is chosen directly;
										// otherwise the cell is matched by position.
										if ( drp.FieldLayout == activeCell.Field.Owner )
											selectedCell = drp.DataRecord.Cells[activeCell.Field];
										else
										{
											CellValuePresenter[] cvps = drp.GetChildCellValuePresenters();

											if ( null != cvps && cvps.Length > 0 )
											{
												// Both flags start true. The test below requires i >
												// 0 so the first cell never counts as a change of
												// side.
												bool comp = true;
												bool last = true;

												for ( int i = 0; i < cvps.Length; i++ )
												{
													cvp = cvps[i];
													Rect cvpRect = new Rect( cvp.TranslatePoint( new Point( 0, 0 ), this ), new Size( cvp.ActualWidth, cvp.ActualHeight ) );

													// Only the paging axis is compared: horizontal
													// paging copies the active cell's vertical extent,
													// and vertical paging copies its horizontal extent.
													if ( isHorizontal )
													{
														cvpRect.Y = cellRect.Y;
														cvpRect.Height = cellRect.Height;
													}
													else
													{
														cvpRect.X = cellRect.X;
														cvpRect.Width = cellRect.Width;
													}

													// use the first intersecting cfp
													if ( cvpRect.IntersectsWith( cellRect ) )
													{
														selectedCell = cvp.Cell;
														break;
													}

													// if we haven't found an intersecting cfp, look for the current index
													// where the intersecting flag has change. this will handle cases where no cfp in a given 
													// record intersects a current record presenter
													if ( isHorizontal )
													{
														// Records whether the active cell starts before this
														// cell along the paging axis, so a change between
														// neighbours marks the point where the active cell
														// falls.
														comp = cellRect.Left < cvpRect.Left;
													}
													else
													{
														comp = cellRect.Top < cvpRect.Top;
													}

													// The cell where the comparison first flips is
													// chosen, which handles records whose cells do not
													// overlap the active cell at all.
													if ( i > 0 && comp != last )
													{
														selectedCell = cvp.Cell;
														break;
													}

													last = comp;
												}

												// With no overlap and no flip, all cells lie on one
												// side: when the active cell starts before all of
												// them the first cell is used, otherwise the last.
												if ( null == selectedCell )
												{
													if ( last )
													{
														selectedCell = cvps[0].Cell;
													}
													else
													{
														selectedCell = cvps[cvps.Length - 1].Cell;
													}
												}
											}
										}
									}

									// When no cell could be chosen, for example for a presenter
									// that is not a DataRecordPresenter, the record itself is
									// selected and the modifiers are cleared so it becomes a plain
									// selection.
									ISelectableItem selectable;

									if ( null != selectedCell )
										selectable = selectedCell;
									else
									{
										selectable = selectedRecordPresenter.Record;
										isShiftPressed = false;
										isCtrlPressed = false;
									}

									SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( selectable );

									if ( null != strategy )
									{
										strategy.SelectItemViaKeyboard( selectable, isShiftPressed, isCtrlPressed, false );
									}

									// Activates the target record if selection did not already
									// make it active.
									if ( !selectedRecordPresenter.Record.IsActive )
										this.ActiveRecord = selectedRecordPresenter.Record;


									// The chosen cell or record is scrolled into view, then layout
									// is updated so the result shows before the method returns.
									if ( null != selectedCell )
										currentPanel.EnsureCellIsVisible( selectedCell );
									else
										currentPanel.EnsureRecordIsVisible( selectedRecordPresenter.Record );

									this.UpdateLayout();

									commandExecuted = true;
								}
							}
						}
					}
				}
				else
					if ( command == DataPresenterCommands.ToggleActiveCellSelectionState )
				{
					Cell activeCell = this.ActiveCell;
					if ( null != activeCell )
					{
						// Non-selectable cells, and strategies that allow neither single nor
						// multiple selection, leave the command reporting false.
						if ( ((ISelectableItem)activeCell).IsSelectable )
						{
							SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( activeCell );

							if ( null != strategy && ( strategy.IsMultiSelect || strategy.IsSingleSelect ) )
							{
								bool isSelected = activeCell.IsSelected;
								// The final argument is true here, unlike in the navigation
								// branches, which pass false.
								strategy.SelectItemViaKeyboard( activeCell, isShiftPressed, isCtrlPressed, true );

								// Success means the cell's selected state actually changed; for
								// example, a cell that stays selected after toggling reports
								// false.
								commandExecuted = false == ( isSelected == activeCell.IsSelected );
							}
						}
					}
				}
				else 
					if ( command == DataPresenterCommands.ToggleActiveRecordSelectionState )
				{
					Record activeRecord = this.ActiveRecord;
					if ( null != activeRecord )
					{
						if ( ((ISelectableItem)activeRecord).IsSelectable )
						{
							SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( activeRecord );

							if ( null != strategy && ( strategy.IsMultiSelect || strategy.IsSingleSelect ) )
							{
								bool isSelected = activeRecord.IsSelected;
								// The active cell is cleared before the record toggle; if clearing
								// it does not take, the method returns false at once and raises no
								// ExecutedCommand.
								if ( null != this.ActiveCell )
									this.ActiveCell = null;

								if ( null != this.ActiveCell )
									return false;

								strategy.SelectItemViaKeyboard( activeRecord, isShiftPressed, isCtrlPressed, true );

								// As with cells, success means the record's selected state
								// actually changed.
								commandExecuted = false == ( isSelected == activeRecord.IsSelected );
							}
						}
					}
				}
				else 
					if ( command == DataPresenterCommands.ClearActiveCellFilters || command == DataPresenterCommands.ToggleFilterOperatorDropDown )
				{
                    // The command parameter can be a field, filter cell or filter cell value presenter
                    FilterCell cell = commandParameter as FilterCell;
                    // The filter cell is resolved in order from the parameter: a FilterCell, then
                    // a Field matched against an active FilterRecord of the same field layout,
                    // then a FilterCellValuePresenter, and finally the active cell.
                    if (cell == null)
                    {
                        Field field = commandParameter as Field;

                        if (field != null)
                        {
                            FilterRecord fr = ActiveRecord as FilterRecord;

                            if (fr != null && field.Owner == fr.FieldLayout)
                                cell = fr.Cells[field] as FilterCell;
                        }
                        else
                        {
                            FilterCellValuePresenter fcvp = commandParameter as FilterCellValuePresenter;

                            if (fcvp != null)
                                cell = fcvp.Cell as FilterCell;
                        }
                    }

                    if (cell == null)
                        cell = this.ActiveCell as FilterCell;

                    // Both filter commands proceed only when the cell is already editing or
                    // EndEditMode returns true.
                    if (null != cell && (cell.IsInEditMode || EndEditMode(true, false)))
					{
						if ( command == DataPresenterCommands.ClearActiveCellFilters )
						{
							cell.ClearActiveFilters( true );
							commandExecuted = true;
						}
						else
						{
							// The cell is brought into view and layout updated first, so its value
							// presenter exists before its operator drop-down is toggled.
							this.BringCellIntoView( cell );

							this.UpdateLayout();

							FilterCellValuePresenter fcvp = cell.AssociatedCellValuePresenter as FilterCellValuePresenter;
							// The drop-down is toggled only when the field's resolved operator
							// visibility is Enabled; otherwise the command reports false.
							if ( null != fcvp && fcvp.Field != null && fcvp.Field.FilterOperatorVisibilityResolved == FilterOperatorVisibility.Enabled )
							{
								fcvp.IsOperatorDropDownOpen = !fcvp.IsOperatorDropDownOpen;
								commandExecuted = true;
							}
						}
					}
				}
                    // Only clears the filters for the specified record - either the command target or the active record.
                else if (command == DataPresenterCommands.ClearActiveRecordCellFilters)
                {
                    // The record is resolved from a FilterRecord parameter, then a RecordPresenter
                    // parameter whose record is a filter record, and finally the active record.
                    FilterRecord record = commandParameter as FilterRecord;

                    if (record == null)
                    {
                        RecordPresenter rp = commandParameter as RecordPresenter;

                        if (rp != null)
                            record = rp.Record as FilterRecord;
                    }

                    if (record == null)
                        record = this.ActiveRecord as FilterRecord;

                    if (record != null)
                    {
                        record.ClearActiveFilters(true);
                        commandExecuted = true;
                    }
                }
                
				#endregion //NavigationCommands

				// ExecutedCommand is raised only for successful calls that raised events, so
				// nested calls made with raiseEvents false never raise it.
				if ( raiseEvents )
					if ( commandExecuted )
						this.RaiseExecutedCommand( new ExecutedCommandEventArgs( command, commandParameter ) );

				return commandExecuted;
			}

			#endregion //ExecuteCommandImpl	
    
		#endregion Commands

		#endregion Base Class Overrides
    }
}
