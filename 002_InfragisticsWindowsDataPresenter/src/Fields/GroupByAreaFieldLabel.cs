using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The draggable label of a field in the group-by area, in the list of available fields or
	/// in the list of grouped fields.
	/// </summary>
	public class GroupByAreaFieldLabel : Thumb
	{
		#region Member Variables

		private GroupByArea _groupByArea;
		private Field _field;

		#endregion // Member Variables

		#region Constructors

		static GroupByAreaFieldLabel()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupByAreaFieldLabel), new FrameworkPropertyMetadata(typeof(GroupByAreaFieldLabel)));
		}

		internal GroupByAreaFieldLabel(GroupByArea groupByArea, Field field, Style defaultStyle)
		{
			_groupByArea = groupByArea;
			_field = field;

			this.SetValue(IsInGroupedListPropertyKey, field.IsGroupBy);

			if (null != defaultStyle)
				this.Style = defaultStyle;
		}

		#endregion // Constructors

		#region Properties

		public Field Field
		{
			get { return _field; }
		}

		private static readonly DependencyPropertyKey IsInGroupedListPropertyKey = DependencyProperty.RegisterReadOnly("IsInGroupedList",
			typeof(bool), typeof(GroupByAreaFieldLabel), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Identifies the <see cref="IsInGroupedList"/> dependency property
		/// </summary>
		public static readonly DependencyProperty IsInGroupedListProperty = IsInGroupedListPropertyKey.DependencyProperty;

		/// <summary>
		/// True while the label stands in the list of grouped fields.
		/// </summary>
		public bool IsInGroupedList
		{
			get { return (bool)this.GetValue(IsInGroupedListProperty); }
		}

		/// <summary>
		/// The label's bounds in the coordinates of its group-by area.
		/// </summary>
		internal Rect RectInGroupByAreaCoordinates
		{
			get { return new Rect(this.TranslatePoint(new Point(0, 0), _groupByArea), this.RenderSize); }
		}

		/// <summary>
		/// Follows the style version of the group-by area: a new version applies the area's
		/// current default label style.
		/// </summary>
		internal static readonly DependencyProperty StyleVersionNumberProperty = DependencyProperty.Register("StyleVersionNumber",
			typeof(int), typeof(GroupByAreaFieldLabel), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnStyleVersionNumberChanged)));

		private static void OnStyleVersionNumberChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			GroupByAreaFieldLabel label = (GroupByAreaFieldLabel)target;
			Style style = label._groupByArea.GetDefaultGroupByFieldLabelStyle();

			if (null != style)
				label.Style = style;
		}

		#endregion // Properties

		#region Methods

		internal void OnAddedToAvailableList()
		{
			this.SetValue(IsInGroupedListPropertyKey, false);
		}

		internal void OnAddedToGroupedList()
		{
			this.SetValue(IsInGroupedListPropertyKey, true);
		}

		/// <summary>
		/// Only a label of the available list hides with its field, so leaving that list ends the
		/// tie to the field's visibility.
		/// </summary>
		internal void OnRemovedFromAvailableList()
		{
			BindingOperations.ClearBinding(this, UIElement.VisibilityProperty);
		}

		#endregion // Methods
	}
}
