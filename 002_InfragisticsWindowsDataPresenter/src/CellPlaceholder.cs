using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Helpers;
using System.Text;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// An element that hosts a single CellValuePresenter.
	/// </summary>
	public sealed class CellPlaceholder : FrameworkElement
	{
		#region Member Vars

		private Field _cachedField;
		private Control _childCellElement;
		/// <summary>
		/// True only when this placeholder created the child; only then is the child in this
		/// element's visual tree and measured or arranged here.
		/// </summary>
		private bool _isChildControlOwnedByThisPlaceholder;

		#endregion //Member Vars

		#region Base Class Overrides

		#region ArrangeOverride
		/// <summary>
		/// Called to arrange and size the content of this element.
		/// </summary>
		/// <param name="finalSize">The computed size that is used to arrange the content.</param>
		/// <returns>The size of this element and its children.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (_isChildControlOwnedByThisPlaceholder && null != _childCellElement)
				_childCellElement.Arrange(new Rect(finalSize));

			return finalSize;
		}
		#endregion //ArrangeOverride

		#region GetVisualChild
		/// <summary>
		/// Returns the child at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the requested child element in the collection.</param>
		/// <returns>The requested child element. This should not return null; 
		/// if the provided index is out of range, an exception is thrown.</returns>
		/// <exception cref="T:System.IndexOutOfRangeException">
		/// Returned when the index param is &lt; 0 or >= <see cref="CellPlaceholder.VisualChildrenCount"/>.
		/// </exception>
		protected override Visual GetVisualChild(int index)
		{
			// The only child is index 0, and it exists only when owned; this must agree with
			// VisualChildrenCount.
			if (0 == index && _isChildControlOwnedByThisPlaceholder)
				return _childCellElement;

			throw new IndexOutOfRangeException();
		}
		#endregion //GetVisualChild

		#region MeasureOverride
		/// <summary>
		/// MeasureOverride implementation
		/// </summary>
		/// <param name="availableSize">The available size that parent can give to the child</param>
		/// <returns>The size that is required for the control</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			// With no child, the placeholder claims all the finite space offered.
			if (null == _childCellElement)
				return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
					double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);

			if (_isChildControlOwnedByThisPlaceholder)
				_childCellElement.Measure(availableSize);

			// A child shared from the record cache is not measured here; its last DesiredSize, set
			// by its owner, is reported.
			return _childCellElement.DesiredSize;
		}
		#endregion //MeasureOverride

		#region ToString
		/// <summary>
		/// ToString implementation.
		/// </summary>
		/// <returns>A string describing this placeholder and its field.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("CellPlaceholder: ");

			if ( null != _cachedField ) {
				sb.Append( _cachedField.ToString( ) );
				sb.Append( ", " );
			}

			return sb.ToString();
		}
		#endregion //ToString

		#region VisualChildrenCount
		/// <summary>
		/// Returns the number of visual child elements for this element.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get
			{
				if (_isChildControlOwnedByThisPlaceholder)
					return 1;

				return 0;
			}
		}
		#endregion //VisualChildrenCount

		#endregion //Base Class Overrides

		#region Properties

		#region ChildCellElement

		internal Control ChildCellElement
		{
			get
			{
				return _childCellElement;
			}
		}

		#endregion //ChildCellElement

		#region Field

		internal static readonly DependencyProperty FieldProperty =
			DependencyProperty.Register(
				"Field",
				typeof(Field),
				typeof(CellPlaceholder),
				new FrameworkPropertyMetadata(
					null,
					new PropertyChangedCallback(OnFieldChanged),
					new CoerceValueCallback(OnCoerceField)));

		internal Field Field
		{
			get
			{
				return _cachedField;
			}

			set
			{
				this.SetValue(FieldProperty, value);
			}
		}

		/// <summary>
		/// The field is cached during coercion so the Field getter matches the stored value even
		/// when no change callback follows.
		/// </summary>
		private static object OnCoerceField(DependencyObject target, object value)
		{
			CellPlaceholder cpHolder = target as CellPlaceholder;

			if (null != cpHolder)
			{
				cpHolder._cachedField = value as Field;
				return value;
			}

			return null;
		}

		private static void OnFieldChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			CellPlaceholder cpHolder = target as CellPlaceholder;

			if (null != cpHolder)
			{
				cpHolder._cachedField = e.NewValue as Field;

				if (null != cpHolder._cachedField)
				{
					FieldLayout fl = cpHolder._cachedField.Owner;

					// Without an owning FieldLayout there is no record cache, so no child is
					// looked up or created.
					if (null == fl)
						return;

					// Get the cell placeholder off the record cache if it's already been created there
					cpHolder._childCellElement = fl.TemplateDataRecordCache.GetCellElement(cpHolder._cachedField);

					if (null == cpHolder._childCellElement)
					{
						// If it wasn't there, set the flag that this holder owns the placeholder, create it, and cache it on the record cache
						cpHolder._isChildControlOwnedByThisPlaceholder = true;
						// UseCellPresenters selects a CellPresenter (label plus value) instead of
						// a bare CellValuePresenter.
						if ( fl.UseCellPresenters ) {
							cpHolder._childCellElement = new CellPresenter( );
							( (CellPresenter)cpHolder._childCellElement ).Field = cpHolder._cachedField;
						} else {
							cpHolder._childCellElement = new CellValuePresenter( );
							( (CellValuePresenter)cpHolder._childCellElement ).Field = cpHolder._cachedField;
						}

						cpHolder.AddLogicalChild(cpHolder._childCellElement);
						cpHolder.AddVisualChild(cpHolder._childCellElement);

						// Caching makes later placeholders for this field reuse this element
						// without owning it, so they only report its size.
						fl.TemplateDataRecordCache.CacheCellElement(cpHolder._cachedField, cpHolder._childCellElement);
					}
				}
			}
		}

		#endregion //Field

		#endregion //Properties
	}
}
