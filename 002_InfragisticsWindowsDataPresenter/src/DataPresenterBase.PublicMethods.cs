using System;
using System.Collections;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Controls;

using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Licensing;
using Infragistics.Windows;
using System.Windows.Media;
using Infragistics.Windows.Reporting;
using System.Collections.Generic;
using System.IO;
using Infragistics.Shared;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Data;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.Themes;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Virtualization;
using Infragistics.Windows.DataPresenter.Internal;


namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class

	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IEmbeddedVisualPaginatorFactory
	{
		#region Methods

		#region Public Methods

		#region ExecuteCommandImpl

#if false // built once: ExecuteCommandImpl(RoutedCommand, object, bool) in DataPresenterBase.Commands.cs (006) is the fuller copy, its callers use that one
		private bool ExecuteCommandImpl( RoutedCommand command, object commandParameter )
		{
			if ( null == command )
				throw new ArgumentNullException( "command" );

			// The command is refused, with no executing event raised, when the control is not in
			// the minimum state the command requires.
			if ( false == Commands<DataPresenterBase>.IsMinimumStatePresentForCommand( this, command ) )
				return false;

			Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs executingEventArgs = new Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs( command );

			// A handler of the executing event can cancel the command; returning false then leaves
			// the key free for other handlers.
			bool continueExecution = this.RaiseExecutingCommand( executingEventArgs );
			
			if ( !continueExecution )
				return false;

			IViewPanel navPanel = this.CurrentPanel as IViewPanel;
			// Shift extends the selection range and Ctrl extends from the anchor; both are read
			// from the live keyboard state, so a command invoked from code with a modifier key
			// held is affected as well.
			bool extendingSelection = 0 != ( Keyboard.Modifiers & ModifierKeys.Shift );
			bool extendingAnchor = 0 != ( Keyboard.Modifiers & ModifierKeys.Control );
			bool tabIsDown = Keyboard.IsKeyDown( Key.Tab );

			bool handled = false;

			#region All

			#region ClearAllSelected
			if (command == DataPresenterCommands.ClearAllSelected)
			{
				handled = this.ClearAllSelected();
			}
			#endregion // ClearAllSelected

			#region DeleteSelectedDataRecords
			else if ( command == DataPresenterCommands.DeleteSelectedDataRecords )
			{
				handled = this.DeleteSelectedRecords( true );
			}
			#endregion // DeleteSelectedDataRecords

			#region ExpandRecord

			else if ( command == DataPresenterCommands.ExpandRecord )
			{
				if (null != this.ActiveRecord)
				{
					this.ActiveRecord.IsExpanded = true;
					
					handled = true;
				}
			}
			#endregion // ExpandRecord

			#region CollapseRecord

			else if ( command == DataPresenterCommands.CollapseRecord )
			{
				if (null != this.ActiveRecord)
				{
					this.ActiveRecord.IsExpanded = false;

					handled = true;
				}
			}
			#endregion // CollapseRecord

			#region StartEditMode

			else if ( command == DataPresenterCommands.StartEditMode )
			{
				Cell cell = this.ActiveCell;

				if ( null != cell )
				{
					CellValuePresenter cvp = cell.AssociatedCellValuePresenter;

					if ( null != cvp )
						handled = cvp.StartEditMode( );
				}
			}

			#endregion

			#region End Edit Mode

			else if ( command == DataPresenterCommands.EndEditModeAndAcceptChanges ||
					  command == DataPresenterCommands.EndEditModeAndDiscardChanges ||
					  command == DataPresenterCommands.EndEditModeAndCommitRecord )
			{
				Cell activeCell = this.ActiveCell;

				if ( null != activeCell )
				{
					if ( command == DataPresenterCommands.EndEditModeAndAcceptChanges ||
						 command == DataPresenterCommands.EndEditModeAndCommitRecord )
						activeCell.EndEditMode( true );
					else
						activeCell.EndEditMode( false );

					// A record is committed only after the cell has actually left edit mode; if
					// ending edit mode was refused, the record is left unchanged.
					if ( command == DataPresenterCommands.EndEditModeAndCommitRecord && !activeCell.IsInEditMode )
						this.CommitChangesToRecord( activeCell.Record );

					handled = true;
				}
			}
			#endregion // End Edit Mode

			#region Commit/Discard Changes

			else if ( command == DataPresenterCommands.CommitChangesToActiveRecord )
			{
				DataRecord activeDataRecord = this.ActiveRecord as DataRecord;

				if ( null != activeDataRecord )
				{
					this.CommitChangesToRecord( activeDataRecord );
					// Reports handled only if the record has no changes left after the commit; a
					// record that still has changes makes the command report unhandled.
					handled = !activeDataRecord.IsDataChanged;
				}
			}

			else if ( command == DataPresenterCommands.CommitChangesToAllRecords )
			{
				// Updates are passed with discard false for commit and true for discard, and the
				// command reports handled even when there is no record manager.
				if ( null != _recordManager )
					_recordManager.UpdateRecordsWithPendingChanges( false, true );

				handled = true;
			}

			else if ( command == DataPresenterCommands.DiscardChangesToActiveRecord )
			{
				DataRecord activeDataRecord = this.ActiveRecord as DataRecord;

				if ( null != activeDataRecord )
				{
					if ( activeDataRecord.IsDataChanged )
						activeDataRecord.CancelUpdate();

					// After CancelUpdate this is normally false, so the command reports handled
					// only if no changes remain.
					handled = !activeDataRecord.IsDataChanged;
				}
			}

			else if ( command == DataPresenterCommands.DiscardChangesToAllRecords )
			{
				if ( null != _recordManager )
					_recordManager.UpdateRecordsWithPendingChanges( true, true );

				handled = true;
			}

			#endregion // Commit/Discard Changes
			#endregion All

			#region PanelBased

			#region Record Navigation

			#region RecordAbove, BelowLeft,Right, RecordNext, RecordPrevious
			else if ( command == DataPresenterCommands.RecordAbove ||
				 command == DataPresenterCommands.RecordBelow ||
				 command == DataPresenterCommands.RecordLeft ||
				 command == DataPresenterCommands.RecordRight ||
				 command == DataPresenterCommands.RecordNext ||
				 command == DataPresenterCommands.RecordPrevious )
			{
				if ( null != navPanel )
				{
					// Next and Previous map to a screen direction that matches the layout
					// orientation; any combination not listed falls back to Previous.
					PanelNavigationDirection direction =
						command == DataPresenterCommands.RecordAbove ? PanelNavigationDirection.Above :
						command == DataPresenterCommands.RecordBelow ? PanelNavigationDirection.Below :
						command == DataPresenterCommands.RecordLeft ? PanelNavigationDirection.Left :
						command == DataPresenterCommands.RecordRight ? PanelNavigationDirection.Right :
						command == DataPresenterCommands.RecordNext &&
							navPanel.LayoutStyle == PanelLayoutStyle.GridViewVertical ? PanelNavigationDirection.Below :
						command == DataPresenterCommands.RecordNext &&
							navPanel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal ? PanelNavigationDirection.Right :
						command == DataPresenterCommands.RecordPrevious &&
							navPanel.LayoutStyle == PanelLayoutStyle.GridViewVertical ? PanelNavigationDirection.Above :
						command == DataPresenterCommands.RecordPrevious &&
							navPanel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal ? PanelNavigationDirection.Left :
						command == DataPresenterCommands.RecordNext &&
							navPanel.LayoutStyle == PanelLayoutStyle.Custom ? PanelNavigationDirection.Next :
						command == DataPresenterCommands.RecordPrevious &&
							navPanel.LayoutStyle == PanelLayoutStyle.Custom ? PanelNavigationDirection.Previous :
						PanelNavigationDirection.Previous;
					
					Record displayedRecord = navPanel.GetNavigationTargetRecord( this.ActiveRecord,
					                                                             direction,
					                                                             this, 
					                                                             extendingSelection,
					                                                             extendingAnchor,
					                                                             PanelSiblingNavigationStyle.AcrossParentsNoWrap,
					                                                             typeof( Record ) );
					
					if ( null != displayedRecord )
					{
						SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( displayedRecord );
						
						if ( null != strategy )
						{
							strategy.SelectItemViaKeyboard( displayedRecord, extendingSelection, extendingAnchor, false );
							handled = true;
						}

						this.BringRecordIntoView( displayedRecord );

						//    do a SetFocus if when we are executing keyboard commands.
						if ( base.IsKeyboardFocusWithin )
							displayedRecord.FocusIfActive();
					}

					// Directional arrow commands report handled even when no target exists; only
					// Next and Previous are left unhandled so the key can continue elsewhere.
					if ( command == DataPresenterCommands.RecordAbove ||
							command == DataPresenterCommands.RecordBelow ||
							command == DataPresenterCommands.RecordLeft ||
							command == DataPresenterCommands.RecordRight )
					{
						handled = true;
					}
				}
			}
			#endregion // RecordAbove, BelowLeft,Right, RecordNext, RecordPrevious

			#region RecordFirstDisplayed, RecordLastDisplayed, RecordFirstOverall, and RecordLastOverall
			else if ( command == DataPresenterCommands.RecordFirstDisplayed ||
				command == DataPresenterCommands.RecordLastDisplayed ||
				command == DataPresenterCommands.RecordFirstOverall ||
				command == DataPresenterCommands.RecordLastOverall )
			{
				// navPanel is not null-checked in this branch, so these commands need a current
				// panel that implements IViewPanel.
				Record targetRecord = command == DataPresenterCommands.RecordFirstDisplayed ? navPanel.GetFirstDisplayedRecord( typeof( Record ) ) :
				                      command == DataPresenterCommands.RecordLastDisplayed ? navPanel.GetLastDisplayedRecord( typeof( Record ) ) :
				                      command == DataPresenterCommands.RecordFirstOverall ? navPanel.GetFirstOverallRecord( typeof( Record ) ) :
				                      navPanel.GetLastOverallRecord( typeof( Record ) );

				SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( targetRecord );

				if ( strategy != null )
				{
					strategy.SelectItemViaKeyboard( targetRecord, extendingSelection, extendingAnchor, false );

					if ( command == DataPresenterCommands.RecordFirstOverall || command == DataPresenterCommands.RecordLastOverall )
                    {
                        // Generated styles that are still pending are applied before the layout
                        // pass, so the first or last record is measured with current styles before
                        // it is scrolled to.
                        if (this._invalidateGeneratedStylesPending)
                            this.OnInvalidateGeneratedStyles();

                        this.UpdateLayout();
						navPanel.EnsureRecordIsVisible( targetRecord );
                    }
					
					handled = true;
				}

				if (targetRecord != null)
				{
					//    do a SetFocus if when we are executing keyboard commands.
					if ( base.IsKeyboardFocusWithin )
						targetRecord.FocusIfActive();
				}
			}
			#endregion // RecordFirstDisplayed, RecordLastDisplayed, RecordFirstOverall, and RecordLastOverall

			#region RecordPageAbove, RecordPageBelow, RecordPageLeft, and RecordPageRight
			else if ( command == DataPresenterCommands.RecordPageAbove ||
				 command == DataPresenterCommands.RecordPageBelow ||
				 command == DataPresenterCommands.RecordPageLeft ||
				 command == DataPresenterCommands.RecordPageRight )
			{
				if ( null != navPanel )
				{
					Record record;

					if ( command == DataPresenterCommands.RecordPageAbove )
						navPanel.Scroll( PanelNavigationScrollType.PageAbove );
					else if ( command == DataPresenterCommands.RecordPageBelow )
						navPanel.Scroll( PanelNavigationScrollType.PageBelow );
					else if ( command == DataPresenterCommands.RecordPageLeft )
						navPanel.Scroll( PanelNavigationScrollType.PageLeft );
					else
						navPanel.Scroll( PanelNavigationScrollType.PageRight );
					
					// The measure pass is forced after scrolling so the first or last displayed
					// record is read from the new scroll position rather than the old one.
					if ( command == DataPresenterCommands.RecordPageAbove ||
						command == DataPresenterCommands.RecordPageLeft )
					{
						this.CurrentPanel.InvalidateMeasure();

						this.CurrentPanel.UpdateLayout( );

						record = navPanel.GetFirstDisplayedRecord( typeof( Record ) );
					}
					else // RecordPageBelow, RecordPageRight
					{
						this.CurrentPanel.InvalidateMeasure();

						this.CurrentPanel.UpdateLayout( );

						record = navPanel.GetLastDisplayedRecord( typeof( Record ) );
					}

					SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( record );

					if ( null != strategy )
						strategy.SelectItemViaKeyboard( record, extendingSelection, extendingAnchor, false );

					handled = true;
				}
			}

			#endregion // RecordPageAbove, RecordPageBelow, RecordPageLeft, and RecordPageRight
			#endregion // Record Navigation

			#region Cell Navigation
			
			#region CellAbove, CellBelow, CellLeft, CellRight, CellNext, CellPrevious

			else if ( command == DataPresenterCommands.CellAbove ||
				 command == DataPresenterCommands.CellBelow ||
				 command == DataPresenterCommands.CellLeft ||
				 command == DataPresenterCommands.CellRight ||
				 command == DataPresenterCommands.CellNext ||
				 command == DataPresenterCommands.CellPrevious ||
				 command == DataPresenterCommands.CellNextByTab ||
				 command == DataPresenterCommands.CellPreviousByTab )
			{
				if ( null != navPanel )
				{
					// Get the active cell once
					Cell activeCell = this.ActiveCell;

					// Captured before the move, because moving the active cell ends its edit mode
					// and the Tab logic below needs the earlier state.
					bool isInEditModeBeforeMove = null != activeCell && activeCell.IsInEditMode;

					PanelNavigationDirection direction =
						command == DataPresenterCommands.CellAbove ? PanelNavigationDirection.Above :
						command == DataPresenterCommands.CellBelow ? PanelNavigationDirection.Below :
						command == DataPresenterCommands.CellLeft ? PanelNavigationDirection.Left :
						command == DataPresenterCommands.CellRight ? PanelNavigationDirection.Right :
						command == DataPresenterCommands.CellNext || command == DataPresenterCommands.CellNextByTab ? PanelNavigationDirection.Next :
						command == DataPresenterCommands.CellPrevious || command == DataPresenterCommands.CellPreviousByTab ? PanelNavigationDirection.Previous :
						PanelNavigationDirection.Next;

					// Moving across the flow, for example left and right in a vertical grid, wraps
					// to the next record; moving along the flow stops at the ends.
					PanelSiblingNavigationStyle style = PanelSiblingNavigationStyle.AcrossParentsAndWrap;
					
					if ( navPanel.LayoutStyle == PanelLayoutStyle.GridViewHorizontal )
					{
						if ( direction == PanelNavigationDirection.Left || direction == PanelNavigationDirection.Right )
							style = PanelSiblingNavigationStyle.AcrossParentsNoWrap;
					}
					else if ( direction == PanelNavigationDirection.Above || direction == PanelNavigationDirection.Below )
						style = PanelSiblingNavigationStyle.AcrossParentsNoWrap;

					// If caller is navigating using Shift-Tab then don't extend the target selection
					if (tabIsDown && command == DataPresenterCommands.CellPreviousByTab)
						extendingSelection = false;

					Cell displayedCellInfo = this.GetNavigationTargetCell( activeCell,
						direction,
						this,
						extendingSelection,
						extendingAnchor,
						style );
					
					if ( null != displayedCellInfo )
					{
						SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( displayedCellInfo );

						if ( null != strategy )
						{
							// _snaking is set only when extending from a pivot cell and moving
							// across the logical flow on the pivot's own tier.
							if ( extendingSelection && this._pivotCell != null )
							{
								ViewBase view = this.CurrentViewInternal;

								if ( null != view )
								{
									Orientation flow = view.LogicalOrientation;
									
									// Only set _snaking if the active cell is on the same tier
									if (_pivotCell.IsOnSameTier(activeCell, flow))
									{
										if (flow == Orientation.Vertical)
										{
											if (direction == PanelNavigationDirection.Left || direction == PanelNavigationDirection.Right)
												this._snaking = true;
										}
										else
										{
											if (direction == PanelNavigationDirection.Above || direction == PanelNavigationDirection.Below)
												this._snaking = true;
										}
									}
								}
							}
							strategy.SelectItemViaKeyboard( displayedCellInfo, extendingSelection, extendingAnchor, false );
							this.BringCellIntoView( displayedCellInfo );

							// Edit mode is started only for Tab navigation, and only when the new
							// cell accepted activation and allows editing.
							if ( ( command == DataPresenterCommands.CellPreviousByTab
								|| command == DataPresenterCommands.CellNextByTab )
								&& displayedCellInfo.IsEditingAllowed
								&& displayedCellInfo.IsActive )
							{
								bool startEditMode = false;

								switch ( displayedCellInfo.Field.CellClickActionResolved )
								{
									case CellClickAction.EnterEditModeIfAllowed:
										startEditMode = true;
										break;
									case CellClickAction.SelectCell:
									case CellClickAction.SelectRecord:
										// With click-to-select fields, Tab keeps edit mode only if
										// the previous cell was already being edited.
										startEditMode = isInEditModeBeforeMove;
										break;
								}

								if ( startEditMode )
									this.ExecuteCommand( DataPresenterCommands.StartEditMode );
							}
						}
						else
						{
							this.BringCellIntoView( displayedCellInfo );
						}

						//    do a SetFocus if when we are executing keyboard commands.
						if ( base.IsKeyboardFocusWithin )
							displayedCellInfo.FocusIfActive();
					}

					// A Tab key that finds no target is left unhandled, so focus can move out of
					// the grid; arrow-key moves report handled even when nothing moved.
					handled = null != displayedCellInfo || !tabIsDown;
				}
			}

			#endregion // CellAbove, CellBelow, CellLeft, CellRight, CellNext, CellPrevious

			#region CellFirstDisplayed, CellLastDisplayed, CellFirstOverall, CellLastOverall, CellFirstInRecord, CellLastInRecord
			else if ( command == DataPresenterCommands.CellFirstDisplayed ||
				command == DataPresenterCommands.CellLastDisplayed ||
				command == DataPresenterCommands.CellFirstOverall ||
				command == DataPresenterCommands.CellLastOverall ||
				command == DataPresenterCommands.CellFirstInRecord ||
				command == DataPresenterCommands.CellLastInRecord )
			{
				DataRecord record = null;

				if ( command == DataPresenterCommands.CellFirstDisplayed )
					record = navPanel.GetFirstDisplayedRecord( typeof( DataRecord ) ) as DataRecord;
				else if ( command == DataPresenterCommands.CellLastDisplayed )
					record = navPanel.GetLastDisplayedRecord( typeof( DataRecord ) ) as DataRecord;
				else if ( command == DataPresenterCommands.CellFirstOverall )
					record = this.FirstOverallDataRecord;
				else if ( command == DataPresenterCommands.CellLastOverall )
					record = this.LastOverallDataRecord;
				else if ( command == DataPresenterCommands.CellFirstInRecord ||
					command == DataPresenterCommands.CellLastInRecord)
					record = this.ActiveRecord as DataRecord;

				if ( null != record )
				{
					Cell cellTarget = null;

					if ( command == DataPresenterCommands.CellFirstDisplayed ||
						command == DataPresenterCommands.CellFirstOverall ||
						command == DataPresenterCommands.CellFirstInRecord )
						cellTarget = record.FirstDisplayedCell;
					else
						cellTarget = record.LastDisplayedCell;

					if ( null != cellTarget )
					{
						SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( cellTarget );

						if ( strategy != null )
						{
							strategy.SelectItemViaKeyboard( cellTarget, extendingSelection, extendingAnchor, false );
							this.UpdateLayout();

							if ( command == DataPresenterCommands.CellFirstOverall || command == DataPresenterCommands.CellLastOverall )
								navPanel.EnsureRecordIsVisible( record );

							this.BringCellIntoView( cellTarget );

							handled = true;
						}

						//    do a SetFocus if when we are executing keyboard commands.
						if ( base.IsKeyboardFocusWithin )
							cellTarget.FocusIfActive();
					}
				}
			}
			#endregion // CellFirstDisplayed, CellLastDisplayed, CellFirstOverall, CellLastOverall, CellFirstInRecord, CellLastInRecord

			#region CommandCellPageAbove, CellPageBelow, CellPageLeft, CellPageRight
			else if ( command == DataPresenterCommands.CellPageAbove ||
				 command == DataPresenterCommands.CellPageBelow ||
				 command == DataPresenterCommands.CellPageLeft ||
				 command == DataPresenterCommands.CellPageRight )
			{
				Cell activeCell = this.ActiveCell;

				// Both the active record and then its cell must be scrolled into view before
				// paging, because the geometry below comes from the realized cell presenter.
				if ( activeCell != null && navPanel != null &&
					navPanel.EnsureRecordIsVisible( activeCell.Record ) )
				{
					this.UpdateLayout( );

					if ( navPanel.EnsureCellIsVisible( activeCell ) )
					{
						bool forward = command == DataPresenterCommands.CellPageRight || command == DataPresenterCommands.CellPageBelow;
						bool horizontal = command == DataPresenterCommands.CellPageRight || command == DataPresenterCommands.CellPageLeft;

						// Flush the pending Updates queue
						this.UpdateLayout( );

						List<RecordPresenter> prs = new List<RecordPresenter>();
						// Only root records fully visible along the paging axis are collected,
						// with fixed root records excluded, so a partly clipped or fixed record is
						// never chosen as the page target.
						this.GetRecordPresentersInViewHelper( this, this.CurrentPanel, prs, true, horizontal, !horizontal, true );

						int targetIndex = -1;
						for ( int index = 0; index < prs.Count; index++ )
						{
							DataRecordPresenter drPres = prs[index] as DataRecordPresenter;

							if ( drPres != null && drPres.Record == activeCell.Record )
							{
								targetIndex = index;
								break;
							}
						}

						if ( targetIndex >= 0 )
						{
							CellValuePresenter targetElement = activeCell.AssociatedCellValuePresenter;
							// Get the real rect of the target element in terms of the resulting DataPresenterBase
							// since the cell value presenter might not be the same size as the displayed
							// element (e.g. when it has a 'Child' cell presenter in it)
							Rect rectTarget = targetElement != null
								? new Rect( targetElement.TranslatePoint( new Point( 0, 0 ), this ),
								new Size( targetElement.ActualWidth, targetElement.ActualHeight ) )
								: Rect.Empty;

							bool scrolled = false;

							if ( forward )
							{
								// Scroll a page only when the active record is already at the far
								// edge of the fully visible presenters; otherwise the move lands
								// on the edge presenter without scrolling.
								if ( targetIndex >= prs.Count - 1 )
								{
									scrolled = true;
									if ( horizontal )
										navPanel.Scroll( PanelNavigationScrollType.PageRight );
									else
										navPanel.Scroll( PanelNavigationScrollType.PageBelow );
								}
							}
							else
							{
								// When paging back, index 0 is the near edge, so only that
								// position triggers a scroll.
								if ( targetIndex < 1 )
								{
									scrolled = true;
									if ( horizontal )
										navPanel.Scroll( PanelNavigationScrollType.PageLeft );
									else
										navPanel.Scroll( PanelNavigationScrollType.PageAbove );
								}
							}

							RecordPresenter targetRecordPres = null;

							// After the scroll the number of prs may have changed so get a 
							// new list
							if ( scrolled )
							{
								this.UpdateLayout( );

								List<RecordPresenter> newPrs = new List<RecordPresenter>();
								this.GetRecordPresentersInViewHelper( this, this.CurrentPanel, newPrs, true, horizontal, !horizontal, true );

								// Only take a presenter from the new list if the first element
								// changed, which shows that the scroll actually moved the view;
								// the old index is clamped to the new count, e.g. index 9 with 7
								// new presenters picks index 6.
								if ( newPrs.Count > 0 && newPrs[0] != prs[0] )
									targetRecordPres = newPrs[Math.Min( targetIndex, newPrs.Count - 1 )];
							}

							// If the scroll did not move the view, or no scroll was needed, fall
							// back to the last presenter in view when paging forward or the first
							// when paging back.
							if ( null == targetRecordPres )
							{
								if ( forward )
									targetRecordPres = prs[prs.Count - 1];
								else
									targetRecordPres = prs[0];
							}

							if ( null != targetRecordPres )
							{
								Cell cell = null;
								DataRecordPresenter drPres = targetRecordPres as DataRecordPresenter;

								// Added support to walk cell value presenters within the records
								// and get the cell from that
								//
								if ( drPres != null )
								{
									// Same field layout means the same field exists in the target
									// record, so the cell can be looked up directly; otherwise
									// fall back to matching on screen position.
									if ( drPres.FieldLayout == activeCell.Field.Owner )
										cell = drPres.DataRecord.Cells[activeCell.Field];
									else
									{
										CellValuePresenter[] cvps = drPres.GetChildCellValuePresenters();

										if ( cvps != null && cvps.Length > 0 )
										{
											bool currentPastIt = true;
											bool otherCellProcessed = true;

											for ( int i = 0; i < cvps.Length; i++ )
											{
												targetElement = cvps[i];

												Rect rect = new Rect( targetElement.TranslatePoint( new Point( 0, 0 ), this ),
													new Size( targetElement.ActualWidth, targetElement.ActualHeight ) );

												// Normalize
												if ( horizontal )
												{
													rect.Y = rectTarget.Y;
													rect.Height = rectTarget.Height;
												}
												else
												{
													rect.X = rectTarget.X;
													rect.Width = rectTarget.Width;
												}

												// if the cells intersect then we found what we're looking for
												if ( rect.IntersectsWith( rectTarget ) )
												{
													cell = targetElement.Cell;
													break;
												}
												
												// determine the direction we're going
												currentPastIt = horizontal ? rectTarget.Left < rect.Left
													: rectTarget.Top < rect.Top;

												// if this is not the first element and the direction
												// changes then were there. Pick the current one
												if ( i > 0 && currentPastIt != otherCellProcessed )
												{
													cell = targetElement.Cell;
													break;
												}

												otherCellProcessed = currentPastIt;

											}

											// If we didn't find one then pick the first or last
											if ( cell == null )
											{
												// No crossover found: if every element lay past the
												// target pick the first one, otherwise the last one.
												if ( otherCellProcessed )
													cell = cvps[0].Cell;
												else
													cell = cvps[cvps.Length - 1].Cell;
											}
										}
									}
								}
								
								// Without a matching cell the record itself is selected, and
								// extension is turned off so a range is not built from a cell
								// anchor to a record.
								ISelectableItem item;
								if ( cell != null )
									item = cell;
								else 
								{
									item = targetRecordPres.Record;
									extendingSelection = false;
									extendingAnchor = false;
								}

								SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( item );

								if ( null != strategy )
									strategy.SelectItemViaKeyboard( item, extendingSelection, extendingAnchor, false );

								// Selection through the strategy may not activate the record, so
								// it is made active explicitly before it is scrolled into view.
								if ( !targetRecordPres.Record.IsActive )
									this.ActiveRecord = targetRecordPres.Record;

								if ( cell != null )
									navPanel.EnsureCellIsVisible( cell );
								else
									navPanel.EnsureRecordIsVisible( targetRecordPres.Record );

								// Flush the pending Updates queue
								this.UpdateLayout( );

								handled = true;
							}
						}
					}
				}
			}

			#endregion // CommandCellPageAbove, CellPageBelow, CellPageLeft, CellPageRight

			#endregion // Cell Navigation
			#endregion // Panel Based

			#region RecordSelection and CellSelection

			#region ToggleActiveCellSelectionState
			else if ( command == DataPresenterCommands.ToggleActiveCellSelectionState )
			{
				Cell activeCell = this.ActiveCell;

				if ( activeCell != null && ((ISelectableItem)activeCell).IsSelectable )
				{
					SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( activeCell );

					if ( strategy != null && ( strategy.IsMultiSelect || strategy.IsSingleSelect ) )
					{
						strategy.SelectItemViaKeyboard( activeCell, extendingSelection, extendingAnchor, true );
						handled = true;
					}
				}
			}
			#endregion // ToggleActiveCellSelectionState

			#region ToggleActiveRecordSelectionState
			else if ( command == DataPresenterCommands.ToggleActiveRecordSelectionState )
			{
				Record activeRecord = this.ActiveRecord;

				if ( activeRecord != null && ((ISelectableItem)activeRecord).IsSelectable )
				{
					SelectionStrategyBase strategy = ((ISelectionHost)this).GetSelectionStrategyForItem( activeRecord );

					if ( strategy != null )
					{
						if ( strategy.IsMultiSelect || strategy.IsSingleSelect )
						{
							strategy.SelectItemViaKeyboard( activeRecord, extendingSelection, extendingAnchor, true );
							handled = true;
						}
					}
				}
			}
			#endregion // ToggleActiveRecordSelectionState


			#endregion // RecordSelection and CellSelection

			// The executed event is raised only for commands that report handled.
			if ( handled )
				this.RaiseExecutedCommand( new Infragistics.Windows.Controls.Events.ExecutedCommandEventArgs( command ) );

			return handled;
		}
#endif

		#endregion // ExecuteCommandImpl 

		#region GetRecordFromDataItem

		/// <summary>
		/// Returns a record bound to the specified data item.
		/// </summary>
		/// <param name="dataItem">The data item to locate in the overall collection of records.</param>
		/// <param name="recursive">Specifies whether to search recursively through child records. If <b>True</b> then the search will include child records.</param>
		/// <remarks>
		/// <para class="body">The method will compare references and it will only return null if an exact reference match is not found.</para>
		///</remarks>
		public DataRecord GetRecordFromDataItem( object dataItem, bool recursive )
		{
			if ( null == dataItem )
				throw new ArgumentNullException( "dataItem" );

            // Searching the unsorted collection finds the record by reference regardless of
            // sorting or grouping.
            DataRecord record = ((DataRecordCollection)this.RecordManager.Unsorted).GetDataRecordFromDataItem(dataItem, recursive);

			// A record that belongs to another presenter sharing the data is rejected rather than
			// returned.
			if ( record != null && record.DataPresenter != this )
				throw new ArgumentException(SR.GetString("LE_ArgumentException_7"));

			return record;
		}

		#endregion // GetRecordFromDataItem 

		#region GetRecordsInView

		/// <summary>
		/// Returns the Record objects currently in view.
		/// </summary>
		/// <param name="recursive">Specifies whether to search child Records</param>
		/// <returns>An array containing Record objects.</returns>
		/// <remarks>
		/// If the 'recursive' parameter is set to true, then the child records in view of records in view will also be returned.
		/// </remarks>
		public Record[] GetRecordsInView( bool recursive )
		{
            // Updating the layout could cause new RecordPresenter element to
            // be realized. When that happens during DocScroll it will cause
            // infinite recursion (e.g. a StackOverflowException) since the first
            // visible record will change causing another call to GetRecordsInView.
            if (this._invalidateGeneratedStylesPending)
                this.OnInvalidateGeneratedStyles();

			// A layout pass makes the presenters and their positions current before the visible
			// set is collected.
			this.UpdateLayout();
			
			List<RecordPresenter> records = new List<RecordPresenter>();
			Panel panel = this.CurrentPanel;
			if (panel != null)
				this.GetRecordPresentersInViewHelper( panel , panel, records, recursive && this.CurrentViewInternal.IsNestedPanelsSupported, false, false, false );

			Record[] list = new Record[records.Count];

			for ( int index = 0; index < records.Count; index++ )
				list[index] = records[index].Record;

			return list;
		}

		private void GetRecordPresentersInViewHelper( FrameworkElement parent, Panel topLevelPanel, List<RecordPresenter> recordPresenters, 
			bool recursive, bool onlyFullyInViewInXDimension, bool onlyFullyInViewInYDimension, 
			bool excludeFixedRootRecords )
		{
			// Finds the first record presenter under parent, then walks up until it reaches the
			// panel that implements IViewPanel; that panel's children are the siblings scanned
			// below.
			RecordPresenter parentRecordPresenter = Utilities.GetDescendantFromType( parent, typeof( RecordPresenter ), true ) as RecordPresenter;
			
			if ( null == parentRecordPresenter )
				return;
			
			// The walk up stops at the parent of the start element, so it never climbs above the
			// branch being processed.
			Visual rootVisual = VisualTreeHelper.GetParent( parent ) as Visual;
			DependencyObject currentElement = parentRecordPresenter;
			Panel panelToProcess = topLevelPanel;
			
			while ( null != panelToProcess )
			{
				panelToProcess = Utilities.GetAncestorFromType( currentElement, typeof( Panel ), true, rootVisual ) as Panel;

				if ( panelToProcess is IViewPanel )
					break;
				
				currentElement = panelToProcess;
			}

			if ( null == panelToProcess )
				return;

			Rect topLevelPanelRect = new Rect(new Size(topLevelPanel.ActualWidth, topLevelPanel.ActualHeight));

			IList elements;

			// Added support for RecyclingItemsPanel
			RecyclingItemsPanel irPanel = panelToProcess as RecyclingItemsPanel;

			// A recycling panel keeps its items in ChildElements instead of Children, so that list
			// is used.
			if (irPanel != null)
				elements = irPanel.ChildElements;
			else
				elements = panelToProcess.Children;

			// defined locals outside of loop for perf enhancement
			RecordPresenter recordPres;
			Rect recordPresentertRect;
			GeneralTransform transform;
			bool include;
			DependencyObject ancestor;
			FrameworkElement element;
			bool measure = true;
			FrameworkElement recordContentSite;
			

			foreach ( UIElement element1 in elements )
			{
				recordPres = element1 as RecordPresenter;

				if ( recordPres == null )
				{
					recordPres = Utilities.GetDescendantFromType( element1, typeof( RecordPresenter ), true ) as RecordPresenter;

					if ( recordPres == null )
						continue;
				}

				// We need to include opacity as well as visibility in our check
				if (recordPres.Visibility == Visibility.Visible && recordPres.Opacity >= 0.0001)
				{
					// Positions are taken relative to the top-level panel so that nested records
					// are tested against the outer viewport.
					transform = recordPres.TransformToAncestor( topLevelPanel );

					// When transforming cell presenters in fixed record the transform will be null
					// in some circumstances for the fixed cells so we need to use the old TranslatePoint
					// method in that case
					if (transform != null)
						recordPresentertRect = new Rect(transform.Transform ( new Point( 0, 0 ) ), new Size( recordPres.ActualWidth, recordPres.ActualHeight ) );
					else
						recordPresentertRect = new Rect( recordPres.TranslatePoint( new Point( 0, 0 ), topLevelPanel ), new Size( recordPres.ActualWidth, recordPres.ActualHeight ) );
					
					if ( recordPresentertRect.IntersectsWith( topLevelPanelRect ) )
					{
						measure = true;
						ancestor = VisualTreeHelper.GetParent( recordPres );
						
						// Any hidden or transparent ancestor between the presenter and its panel
						// hides the record, even if the presenter itself is visible.
						while ( measure && ancestor != null && ancestor != panelToProcess )
						{
							element = ancestor as FrameworkElement;

							if ( element != null )
							{
								if (Visibility.Visible != element.Visibility || 
									// We need to include opacity as well as visibility in our check
									element.Opacity < 0.0001 )
									measure = false;
							}

							ancestor = VisualTreeHelper.GetParent( ancestor );
						}

						if ( measure )
						{
							// Presenters that do not show record content, or records that take no
							// scroll position, are skipped, but their expanded children are still
							// searched.
							include = recordPres.ShouldDisplayRecordContent 
								&& recordPres.Record.OccupiesScrollPosition;

							// Fixed records are excluded only at the top level; the recursive call
							// passes false.
							if ( excludeFixedRootRecords )
							{
								if ( include && recordPres.Record.IsFixed )
									include = false;
							}


							if ( include )
							{
								// The fully-in-view tests use the content site, not the whole
								// presenter, so nested child content does not disqualify a record;
								// with no content site the record is kept.
								recordContentSite = recordPres.GetRecordContentSite();

								if ( null != recordContentSite )
								{
									transform = recordContentSite.TransformToAncestor( topLevelPanel );

									Rect rectContentSite;
									if( transform != null )
										rectContentSite = new Rect( transform.Transform( new Point( 0, 0 )), new Size( recordContentSite.ActualWidth, recordContentSite.ActualHeight ));
									else
										rectContentSite = new Rect( recordContentSite.TranslatePoint( new Point( 0, 0 ), topLevelPanel ),
											new Size( recordContentSite.ActualWidth, recordContentSite.ActualHeight ) );
									

									if ( onlyFullyInViewInXDimension )
									{
										if ( rectContentSite.Left < topLevelPanelRect.Left || rectContentSite.Right > topLevelPanelRect.Right )
											include = false;
									}

									if ( onlyFullyInViewInYDimension )
									{
										if ( rectContentSite.Top < topLevelPanelRect.Top || rectContentSite.Bottom > topLevelPanelRect.Bottom )
											include = false;
									}
								}
							}

							if ( include )
								recordPresenters.Add( recordPres );

							// Children are searched whenever the record is expanded, even if the
							// record itself was excluded.
							if ( recursive && recordPres.IsExpanded )
								this.GetRecordPresentersInViewHelper( recordPres, topLevelPanel, recordPresenters, recursive, 
									onlyFullyInViewInXDimension, onlyFullyInViewInYDimension, false );
						}
					}
				}
			}
		}

		#endregion // GetRecordsInView

		#region LoadCustomizations

		/// <summary>
		/// Loads customizations from the specified stream.
		/// </summary>
		/// <param name="stream">The stream containing the serialized customization settings.</param>
		/// <seealso cref="Infragistics.Windows.DataPresenter.DataPresenterBase.SaveCustomizations()"/>
		public void LoadCustomizations( Stream stream )
		{
			this.CustomizationsManager.LoadCustomizations( stream );
		}

		/// <summary>
		/// Loads the customizations.
		/// </summary>
		/// <param name="Customizations">The string containing the saved customization settings.</param>
		/// <seealso cref="Infragistics.Windows.DataPresenter.DataPresenterBase.SaveCustomizations()"/>
		public void LoadCustomizations( string Customizations )
		{
			this.CustomizationsManager.LoadCustomizations( Customizations );
		}

		#endregion // LoadCustomizations

		#region SaveCustomizations

		/// <summary>
		/// Saves customizations to the specified stream.
		/// </summary>
		/// <param name="stream">The stream used for saving the customization settings.</param>
		/// <seealso cref="Infragistics.Windows.DataPresenter.DataPresenterBase.LoadCustomizations(Stream)"/>
		public void SaveCustomizations( Stream stream )
		{
			this.CustomizationsManager.SaveCustomizations( stream );
		}

		/// <summary>
		/// Returns the customizations as a string.
		/// </summary>
		/// <returns>The string containing the customization settings.</returns>
		/// <seealso cref="Infragistics.Windows.DataPresenter.DataPresenterBase.LoadCustomizations(string)"/>
		public string SaveCustomizations( )
		{
			return this.CustomizationsManager.SaveCustomizations();
		}
		#endregion // SaveCustomizations
		#endregion // Public Methods
		#region Private/Internal Methods

		#region BumpRecordsInViewVersion

		internal void BumpRecordsInViewVersion()
		{
			int version = this.RecordsInViewVersion;
			
			// Int32.MaxValue is the only value that cannot be incremented without overflow; every
			// other value just goes up by one.
			if ( version == Int32.MaxValue )
				version = 1;
			else
				version++;

            // Wraps to 1 rather than overflowing or going to 0 or negative; e.g. Int32.MaxValue
            // becomes 1, so a changed value always signals that the records in view changed.
            this.SetValue(RecordsInViewVersionPropertyKey, version);
		}

		#endregion // BumpRecordsInViewVersion

		#endregion // Private/Internal Methods

		#endregion // Methods
	}


	#endregion // DataPresenterBase Class
}
