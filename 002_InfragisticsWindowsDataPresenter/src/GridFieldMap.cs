/*
 * Maps each slot of a field layout's generated row/column grid to the field shown there, and uses
 * that map to find the cell that keyboard navigation should land on. Initialize fills the map
 * lazily on the first read of Map and records the last occupied slot. ResetMap discards the map so
 * the next read rebuilds it from the layout. GetNavigationTargetCell first searches the current
 * record through GetCell. If nothing is found and the navigation style allows leaving the parent,
 * it asks the panel for a sibling record and searches that record from an edge of its grid,
 * walking slots as row-major sequential offsets.
 */
using System;

using System.Windows;
using Infragistics.Windows.DataPresenter.Internal;

using System.Windows.Controls;


namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The actual logic for grid panel range computation has been moved here from XamDataGrid.
	/// </summary>
	internal class GridFieldMap
	{
		#region Member Variables

		/// <summary>
		/// Indexed [row, column]. A null slot has no eligible field, and a field spanning several
		/// slots fills each of them.
		/// </summary>
		private Field[,] _map;
		private FieldLayoutTemplateGenerator _fieldLayoutTemplateGenerator;
		private FieldLayout _fieldLayout;
		/// <summary>
		/// Row-major offset of the last occupied slot, set by Initialize and read through
		/// GetLargestSequentialOffset.
		/// </summary>
		private int _maxSeqOffset;

		#endregion //Member Variables

		#region Constructor

		internal GridFieldMap(FieldLayoutTemplateGenerator fieldLayoutTemplateGenerator)
		{
			_fieldLayoutTemplateGenerator = fieldLayoutTemplateGenerator;
			_fieldLayout = fieldLayoutTemplateGenerator.FieldLayout;
		}

		#endregion //Constructor

		#region Map

		/// <summary>
		/// GetCell reads the map of the target record's own layout, so a sibling record with
		/// another layout is searched against its own map.
		/// </summary>
		public Field[,] Map
		{
			get
			{
				if (_map == null)
					this.Initialize();

				return _map;
			}
		}

		#endregion //Map

		#region Methods


		internal Cell GetNavigationTargetCell(Cell currentCell, PanelNavigationDirection navigationDirection, IViewPanel panelNavigator, Infragistics.Windows.Selection.ISelectionHost selectionHost, bool shiftKeyDown, bool ctlKeyDown, PanelSiblingNavigationStyle siblingNavigationStyle)
		{
			Field.FieldGridPosition gridPos = currentCell.Field.GridPosition;

			int row = gridPos.Row;
			int col = gridPos.Column;

			// Starts one step away from the current cell, because includeCurrent is false.
			Cell cell = GetCell(currentCell.Record, row, col, navigationDirection, siblingNavigationStyle, false);

			if (cell != null)
				return cell;

			if (siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentAndWrap ||
				siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentNoWrap)
			{
				// If sibling navigation style is stay within parent, we should stop here if the navigation is 
				// within the current parent (because if there is no cell can be found at the target location
				// then there is no point of looking somewhere else).
				// 
				return null;
			}

			// Maps the requested direction to the one passed to the panel when choosing a sibling
			// record. With a logical orientation, moves across the record flow become moves along
			// it, so Next becomes Below when vertical and Right when horizontal. Without one,
			// every direction collapses to Next or Previous.
			PanelNavigationDirection newNavigationDirection = navigationDirection;
			Orientation logicalOrientation = _fieldLayoutTemplateGenerator.LogicalOrientation;

			if (_fieldLayoutTemplateGenerator.HasLogicalOrientation)
				switch (navigationDirection)
				{
					case PanelNavigationDirection.Next:
						if (logicalOrientation == Orientation.Vertical)
							newNavigationDirection = PanelNavigationDirection.Below;
						else
							newNavigationDirection = PanelNavigationDirection.Right;
						break;

					case PanelNavigationDirection.Previous:
						if (logicalOrientation == Orientation.Vertical)
							newNavigationDirection = PanelNavigationDirection.Above;
						else
							newNavigationDirection = PanelNavigationDirection.Left;
						break;

					case PanelNavigationDirection.Left:
						if (logicalOrientation == Orientation.Vertical)
							newNavigationDirection = PanelNavigationDirection.Above;
						break;

					case PanelNavigationDirection.Right:
						if (logicalOrientation == Orientation.Vertical)
							newNavigationDirection = PanelNavigationDirection.Below;
						break;

					case PanelNavigationDirection.Above:
						if (logicalOrientation == Orientation.Horizontal)
							newNavigationDirection = PanelNavigationDirection.Left;
						break;

					case PanelNavigationDirection.Below:
						if (logicalOrientation == Orientation.Horizontal)
							newNavigationDirection = PanelNavigationDirection.Right;
						break;
				}
			else
				switch (navigationDirection)
				{
					case PanelNavigationDirection.Right:
					case PanelNavigationDirection.Below:
					case PanelNavigationDirection.Next:
						newNavigationDirection = PanelNavigationDirection.Next;
						break;
					case PanelNavigationDirection.Left:
					case PanelNavigationDirection.Above:
					case PanelNavigationDirection.Previous:
						newNavigationDirection = PanelNavigationDirection.Previous;
						break;
				}

			// A result that is not a DataRecord is treated as no sibling found.
			DataRecord siblingRecord = panelNavigator.GetNavigationTargetRecord(currentCell.Record, newNavigationDirection, selectionHost, shiftKeyDown, ctlKeyDown, siblingNavigationStyle, typeof(DataRecord)) as DataRecord;

			if (siblingRecord == null)
				return null;

			FieldLayout siblingFieldLayout = siblingRecord.FieldLayout;

			// Picks the starting slot in the sibling from the original direction. Moves toward
			// earlier slots start at the last row, and at the last column too where the whole grid
			// is crossed. Moves toward later slots start at 0, and other coordinates keep the
			// current cell's value. The search then includes that slot itself.
			switch (navigationDirection)
			{
				case PanelNavigationDirection.Above:
					if (logicalOrientation == Orientation.Vertical)
					{
						row = siblingFieldLayout.TotalRowsGenerated - 1;
					}
					else
					{
						row = siblingFieldLayout.TotalRowsGenerated - 1;
						col = siblingFieldLayout.TotalColumnsGenerated - 1;
					}
					break;

				case PanelNavigationDirection.Below:
					if (logicalOrientation == Orientation.Vertical)
					{
						row = 0;
					}
					else
					{
						row = 0;
						col = 0;
					}
					break;

				case PanelNavigationDirection.Left:
					if (logicalOrientation == Orientation.Vertical)
					{
						row = siblingFieldLayout.TotalRowsGenerated - 1;
						col = siblingFieldLayout.TotalColumnsGenerated - 1;
					}
					else
					{
						col = siblingFieldLayout.TotalColumnsGenerated - 1;
					}
					break;

				case PanelNavigationDirection.Right:
					if (logicalOrientation == Orientation.Vertical)
					{
						row = 0;
						col = 0;
					}
					else
					{
						col = 0;
					}
					break;

				case PanelNavigationDirection.Previous:
					if (logicalOrientation == Orientation.Vertical)
					{
						row = siblingFieldLayout.TotalRowsGenerated - 1;
						col = siblingFieldLayout.TotalColumnsGenerated - 1;
					}
					else
					{
						row = siblingFieldLayout.TotalRowsGenerated - 1;
						col = siblingFieldLayout.TotalColumnsGenerated - 1;
					}
					break;

				case PanelNavigationDirection.Next:
					if (logicalOrientation == Orientation.Vertical)
					{
						row = 0;
						col = 0;
					}
					else
					{
						row = 0;
						col = 0;
					}
					break;
			}

			return GetCell(siblingRecord, row, col, navigationDirection, siblingNavigationStyle, true);
		}

		/// <summary>
		/// Only fields that are visible, not label-only and not expandable are placed. Where fields
		/// overlap, the first one in Fields order keeps the slot. Spans that reach past the
		/// generated grid are cut off at its edge.
		/// </summary>
		internal void Initialize()
		{
			int rows = _fieldLayout.TotalRowsGenerated;
			int cols = _fieldLayout.TotalColumnsGenerated;

			_map = new Field[rows, cols];

			foreach (Field field in _fieldLayout.Fields)
			{
				if (field.CellContentAlignmentResolved != CellContentAlignment.LabelOnly &&
					field.VisibilityResolved == Visibility.Visible &&
					field.IsExpandableResolved == false)
				{
					Field.FieldGridPosition gridPos = field.GridPosition;

					for (int i = gridPos.Row; i < gridPos.Row + gridPos.RowSpan; i++)
					{
						if (i >= rows)
							break;

						for (int j = gridPos.Column; j < gridPos.Column + gridPos.ColumnSpan; j++)
						{
							if (j >= cols)
								break;

							if (_map[i, j] == null)
								_map[i, j] = field;
						}
					}
				}
			}

			// Scans backward from the final slot to the last occupied one. For example, with 2
			// rows and 3 columns where nothing lies after (1,0), offsets 5 and 4 are empty and the
			// scan stops at 3. The scan stops at 0 even if that slot is empty, and an empty grid
			// leaves -1.
			_maxSeqOffset = cols * rows - 1;

			while (_maxSeqOffset > 0)
			{
				int row = _maxSeqOffset / cols;
				int col = _maxSeqOffset % cols;

				if (_map[row, col] != null)
					break;

				_maxSeqOffset--;
			}
		}

		/// <summary>
		/// The next read of Map rebuilds both the map and _maxSeqOffset.
		/// </summary>
		internal void ResetMap()
		{
			// reset the map
			_map = null;
		}

		/// <summary>
		/// Returns the first cell met by stepping from (fromRow, fromCol) through currentRecord's
		/// grid, or null if none is found. Vertical moves step by a whole row of offsets so they
		/// stay in one column. Horizontal moves step by one offset, so they run on into the next
		/// row. With includeCurrent, the start slot is checked and running past an end clamps
		/// instead of stopping.
		/// </summary>
		private Cell GetCell(DataRecord currentRecord, int fromRow, int fromCol, PanelNavigationDirection navigationDirection, PanelSiblingNavigationStyle siblingNavigationStyle, bool includeCurrent)
		{
			FieldLayout fieldLayout = currentRecord.FieldLayout;
			GridFieldMap gridFieldMap = fieldLayout.StyleGenerator.GridFieldMap;

			bool hasLogicalOrientation = fieldLayout.StyleGenerator.HasLogicalOrientation;
			Orientation logicalOrientation = fieldLayout.StyleGenerator.LogicalOrientation;

			Field field = null;

			int movement = 0;
			int initialMovement = 0;

			switch (navigationDirection)
			{
				case PanelNavigationDirection.Above:
					// A single-row grid has nowhere to move vertically, so movement is 0 and the
					// walk ends after the first empty slot.
					movement = fieldLayout.TotalRowsGenerated > 1 ?
						-fieldLayout.TotalColumnsGenerated : 0;
					initialMovement = includeCurrent ? 0 : movement;
					break;

				case PanelNavigationDirection.Below:
					movement = fieldLayout.TotalRowsGenerated > 1 ?
						fieldLayout.TotalColumnsGenerated : 0;
					initialMovement = includeCurrent ? 0 : movement;
					break;

				case PanelNavigationDirection.Left:
					movement = -1;
					
					// With a horizontal logical orientation, the walk begins at the start slot
					// rather than one step away.
					if (hasLogicalOrientation && logicalOrientation == Orientation.Horizontal)
						initialMovement = 0;
					else
						initialMovement = includeCurrent ? 0 : movement;
					break;

				case PanelNavigationDirection.Previous:
					movement = -1;
					initialMovement = includeCurrent ? 0 : movement;
					break;

				case PanelNavigationDirection.Right:
					movement = 1;

					if (hasLogicalOrientation && logicalOrientation == Orientation.Horizontal)
						initialMovement = 0;
					else
						initialMovement = includeCurrent ? 0 : movement;
					break;

				case PanelNavigationDirection.Next:
					movement = 1;
					initialMovement = includeCurrent ? 0 : movement;
					break;
			}
	
			int sequentialOffset = GetSequentialOffsetFromRowCol(fromRow, fromCol, fieldLayout);

			int newSequentialOffset = sequentialOffset;

			// Only StayWithinParentAndWrap wraps past the ends of the grid; other styles clamp or
			// stop.
			bool allowWrap = siblingNavigationStyle == PanelSiblingNavigationStyle.StayWithinParentAndWrap;

			newSequentialOffset = GetNewSequentialOffsetAfterMovement(newSequentialOffset, initialMovement, allowWrap, fieldLayout, includeCurrent);

			// A negative offset means the first step left the grid without wrapping.
			if (!(newSequentialOffset >= 0))
				return null;
			
			while (field == null)
			{
				// Coming back to the start offset means the walk has gone full circle. Only with
				// includeCurrent is that slot still checked.
				if (newSequentialOffset == sequentialOffset)
				{
					if (includeCurrent)
					{
						field = gridFieldMap.Map[GetRowFromSequentialOffset(newSequentialOffset, fieldLayout), GetColumnFromSequentialOffset(newSequentialOffset, fieldLayout)];

						if (field != null)
							return currentRecord.Cells[field];
					}
					else
						return null;
				}

				int row = GetRowFromSequentialOffset(newSequentialOffset, fieldLayout);
				int col = GetColumnFromSequentialOffset(newSequentialOffset, fieldLayout);

				if (row < 0 || col < 0)
					return null;

				field = gridFieldMap.Map[row, col];

				if (field != null)
					return currentRecord.Cells[field];

				newSequentialOffset = GetNewSequentialOffsetAfterMovement(newSequentialOffset, movement, allowWrap, fieldLayout, includeCurrent);

				if (newSequentialOffset < 0)
					return null;

				// Keeps vertical walks in their starting column. With 3 columns, starting at
				// offset 4 (row 1, column 1) and moving by 3, offset 7 gives 7 % 3 = 1, so the
				// walk continues. For steps of ±1 both remainders are 0, so only the bounds checks
				// end the walk.
				if (movement == 0 || (newSequentialOffset % movement) != (sequentialOffset % movement))
					return null;
			}

			return null;
		}

		private static int GetSequentialOffsetFromRowCol(int row, int col, FieldLayout fieldLayout)
		{
			return col + (row * fieldLayout.TotalColumnsGenerated);
		}

		/// <summary>
		/// Row-major layout: offset = column + row × TotalColumnsGenerated, so with 3 columns (2,1)
		/// is 7. A layout with no columns returns the offset unchanged instead of dividing by zero.
		/// </summary>
		private static int GetRowFromSequentialOffset(int sequentialOffset, FieldLayout fieldLayout)
		{
			if (fieldLayout.TotalColumnsGenerated == 0)
				return sequentialOffset;

			return sequentialOffset / fieldLayout.TotalColumnsGenerated;
		}

		private static int GetColumnFromSequentialOffset(int sequentialOffset, FieldLayout fieldLayout)
		{
			if (fieldLayout.TotalColumnsGenerated == 0)
				return sequentialOffset;

			int remainder;
			Math.DivRem(sequentialOffset, fieldLayout.TotalColumnsGenerated, out remainder);
			return remainder;
		}

		private static int GetLargestSequentialOffset(FieldLayout fieldLayout)
		{
			// Caps at the last occupied slot, so wrapping and clamping skip trailing empty slots.
			// Reading Map builds it first when needed, which also sets the last occupied slot.
			GridFieldMap gridFieldMap = fieldLayout.StyleGenerator.GridFieldMap;
			_ = gridFieldMap.Map;
			return Math.Min(
				gridFieldMap._maxSeqOffset, 
				fieldLayout.TotalColumnsGenerated * fieldLayout.TotalRowsGenerated - 1);
		}

		/// <summary>
		/// Applies one step and handles running off either end. Wrapping below 0 continues back
		/// from the largest offset, so with a largest of 8, -1 becomes 8. Wrapping above it
		/// continues from 0, so 10 becomes 1, and both results are clamped into 0..largest. Without
		/// wrapping, includeCurrent clamps to the nearest end; otherwise -1 tells the caller to
		/// stop.
		/// </summary>
		private static int GetNewSequentialOffsetAfterMovement(int oldSequentialOffset, int movement, bool allowWrap, FieldLayout fieldLayout, bool includeCurrent)
		{
			int newSeqOffset = oldSequentialOffset + movement;

			int largestSeqOffset = GetLargestSequentialOffset(fieldLayout);

			if (newSeqOffset < 0)
			{
				if (allowWrap)
					return Math.Max(0, largestSeqOffset - Math.Abs(newSeqOffset) + 1);
				
				return includeCurrent ? 0 : -1;
			}

			if (newSeqOffset > largestSeqOffset)
			{
				if (allowWrap)
					return Math.Min(largestSeqOffset, newSeqOffset - largestSeqOffset - 1);
				
				return includeCurrent ? largestSeqOffset : -1;
			}

			return newSeqOffset;
		}

		#endregion //Methods
	}
}
