using Infragistics.Windows.Layout;

namespace Infragistics.Windows.DataPresenter
{
	// The rest of Field: what the later release's pieces (006's DataPresenterBase, LayoutInfo and
	// grid layout items) read from a field - where it is fixed, and what its layout items take
	// from it.
	public partial class Field
	{
		#region Member Variables

		// Scrollable (0) until a location is set, so a field starts unfixed.
		private FixedFieldLocation _fixedLocation;

		#endregion //Member Variables

		#region Properties

		#region FixedLocation

		/// <summary>
		/// Returns or sets the area the field is fixed in, or Scrollable when it is not fixed. Set,
		/// the owner's templates are generated again with the field in its area.
		/// </summary>
		public FixedFieldLocation FixedLocation
		{
			get { return this._fixedLocation; }
			set
			{
				if ( value == this._fixedLocation )
					return;

				this.SetFixedLocation( value );

				if ( null != this._owner )
					this._owner.InvalidateGeneratedStyles( true, false );
			}
		}

		#endregion //FixedLocation

		#region FilterOperatorVisibilityResolved

		/// <summary>
		/// Whether the filter cell shows its operator drop-down: the field's settings, then the
		/// layout's, then the presenter's; Enabled when none says.
		/// </summary>
		internal FilterOperatorVisibility FilterOperatorVisibilityResolved
		{
			get
			{
				FilterOperatorVisibility? visibility = null;

				if ( null != this._settings )
					visibility = this._settings.FilterOperatorVisibility;

				FieldLayout fieldLayout = this.Owner;

				if ( null == visibility && null != fieldLayout && fieldLayout.HasFieldSettings )
					visibility = fieldLayout.FieldSettings.FilterOperatorVisibility;

				DataPresenterBase dataPresenter = null != fieldLayout ? fieldLayout.DataPresenter : null;

				if ( null == visibility && null != dataPresenter && dataPresenter.HasFieldSettings )
					visibility = dataPresenter.FieldSettings.FilterOperatorVisibility;

				return visibility ?? FilterOperatorVisibility.Enabled;
			}
		}

		#endregion //FilterOperatorVisibilityResolved

		#region LayoutConstraint

		/// <summary>
		/// A new constraint at the position and spans the template generator gave the field (see
		/// GridPosition). Callers copy from it and never change it.
		/// </summary>
		internal GridBagConstraint LayoutConstraint
		{
			get
			{
				GridBagConstraint constraint = new GridBagConstraint( );

				constraint.Column = this._cellPosition.Column;
				constraint.Row = this._cellPosition.Row;
				constraint.ColumnSpan = this._cellPosition.ColumnSpan;
				constraint.RowSpan = this._cellPosition.RowSpan;

				return constraint;
			}
		}

		#endregion //LayoutConstraint

		#region LayoutItemVersion

		/// <summary>
		/// Moves when the owner layout's version moves (its templates, and with them the field's
		/// grid position and sizes, are generated again) or the field's own version is bumped, so
		/// the layout items built for the field know to rebuild. Both versions only grow, so their
		/// sum changes whenever either does.
		/// </summary>
		internal int LayoutItemVersion
		{
			get
			{
				int version = this.InternalVersion;

				if ( null != this._owner )
					version += this._owner.InternalVersion;

				return version;
			}
		}

		#endregion //LayoutItemVersion

		#region SyncCellLabelHeight

		/// <summary>
		/// True when the label sits beside the value in one cell presenter, so the two share one
		/// height and resizing either resizes both.
		/// </summary>
		internal bool SyncCellLabelHeight
		{
			get { return this.IsCellLabelSizeShared( false ); }
		}

		#endregion //SyncCellLabelHeight

		#region SyncCellLabelWidth

		/// <summary>
		/// True when the label sits above or below the value in one cell presenter, so the two share
		/// one width and resizing either resizes both.
		/// </summary>
		internal bool SyncCellLabelWidth
		{
			get { return this.IsCellLabelSizeShared( true ); }
		}

