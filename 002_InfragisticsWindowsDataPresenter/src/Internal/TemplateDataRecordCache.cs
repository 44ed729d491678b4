using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows;

namespace Infragistics.Windows.DataPresenter.Internal
{
	/// <summary>
	/// Holds one template record presenter, built from the field layout's template data record, so
	/// every row can reuse its cell grid, its sizes and the lists of virtualized and
	/// non-virtualized fields. Most members build the cache on first use through
	/// InitializeCachedCellArea.
	/// </summary>
	internal class TemplateDataRecordCache
		{
		// Offset of the last top level record. Nested record offsets are
		// calculated from this value when they are not known yet.
		[System.ThreadStatic]
		static double s_lastZeroIndentOffset = 20;

		#region Member Variables

		private FieldLayout						_fieldLayout;
		private DataRecordPresenter				_lastRecordPresenter;
		private DataRecordCellArea				_lastCellArea;
		private Grid							_lastCellGrid;
		private List<CellPlaceholder>			_cellPlaceHolders;
		private Dictionary<CellElementKey, Control>	_cellElements;
		private bool							_isInitializingCache;
		private bool?							_hasColumnWithStarSize;
		private bool?							_hasRowWithStarSize;

		private List<Field> _virtualizedCellFields;
		private List<Field> _unVirtualizedCellFields;
		private List<Field> _virtualizedLabelFields;
		private List<Field> _unVirtualizedLabelFields;
		private List<Field> _virtualizedLabelFieldsToMeasure;

		// Cache the elements in order which is useful for reporting. This way we
		// don't iterate the tree many times to get the order.
		private List<Control> _cellElementsInReportOrder;

		// Cache the report layout info for a given offset.
		private Dictionary<double, ReportLayoutInfo> _reportLayoutInfos;

		// Cache the offset by nesting depth so we can quickly find the offsets
		// as we go through the records.
		private Dictionary<int, double> _reportLayoutNestingDepthOffsetCache;

		// We need to know if the panel extent changed
		private double				_lastPanelExtent;
		private bool				_lastIsHorizontal;

		// The strategy that is used is essential to know whether the pagination
		// logic applies.
		//
		private CellPageSpanStrategy	_lastCellPageSpanStrategy;

		#endregion //Member Variables

		#region Constructor
		internal TemplateDataRecordCache( FieldLayout fieldLayout )
		{
			_fieldLayout = fieldLayout;
		}
		#endregion //Constructor

		#region Properties

		#region CellElementsInReportOrder

		/// <summary>
		/// (Read-only) Gets/lazily initializes the list of cell elements that are sorted by their order in the report (left to right, top to bottom).
		/// </summary>
		public List<Control> CellElementsInReportOrder
		{
			get
			{
				// Returns null for data presenters that are not report controls. Once built, the
				// list is reused until another cell element is cached.
				if (null == _cellElementsInReportOrder &&
					_fieldLayout.DataPresenter.IsReportControl)
				{
					Control[] cells = new Control[null != _cellElements ? _cellElements.Count : 0];

					if (cells.Length > 0)
					{
						_cellElements.Values.CopyTo(cells, 0);

						// A merge sort is used so that elements comparing equal keep their
						// dictionary order.
						if (cells.Length > 1)
							Utilities.SortMerge(cells, new ReportElementComparer(_fieldLayout.DataPresenter.CurrentViewInternal.LogicalOrientation == Orientation.Vertical));
					}

					_cellElementsInReportOrder = new List<Control>(cells);
				}

				return _cellElementsInReportOrder;
			}
		}
		#endregion //CellElementsInReportOrder	

		#region HasColumnDefinitionWithStar
		internal bool HasColumnDefinitionWithStar
		{
			get
			{
				if (this._hasColumnWithStarSize == null)
					this.InitializeDefinitionStarInfo();

				// The cast cannot fail because initialization always sets both flags to a value.
				return (bool)this._hasColumnWithStarSize;
			}
		}
		#endregion

		#region HasRowDefinitionWithStar
		internal bool HasRowDefinitionWithStar
		{
			get
			{
				if (this._hasRowWithStarSize == null)
					this.InitializeDefinitionStarInfo();

				return (bool)this._hasRowWithStarSize;
			}
		}
		#endregion

