using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region LabelPresenter Class

	/// <summary>
	/// Displays the label of a <see cref="Field"/>, in a header or inside a cell. A click on it performs
	/// the field's label click action (sorting or selecting the field).
	/// </summary>
	public class LabelPresenter : DataItemPresenter
	{
		private Point _mouseDownPoint;

		#region Constructor

		static LabelPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelPresenter), new FrameworkPropertyMetadata(typeof(LabelPresenter)));
		}

		#endregion //Constructor

		#region Properties

		internal override bool IsLabel
		{
			get { return true; }
		}

		internal override ISelectableItem SelectableItem
		{
			get { return this.Field; }
		}

		#endregion //Properties

		#region Base class overrides

		internal override void OnFieldChanged(Field oldField, Field newField)
		{
			base.OnFieldChanged(oldField, newField);

			if (null != newField)
				this.SetBinding(ContentProperty, Utilities.CreateBindingObject("Label", BindingMode.OneWay, newField));
			else
				BindingOperations.ClearBinding(this, ContentProperty);

			DataPresenterBase dp = this.DataPresenter;

			if (null != dp)
				this.ApplySelectedStyle(dp.InternalLabelPresenterStyleSelector);
		}

		/// <summary>
		/// The button named PART_SummaryButton in the template (shown where the field allows
		/// summaries) opens the summary selection control.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			ButtonBase summaryButton = this.GetTemplateChild("PART_SummaryButton") as ButtonBase;

			if (null != summaryButton)
				summaryButton.Click += new RoutedEventHandler(this.OnSummaryButtonClick);
		}

		private void OnSummaryButtonClick(object sender, RoutedEventArgs e)
		{
			if (null != this.Field && null != this.DataPresenter && this.Field.AllowSummariesResolved)
				SummaryCalculatorSelectionControl.Show(this.Field, (UIElement)sender);
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			Field field = this.Field;

			if (e.Handled || null == field)
				return;

			field.LastFieldLabelAccessed = this;
			this._mouseDownPoint = e.GetPosition(this);

			// the action is performed when the button is released over the label
			if (this.CaptureMouse())
				e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			Field field = this.Field;
			DataPresenterBase dp = this.DataPresenter;

			if (!this.IsMouseCaptured || MouseButtonState.Pressed != e.LeftButton || null == dp ||
				AllowFieldMoving.No == field.Owner.AllowFieldMovingResolved)
				return;

			Vector delta = e.GetPosition(this) - this._mouseDownPoint;

			if (System.Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance &&
				System.Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
				return;

			// dragging the label moves its field: the presenter takes the mouse and hands its moves
			// and the drop to the drag manager (so no click action follows)
			this.ReleaseMouseCapture();

			if (dp.CaptureMouse())
				dp._fieldDragManager = new FieldDragManager(field, dp);
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			if (!this.IsMouseCaptured)
				return;

			this.ReleaseMouseCapture();
			e.Handled = true;

			Field field = this.Field;
			DataPresenterBase dp = this.DataPresenter;

			if (null == field || null == dp || !this.IsMouseOver)
				return;

			if (field.LabelClickActionResolved == LabelClickAction.SelectField)
				RecordPresenter.ActivateAndSelect(dp, field);
			else
				field.PerformLabelClickAction();
		}

		#endregion //Base class overrides
	}

	#endregion //LabelPresenter Class
}