		#endregion //SyncCellLabelWidth

		#endregion //Properties

		#region Methods

		#region IsFixedLocationAllowed

		/// <summary>
		/// Unfixing is always allowed. A field can be fixed only while it belongs to a layout and
		/// has a place in its cell area, since only such fields get a layout item that carries a
		/// fixed location (see LayoutInfo.Create), and only at an edge that the AllowFieldFixing of
		/// the layout's settings, else of the presenter's, allows (both edges when neither says).
		/// </summary>
		internal bool IsFixedLocationAllowed( FixedFieldLocation location )
		{
			if ( FixedFieldLocation.Scrollable == location )
				return true;

			FieldLayout fieldLayout = this._owner;

			if ( null == fieldLayout || false == this.IsVisibleInCellArea )
				return false;

			AllowFieldFixing allow = fieldLayout.HasSettings ? fieldLayout.Settings.AllowFieldFixing : AllowFieldFixing.Default;
			DataPresenterBase dataPresenter = fieldLayout.DataPresenter;

			if ( AllowFieldFixing.Default == allow && null != dataPresenter && dataPresenter.HasFieldLayoutSettings )
				allow = dataPresenter.FieldLayoutSettings.AllowFieldFixing;

			switch ( allow )
			{
				case AllowFieldFixing.No:
					return false;
				case AllowFieldFixing.Near:
					return FixedFieldLocation.FixedToNearEdge == location;
				case AllowFieldFixing.Far:
					return FixedFieldLocation.FixedToFarEdge == location;
				default:
					return true;
			}
		}

		#endregion //IsFixedLocationAllowed

		#region IsCellLabelSizeShared

		// The same rule as FieldLayout.CalculateCellLabelSize: label and value share a size only
		// within one cell presenter of the record area - the width when they are stacked, the
		// height when they are side by side.
		private bool IsCellLabelSizeShared( bool width )
		{
			FieldLayout fieldLayout = this._owner;

			if ( null == fieldLayout || false == fieldLayout.UseCellPresenters || fieldLayout.HasSeparateHeader )
				return false;

			switch ( this.CellContentAlignmentResolved )
			{
				case CellContentAlignment.LabelAboveValueAlignLeft:
				case CellContentAlignment.LabelAboveValueAlignCenter:
				case CellContentAlignment.LabelAboveValueAlignRight:
				case CellContentAlignment.LabelAboveValueStretch:
				case CellContentAlignment.LabelBelowValueAlignLeft:
				case CellContentAlignment.LabelBelowValueAlignCenter:
				case CellContentAlignment.LabelBelowValueAlignRight:
				case CellContentAlignment.LabelBelowValueStretch:
					return width;
				case CellContentAlignment.LabelLeftOfValueAlignTop:
				case CellContentAlignment.LabelLeftOfValueAlignMiddle:
				case CellContentAlignment.LabelLeftOfValueAlignBottom:
				case CellContentAlignment.LabelLeftOfValueStretch:
				case CellContentAlignment.LabelRightOfValueAlignTop:
				case CellContentAlignment.LabelRightOfValueAlignMiddle:
				case CellContentAlignment.LabelRightOfValueAlignBottom:
				case CellContentAlignment.LabelRightOfValueStretch:
					return false == width;
			}

			return false;
		}

		#endregion //IsCellLabelSizeShared

		#region SetFixedLocation

		/// <summary>
		/// Moves the field to the specified area. The commands check IsFixedLocationAllowed first
		/// (the FixedLocation setter, for code and XAML, does not); the callers invalidate the
		/// owner's generated styles afterwards.
		/// </summary>
		internal void SetFixedLocation( FixedFieldLocation location )
		{
			this._fixedLocation = location;
		}

		#endregion //SetFixedLocation

		#endregion //Methods
	}
}