		#region IsInitializingCache
		internal bool IsInitializingCache
		{
			get { return _isInitializingCache; }
		} 
		#endregion //IsInitializingCache

		#region NonVirtualizedCellFields

		internal List<Field> NonVirtualizedCellFields
		{
			get
			{
				if (null == _lastCellArea)
					InitializeCachedCellArea();

				// the fields are already sorted by grid positions
				return _unVirtualizedCellFields;
			}
		}

		#endregion //NonVirtualizedCellFields	
    
		#region NonVirtualizedLabelFields

		internal List<Field> NonVirtualizedLabelFields
		{
			get
			{
				if (null == _lastCellArea)
					InitializeCachedCellArea();

				// the fields are already sorted by grid positions
				return _unVirtualizedLabelFields;	
			}
		}

		#endregion //NonVirtualizedLabelFields	

		#region VirtualizedCellFields

		internal List<Field> VirtualizedCellFields
		{
			get
			{
				if (null == _lastCellArea)
					InitializeCachedCellArea();

				return _virtualizedCellFields;
			}
		}

		#endregion //VirtualizedCellFields	

		#region VirtualizedLabelFields

		internal List<Field> VirtualizedLabelFields
		{
			get
			{
				if (null == _lastCellArea)
					InitializeCachedCellArea();

				return _virtualizedLabelFields;
			}
		}

		#endregion //VirtualizedLabelFields	

		#region VirtualizedLabelFieldsToMeasure

		internal List<Field> VirtualizedLabelFieldsToMeasure
		{
			get
			{
				if (null == _lastCellArea)
					InitializeCachedCellArea();

				// the fields are already sorted by grid positions
				return _virtualizedLabelFieldsToMeasure;	
			}
		}

		#endregion //VirtualizedLabelFieldsToMeasure	
    
		#endregion //Properties

		#region Methods

		internal void CacheCellElement(Field field, Control control)
		{
			if (null == _cellElements)
				_cellElements = new Dictionary<CellElementKey,Control>();

			// Dictionary.Add throws if a field with the same CellElementKey is cached twice.
			_cellElements.Add(field.CellElementKey, control);

			// since we have new elements that have been added, clear the cached list
			// so we can reinitialize it if the UI ends up using it
			_cellElementsInReportOrder = null;
		}

		internal bool EditorAllowsVirtualization( Field field, Orientation? orientation )
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			Control control = GetCellElement(field);

			if (null != control)
			{
				CellValuePresenter cvp;

				if (control is CellValuePresenter)
					cvp = (CellValuePresenter)control;
				else if (control is CellPresenter)
					cvp = ((CellPresenter)control).CellValuePresenter;
				else
					cvp = null;

				if ( cvp != null && cvp.Editor != null )
				{
					// Virtualization is allowed only when the editor's extent does not depend on
					// the cell value in the given orientation, or in the layout's orientation when
					// none is given.
					return false == cvp.Editor.IsExtentBasedOnValue(orientation ?? (_fieldLayout.IsHorizontal ? Orientation.Horizontal : Orientation.Vertical));
				}

				// A cell element without an editor is treated as not allowing virtualization.
				return false;
			}

			// A field with no cached element allows virtualization.
			return true;
		}

		internal Size GetArrangeSize( Size finalSize )
		{
			if (null != _lastCellArea && _lastCellGrid != null )
			{
				_lastCellGrid.Arrange(new Rect(finalSize));
				// RenderSize is returned instead of finalSize because the grid may arrange to a
				// different size.
				return _lastCellGrid.RenderSize;
			}

			// Without a cached grid, the size passed in is returned unchanged.
			return finalSize;
		}

