/*
 * CellElementKey captures a field's resolved orientation, spans, styles, content alignment, editor
 * types and cell and label sizes, so cell elements with the same settings compare equal and hash
 * alike and can share cached capabilities. When the owning data presenter is a report control, the
 * key holds the field itself instead, and equality and hashing go by that field's identity. All
 * values and the hash are read once in the constructor, so later changes to the field do not alter
 * an existing key.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Class used as a cache key for common capabilities that are exposed by UIElement classes that can be
	/// shared by multiple cell elements.
	/// </summary>
	internal class CellElementKey : IEquatable<CellElementKey>
	{
		#region Member Variables

		private bool _isExpandable;
		private bool _isVertical;
		private Style _cellPresenterStyle;
		private Style _cellValuePresenterStyle;
		private Style _editorStyle;
		private CellContentAlignment _cellContentAlignment;
		private Type _editAsType;
		private Type _editorType;
		private bool _isPrinting;
		private Field _field;
		private double _cellHeight;
		private double _cellWidth;
		private double _labelHeight;
		private double _labelWidth;
		private int _columnSpan;
		private int _rowSpan;
		/// <summary>
		/// Computed once in the constructor; it stays 0 in printing mode, where GetHashCode uses
		/// the field's hash instead.
		/// </summary>
		private int _hashCode;

		#endregion //Member Variables

		#region Constructor

		internal CellElementKey(Field field)
		{
			Field.FieldGridPosition field_gridPosition = field.GridPosition;
			FieldLayout fieldLayout = field.Owner;

			// A field with no owning layout is treated as vertical.
			_isVertical = fieldLayout == null || fieldLayout.IsHorizontal == false;
			_columnSpan = field_gridPosition.ColumnSpan;
			_rowSpan = field_gridPosition.RowSpan;
			_isExpandable = field.IsExpandableResolved;
			_cellPresenterStyle = field.CellPresenterStyleResolved;
			_cellValuePresenterStyle = field.CellValuePresenterStyleResolved;
			_editorStyle = field.EditorStyleResolved;
			_cellContentAlignment = field.CellContentAlignmentResolved;
			_editAsType = field.EditAsTypeResolved;
			_editorType = field.EditorTypeResolved;
			_cellHeight = field.GetCellHeightResolvedHelper(false);
			_cellWidth = field.GetCellWidthResolvedHelper(false);
			_labelHeight = field.GetLabelHeightResolvedHelper(false, false);
			_labelWidth = field.GetLabelWidthResolvedHelper(false, false);

			_isPrinting = fieldLayout != null && fieldLayout.DataPresenter != null && fieldLayout.DataPresenter.IsReportControl;

			if ( _isPrinting )
			{
				// Only printing keys keep a reference to the field, so each printed field gets its
				// own key.
				_field = field;
			}
			else
			{
				// The hash is a sum of contributions; for example, an expandable field with no
				// styles or editor types, alignment value 0, ColumnSpan 1, RowSpan 1 and all sizes
				// NaN gets 1 + 0 + 1 + 1 = 3.
				if (_isExpandable)
					_hashCode = 1;

				if (_cellPresenterStyle != null)
					_hashCode += _cellPresenterStyle.GetHashCode() / 20;

				if (_cellValuePresenterStyle != null)
					_hashCode += _cellValuePresenterStyle.GetHashCode() / 20;

				if (_editorStyle != null)
					_hashCode += _editorStyle.GetHashCode() / 20;

				_hashCode += (int)_cellContentAlignment + _columnSpan + _rowSpan;

				if (_editAsType != null)
					_hashCode += _editAsType.GetHashCode() / 20;

				if (_editorType != null)
					_hashCode += _editorType.GetHashCode() / 20;

				// Include cell dimensions and label dimensions
				if (!double.IsNaN(_cellHeight))
					_hashCode += _cellHeight.GetHashCode() / 10;
				// NaN sizes add nothing here, while Equals uses double.Equals, which treats NaN as
				// equal to NaN, so two keys with unset sizes still match.
				if (!double.IsNaN(_cellWidth))
					_hashCode += _cellWidth.GetHashCode() / 10;
				if (!double.IsNaN(_labelHeight))
					_hashCode += _labelHeight.GetHashCode() / 10;
				if (!double.IsNaN(_labelWidth))
					_hashCode += _labelWidth.GetHashCode() / 10;
			}
		}

		#endregion //Constructor

		#region Base class overrides

		#region Equals

		public override bool Equals(object obj)
		{
			// Any object that is not a CellElementKey becomes null here, and Equals(null) returns
			// false.
			CellElementKey key = obj as CellElementKey;
			return this.Equals(key);
		}

		#endregion //Equals	
    
		#region GetHashCode
		public override int GetHashCode()
		{
			if ( _isPrinting )
				return _field.GetHashCode();

			return _hashCode;
		}
		#endregion //GetHashCode	
    
		#endregion //Base class overrides

		#region Equality Tester
		public bool Equals(CellElementKey key)
		{
			if (key == null)
				return false;

			if (_isPrinting)
				return _field == key._field;

			// _isVertical is compared but not hashed, which keeps the contract because equal keys
			// still yield equal hashes.
			return _isVertical == key._isVertical &&
				_isExpandable == key._isExpandable &&
				_cellPresenterStyle == key._cellPresenterStyle &&
				_cellValuePresenterStyle == key._cellValuePresenterStyle &&
				_editorStyle == key._editorStyle &&
				_cellContentAlignment == key._cellContentAlignment &&
				_editAsType == key._editAsType &&
				_editorType == key._editorType &&
				_columnSpan == key._columnSpan &&
				_rowSpan == key._rowSpan &&
				_cellHeight.Equals(key._cellHeight) &&
				_cellWidth.Equals(key._cellWidth) &&
				_labelHeight.Equals(key._labelHeight) &&
				_labelWidth.Equals(key._labelWidth);
		}
		#endregion //Equality Tester
	}
}
