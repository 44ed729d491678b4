using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Moves a field by dragging its label (started by the LabelPresenter): while the mouse moves
	/// it keeps the field whose label is under the mouse, and on a drop the two fields swap their
	/// grid positions; a label dropped on the group-by area groups by its field.
	/// </summary>
	internal class FieldDragManager
	{
		#region Member Variables

		private Field _field;
		private DataPresenterBase _dataPresenter;
		private Field _targetField;
		private GroupByArea _groupByArea;

		#endregion // Member Variables

		#region Constructor

		internal FieldDragManager(Field field, DataPresenterBase dataPresenter)
		{
			GridUtilities.ValidateNotNull(field);
			GridUtilities.ValidateNotNull(dataPresenter);

			_field = field;
			_dataPresenter = dataPresenter;
		}

		#endregion // Constructor

		#region Methods

		internal void OnMouseMove(MouseEventArgs e)
		{
			_targetField = null;
			_groupByArea = null;

			HitTestResult hit = VisualTreeHelper.HitTest(_dataPresenter, e.GetPosition(_dataPresenter));
			DependencyObject element = null != hit ? hit.VisualHit : null;

			while (null != element && !(element is LabelPresenter) && !(element is GroupByArea))
				element = VisualTreeHelper.GetParent(element);

			_groupByArea = element as GroupByArea;

			LabelPresenter label = element as LabelPresenter;
			Field field = null != label ? label.Field : null;

			if (null != field && field != _field && field.Owner == _field.Owner)
				_targetField = field;
		}

		/// <summary>
		/// Ends the drag; unless it was canceled, a label dropped on the group-by area groups by
		/// its field, and a field that may move swaps its position with the field it was dropped
		/// on, after the FieldPositionChanging event allowed it.
		/// </summary>
		internal void OnDragEnd(MouseEventArgs e, bool canceled)
		{
			Field target = _targetField;
			FieldLayout fieldLayout = _field.Owner;
			GroupByArea groupByArea = _groupByArea;

			_targetField = null;
			_groupByArea = null;

			if (!canceled && null != groupByArea)
			{
				groupByArea.OnFieldLabelDropped(_field, e.GetPosition(groupByArea));
				return;
			}

			if (canceled || null == target || null == fieldLayout || AllowFieldMoving.No == fieldLayout.AllowFieldMovingResolved)
				return;

			FieldPositionChangingEventArgs changingArgs = new FieldPositionChangingEventArgs(_field, FieldPositionChangeReason.Moved);
			_dataPresenter.RaiseFieldPositionChanging(changingArgs);

			if (changingArgs.Cancel)
				return;

			// The move is kept as the layout's drag positions (which the template generator places
			// the fields by, and clearing the position customizations drops): each field shown in
			// the cell area keeps its slot, and the two fields swap theirs.
			Dictionary<Field, ItemLayoutInfo> positions = fieldLayout._dragFieldLayoutInfo;

			if (null == positions)
				fieldLayout._dragFieldLayoutInfo = positions = new Dictionary<Field, ItemLayoutInfo>();

			foreach (Field field in fieldLayout.Fields)
			{
				Field.FieldGridPosition pos = field.GridPosition;

				if (field.IsVisibleInCellArea && !positions.ContainsKey(field))
					positions[field] = new ItemLayoutInfo(pos.Column, pos.Row, pos.ColumnSpan, pos.RowSpan);
			}

			ItemLayoutInfo from = positions[_field];
			ItemLayoutInfo to = positions[target];
			int row = from.Row, column = from.Column;

			from.Row = to.Row;
			from.Column = to.Column;
			to.Row = row;
			to.Column = column;

			fieldLayout.InvalidateGeneratedStyles(true, false);

			_dataPresenter.RaiseFieldPositionChanged(new FieldPositionChangedEventArgs(_field, FieldPositionChangeReason.Moved));
		}

		#endregion // Methods
	}
}