		internal int GetCellCount()
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			return _cellPlaceHolders.Count;
		}

		internal Control GetCellElement( Field field )
		{
			if (null == _cellElements)
				return null;

			Control retVal;
			_cellElements.TryGetValue(field.CellElementKey, out retVal);
			return retVal;
		}

		internal CellPlaceholder GetCellPlaceHolder( int index )
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			// Throws if the index is outside the placeholder list, or if the cache could not be
			// built and the list is null.
			return _cellPlaceHolders[index];
		}

		internal Thickness GetCellPresenterMargin( Field field )
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			// The margin the template gives the field's cell element; none when the field has no
			// element in the template.
			Control element = GetCellElement(field);

			return null != element ? element.Margin : new Thickness();
		}

		internal Grid GetCellGrid()
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			return _lastCellGrid;
		}

		private CellValuePresenter GetCellValuePresenter( Field field )
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			FrameworkElement element = GetCellElement(field);

			if (element is CellPresenter)
			{
				return ((CellPresenter)element).CellValuePresenter;
			}

			return element as CellValuePresenter;
		}

		private LabelPresenter GetLabelPresenter( Field field )
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			FrameworkElement element = GetCellElement(field);

			if (element is CellPresenter)
			{
				return ((CellPresenter)element).LabelPresenter;
			}

			return element as LabelPresenter;
		}

		internal double GetCellValuePresenterHeight( Field field )
		{
			Size size;

			if (this.GetCellValuePresenterSize(field, out size))
				return size.Height;

			// NaN means the field has no cell value presenter in the template.
			return double.NaN;
		}

		internal bool GetCellValuePresenterDesiredSize( Field field, out Size size )
		{
			CellValuePresenter cvp = this.GetCellValuePresenter(field);

			if (null != cvp)
			{
				size = cvp.DesiredSize;
				return true;
			}

			// Size.Empty, not a zero size, signals that no presenter was found.
			size = Size.Empty;
			return false;
		}

		private bool GetCellValuePresenterSize(Field field, out Size size)
		{
			CellValuePresenter cvp = this.GetCellValuePresenter(field);

			if (null != cvp)
			{
				size = cvp.RenderSize;
				return true;
			}

			size = Size.Empty;
			return false;
		}

		internal Size GetDesiredSize( Size availableSize )
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			// A 1x1 size is returned when the template has no cell grid.
			if (null == _lastCellGrid)
				return new Size(1, 1);

			_lastCellGrid.Measure(availableSize);
			return _lastCellGrid.DesiredSize;
		}

		internal Field GetField( int index )
		{
			return GetCellPlaceHolder(index).Field;
		}

		internal int GetFieldIndex(Field field)
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			// Initializes the cache first, because the index is assigned only while the cache is
			// being built.
			return field.TemplateCellIndex;
		}

		internal double GetLabelPresenterHeight( Field field )
		{
			Size size;

			if (this.GetLabelPresenterSize(field, out size))
				return size.Height;
             
			// NaN means the field has no label presenter in the template.
			return double.NaN;
		}

		internal bool GetLabelPresenterDesiredSize( Field field, out Size size )
		{
			LabelPresenter lp = this.GetLabelPresenter(field);

			if (null != lp)
			{
				size = lp.DesiredSize;
				return true;
			}

			size = Size.Empty;
			return false;
		}

		private bool GetLabelPresenterSize( Field field, out Size size )
		{
			LabelPresenter lp = this.GetLabelPresenter(field);

			if (null != lp)
			{
				size = lp.RenderSize;
				return true;
			}

			size = Size.Empty;
			return false;
		}

		// The report layout info is kept on the cache so that it can be
		// shared by the records.
		//
		internal ReportLayoutInfo GetReportLayoutInfoForRecord(Record record, double? recordOffset)
		{
			DataPresenterReportControl drpc = _fieldLayout.DataPresenter as DataPresenterReportControl;

			// if its not a report or we don't have a panel or we're not in an auto fit mode then
			// there isn't a concept of layout info
			ReportViewBase rpt = drpc != null ? drpc.CurrentViewInternal as ReportViewBase : null;
			Infragistics.Windows.Reporting.ReportSection section = drpc != null ? drpc.Section : null;

			// We shouldn't do the special trick if horizontal pagination is not enabled.
			//
			if (drpc == null ||
				rpt == null ||
				section == null || drpc.CurrentPanel == null || drpc.AutoFitResolved ||
				section.Report.ReportSettings.HorizontalPaginationMode == HorizontalPaginationMode.Scale ||
				rpt.CellPageSpanStrategy == CellPageSpanStrategy.Continue
				)
			{
				_reportLayoutInfos =  null;
				_reportLayoutNestingDepthOffsetCache = null;
				return null;
			}

			// We need to know if the panel extent has changed since we looked 
			// at the last record. Otherwise we would end up with an incorrect offset 
			// based on the extent of the panel on our cached record(s).
			//
			double panelExtent;
			CellPageSpanStrategy strategy = rpt.CellPageSpanStrategy;
			bool horz = _fieldLayout.IsHorizontal;

			if (horz)
				panelExtent = drpc.CurrentPanel.ActualHeight;
			else
				panelExtent = drpc.CurrentPanel.ActualWidth;

			// If the panel extent, the orientation or the strategy has changed, every cached
			// layout info and depth offset is dropped. Otherwise they would still reflect the old
			// panel extent.
			if (panelExtent != _lastPanelExtent ||
				horz != _lastIsHorizontal || 
				strategy != _lastCellPageSpanStrategy)
			{
				_lastPanelExtent = panelExtent;
				_lastIsHorizontal = horz;
				_lastCellPageSpanStrategy = strategy;
				_reportLayoutInfos = null;
				_reportLayoutNestingDepthOffsetCache = null;
			}

			// The offsets are cached by nesting depth.
			//
			double offset;

			int nestingDepth = record != null ? record.NestingDepth : 0;

			if (recordOffset.HasValue)
			{
				offset = recordOffset.Value;

				// This static is per thread, so every cache used on this thread sees the newest
				// top-level offset and later estimates for nested records build on it.
				if (nestingDepth == 0)
					s_lastZeroIndentOffset = offset;
			}
			else 
			{
				if (nestingDepth > 0 &&
					null != _reportLayoutNestingDepthOffsetCache && _reportLayoutNestingDepthOffsetCache.ContainsKey(nestingDepth))
				{
					offset = _reportLayoutNestingDepthOffsetCache[nestingDepth];
				}
				else
				{
					// for TabularReportView we can get the indentation
					double levelIndent;
					if (rpt is TabularReportView)
						levelIndent = ((TabularReportView)rpt).LevelIndentation;
					else
						levelIndent = 10;

					// Nothing is cached for this depth yet, so the offset is estimated from the
					// last top-level offset. For example, depth 2 in a non-tabular view with a
					// last top-level offset of 20 gives 2 * 10 + 20 = 40.
					offset = nestingDepth * levelIndent + s_lastZeroIndentOffset;
				}
			}

			ReportLayoutInfo roInfo = null;

			// Cache the report layout info for a given offset.
			if (_reportLayoutInfos == null)
			{
				_reportLayoutInfos = new Dictionary<double, ReportLayoutInfo>();
			}
			else
			{
				// The key is the exact double offset, so offsets that differ only slightly produce
				// separate entries.
				_reportLayoutInfos.TryGetValue(offset, out roInfo);
			}

			if (roInfo == null)
			{
				roInfo = new ReportLayoutInfo(offset, panelExtent, _fieldLayout);
				_reportLayoutInfos[offset] = roInfo;
			}

			// Save this in the cache for the nesting depth.
			//
			if (_reportLayoutNestingDepthOffsetCache == null)
				_reportLayoutNestingDepthOffsetCache = new Dictionary<int, double>();

			// The last offset seen for each depth wins. Depth 0 is stored too, but only depths
			// above 0 are ever read back.
			_reportLayoutNestingDepthOffsetCache[nestingDepth] = offset;

			return roInfo;
		}

		internal void InvalidateDefinitionStarInfo()
		{
			// Clears both flags so that the next read scans the grid definitions again.
			this._hasRowWithStarSize = this._hasColumnWithStarSize = null;
		}

		private class ReportElementComparer : System.Collections.IComparer
		{
			#region Member Variables

			private bool _isVertical;

			#endregion //Member Variables

			#region Constructor
			internal ReportElementComparer(bool isVertical)
			{
				_isVertical = isVertical;
			}
			#endregion //Constructor

			#region System.Collections.IComparer Members

			/// <summary>
			/// Null controls and controls without a field sort first. Items are ordered by their
			/// start column (or start row when not vertical) and then by their end, so with equal
			/// starts the narrower span comes first.
			/// </summary>
			public int Compare(object x, object y)
			{
				Control cX = x as Control;
				Control cY = y as Control;

				if (cX == cY)
					return 0;

				if (null == cY)
					return 1;

				if (null == cX)
					return -1;

				Field fieldX = GridUtilities.GetFieldFromControl(cX);
				Field fieldY = GridUtilities.GetFieldFromControl(cY);

				// Two controls for the same field compare as equal.
				if (fieldX == fieldY)
					return 0;

				if (fieldY == null)
					return 1;

				if (null == fieldX)
					return -1;

				Field.FieldGridPosition pos1 = fieldX.GridPosition;
				Field.FieldGridPosition pos2 = fieldY.GridPosition;

				// x/col is the primary sorting portion
				int startX, 
					endX,
					startY, 
					endY;

				if (_isVertical)
				{
					startX = pos1.Column;
					endX = startX + pos1.ColumnSpan;
					startY = pos2.Column;
					endY = startY + pos2.ColumnSpan;
				}
				else
				{
					startX = pos1.Row;
					endX = startX + pos1.RowSpan;
					startY = pos2.Row;
					endY = startY + pos2.RowSpan;
				}

				if (startX < startY)
					return -1;

				if (startX > startY)
					return 1;

				if (endX < endY)
					return -1;

				if( endX > endY )
					return 1;

				return 0;
			}

			#endregion
		}

		internal void ReleaseCache()
		{
			// Nothing is released unless a presenter was created. The grid and the star-size flags
			// are not reset here.
			if (null != _lastRecordPresenter)
			{
				DataPresenterBase dp = _fieldLayout.DataPresenter;

				if (dp != null)
					dp.InternalRemoveLogicalChild(_lastRecordPresenter);

				_lastRecordPresenter = null;
				_lastCellArea = null;
				_cellPlaceHolders = null;
				_cellElements = null;

				_virtualizedCellFields = null;
				_unVirtualizedCellFields = null;
				_virtualizedLabelFields = null;
				_unVirtualizedLabelFields = null;
				_virtualizedLabelFieldsToMeasure = null;

				FieldCollection fields = _fieldLayout.Fields;
				// Fields keep their template index until this reset, so GetFieldIndex returns -1
				// until the cache is rebuilt.
				for (int i = 0, count = fields.Count; i < count; i++)
					fields[i].TemplateCellIndex = -1;
			}
		}

		private void InitializeCachedCellArea()
		{
			if (null == _lastCellArea)
			{
				// The previous flag value is restored in the finally block rather than set to
				// false, so a nested call does not clear the flag of the outer one.
				bool oldIsInitializingCache = _isInitializingCache;

				try
				{
					// The flag is set in the outer block so it is resolved even if
					// we can't instantiate the data record.
					//
					_isInitializingCache = true;


					DataPresenterBase dp = this._fieldLayout.DataPresenter;

					if (dp != null)
					{
						FieldLayoutTemplateGenerator flg = _fieldLayout.StyleGenerator;

						if (null != flg)
						{
							DataRecordPresenter drp = new DataRecordPresenter();

							// The DataRecordPresenter is added to the logical tree in case
							// the styles define a binding to something like a 
							// RelativeSource.FindAncestor.
							//
							_lastRecordPresenter = drp;
							// The presenter stays a logical child until ReleaseCache removes it.
							dp.InternalAddLogicalChild(drp);

							DataRecord templateDataRecord = _fieldLayout.TemplateDataRecord;

							drp.PrepareContainerForItem(templateDataRecord);
							drp.DataContext = templateDataRecord;

							VirtualizingDataRecordCellPanel.ApplyTemplateRecursively(drp);

							_lastCellArea = Utilities.GetDescendantFromType<DataRecordCellArea>(drp, true, null);

							if (_lastCellArea != null)
							{
								_lastCellGrid = Utilities.GetDescendantFromName(_lastCellArea, "ContentItemGrid") as Grid;

								if (null != _lastCellGrid)
								{
									// The grid is measured with infinite space and arranged at its
									// desired size, so the RenderSize values read by the size
									// getters are valid before any real layout pass.
									_lastCellGrid.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
									_lastCellGrid.Arrange( new Rect( _lastCellGrid.DesiredSize ) );

									InitializeCellInfo();
								}
							}
						}
					}
				}
				finally
				{
					_isInitializingCache = oldIsInitializingCache;
				}
			}
		}

		private void InitializeDefinitionStarInfo()
		{
			if (null == _lastCellArea)
				InitializeCachedCellArea();

			// Both flags default to false, so a template without a grid reports no star sizes.
			this._hasRowWithStarSize = this._hasColumnWithStarSize = false;

			if (_lastCellGrid != null)
			{
				ColumnDefinitionCollection columnDefs = _lastCellGrid.ColumnDefinitions;

				for (int i = 0, count = columnDefs.Count; i < count; i++)
				{
					ColumnDefinition colDef = columnDefs[i];

					if (colDef.Width.IsStar)
					{
						_hasColumnWithStarSize = true;
						break;
					}
				}

				RowDefinitionCollection rowDefs = _lastCellGrid.RowDefinitions;

				for (int i = 0, count = rowDefs.Count; i < count; i++)
				{
					RowDefinition rowDef = rowDefs[i];

					if ( rowDef.Height.IsStar )
					{
						_hasRowWithStarSize = true;
						break;
					}
				}
			}
		}

		private void InitializeCellInfo()
		{
			Grid grid = GetCellGrid();

			List<CellPlaceholder> allCells = new List<CellPlaceholder>();
			_virtualizedCellFields = new List<Field>();
			_unVirtualizedCellFields = new List<Field>();
			_virtualizedLabelFields = new List<Field>();
			_unVirtualizedLabelFields = new List<Field>();
			_virtualizedLabelFieldsToMeasure = new List<Field>();

			// track the row and rowspan used for the labels
			List<Field.FieldGridPosition> labelGridPosition = new List<Field.FieldGridPosition>();

			for (int i = 0, count = grid.Children.Count; i < count; i++)
			{
				CellPlaceholder cp = grid.Children[i] as CellPlaceholder;

				if (cp != null)
				{
					allCells.Add(cp);

					Field field = cp.Field;

					// The index into the placeholder list. ReleaseCache resets it to -1.
					field.TemplateCellIndex = allCells.Count - 1;

					if ( field.AllowCellVirtualizationResolved )
					{
						_virtualizedCellFields.Add(field);
					}
					else
					{
						_unVirtualizedCellFields.Add(field);
					}

					if ( field.AllowLabelVirtualizationResolved )
					{
						_virtualizedLabelFields.Add( field );

						// only measure the first virtualized label in each row
						if (false == _fieldLayout.IsHorizontal)
						{
							Field.FieldGridPosition pos = field.GridPosition;

							int countLabelRows = labelGridPosition.Count;
							bool measuredThisRow = false;

							for (int labelRowIndex = 0; labelRowIndex < countLabelRows; labelRowIndex++)
							{
								Field.FieldGridPosition gridPos = labelGridPosition[labelRowIndex];

								// A label counts as already measured only when both its row and
								// its row span match. The same row with a different span adds
								// another label to measure.
								if (gridPos.Row == pos.Row && gridPos.RowSpan == pos.RowSpan)
								{
									measuredThisRow = true;
									break;
								}
							}

							if (false == measuredThisRow)
							{
								labelGridPosition.Add(pos);
								_virtualizedLabelFieldsToMeasure.Add(field);
							}
						}
					}
					else
					{
						_unVirtualizedLabelFields.Add(field);
					}
				}
			}

			// we've gotten the non virt fields in the order they appear in the grid  
			// but the spans in the template may have put them in a different order so
			// sort them by position.
			//
			if ( _unVirtualizedCellFields.Count > 1 )
			{
				_unVirtualizedCellFields.Sort(new FieldLayoutTemplateGenerator.GridSlotComparer(_fieldLayout.IsHorizontal));
			}

			if ( _unVirtualizedLabelFields.Count > 1 )
			{
				_unVirtualizedLabelFields.Sort(new FieldLayoutTemplateGenerator.GridSlotComparer(_fieldLayout.IsHorizontal));
			}

			if (_virtualizedLabelFieldsToMeasure.Count > 1)
			{
				_virtualizedLabelFieldsToMeasure.Sort(new FieldLayoutTemplateGenerator.GridSlotComparer(_fieldLayout.IsHorizontal));
			}

			// The placeholder list is assigned only after all the field lists are complete.
			_cellPlaceHolders = allCells;
		}
		#endregion //Methods
	}
}
