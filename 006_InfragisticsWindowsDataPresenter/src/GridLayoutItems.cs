/*
 * Adapts data presenter fields and grid row and column definitions into items and constraints for
 * a grid-bag layout engine, and supplies containers that receive the computed positions.
 * FieldLayoutItem reads sizes, visibility and a placement constraint from its field, caching them
 * until the field's LayoutItemVersion changes. When cell presenters are used, each logical grid
 * slot becomes a 2x2 block so that a label and its value can share it. CellLayoutItem,
 * ItemLayoutInfoLayoutItem and WrapperLayoutItem wrap another item, overriding preferred extents
 * or placement and passing other queries to the inner item. GridDefinitionLayoutItem turns a
 * RowDefinition or ColumnDefinition into a hidden placeholder. CalcSizeLayoutContainer discards
 * positions, and FieldRectsLayoutContainer stores each field item's rect after shifting it by the
 * offset for its fixed location.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Layout;

namespace Infragistics.Windows.DataPresenter
{
	#region FieldLayoutItem
	/// <summary>
	/// Represents the label or the cell of one field. Sizes, visibility and the constraint are
	/// cached and rebuilt by VerifyVersion whenever the cached _version differs from
	/// Field.LayoutItemVersion. Every public read therefore calls VerifyVersion before it returns a
	/// cached value.
	/// </summary>
	internal class FieldLayoutItem : FieldLayoutItemBase, IGridBagConstraint
	{
		#region Member Variables

		/// <summary>
		/// Scale applied to grid coordinates when cell presenters are used.
		/// GridDefinitionLayoutItem uses the same factor, so its origins line up with the field
		/// items.
		/// </summary>
		internal const int CellPresenterFactor = 2;
		/// <summary>
		/// Floor for MinWidth and MinHeight in VerifyVersion. A label drops this floor to 0 when
		/// its layout does not use cell presenters.
		/// </summary>
		internal const int MinimumExtent = 6;

		/// <summary>
		/// Indexed by (int)LayoutItemSize. The array holds MaxHeight+1 entries, and VerifyVersion
		/// fills the indexes from 0 through MaxHeight.
		/// </summary>
		private double[] _sizes;
		private Visibility _visibility;
		private GridBagConstraint _gc;

		/// <summary>
		/// Starts at -1, so the first VerifyVersion call fills _sizes unless the field reports a
		/// version of -1.
		/// </summary>
		private int _version = -1;

		#endregion // Member Variables

		#region Constructor
		internal FieldLayoutItem( Field field, bool isLabel ) : base( field, isLabel )
		{
			this._sizes = new double[(int)LayoutItemSize.MaxHeight+1];
		}
		#endregion // Constructor		

		#region Properties

		#region CellPresenterConstraint
		/// <summary>
		/// The constraint is created and filled on first access. A later version change re-runs
		/// InitializeGC from VerifyVersion, so the adjusted position keeps following the field's
		/// LayoutConstraint.
		/// </summary>
		private GridBagConstraint CellPresenterConstraint
		{
			get
			{
				if ( null == this._gc )
				{
					this._gc = new GridBagConstraint( );
					this.InitializeGC( );
				}

				this.VerifyVersion( );

				return this._gc;
			}
		}
		#endregion // CellPresenterConstraint

		#endregion // Properties

		#region Methods

		#region AdjustPositionForCellPresenter

		/// <summary>
		/// Doubles column and row, then places the label and value within the 2x2 block that
		/// results. For example, LabelAboveValue with column 1, row 2, rowSpan 1 and columnSpan 1
		/// gives column 2 and columnSpan 2. The label sits at row 4 and the value at row 5, because
		/// row += rowSpan uses the unscaled span. The facing margins are zeroed so the two halves
		/// touch. An alignment not listed here still doubles the coordinates but leaves both spans
		/// unchanged.
		/// </summary>
		internal static void AdjustPositionForCellPresenter( CellContentAlignment alignment, bool isLabel, ref int column, ref int row, ref int rowSpan, ref int columnSpan, ref Thickness margin )
		{
			column *= CellPresenterFactor;
			row *= CellPresenterFactor;

			switch ( alignment )
			{
				case CellContentAlignment.LabelAboveValueAlignLeft:
				case CellContentAlignment.LabelAboveValueAlignCenter:
				case CellContentAlignment.LabelAboveValueAlignRight:
				case CellContentAlignment.LabelAboveValueStretch:
					// Label and value share the doubled width. The value moves down by rowSpan,
					// below the label.
					columnSpan *= CellPresenterFactor;
					if ( false == isLabel )
						row += rowSpan;

					if ( isLabel )
						margin.Bottom = 0;
					else
						margin.Top = 0;

					break;
				case CellContentAlignment.LabelBelowValueAlignLeft:
				case CellContentAlignment.LabelBelowValueAlignCenter:
				case CellContentAlignment.LabelBelowValueAlignRight:
				case CellContentAlignment.LabelBelowValueStretch:
					// Same as the case above, but the label moves down instead, so the value sits
					// on top.
					columnSpan *= CellPresenterFactor;
					if ( isLabel )
						row += rowSpan;

					if ( isLabel )
						margin.Top = 0;
					else
						margin.Bottom = 0;

					break;
				case CellContentAlignment.LabelLeftOfValueAlignTop:
				case CellContentAlignment.LabelLeftOfValueAlignMiddle:
				case CellContentAlignment.LabelLeftOfValueAlignBottom:
				case CellContentAlignment.LabelLeftOfValueStretch:
					// Label and value share the doubled height. The value shifts right by
					// columnSpan, after the label.
					rowSpan *= CellPresenterFactor;
					if ( false == isLabel )
						column += columnSpan;

					if ( isLabel )
						margin.Right = 0;
					else
						margin.Left = 0;

					break;
				case CellContentAlignment.LabelRightOfValueAlignTop:
				case CellContentAlignment.LabelRightOfValueAlignMiddle:
				case CellContentAlignment.LabelRightOfValueAlignBottom:
				case CellContentAlignment.LabelRightOfValueStretch:
					// The label shifts right instead, so the value comes first.
					rowSpan *= CellPresenterFactor;
					if ( isLabel )
						column += columnSpan;

					if ( isLabel )
						margin.Left = 0;
					else
						margin.Right = 0;

					break;
				case CellContentAlignment.LabelOnly:
				case CellContentAlignment.ValueOnly:
					// Only one part is shown, so it spans the whole 2x2 block.
					rowSpan *= CellPresenterFactor;
					columnSpan *= CellPresenterFactor;
					break;
			}
		}
		#endregion // AdjustPositionForCellPresenter

		#region GetDefaultSize
		/// <summary>
		/// Order of precedence: the synchronized label and cell size when ShouldSynchronize holds,
		/// then the label default for a label, then the cell default.
		/// </summary>
		private double GetDefaultSize( LayoutItemSize size )
		{
			// if we are synchronizing the label size and cell size then use the synchronized value if its available
			if ( ShouldSynchronize( size, this.Field ) )
				return GetSynchronizedSize( size, this.Field );

			if ( this.IsLabel )
				return GetDefaultLabelSize( size, this.Field );

			return GetDefaultCellSize( size, this.Field );
		}
		#endregion // GetDefaultSize

		#region VerifyVersion
		/// <summary>
		/// Rebuilds the cached sizes, visibility and constraint when the field's version changes.
		/// Each default size is reloaded first, then the minimums are clamped. Next comes
		/// visibility, and last, a part that the alignment hides is adjusted.
		/// </summary>
		private void VerifyVersion( )
		{
			int version = this.Field.LayoutItemVersion;

			if ( this._version != version )
			{
				this._version = version;

				// initialize the values from the field
				for ( int i = 0; i <= (int)LayoutItemSize.MaxHeight; i++ )
					this._sizes[i] = this.GetDefaultSize( (LayoutItemSize)i );

				// This is a bit tricky because we do not want to allow height/width to be
				// less than 6 in most cases so we do not see the label/cell separator but
				// when we are not using the cell presenters, we want a default of 0
				//
				double minimumExtent = MinimumExtent;
				// Owner can be null. A null owner counts as not using cell presenters and skips
				// the orientation-dependent size reset at the end.
				FieldLayout fieldLayout = this.Field.Owner;
				bool usingCellPresenters = fieldLayout != null && fieldLayout.UseCellPresenters;

				// Only labels drop the minimum to 0, and only when cell presenters are not used.
				// Cells, and labels with cell presenters, keep the 6-unit floor.
				if ( this.IsLabel )
				{
					if ( !usingCellPresenters )
						minimumExtent = 0;
				}

				// Computes min = Min(max, Max(floor, min)). For example, floor 6, min 2 and max
				// 100 give 6, but a max of 4 gives 4. Max wins over the floor, so the minimum
				// never exceeds the maximum.
				this._sizes[(int)LayoutItemSize.MinWidth] = Math.Min(
					this._sizes[(int)LayoutItemSize.MaxWidth],
					Math.Max( minimumExtent, this._sizes[(int)LayoutItemSize.MinWidth] ) );

				this._sizes[(int)LayoutItemSize.MinHeight] = Math.Min(
					this._sizes[(int)LayoutItemSize.MaxHeight],
					Math.Max( minimumExtent, this._sizes[(int)LayoutItemSize.MinHeight] ) );

				// A field that is not visible in the cell area is Collapsed, whatever
				// VisibilityResolved says.
				this._visibility = this.Field.IsVisibleInCellArea ? this.Field.VisibilityResolved : Visibility.Collapsed;

				// The constraint is only refreshed if it already exists. Otherwise the
				// CellPresenterConstraint getter builds it on first use.
				if ( null != this._gc )
					this.InitializeGC( );

				// If the field says they are both but the alignment is such that only one is shown
				// then the one we don't want to display is hidden.
				//
				if ( this._visibility != Visibility.Collapsed )
				{
					// With cell presenters the unused part is Collapsed. Without them it is
					// Hidden, so it still holds its grid slot, and its extent is zeroed below.
					Visibility hiddenVisibility = usingCellPresenters ? Visibility.Collapsed : Visibility.Hidden;
					bool modified = false;

					// Only ValueOnly and LabelOnly hide a part. Every other alignment leaves the
					// visibility computed above unchanged.
					switch ( this.Field.CellContentAlignmentResolved )
					{
						case CellContentAlignment.ValueOnly:
							if ( this.IsLabel )
							{
								this._visibility = hiddenVisibility;
								modified = true;
							}
							break;

						case CellContentAlignment.LabelOnly:
							if ( this.IsLabel == false )
							{
								this._visibility = hiddenVisibility;
								modified = true;
							}
							break;
					}

					if ( fieldLayout != null )
					{
						// A Hidden part gets a min and preferred extent of 0 and an unbounded max
						// along the layout's orientation: width in a horizontal layout, height
						// otherwise. The other axis keeps its computed sizes.
						if ( modified && this._visibility == Visibility.Hidden )
						{
							if ( fieldLayout.IsHorizontal )
							{
								this._sizes[(int)LayoutItemSize.MinWidth] = 0;
								this._sizes[(int)LayoutItemSize.PreferredWidth] = 0;
								this._sizes[(int)LayoutItemSize.MaxWidth] = double.PositiveInfinity;
							}
							else
							{
								this._sizes[(int)LayoutItemSize.MinHeight] = 0;
								this._sizes[(int)LayoutItemSize.PreferredHeight] = 0;
								this._sizes[(int)LayoutItemSize.MaxHeight] = double.PositiveInfinity;
							}
						}
					}
				}
			}
		}
		#endregion // VerifyVersion

		#region InitializeGC
		/// <summary>
		/// Does nothing until _gc exists. It copies the position, spans, weights and alignments
		/// from Field.LayoutConstraint and passes the position through
		/// AdjustPositionForCellPresenter. The margin comes from TemplateDataRecordCache, or is a
		/// zero Thickness when the field has no owner.
		/// </summary>
		private void InitializeGC( )
		{
			if ( null != this._gc )
			{
				GridBagConstraint baseConstraint = this.Field.LayoutConstraint;

				int column = baseConstraint.Column;
				int row = baseConstraint.Row;
				int rowSpan = baseConstraint.RowSpan;
				int columnSpan = baseConstraint.ColumnSpan;
				FieldLayout fl = this.Field.Owner;
				Thickness margin = ( fl == null )
					? new Thickness( )
					: fl.TemplateDataRecordCache.GetCellPresenterMargin( this.Field );

				AdjustPositionForCellPresenter( this.Field.CellContentAlignmentResolved, this.IsLabel, ref column, ref row, ref rowSpan, ref columnSpan, ref margin );

				this._gc.Column = column;
				this._gc.Row = row;
				this._gc.RowSpan = rowSpan;
				this._gc.ColumnSpan = columnSpan;
				this._gc.Margin = margin;
				this._gc.ColumnWeight = baseConstraint.ColumnWeight;
				this._gc.RowWeight = baseConstraint.RowWeight;
				this._gc.HorizontalAlignment = baseConstraint.HorizontalAlignment;
				this._gc.VerticalAlignment = baseConstraint.VerticalAlignment;
			}
		}
		#endregion // InitializeGC

		#endregion // Methods

		#region Base class overrides

		/// <summary>
		/// Sealed, so derived items cannot bypass the version check before the cached value is
		/// read.
		/// </summary>
		public sealed override double GetSize( LayoutItemSize size )
		{
			this.VerifyVersion( );
			return this._sizes[(int)size];
		}

		protected override Visibility GetVisibility( )
		{
			// Brings the cached visibility up to date before returning it, including the Hidden or
			// Collapsed state set for ValueOnly and LabelOnly.
			this.VerifyVersion( );
			return this._visibility;
		}

		/// <summary>
		/// Stores the new height and records it in the field's ExplicitResizeInfo. With
		/// SyncCellLabelHeight both LabelHeight and CellHeight get the value, so the pair stays
		/// equal. Otherwise a label writes only LabelHeight and a cell writes only CellHeight.
		/// </summary>
		protected override void SetPreferredHeight(double value)
		{
			this._sizes [(int)LayoutItemSize.PreferredHeight] = value;

			bool syncHeight = this.Field.SyncCellLabelHeight;
			if ( this.IsLabel || syncHeight )
				this.Field.ExplicitResizeInfo.LabelHeight = value;

			if ( false == this.IsLabel || syncHeight )
				this.Field.ExplicitResizeInfo.CellHeight = value;

			this.OnHeightChanged( );
		}

		/// <summary>
		/// Width counterpart of SetPreferredHeight, driven by SyncCellLabelWidth.
		/// </summary>
		protected override void SetPreferredWidth(double value)
		{
			this._sizes[(int)LayoutItemSize.PreferredWidth] = value;

			bool syncWidth = this.Field.SyncCellLabelWidth;
			if ( this.IsLabel || syncWidth )
				this.Field.ExplicitResizeInfo.LabelWidth = value;

			if ( false == this.IsLabel || syncWidth )
				this.Field.ExplicitResizeInfo.CellWidth = value;

			this.OnWidthChanged( );
		}

		#endregion // Base class overrides
		#region IGridBagConstraint Members

		/// <summary>
		/// Each member reads through CellPresenterConstraint, so every read also runs the version
		/// check.
		/// </summary>
		int IGridBagConstraint.Column
		{
			get { return this.CellPresenterConstraint.Column; }
		}

		int IGridBagConstraint.ColumnSpan
		{
			get { return this.CellPresenterConstraint.ColumnSpan; }
		}

		float IGridBagConstraint.ColumnWeight
		{
			get { return this.CellPresenterConstraint.ColumnWeight; }
		}

		HorizontalAlignment IGridBagConstraint.HorizontalAlignment
		{
			get { return this.CellPresenterConstraint.HorizontalAlignment; }
		}

		Thickness IGridBagConstraint.Margin
		{
			get { return this.CellPresenterConstraint.Margin; }
		}

		int IGridBagConstraint.Row
		{
			get { return this.CellPresenterConstraint.Row; }
		}

		int IGridBagConstraint.RowSpan
		{
			get { return this.CellPresenterConstraint.RowSpan; }
		}

		float IGridBagConstraint.RowWeight
		{
			get { return this.CellPresenterConstraint.RowWeight; }
		}

		VerticalAlignment IGridBagConstraint.VerticalAlignment
		{
			get { return this.CellPresenterConstraint.VerticalAlignment; }
		}

		#endregion
    }
	#endregion // FieldLayoutItem

	#region CellLayoutItem
	/// <summary>
	/// A wrapper layoutitem to be used for a cell in a virtualizing datarecord panel.
	/// </summary>
	internal class CellLayoutItem : FieldLayoutItemBase, ICellPanelLayoutItem, IWrapperLayoutItem
	{
		#region Member Variables

		/// <summary>
		/// Set through ICellPanelLayoutItem.CurrentPanel. GetSize asks this panel for a measured
		/// preferred height when no explicit height is stored.
		/// </summary>
		private VirtualizingDataRecordCellPanel _currentPanel;
		private FieldLayoutItemBase _layoutItem;
		/// <summary>
		/// Per-wrapper overrides of the preferred extents. A null value means the inner item's
		/// value is used.
		/// </summary>
		private double? _preferredWidth;
		private double? _preferredHeight;
		/// <summary>
		/// When true, FixedLocation reports Scrollable whatever the field's setting.
		/// FieldRectsLayoutContainer then applies the scrollable offset to this item.
		/// </summary>
		private bool _forceUnfixed;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// The label or cell flag is taken from the wrapped item, so the wrapper describes the same
		/// part of the same field.
		/// </summary>
		internal CellLayoutItem( FieldLayoutItemBase layoutItem )
			: base( layoutItem.Field, layoutItem.IsLabel )
		{
			this._layoutItem = layoutItem;
		}

		#endregion // Constructor

		#region Base class overrides

		#region FixedLocation
		public override FixedFieldLocation FixedLocation
		{
			get
			{
				if ( this._forceUnfixed )
					return FixedFieldLocation.Scrollable;

				return base.FixedLocation;
			}
		} 
		#endregion // FixedLocation

		#region GetVisibility
		/// <summary>
		/// Visibility always comes from the wrapped item.
		/// </summary>
		protected override Visibility GetVisibility()
		{
			return ((ILayoutItem)this._layoutItem).Visibility;
		}
		#endregion // GetVisibility

		#region GetSize
		/// <summary>
		/// For PreferredHeight the sources are checked in order: the stored explicit height, then
		/// the current panel's TryGetPreferredExtent, then the inner item. PreferredWidth has no
		/// panel step. Every other size comes from the inner item.
		/// </summary>
		public override double GetSize(LayoutItemSize size)
		{
			double preferredExtent;

			switch ( size )
			{
				case LayoutItemSize.PreferredWidth:
					if ( this._preferredWidth.HasValue )
						return this._preferredWidth.Value;
					break;
				case LayoutItemSize.PreferredHeight:
					if ( this._preferredHeight.HasValue )
						return this._preferredHeight.Value;

					// loosely regarding the irregular extents, even if we are using
					// 2 passes with a fixed height cached record, we'll be using 
					// hard coded values for the labels and cells so we only need to
					// obtain the actual values from the panels
					//
					if ( null != this._currentPanel && this._currentPanel.TryGetPreferredExtent( this, this.IsLabel == false, false, out preferredExtent ) )
						return preferredExtent;
					break;

			}

			return this._layoutItem.GetSize( size );
		}
		#endregion // GetSize

		#region PreferredHeight
		/// <summary>
		/// The height is kept on this wrapper only in a vertical layout whose
		/// DataRecordSizingModeResolved is a variable-height mode. In that case the inner item and
		/// its field are left untouched. In every other case, including a null owner, the value
		/// goes to the inner item.
		/// </summary>
		protected override void SetPreferredHeight(double value)
		{
			FieldLayout fl = this.Field.Owner;

			// don't set the part data in the grid and don't update the associated field
			// unless we are in a variable height cached record and layout
			//
			if ( null == fl
				|| fl.IsHorizontal
				|| false == GridUtilities.IsVariableHeightRecordMode( fl.DataRecordSizingModeResolved ) )
			{
				this._layoutItem.PreferredHeight = value;
			}
			else
			{
				this._preferredHeight = value;
				this.OnHeightChanged( );
			}
		}
		#endregion // PreferredHeight

		#region PreferredWidth
		/// <summary>
		/// Mirror of SetPreferredHeight. The width is kept locally only in a horizontal layout with
		/// a variable-height sizing mode.
		/// </summary>
		protected override void SetPreferredWidth(double value)
		{
			FieldLayout fl = this.Field.Owner;

			// don't set the part data in the grid and don't update the associated field
			// unless we are in a variable height cached record and layout
			//
			if ( null == fl
				|| false == fl.IsHorizontal
				|| false == GridUtilities.IsVariableHeightRecordMode( fl.DataRecordSizingModeResolved ) )
			{
				this._layoutItem.PreferredWidth = value;
			}
			else
			{
				this._preferredWidth = value;
				this.OnWidthChanged( );
			}
		}
		#endregion // PreferredWidth

		#endregion // Base class overrides

		#region ICellPanelLayoutItem Members
		/// <summary>
		/// Assigned from outside. A null value makes GetSize skip the panel lookup.
		/// </summary>
		VirtualizingDataRecordCellPanel ICellPanelLayoutItem.CurrentPanel
		{
			get { return this._currentPanel; }
			set { this._currentPanel = value; }
		}

		#endregion

        #region Properties

        #region ForceUnfixed

        internal bool ForceUnfixed
        {
        		get{ return _forceUnfixed; }
        		set{ _forceUnfixed = value; }
        }

        #endregion //ForceUnfixed

        #region InnerLayoutItem
        internal FieldLayoutItemBase InnerLayoutItem
        {
        	get{ return _layoutItem; }
        }
        #endregion //InnerLayoutItem
        #endregion //Properties

        #region Methods

        #region InitializeFrom
        /// <summary>
        /// Copies only the two explicit extents. The inner item, the current panel and ForceUnfixed
        /// keep their own values, and no change notification is raised.
        /// </summary>
        internal void InitializeFrom( CellLayoutItem srcItem )
        {
            _preferredHeight = srcItem._preferredHeight;
            _preferredWidth = srcItem._preferredWidth;
        }
        #endregion //InitializeFrom
        #endregion //Methods

		#region IWrapperLayoutItem Members

		ILayoutItem IWrapperLayoutItem.InnerLayoutItem
		{
			get { return this._layoutItem; }
		}

		#region ExplicitWidth
		/// <summary>
		/// A change notification is raised only when the value actually differs. object.Equals on
		/// the boxed nullables treats two nulls as equal and compares values otherwise.
		/// </summary>
		double? IWrapperLayoutItem.ExplicitWidth
		{
			get { return this._preferredWidth; }
			set
			{
				if ( false == object.Equals( this._preferredWidth, value ) )
				{
					this._preferredWidth = value;
					this.OnWidthChanged( );
				}
			}
		}
		#endregion // ExplicitWidth

		#region ExplicitHeight
		double? IWrapperLayoutItem.ExplicitHeight
		{
			get { return this._preferredHeight; }
			set
			{
				if ( false == object.Equals( this._preferredHeight, value ) )
				{
					this._preferredHeight = value;
					this.OnHeightChanged( );
				}
			}
		}
		#endregion // ExplicitHeight

		#endregion
    }       
	#endregion // CellLayoutItem

	#region GridDefinitionLayoutItem
	/// <summary>
	/// Placeholder item for a grid row or column definition, so its size limits, absolute size and
	/// star weight take part in the grid-bag layout. It always reports Hidden visibility.
	/// </summary>
	internal class GridDefinitionLayoutItem : LayoutItem, IGridBagConstraint
	{
		#region Member Variables

		/// <summary>
		/// Holds the definition itself. GetSize reads its current MinWidth, MaxWidth, MinHeight or
		/// MaxHeight on each call, while the weight and preferred extent are captured once in the
		/// constructor.
		/// </summary>
		private DefinitionBase _rowCol;
		private int _originX;
		private int _originY;
		private float _weightX;
		private float _weightY;
		private int _span;
		private double _preferredX;
		private double _preferredY;

		#endregion // Member Variables

		#region Constructor
		internal GridDefinitionLayoutItem( RowDefinition row, int originY, bool usingCellPresenters )
			: this( row, 0, originY, usingCellPresenters )
		{
		}
		internal GridDefinitionLayoutItem( ColumnDefinition col, int originX, bool usingCellPresenters ) 
			: this( col, originX, 0, usingCellPresenters )
		{
		}
		/// <summary>
		/// For example, column index 3 with cell presenters gives Column 6 and span 2, matching the
		/// doubled field coordinates. A Star width of 2 gives weight 2 and preferred 0. An absolute
		/// width of 50 gives weight 0 and preferred 50. Auto gives 0 for both. A row item always
		/// has column 0, and a column item always has row 0.
		/// </summary>
		private GridDefinitionLayoutItem( DefinitionBase rowCol, int originX, int originY, bool usingCellPresenters )
		{
			if ( usingCellPresenters )
			{
				originX *= FieldLayoutItem.CellPresenterFactor;
				originY *= FieldLayoutItem.CellPresenterFactor;
			}

			this._rowCol = rowCol;

			RowDefinition row = rowCol as RowDefinition;
			ColumnDefinition col = rowCol as ColumnDefinition;
			this._originX = originX;
			this._originY = originY;
			this._span = usingCellPresenters ? FieldLayoutItem.CellPresenterFactor : 1;
			if (null != col)
			{
				this._weightX = col.Width.IsStar ? (float)col.Width.Value : 0f;
				this._preferredX = col.Width.IsAbsolute ? col.Width.Value : 0;
			}
			else
			{
				this._weightY = row.Height.IsStar ? (float)row.Height.Value : 0f;
				this._preferredY = row.Height.IsAbsolute ? row.Height.Value : 0;
			}
		}
		#endregion // Constructor

		#region Properties

		#region PreferredWidth
		public override double PreferredWidth
		{
			get { return this._preferredX ; }
			set { this._preferredX = value; }
		} 
		#endregion // PreferredWidth

		#region PreferredHeight
		public override double PreferredHeight
		{
			get { return this._preferredY; }
			set { this._preferredY = value; }
		} 
		#endregion // PreferredHeight

		#endregion // Properties

		#region Methods

		#region IsItemNeeded

		/// <summary>
		/// Returns false only for an Auto row with MinHeight 0 and an unbounded MaxHeight, since
		/// such a row adds no constraint.
		/// </summary>
		internal static bool IsItemNeeded( RowDefinition row )
		{
			return false == row.Height.IsAuto
				|| row.MinHeight != 0
				|| false == double.IsPositiveInfinity( row.MaxHeight );
		}

		/// <summary>
		/// Column counterpart of the row overload, using Width, MinWidth and MaxWidth.
		/// </summary>
		internal static bool IsItemNeeded( ColumnDefinition col )
		{
			return false == col.Width.IsAuto
				|| col.MinWidth != 0
				|| false == double.IsPositiveInfinity( col.MaxWidth );
		}

		#endregion // IsItemNeeded
	
		#endregion // Methods

		#region Base class overrides
		#region GetSize
		/// <summary>
		/// The axis the definition does not represent reports min 0 and max infinity, so it never
		/// limits that direction. Any other size value returns 0.
		/// </summary>
		public override double GetSize(LayoutItemSize size)
		{
			RowDefinition row = this._rowCol as RowDefinition;
			ColumnDefinition col = this._rowCol as ColumnDefinition;

			switch (size)
			{
				case LayoutItemSize.MinWidth:
					if (null == col)
						return 0;
					return col.MinWidth;
				case LayoutItemSize.MaxWidth:
					if (null == col)
						return double.PositiveInfinity;
					return col.MaxWidth;
				case LayoutItemSize.PreferredWidth:
					return this.PreferredWidth;
				case LayoutItemSize.MinHeight:
					if (null == row)
						return 0;
					return row.MinHeight;
				case LayoutItemSize.MaxHeight:
					if (null == row)
						return double.PositiveInfinity;
					return row.MaxHeight;
				case LayoutItemSize.PreferredHeight:
					return this.PreferredHeight;
				default:
					return 0;
			}
		} 
		#endregion // GetSize

		#region GetVisibility
		/// <summary>
		/// A definition placeholder is never Visible or Collapsed.
		/// </summary>
		protected override Visibility GetVisibility()
		{ 
			return Visibility.Hidden; 
		}
		#endregion // GetVisibility
		#endregion // Base class overrides

		#region IGridBagConstraint Members

		int IGridBagConstraint.Column
		{
			get { return this._originX; }
		}

		int IGridBagConstraint.ColumnSpan
		{
			get { return this._span; }
		}

		float IGridBagConstraint.ColumnWeight
		{
			get { return this._weightX; }
		}

		HorizontalAlignment IGridBagConstraint.HorizontalAlignment
		{
			get { return HorizontalAlignment.Left; }
		}

		/// <summary>
		/// A single shared zero margin, returned by every instance.
		/// </summary>
		static readonly Thickness EmptyThickness = new Thickness();
		Thickness IGridBagConstraint.Margin
		{
			get { return EmptyThickness; }
		}

		int IGridBagConstraint.Row
		{
			get { return this._originY; }
		}

		int IGridBagConstraint.RowSpan
		{
			get { return this._span; }
		}

		float IGridBagConstraint.RowWeight
		{
			get { return this._weightY; }
		}

		VerticalAlignment IGridBagConstraint.VerticalAlignment
		{
			get { return VerticalAlignment.Top; }
		}

		#endregion
	}
	#endregion // GridDefinitionLayoutItem

	#region ItemLayoutInfoLayoutItem
	/// <summary>
	/// Takes its row, column and spans from an ItemLayoutInfo and its weights and alignments from a
	/// field constraint. This lets a field be placed at an explicit position while keeping its
	/// other layout settings.
	/// </summary>
	internal class ItemLayoutInfoLayoutItem : CellLayoutItem, IGridBagConstraint
	{
		#region Member Variables

		private ItemLayoutInfo _layoutInfo;
		private IGridBagConstraint _fieldConstraint;
		private Thickness? _margin;

		#endregion // Member Variables

		#region Constructors
		internal ItemLayoutInfoLayoutItem( FieldLayoutItemBase layoutItem, IGridBagConstraint baseConstaint, ItemLayoutInfo layoutInfo ) 
			: base ( layoutItem )
		{
			GridUtilities.ValidateNotNull( layoutInfo );
			// The cell presenter adjustments below are applied to the result of Clone, not to the
			// layoutInfo argument.
			this._layoutInfo = layoutInfo.Clone( );

			FieldLayout fl = this.Field.Owner;

			// We need to prepopulate the _layoutInfo with margins that account for the cell presenter.
			//
			if ( null != fl && fl.UseCellPresenters )
			{
				int row = this._layoutInfo.Row;
				int column = this._layoutInfo.Column;
				int rowSpan = this._layoutInfo.RowSpan;
				int columnSpan = this._layoutInfo.ColumnSpan;
				Thickness margin = fl.TemplateDataRecordCache.GetCellPresenterMargin( this.Field );

				FieldLayoutItem.AdjustPositionForCellPresenter( this.Field.CellContentAlignmentResolved, this.IsLabel, ref column, ref row, ref rowSpan, ref columnSpan, ref margin );
				this._layoutInfo.Row = row;
				this._layoutInfo.RowSpan = rowSpan;
				this._layoutInfo.Column = column;
				this._layoutInfo.ColumnSpan = columnSpan;
				this._margin = margin;
			}

			// When no constraint is passed, the field's own LayoutConstraint supplies the weights,
			// alignments and fallback margin.
			this._fieldConstraint = baseConstaint != null
				? baseConstaint
				: layoutItem.Field.LayoutConstraint;
		}
		#endregion // Constructors

		#region IGridBagConstraint Members

		int IGridBagConstraint.Column
		{
			get { return this._layoutInfo.Column; }
		}

		int IGridBagConstraint.ColumnSpan
		{
			get { return this._layoutInfo.ColumnSpan; }
		}

		float IGridBagConstraint.ColumnWeight
		{
			get { return this._fieldConstraint.ColumnWeight; }
		}

		HorizontalAlignment IGridBagConstraint.HorizontalAlignment
		{
			get { return this._fieldConstraint.HorizontalAlignment; }
		}

		Thickness IGridBagConstraint.Margin
		{
			// The adjusted cell presenter margin takes precedence. Otherwise the margin comes from
			// the field constraint.
			get { return this._margin ?? this._fieldConstraint.Margin; }
		}

		int IGridBagConstraint.Row
		{
			get { return this._layoutInfo.Row; }
		}

		int IGridBagConstraint.RowSpan
		{
			get { return this._layoutInfo.RowSpan; }
		}

		float IGridBagConstraint.RowWeight
		{
			get { return this._fieldConstraint.RowWeight; }
		}

		VerticalAlignment IGridBagConstraint.VerticalAlignment
		{
			get { return this._fieldConstraint.VerticalAlignment; }
		}

		#endregion
    }
	#endregion // ItemLayoutInfoLayoutItem

	#region WrapperLayoutItem
	/// <summary>
	/// Generic wrapper that can override the preferred width and height of another layout item and
	/// passes every other query to it. Unlike CellLayoutItem, changing an explicit extent here
	/// raises no change notification.
	/// </summary>
	internal class WrapperLayoutItem : LayoutItem, IWrapperLayoutItem
	{
		#region Member Variables

		private LayoutItem _layoutItem;
		private double? _preferredWidth;
		private double? _preferredHeight;

		#endregion // Member Variables

		#region Constructor

		internal WrapperLayoutItem( LayoutItem layoutItem )
		{
			GridUtilities.ValidateNotNull( layoutItem );

			this._layoutItem = layoutItem;
		}

		#endregion // Constructor

		#region Base class overrides

		#region PreferredHeight
		/// <summary>
		/// The getter goes through GetSize, so it returns the inner item's preferred height until
		/// an override is set.
		/// </summary>
		public override double PreferredHeight
		{
			get
			{
				return this.GetSize( LayoutItemSize.PreferredHeight );
			}
			// Always sets an override. It cannot be cleared back to null through this setter, only
			// through IWrapperLayoutItem.ExplicitHeight.
			set
			{
				this._preferredHeight = value;
			}
		}
		#endregion // PreferredHeight

		#region PreferredWidth
		public override double PreferredWidth
		{
			get
			{
				return this.GetSize( LayoutItemSize.PreferredWidth );
			}
			set
			{
				this._preferredWidth = value;
			}
		} 
		#endregion // PreferredWidth

		#region GetSize
		public override double GetSize(LayoutItemSize size)
		{
			switch ( size )
			{
				case LayoutItemSize.PreferredWidth:
					if ( this._preferredWidth != null )
						return this._preferredWidth.Value;
					break;
				case LayoutItemSize.PreferredHeight:
					if ( this._preferredHeight != null )
						return this._preferredHeight.Value;
					break;
			}

			return this._layoutItem.GetSize( size );
		}
		#endregion // GetSize

		#region GetVisibility
		protected override Visibility GetVisibility()
		{
			return ((ILayoutItem)this._layoutItem).Visibility;
		}
		#endregion // GetVisibility

		#endregion // Base class overrides

		#region Properties

		#region BaseItem
		public LayoutItem BaseItem
		{
			get { return this._layoutItem; }
		}
		#endregion // BaseItem

		#endregion // Properties

		#region IWrapperLayoutItem Members

		ILayoutItem IWrapperLayoutItem.InnerLayoutItem
		{
			get { return this._layoutItem; }
		}

		#region ExplicitWidth
		double? IWrapperLayoutItem.ExplicitWidth
		{
			get { return this._preferredWidth; }
			set
			{
				if ( false == object.Equals( this._preferredWidth, value ) )
				{
					this._preferredWidth = value;
				}
			}
		} 
		#endregion // ExplicitWidth

		#region ExplicitHeight
		double? IWrapperLayoutItem.ExplicitHeight
		{
			get { return this._preferredHeight; }
			set
			{
				if ( false == object.Equals( this._preferredHeight, value ) )
				{
					this._preferredHeight = value;
				}
			}
		}
		#endregion // ExplicitHeight

		#endregion
	}
	#endregion // WrapperLayoutItem

    #region CalcSizeLayoutContainer
	/// <summary>
	/// Container used when only sizes are needed. The bounds are the Rect passed as the context,
	/// and positions are ignored. The context must be a boxed Rect, or the unboxing cast throws.
	/// </summary>
	internal class CalcSizeLayoutContainer : ILayoutContainer
	{
		#region Constructor
		private CalcSizeLayoutContainer()
		{
		} 
		#endregion // Constructor

		#region Methods

		Rect ILayoutContainer.GetBounds( object containerContext )
		{
			Rect rect = (Rect)containerContext;
			return rect;
		}

		void ILayoutContainer.PositionItem( ILayoutItem item, Rect rect, object containerContext )
		{
		}

		#endregion

		/// <summary>
		/// Shared stateless instance. The private constructor prevents any other instances.
		/// </summary>
		internal static readonly ILayoutContainer Instance = new CalcSizeLayoutContainer( );
	} 
	#endregion // CalcSizeLayoutContainer

	#region FieldRectsLayoutContainer
	/// <summary>
	/// Collects the final rect of each field item, shifted by the offset for that item's fixed
	/// location. Call Reset before each layout pass so that stale rects and old offsets are
	/// dropped.
	/// </summary>
	internal class FieldRectsLayoutContainer : ILayoutContainer
	{
		#region Member Variables

		private Dictionary<ILayoutItem, Rect> _positions;
		private Vector _nearFixedFieldOffset;
		private Vector _scrollableFieldOffset;
		private Vector _farFixedFieldOffset;

		#endregion // Member Variables

		#region Constructor
		internal FieldRectsLayoutContainer( )
		{
			this._positions = new Dictionary<ILayoutItem, Rect>( );
		}
		#endregion // Constructor

		#region Methods

		#region Indexer
		/// <summary>
		/// An item that has not been positioned yields an empty Rect at (0,0) instead of throwing.
		/// </summary>
		internal Rect this[ILayoutItem item]
		{
			get
			{
				Rect rect;

				if ( false == this._positions.TryGetValue( item, out rect ) )
					rect = new Rect( );

				return rect;
			}
			set
			{
				this._positions[item] = value;
			}
		} 
		#endregion // Indexer

        #region Reset
		/// <summary>
		/// Clears every stored rect before storing the three offsets that later PositionItem calls
		/// apply.
		/// </summary>
		internal void Reset( Vector nearFixedFieldOffset, Vector scrollableFieldOffset, Vector farFixedFieldOffset )
		{
			this._positions.Clear( );
			this._nearFixedFieldOffset = nearFixedFieldOffset;
			this._scrollableFieldOffset = scrollableFieldOffset;
			this._farFixedFieldOffset = farFixedFieldOffset;
		} 
		#endregion // Reset

		#endregion // Methods

		#region ILayoutContainer Members

		Rect ILayoutContainer.GetBounds( object containerContext )
		{
			Rect rect = (Rect)containerContext;
			return rect;
		}

		/// <summary>
		/// Items that are not FieldLayoutItemBase are ignored. A FixedLocation value not listed
		/// here leaves the rect unshifted, but it is still stored. Rect is a struct, so Offset
		/// changes only this local copy before it is saved.
		/// </summary>
		void ILayoutContainer.PositionItem( ILayoutItem item, Rect rect, object containerContext )
		{
			FieldLayoutItemBase fieldItem = item as FieldLayoutItemBase;

			if ( fieldItem != null )
			{
				switch ( fieldItem.FixedLocation )
				{
					case FixedFieldLocation.FixedToNearEdge:
						rect.Offset(this._nearFixedFieldOffset);
						break;
					case FixedFieldLocation.FixedToFarEdge:
						rect.Offset(this._farFixedFieldOffset);
						break;
					case FixedFieldLocation.Scrollable:
						rect.Offset(this._scrollableFieldOffset);
						break;
				}

				this._positions[item] = rect;
			}
		}
		#endregion

	}
	#endregion // FieldRectsLayoutContainer

    #region GridBagConstraint
	/// <summary>
	/// Common base class for grid bag constraint implementations
	/// </summary>
	internal class GridBagConstraint : IGridBagConstraint
	{
		#region Constructor
		/// <summary>
		/// New constraints span one row and one column and stretch in both directions. Row, column
		/// and weights start at 0, and the margin starts at zero thickness.
		/// </summary>
		public GridBagConstraint( )
		{
			this.RowSpan = 1;
			this.ColumnSpan = 1;
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			this.VerticalAlignment = VerticalAlignment.Stretch;
		}
		#endregion // Constructor

		#region Properties

		#region Public Nonvirtual Properties

		#region Column
		public int Column
		{
			get;
			set;
		} 
		#endregion // Column

		#region ColumnSpan
		public int ColumnSpan
		{
			get;
			set;
		} 
		#endregion // ColumnSpan

		#region ColumnWeight
		public float ColumnWeight
		{
			get;
			set;
		} 
		#endregion // ColumnWeight

		#region Row
		public int Row
		{
			get;
			set;
		}
		#endregion // Row

		#region RowSpan
		public int RowSpan
		{
			get;
			set;
		}
		#endregion // RowSpan

		#region RowWeight
		public float RowWeight
		{
			get;
			set;
		}
		#endregion // RowWeight

		#region Margin
		public Thickness Margin
		{
			get;
			set;
		}
		#endregion // Margin

		#region HorizontalAlignment
		public HorizontalAlignment HorizontalAlignment
		{
			get;
			set;
		}
		#endregion // HorizontalAlignment

		#region VerticalAlignment
		public VerticalAlignment VerticalAlignment
		{
			get;
			set;
		}
		#endregion // VerticalAlignment

		#endregion // Public Nonvirtual Properties

		#endregion // Properties

		#region IGridBagConstraint Members

		int IGridBagConstraint.Column
		{
			get { return this.Column; }
		}

		int IGridBagConstraint.ColumnSpan
		{
			get { return this.ColumnSpan; }
		}

		float IGridBagConstraint.ColumnWeight
		{
			get { return this.ColumnWeight; }
		}

		HorizontalAlignment IGridBagConstraint.HorizontalAlignment
		{
			get { return this.HorizontalAlignment; }
		}

		Thickness IGridBagConstraint.Margin
		{
			get { return this.Margin; }
		}

		int IGridBagConstraint.Row
		{
			get { return this.Row; }
		}

		int IGridBagConstraint.RowSpan
		{
			get { return this.RowSpan; }
		}

		float IGridBagConstraint.RowWeight
		{
			get { return this.RowWeight; }
		}

		VerticalAlignment IGridBagConstraint.VerticalAlignment
		{
			get { return this.VerticalAlignment; }
		}

		#endregion
    }
	#endregion // GridBagConstraint
}
