/*
 * Keeps the grid placement of each field of one field layout in a dictionary keyed by field, and
 * edits that placement in place. A placement holds an origin, spans, a fixed location and a
 * collapsed flag. Create seeds the map from visible fields. EnsureNewItemsDontOverlapHelper fits
 * in fields that appeared or were reshown by pushing existing items right or down, and
 * UpdateFixedLocation moves fields between fixed-location groups. EnsureItemDoesntOverlap and
 * UpdateFixedLocation finish with EnsureFixedLocationsDontOverlap, which offsets each group past
 * the earlier one along rows when the layout's IsHorizontal is true and along columns otherwise.
 * PackLayout squeezes out empty rows and columns, and collapsed entries keep their last position
 * so a hidden field can return to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	internal class LayoutInfo
	{
		private FieldLayout _fieldLayout;
		/// <summary>
		/// Maps each field to its placement. Entries may be marked collapsed rather than removed,
		/// so each lookup, extent and overlap test below decides for itself whether collapsed
		/// entries count.
		/// </summary>
		private Dictionary<Field, ItemLayoutInfo> _info;

		internal LayoutInfo(FieldLayout fieldLayout)
		{
			GridUtilities.ValidateNotNull(fieldLayout);

			_fieldLayout	= fieldLayout;
			_info			= new Dictionary<Field, ItemLayoutInfo>();
		}

		/// <summary>
		/// Raises arr[startIndex .. startIndex + count - 1] to at least value. For example, arr =
		/// {0, 4, 1} with startIndex 1, count 2 and value 3 becomes {0, 4, 3}.
		/// </summary>
		private static void SetMaxValue(int[] arr, int startIndex, int count, int value)
		{
			for (int i = startIndex, end = startIndex + count - 1; i <= end; i++)
			{
				arr[i] = Math.Max(arr[i], value);
			}
		}

		/// <summary>
		/// Finds a free cell for a field that has no placement. maxRows holds, per column, the last
		/// row any item occupies there, and maxColumns holds, per row, the last column occupied. A
		/// cell qualifies only when it lies past every item in both its row and its column, and
		/// because unfilled slots stay 0, row 0 and column 0 never qualify. Example: A at column 0
		/// rows 0-1 and B at column 1 row 0 give maxRows {1, 0} and maxColumns {1, 0}, so the scan
		/// returns column 1, row 1.
		/// </summary>
		private ItemLayoutInfo CalculatePositionOfNewField(Field field)
		{
			int rowCount;
			int columnCount;

			this.GetLogicalRowAndColumnCount(out columnCount, out rowCount);

			int[] maxRows	= new int[ columnCount ];
			int[] maxColumns = new int[ rowCount ];

			foreach ( ItemLayoutInfo item in _info.Values )
			{
				// Need to get the max row and column on a per field basis.
				//
				SetMaxValue( maxRows, item.Column, item.ColumnSpan, item.Row + item.RowSpan - 1 );
				SetMaxValue( maxColumns, item.Row, item.RowSpan, item.Column + item.ColumnSpan - 1 );
			}

			for ( int row = 0; row < rowCount; row++ )
			{
				for ( int column = 0; column < columnCount; column++ )
				{
					if ( column > maxColumns[ row ] && row > maxRows[ column ] )
						return new ItemLayoutInfo( column, row );
				}
			}

			// It should be impossible to reach this point because that would mean we are iterating 
			// the same cells multiple times and should have found the spot to shift right like we do 
			// when adding new fields.
			//
			Debug.Assert( false, "There is space to shift right that is free" );

			// With no qualifying cell the field goes just past the right edge in row 0; an empty
			// layout yields column 0, row 0.
			return new ItemLayoutInfo(columnCount, 0);
		}

		
		/// <summary>
		/// The copy shares the field layout and the field keys, and each value is passed through
		/// ItemLayoutInfo.Clone before being added.
		/// </summary>
		internal LayoutInfo Clone()
		{
			LayoutInfo info = new LayoutInfo(_fieldLayout);

			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
			{
				info._info.Add(pair.Key, pair.Value.Clone());
			}

			return info;
		}

		/// <summary>
		/// Takes only fields visible in the cell area, using each field's GridPosition and
		/// FixedLocation. Dictionary.Add throws if the same field appears twice.
		/// </summary>
		internal static LayoutInfo Create(FieldLayout fieldLayout)
		{
			LayoutInfo info 	= new LayoutInfo(fieldLayout);

			foreach (Field field in fieldLayout.Fields)
			{
				if (field.IsVisibleInCellArea)
				{
					Field.FieldGridPosition pos = field.GridPosition;

                    ItemLayoutInfo newitem	= new ItemLayoutInfo(pos.Column, pos.Row, pos.ColumnSpan, pos.RowSpan);
					newitem._fixedLocation	= field.FixedLocation;

					info.Add(field, newitem);
				}
			}

			return info;
		}

		/// <summary>
		/// Compiled away outside DEBUG builds. Paints every non-collapsed item into an [column,
		/// row] grid, then scans each row when IsHorizontal (otherwise each column). It asserts as
		/// soon as a second distinct entry, an empty cell included, follows the first non-null one
		/// in that line.
		/// </summary>
		[Conditional("DEBUG")]
		internal void DebugFixedLocations()
		{
			int columnCount;
			int rowCount;
			this.GetLogicalRowAndColumnCount(out columnCount, out rowCount);

			ItemLayoutInfo[,] items = new ItemLayoutInfo[columnCount, rowCount];
			ItemLayoutInfo lastItem;
			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
			{
				lastItem = pair.Value;

				if (false == lastItem._isCollapsed)
				{
					for (int column = lastItem.Column, end = column + lastItem.ColumnSpan; column < end; column++)
					{
						for (int row = lastItem.Row, end2 = row + lastItem.RowSpan; row < end2; row++)
						{
							items[column, row] = lastItem;
						}
					}
				}
			}

			#region Check For Gaps

			// check for gaps
			bool byRow = _fieldLayout.IsHorizontal;
			int endPoint = items.GetLength(byRow ? 1 : 0);
			int nested = items.GetLength(byRow ? 0 : 1);

			ItemLayoutInfo lastEmptyItem;
			for (int i = 0; i < endPoint; i++)
			{
				lastEmptyItem = null;

				for (int n = 0; n < nested; n++)
				{
					ItemLayoutInfo item = byRow ? items[n, i] : items[i, n];

					if (item != lastEmptyItem)
					{
						if (lastEmptyItem == null)
							lastEmptyItem = item;
						else
						{
							Debug.Assert(false, "Gap");
						}
					}
				}
			}

			#endregion // Check For Gaps
		}

		/// <summary>
		/// Reports whether item intersects any entry other than itself and ignoreItem. Collapsed
		/// entries count here, unlike in HasOverlappingItem.
		/// </summary>
		internal bool DoesItemOverlap(ItemLayoutInfo item, ItemLayoutInfo ignoreItem)
		{
			return DoesItemOverlap(item, _info.Values, ignoreItem);
		}

		private static bool DoesItemOverlap(ItemLayoutInfo item, IEnumerable<ItemLayoutInfo> items, ItemLayoutInfo ignoreItem)
		{
			foreach (ItemLayoutInfo liInner in items)
			{
				if (liInner != item)
				{
					if (liInner != ignoreItem)
					{
						if (DoItemsOverlap(liInner, item))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Two items overlap only when their column ranges and their row ranges both intersect;
		/// sharing just an edge is not overlap.
		/// </summary>
		private static bool DoItemsOverlap(ItemLayoutInfo xx, ItemLayoutInfo yy)
		{
			return Intersects(xx.Column, xx.ColumnSpan, yy.Column, yy.ColumnSpan) &&
				   Intersects(xx.Row, xx.RowSpan, yy.Row, yy.RowSpan);
		}

		/// <summary>
		/// Sorts items by fixed location, then by start along the group axis, then by span, and
		/// walks them while tracking lastEnd, the far edge reached so far. When a new
		/// fixed-location group starts before lastEnd, the gap lastEnd - start is added to a
		/// running offset that applies to that item and every later one. Example: near-edge items
		/// end at 3 and the next group starts at 1, so it and everything after it move by 2. A
		/// leading near-edge group is never offset, because lastFixedLocation starts as
		/// FixedToNearEdge.
		/// </summary>
		internal void EnsureFixedLocationsDontOverlap()
		{
			bool byRow = _fieldLayout.IsHorizontal;
			List<ItemLayoutInfo> itemInfos = new List<ItemLayoutInfo>(_info.Values);

			FixedLocationComparer comparer = new FixedLocationComparer(byRow);	
			itemInfos.Sort(comparer);

			int offsetAmount = 0;
			int lastEnd = -1;
			FixedFieldLocation lastFixedLocation = FixedFieldLocation.FixedToNearEdge;

			int start;
			foreach (ItemLayoutInfo item in itemInfos)
			{
				start = byRow ? item.Row : item.Column;

				if (lastFixedLocation != item._fixedLocation)
				{
					lastFixedLocation = item._fixedLocation;

					if (start < lastEnd)
					{
						lastFixedLocation = item._fixedLocation;
						offsetAmount += lastEnd - start;
					}
				}

				if (byRow)
					item.Row += offsetAmount;
				else
					item.Column += offsetAmount;

				// lastEnd is measured after the shift, so the next group is compared against moved
				// positions.
				lastEnd = Math.Max(lastEnd, byRow ? item.Row + item.RowSpan : item.Column + item.ColumnSpan);
			}
		}

		/// <summary>
		/// Finds fields whose FixedLocation no longer matches the recorded _fixedLocation and moves
		/// them with UpdateFixedLocation. It makes one batch per ordered pair of recorded and
		/// current enum values, so fields changing the same way move together.
		/// </summary>
		internal void EnsureFixedLocationsInSync()
		{
			List<Field> inconsistentFields = new List<Field>();

			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
			{
				FixedFieldLocation fixedLocation1 = pair.Key.FixedLocation;
				FixedFieldLocation fixedLocation2 = pair.Value._fixedLocation;

				if (fixedLocation1 != fixedLocation2)
					inconsistentFields.Add(pair.Key);
			}

			if (inconsistentFields.Count > 0)
			{
				Array values = Enum.GetValues(typeof(FixedFieldLocation));

				List<Field> locationFields = new List<Field>();

				for (int i = 0; i < values.Length; i++)
				{
					for (int n = 0; n < values.Length; n++)
					{
						if (n != i)
						{
							FixedFieldLocation currentLocation1 = (FixedFieldLocation)values.GetValue(i);
							FixedFieldLocation currentLocation2 = (FixedFieldLocation)values.GetValue(n);

							locationFields.Clear();

							// Walks backward so RemoveAt does not skip the next entry. Each field
							// matches exactly one pair and then leaves the pending list.
							for (int z = inconsistentFields.Count - 1; z >= 0; z--)
							{
								Field field = inconsistentFields[z];
								if (field.FixedLocation == currentLocation2 && _info[field]._fixedLocation == currentLocation1)
								{
									inconsistentFields.RemoveAt(z);
									locationFields.Add(field);
								}
							}

							if (locationFields.Count > 0)
								this.UpdateFixedLocation(currentLocation1, currentLocation2, locationFields);
						}
					}
				}
			}
		}

		/// <summary>
		/// Resolves the overlaps caused by item, then runs the group offset pass over the shifted
		/// positions.
		/// </summary>
		internal void EnsureItemDoesntOverlap(ItemLayoutInfo item, bool shiftRight, bool shiftBelow, bool shiftBelowFirst)
		{
			this.EnsureItemDoesntOverlapImpl(item, shiftRight, shiftBelow, shiftBelowFirst);
			this.EnsureFixedLocationsDontOverlap();
		}

		private void EnsureItemDoesntOverlapImpl(ItemLayoutInfo item, bool shiftRight, bool shiftBelow, bool shiftBelowFirst)
		{
			#region Check Do We Need To Iterate Twice

			// because we assume we only move down or right but not both within the method 
			// if we are supposed to shift right and need to shift below then we need to
			// do the first shift and then recalculate the second because by shifting right 
			// we might avoid the need to shift below.
			if (shiftRight && shiftBelow && shiftBelowFirst)
			{
				// Both passes go through the public wrapper, so the fixed-location pass also runs
				// after each one.
				this.EnsureItemDoesntOverlap(item, false, true, false);
				this.EnsureItemDoesntOverlap(item, true, false, false);
				return;
			}

			#endregion //Check Do We Need To Iterate Twice

			// Items sorted before item in the chosen order are never moved; only those after it
			// can be pushed.
			List<ItemLayoutInfo> items = new List<ItemLayoutInfo>(_info.Values);
			if (shiftRight)
			{
				// Column order with item first among equal columns, so every item starting in
				// item's column sorts after it and may be pushed.
				items.Sort(new OriginComparer(false, item));

				int startRowIndex	= item.Row;
				int rowSpan			= item.RowSpan;
				int amount			= 0;

				int sourceIndex = items.IndexOf(item);

				// get the greatest amount to move to the right 
				// so all items have the ability to move that far
				for (int i = 1 + sourceIndex; i < items.Count; i++)
				{
					ItemLayoutInfo liInner = items[i];

					if (DoItemsOverlap(item, liInner))
					{
						amount = Math.Max(amount, item.Column + item.ColumnSpan - liInner.Column);
					}
				}

				// The push is the deepest overlap past item's right edge. Example: item at column
				// 2 with span 2 ends at 4, so an overlapping item at column 3 needs 1, one at
				// column 2 needs 2, and none can need more than 2.
				amount = Math.Min(amount, item.ColumnSpan);

				if (amount > 0)
				{
					// Moves each later item in item's fixed-location group that still overlaps
					// something and falls inside a row band. The band starts as item's rows and
					// widens to cover every moved item, and all moves use the same amount. Because
					// overlap is rechecked against current positions, a moved item can push the
					// items behind it in turn. Example: item on rows 0-1 moving an item on rows
					// 1-3 widens the band to rows 0-3.
					for (int i = 1 + sourceIndex; i < items.Count; i++)
					{
						ItemLayoutInfo liInner = items[i];

						// we need to check all items against all items since 
						// if an item is below we need to move it
						if (liInner._fixedLocation == item._fixedLocation &&
							DoesItemOverlap(liInner, items, null) &&
							Intersects(startRowIndex, rowSpan, liInner.Row, liInner.RowSpan))
						{
							int newStartRow		 = Math.Min(startRowIndex, liInner.Row);
							rowSpan				 = Math.Max(startRowIndex + rowSpan, liInner.Row + liInner.RowSpan) - newStartRow;
							startRowIndex		 = newStartRow;

							liInner.Column		+= amount;
						}
					}
				}
			}

			// Same procedure along rows: later items overlapping item's bottom edge set the push,
			// and a widening column band chooses which items move down.
			if (shiftBelow)
			{
				items.Sort(new OriginComparer(true, item));

				int startColumnIndex	= item.Column;
				int columnSpan			= item.ColumnSpan;
				int amount				= 0;

				int sourceIndex = items.IndexOf(item);

				// get the greatest amount to move down 
				// so all items have the ability to move that far
				for (int i = 1 + sourceIndex; i < items.Count; i++)
				{
					ItemLayoutInfo liInner = items[i];

					if (DoItemsOverlap(item, liInner))
					{
						amount = Math.Max(amount, item.Row + item.RowSpan - liInner.Row);
					}
				}

				amount = Math.Min(amount, item.RowSpan);

				if (amount > 0)
				{
					for (int i = 1 + sourceIndex; i < items.Count; i++)
					{
						ItemLayoutInfo liInner = items[i];

						// we need to check all items against all items since 
						// if an item is below we need to move it
						if (liInner._fixedLocation == item._fixedLocation &&
							DoesItemOverlap(liInner, items, null) &&
							Intersects(startColumnIndex, columnSpan, liInner.Column, liInner.ColumnSpan))
						{
							int newStartColumn	 = Math.Min(startColumnIndex, liInner.Column);
							columnSpan			 = Math.Max(startColumnIndex + columnSpan, liInner.Column + liInner.ColumnSpan) - newStartColumn;
							startColumnIndex	 = newStartColumn;

							liInner.Row			+= amount;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sorts with both OriginComparers, the column one first unless shiftBelowFirst swaps them,
		/// then resolves items one by one in that order. Earlier items therefore push later ones.
		/// </summary>
		internal void EnsureItemsDontOverlap(IEnumerable<ItemLayoutInfo> items, bool shiftRight, bool shiftBelow, bool shiftBelowFirst)
		{
			ItemLayoutInfo[] orderedItems = GridUtilities.ToArray<ItemLayoutInfo>(items);

			IComparer<ItemLayoutInfo>[] comparers = new IComparer<ItemLayoutInfo>[] {
				new OriginComparer(false, null),
				new OriginComparer(true, null)
			};

			if (shiftBelowFirst)
				GridUtilities.Swap(comparers, 0, 1);

			Utilities.SortMergeGeneric(orderedItems, new GridUtilities.AggregateComparer<ItemLayoutInfo>(comparers));
			
			for (int i = 0; i < orderedItems.Length; i++)
				this.EnsureItemDoesntOverlap(orderedItems[i], shiftRight, shiftBelow, shiftBelowFirst);
		}

		internal void EnsureNewItemsDontOverlapHelper()
		{
			/***********
			 * STEPS:
			 *	)Remove Deleted Fields
			 *	)Find New And Yet Visible
			 *	)Place Them In Open Space
			 *	)Shift Visible Down And Right
			 *	)Add In Existing
			 ***********/

			this.RemoveDeletedFields();
			HashSet hsExpandedItems = new HashSet();	// items that were hidden before but are now shown
			HashSet hsNewItems = new HashSet();			// items where there is no item for them previously

			if (_fieldLayout._autoGeneratedPositions != null)
			{
				foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _fieldLayout._autoGeneratedPositions._info)
				{
					if (!_info.ContainsKey(pair.Key))
					{
						ItemLayoutInfo newItem = pair.Value.Clone();
						newItem._isCollapsed = true;
						_info[pair.Key] = newItem;
					}
				}
				_fieldLayout._autoGeneratedPositions = null;
			}

			FieldCollection fields = GridUtilities.GetFields(_fieldLayout);

			for (int i = 0, count = fields.Count; i < count; i++)
			{
				Field field = fields[i];
				ItemLayoutInfo item;
				_info.TryGetValue(field, out item);

				if (field.IsVisibleInCellArea)
				{
					if (item == null)
						hsNewItems.Add(field);
					else if (item._isCollapsed)
						hsExpandedItems.Add(item);
				}
			}

			// Nothing changes unless some field became visible. Otherwise a fresh layout is built
			// from the non-collapsed and reshown entries, which share the same ItemLayoutInfo
			// objects as this one.
			if (hsExpandedItems.Count > 0 || hsNewItems.Count > 0)
			{
				LayoutInfo newLayoutInfo = new LayoutInfo(_fieldLayout);

				// add in the existing layout
				foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
				{
					Field field = pair.Key;
					ItemLayoutInfo item = pair.Value;

					// add it in if the item is not new or we are re-showing it.
					if (!item._isCollapsed || hsExpandedItems.Exists(item))
						newLayoutInfo[field] = item;
				}

				// add in new items in open space
				foreach (Field field in hsNewItems)
				{
					// Each new field is added before the next one is placed, so later new fields
					// see it as occupied. It also joins the set pushed apart below.
					ItemLayoutInfo item = newLayoutInfo.CalculatePositionOfNewField(field);

					item._fixedLocation		= field.FixedLocation;
					
					newLayoutInfo[field]	= item;

					hsExpandedItems.Add(item);
				}

				// Only reshown and new items drive overlap resolution, shifting right and down;
				// other items move only when pushed.
				newLayoutInfo.EnsureItemsDontOverlap(hsExpandedItems.ToArray<ItemLayoutInfo>(), true, true, false);

				this.EnsureNewItemsDontOverlapHelper_CopyFromNewLayout(newLayoutInfo);
			}
		}

		/// <summary>
		/// Entries of the new layout overwrite or add to this one and are marked visible. Entries
		/// it lacks stay here marked collapsed, keeping their last position for a later reshow.
		/// </summary>
		internal void EnsureNewItemsDontOverlapHelper_CopyFromNewLayout(LayoutInfo newLayoutInfo)
		{
			// iterate all the items and update the ones that need updating.

			// 1.)	Copy every item of the new layout into the current layout.
			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in newLayoutInfo._info)
			{
				_info[pair.Key]		= pair.Value;
				pair.Value._isCollapsed	= false;
			}

			// 2.)	Collapse the items that are not part of the new layout
			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
			{
				if (false == newLayoutInfo.ContainsKey(pair.Key))
					pair.Value._isCollapsed = true;
			}
		}

		/// <summary>
		/// Returns the first field, in dictionary order, whose item covers the cell, collapsed
		/// items included; returns null if none does.
		/// </summary>
		private Field GetItemAtLogicalCell(int column, int row)
		{
			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
			{
				ItemLayoutInfo item = pair.Value;

				if (item.Contains(column, row))
				{
					return pair.Key;
				}
			}

			return null;
		}

		internal int GetLogicalColumnCount()
		{
			int columnCount;
			int rowCount;

			this.GetLogicalRowAndColumnCount(out columnCount, out rowCount);

			return columnCount;
		}

		/// <summary>
		/// Each extent is the largest origin + span over all entries, collapsed ones included. For
		/// example, an item at column 2 with span 3 makes columnCount at least 5, and an empty
		/// layout gives 0 and 0.
		/// </summary>
		internal void GetLogicalRowAndColumnCount(out int columnCount, out int rowCount)
		{
			int column = 0;
			int row = 0;
			foreach (ItemLayoutInfo item in _info.Values)
			{
				column = Math.Max(column, item.Column + item.ColumnSpan);
				row = Math.Max(row, item.Row + item.RowSpan);
			}

			columnCount = column;
			rowCount = row;
		}

		internal int GetLogicalRowCount()
		{
			int columnCount;
			int rowCount;

			this.GetLogicalRowAndColumnCount(out columnCount, out rowCount);
			return rowCount;
		}

		private bool HasItemAtLogicalCell(int column, int row)
		{
			return null != this.GetItemAtLogicalCell(column, row);
		}

		/// <summary>
		/// Tests a rectangle against non-collapsed entries only, skipping itemToIgnore. A null
		/// location checks every fixed-location group; otherwise only the matching group is
		/// checked.
		/// </summary>
		internal bool HasOverlappingItem(int column, int row, int columnSpan, int rowSpan, ItemLayoutInfo itemToIgnore, FixedFieldLocation? location)
		{
			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
			{
				ItemLayoutInfo item = pair.Value;

				if (false == item._isCollapsed && item != itemToIgnore)
				{
					if (false == location.HasValue || location.Value == item._fixedLocation)
					{
						if (Intersects(item.Column, item.ColumnSpan, column, columnSpan) &&
							Intersects(item.Row, item.RowSpan, row, rowSpan))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Compares only row and column origins, not spans, and stops once both flags are set.
		/// newInfo must hold every field of this layout, because its indexer yields null for a
		/// missing key.
		/// </summary>
		internal void HasLogicalColumnOrRowChanged(LayoutInfo newInfo, out bool logicalColumnChanged, out bool logicalRowChanged)
		{
			logicalColumnChanged	= logicalRowChanged = false;

			foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
			{
				ItemLayoutInfo li = pair.Value;
				ItemLayoutInfo e  = newInfo[pair.Key];

				if (li.Row != e.Row)
					logicalRowChanged = true;

				if (li.Column != e.Column)
					logicalColumnChanged = true;

				if (logicalRowChanged && logicalColumnChanged)
					break;
			}
		}

		/// <summary>
		/// Tests ranges [x1, x1 + w1) and [x2, x2 + w2): they intersect when either range has an
		/// endpoint strictly inside the other, or when both are identical. Example: (0, 2) and (1,
		/// 3) intersect because 2 lies strictly between 1 and 4, while (0, 2) and (2, 1) only touch
		/// and do not.
		/// </summary>
		internal static bool Intersects(int x1, int w1, int x2, int w2)
		{
			if (
				(x1 > x2 && x1 < x2 + w2) ||
				(x1 + w1 > x2 && x1 + w1 < x2 + w2) ||
				(x2 > x1 && x2 < x1 + w1) ||
				(x2 + w2 > x1 && x2 + w2 < x1 + w1) ||
				(x1 == x2 && w1 == w2))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Equal when both hold the same field keys and ItemLayoutInfo.AreEqual accepts every pair.
		/// </summary>
		internal bool IsSame(LayoutInfo layoutInfo)
		{
			return AreSame(this._info, layoutInfo._info);
		}

		private static bool AreSame(Dictionary<Field, ItemLayoutInfo> xxInfo, Dictionary<Field, ItemLayoutInfo> yyInfo)
		{
			if (xxInfo.Count != yyInfo.Count)
				return false;

			foreach (Field keyInner in xxInfo.Keys)
			{
				if (! yyInfo.ContainsKey(keyInner))
					return false;

				if (! ItemLayoutInfo.AreEqual( xxInfo[keyInner], yyInfo[keyInner] ))
					return false;
			}

			return true;
		}

		internal void PackLayout()
		{
			this.PackLayout(true, true);
		}

		internal void PackLayout(bool packColumns, bool packRows)
		{
			/************
			 * STEPS:
			 *	1.		Populate Grid With Current Setup	(Sort of like logical layout)
			 *	2.		Create array of cumulative stuff not in use (inverse sort of like visual layout)
			 *	3.		Remove that from the current layout
			 ************/

			int logicalColumnCount = 0;
			int logicalRowCount = 0;
			foreach (ItemLayoutInfo item in _info.Values)
			{
				logicalRowCount		= Math.Max(logicalRowCount, item.Row + item.RowSpan);
				logicalColumnCount	= Math.Max(logicalColumnCount, item.Column + item.ColumnSpan);
			}

			// An empty layout has nothing to pack.
			if (logicalRowCount == 0 || logicalColumnCount == 0)
				return;

			bool[] usedRows = new bool[logicalRowCount];
			bool[] usedColumns = new bool[logicalColumnCount];

			// Every entry, collapsed or not, marks its rows and columns as used.
			foreach (ItemLayoutInfo item in _info.Values)
			{
				GridUtilities.SetValue(usedRows, item.Row, item.RowSpan, true);
				GridUtilities.SetValue(usedColumns, item.Column, item.ColumnSpan, true);
			}

			// Each slot holds how many unused indices lie at or before it; since an item's own
			// origin is used, that equals the empty lines before it. Example: used columns {T, F,
			// F, T} give {0, 1, 2, 2}, so an item at column 3 moves to column 1. A dimension that
			// is not packed keeps all zeros and does not move.
			int[] rowValues = new int[usedRows.Length];
			int[] columnValues = new int[usedColumns.Length];

			if (packRows)
			{
				int rowCounter = 0;
				for (int i = 0; i < usedRows.Length; i++)
				{
					if (usedRows[i] == false)
						rowCounter++;

					rowValues[i] = rowCounter;
				}
			}

			if (packColumns)
			{
				int columnCounter = 0;
				for (int i = 0; i < usedColumns.Length; i++)
				{
					if (usedColumns[i] == false)
						columnCounter++;

					columnValues[i] = columnCounter;
				}
			}

			foreach (ItemLayoutInfo item in _info.Values)
			{
                item.Column -= columnValues[item.Column];
				item.Row    -= rowValues[item.Row];
			}
		}

		/// <summary>
		/// Fields that are gone from the layout's field collection are gathered first and removed
		/// afterwards. Removing from _info while enumerating its Keys would break the enumeration.
		/// </summary>
		private void RemoveDeletedFields()
		{
			HashSet hsFields = new HashSet();
			hsFields.AddItems(GridUtilities.GetFields(_fieldLayout));

			List<Field> deletedInfo = new List<Field>();

			foreach (Field field in Keys)
			{
				if (! hsFields.Exists(field))
					deletedInfo.Add(field);
			}

			foreach (Field field in deletedInfo)
			{
				_info.Remove(field);
			}
		}

		/// <summary>
		/// Moves every entry whose origin on the chosen axis is at or past startingOrigin by delta.
		/// An item that starts before startingOrigin but spans across it stays put.
		/// </summary>
		internal void ShiftItems(bool insertColumns, int startingOrigin, int delta)
		{
			if (delta != 0)
			{
				foreach (KeyValuePair<Field, ItemLayoutInfo> pair in _info)
				{
					ItemLayoutInfo item = pair.Value;

					if (insertColumns && item.Column >= startingOrigin)
						item.Column += delta;
					else if (!insertColumns && item.Row >= startingOrigin)
						item.Row += delta;
				}
			}
		}

		/// <summary>
		/// Moves fields from oldLocation to newLocation as one block along the group axis, which is
		/// rows when IsHorizontal. The block's entries are lifted out of _info, and fields without
		/// an entry are removed from the caller's list. startLocation..endLocation is the block's
		/// bounding range along that axis.
		/// </summary>
		internal void UpdateFixedLocation(FixedFieldLocation oldLocation, FixedFieldLocation newLocation, IList<Field> fields)
		{
			if (fields.Count == 0)
				return;

			bool byRow = _fieldLayout.IsHorizontal;
			IComparer<ItemLayoutInfo> comparer = new FixedLocationComparer(byRow);

			// origin is the layout's extent across the group axis, and so the length of each
			// occupancy mask below.
			int origin = byRow ? this.GetLogicalColumnCount() : this.GetLogicalRowCount();
			List<ItemLayoutInfo> currentLayoutInfos = new List<ItemLayoutInfo>();

			Dictionary<ItemLayoutInfo, Field> itemInfoMapFields = new Dictionary<ItemLayoutInfo, Field>();

			int startLocation = 0;
			int endLocation = 0;
			int lastFieldIndex = fields.Count - 1;
			for (int i = lastFieldIndex; i >= 0; i--)
			{
				Field field = fields[i];
				ItemLayoutInfo info = this[field];

				if (info == null)
				{
					fields.RemoveAt(i);
					continue;
				}

				currentLayoutInfos.Add(info);
				itemInfoMapFields[info] = field;
				_info.Remove(field);

				int start = byRow ? info.Row : info.Column;
				int end = start + (byRow ? info.RowSpan : info.ColumnSpan);

				if (i == lastFieldIndex)
				{
					startLocation = start;
					endLocation = end;
				}
				else
				{
					startLocation = Math.Min(startLocation, start);
					endLocation = Math.Max(endLocation, end);
				}
			}

			if (currentLayoutInfos.Count == 0)
				return;

			currentLayoutInfos.Sort(comparer);
			
			// Builds rowValues, one mask per slice of the block along the group axis, marking the
			// cross-axis cells the moved items cover. Walking from the far slice down, non-empty
			// slices are inserted at the front so the list ends up ascending. Empty slices are
			// squeezed out by pulling later moved items back by one. Example: moved items at
			// columns 2 and 4 with column 3 empty leave two masks, and the second item ends up at
			// column 3.
			List<bool[]> rowValues = new List<bool[]>();

			// find out if there are empty spaces to start
			for (int i = endLocation - startLocation - 1; i >= 0; i--)
			{
				bool[] rowArray = new bool[origin];

				bool found = false;
				for (int n = 0; n < origin; n++)
				{
					for (int z = 0; z < currentLayoutInfos.Count; z++)
					{
						ItemLayoutInfo info = currentLayoutInfos[z];

						int row = !byRow ? n : i + startLocation;
						int column = !byRow ? i + startLocation : n;

						if (info.Contains(column, row))
						{
							rowArray[n] = true;
							found = true;
							break;
						}
					}
				}

				if (found)
					rowValues.Insert(0, rowArray);
				else
				{
					for (int z = 0; z < currentLayoutInfos.Count; z++)
					{
						ItemLayoutInfo info = currentLayoutInfos[z];

						if (!byRow && info.Column > (i + startLocation))
							info.Column -= 1;
						else if (byRow && info.Row > (i + startLocation))
							info.Row -= 1;
					}
				}
			}

			// delta is now the block thickness, the count of non-empty slices.
			endLocation = rowValues.Count + startLocation;
			int delta   = endLocation - startLocation;

			// compact the items
			this.PackLayout(! byRow, byRow);

			int insertAfterLocation = 0;
			int insertBeforeLocation = 0;
			int endGlobal = 0;

			List<ItemLayoutInfo> sortedLayoutInfo = new List<ItemLayoutInfo>(this.Values);
			sortedLayoutInfo.Sort(comparer);

			// find greatest item in the dimension we are moving in
			foreach (ItemLayoutInfo info in sortedLayoutInfo)
			{
				if (info._isCollapsed)
					continue;

				int start = byRow ? info.Row : info.Column;
				int end = start + (byRow ? info.RowSpan : info.ColumnSpan);

				endGlobal = Math.Max(end, endGlobal);

				switch (info._fixedLocation)
				{
					case FixedFieldLocation.FixedToNearEdge:
						insertAfterLocation  = Math.Max(insertAfterLocation, end);
						insertBeforeLocation = Math.Max(insertBeforeLocation, end);
						break;
					case FixedFieldLocation.Scrollable:
						insertAfterLocation  = Math.Min(insertAfterLocation, start);
						insertBeforeLocation = Math.Max(insertBeforeLocation, end);
						break;
				}
			}

			int insertPosition = 0;
			bool placeBefore;

			switch (newLocation)
			{
				case FixedFieldLocation.FixedToNearEdge:
					insertPosition = insertAfterLocation;
					placeBefore = true;
					break;

				case FixedFieldLocation.FixedToFarEdge:
					insertPosition = insertBeforeLocation;
					placeBefore = false;
					break;

				default:
					if (oldLocation == FixedFieldLocation.FixedToFarEdge)
					{
						insertPosition = insertBeforeLocation;
						placeBefore = true;
					}
					else
					{
						insertPosition = insertAfterLocation;
						placeBefore = false;
					}
					break;
			}

			// Tries overlaps i from delta down to 0. The block's i slices go into existing space
			// beside insertPosition, before it when placeBefore and after it otherwise, and must
			// land on non-negative cells that no visible item covers. The other delta - i slices
			// get room from ShiftItems. i = 0 checks no cell, so the block is always placed.
			for (int i = delta; i >= 0; i--)
			{
				bool found = true;

				for (int rowIndex = 0; rowIndex < rowValues.Count; rowIndex++)
				{
					if (placeBefore)
					{
						if (rowIndex >= i)
							continue;
					}
					else 
					{
						if (rowIndex < delta - i)
							continue;
					}

					bool[] row = rowValues[rowIndex];

					for (int n = 0; n < row.Length; n++)
					{
						if (row[n])
						{
							int testRow    = insertPosition;
							int testColumn = n;

							if (placeBefore)
							{
								testRow += -i + rowIndex;
							}
							else
							{
								testRow += rowIndex - (delta - i);
							}

							if (byRow)
								GridUtilities.SwapValues(ref testRow, ref testColumn);

							if (testRow < 0 || testColumn < 0)
							{
								found = false;
								break;
							}

							foreach (KeyValuePair<Field, ItemLayoutInfo> pair in this._info)
							{
								ItemLayoutInfo td = pair.Value;
								if (td._isCollapsed == false && td.Contains(testRow, testColumn))
								{
									found = false;
									break;
								}
							}

							if (found == false)
								break; 
						}

					}

					if (found == false)
						break;
				}

				// Opens delta - i lines at insertPosition. Each moved item then gets
				// insertPosition plus its block offset (less i when placing before) on the group
				// axis, keeps its cross coordinate, takes newLocation and goes back under its
				// field.
				if (found)
				{
					int amount = delta - i;
					int position = insertPosition;
					this.ShiftItems(!byRow, position, amount);

					for (int n = 0; n < currentLayoutInfos.Count; n++)
					{
						ItemLayoutInfo item = currentLayoutInfos[n];

                        int testRow = insertPosition;

						if (placeBefore)
						{
							testRow += -i + ((!byRow ? item.Column : item.Row) - startLocation);
						}
						else
						{
							testRow += (!byRow ? item.Column : item.Row) - startLocation;
						}

						int newPos = !byRow ? item.Row : item.Column;
						if (byRow)
							GridUtilities.SwapValues(ref testRow, ref newPos);

						item.Column = testRow;
						item.Row	= newPos;
						item._fixedLocation = newLocation;
						_info[itemInfoMapFields[item]] = item;
					}

					break;
				}
			}

			// Separates the groups again and packs both axes after the move.
			this.EnsureFixedLocationsDontOverlap();
			this.PackLayout();
		}

		#region IDictionary<Field,ItemLayoutInfo> Members

		/// <summary>
		/// Throws, as Dictionary.Add does, when the field already has an entry.
		/// </summary>
		public void Add(Field field, ItemLayoutInfo itemLayoutInfo)
		{
			_info.Add(field, itemLayoutInfo);
		}

		public bool ContainsKey(Field field)
		{
			return _info.ContainsKey(field);
		}

		/// <summary>
		/// get returns null for a missing field instead of throwing; set adds or replaces the
		/// entry.
		/// </summary>
		public ItemLayoutInfo this[Field field]
		{
			get 
			{ 
				ItemLayoutInfo result; 
				if (_info.TryGetValue(field, out result))
					return result;

				return null;
			}
			set 
			{ 
				_info[field] = value;
			}
		}

		#endregion

		#region IDictionary<Field,ItemLayoutInfo> Members

		public bool TryGetValue(Field key, out ItemLayoutInfo value)
		{
			return _info.TryGetValue(key, out value);
		}

		#region Values

        public IEnumerable<ItemLayoutInfo> Values
		{
			get { return _info.Values; }
		}

		#endregion

		#endregion

		#region ICollection<KeyValuePair<Field,ItemLayoutInfo>> Members

		public int Count
		{
			get { return _info.Count; }
		}

		#endregion

		#region Keys

		public IEnumerable<Field> Keys
		{
			get { return _info.Keys; }
		}

		#endregion

		#region OriginComparer

		/// <summary>
		/// Orders items by origin on one axis, rows when rowWise and columns otherwise. On a tie
		/// _dragItem comes first and then the smaller span, so the dragged item precedes every item
		/// sharing its origin.
		/// </summary>
		private class OriginComparer : IComparer<ItemLayoutInfo>, IComparer
		{
			private bool _rowWise;
			private ItemLayoutInfo _dragItem;

			public OriginComparer(bool rowWise, ItemLayoutInfo dragItem)
			{
				_rowWise = rowWise;
				_dragItem = dragItem;
			}

			#region IComparer Members

			/// <summary>
			/// The non-generic path casts both arguments and defers to the typed comparison.
			/// </summary>
			public int Compare(object x, object y)
			{
				return this.Compare((ItemLayoutInfo)x, (ItemLayoutInfo)y);
			}

			#endregion

			#region IComparer<ItemLayoutInfo> Members

			public int Compare(ItemLayoutInfo x, ItemLayoutInfo y)
			{
				int result = _rowWise ? x.Row.CompareTo(y.Row) : x.Column.CompareTo(y.Column);

				if (result == 0 && x != y)
				{
					if (x == _dragItem)
						result = -1;
					else if (y == _dragItem)
						result =  1;
					else
					{
						// compare the spans in the same dimension
						result = _rowWise ? x.RowSpan.CompareTo(y.RowSpan) : x.ColumnSpan.CompareTo(y.ColumnSpan);
					}
				}
				
				return result;
			}

			#endregion
		}
		#endregion // OriginComparer

		/// <summary>
		/// Orders items by fixed location through GridUtilities.Compare, then by origin on the
		/// group axis (rows when _byRow), then by span. Each group is therefore contiguous and
		/// ascending along that axis.
		/// </summary>
		private class FixedLocationComparer : IComparer<ItemLayoutInfo>
		{
			#region Member Variables

			private bool _byRow;

			#endregion // Member Variables

			#region Constructor

			internal FixedLocationComparer(bool byRow)
			{
				_byRow = byRow;
			}

			#endregion Constructor

			#region IComparer<ItemLayoutInfo> Members

			int IComparer<ItemLayoutInfo>.Compare(ItemLayoutInfo x, ItemLayoutInfo y)
			{
				int result = GridUtilities.Compare(x._fixedLocation, y._fixedLocation);

				if (result == 0)
				{
                    result = _byRow ? x.Row.CompareTo(y.Row) : x.Column.CompareTo(y.Column);

					if (result == 0)
						result = _byRow ? x.RowSpan.CompareTo(y.RowSpan) : x.ColumnSpan.CompareTo(y.ColumnSpan);
				}

				return result;
			}

			#endregion
		}
	}
}
