using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	#region GridView Class

	/// <summary>
	/// The view of a <see cref="XamDataGrid"/>: records laid out in rows (or columns) by a
	/// <see cref="GridViewPanel"/>, with the field labels in a separate header.
	/// </summary>
	/// <seealso cref="GridViewSettings"/>
	public class GridView : ViewBase
	{
		#region ViewSettings

		/// <summary>
		/// Identifies the <see cref="ViewSettings"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ViewSettingsProperty = DependencyProperty.Register("ViewSettings",
			typeof(GridViewSettings), typeof(GridView), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnViewSettingsChanged)));

		/// <summary>
		/// Returns or sets the <see cref="GridViewSettings"/> of the view. The panel binds to it.
		/// </summary>
		[Bindable(true)]
		public GridViewSettings ViewSettings
		{
			get { return (GridViewSettings)this.GetValue(GridView.ViewSettingsProperty); }
			set { this.SetValue(GridView.ViewSettingsProperty, value); }
		}

		private static void OnViewSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GridView view = (GridView)d;

			if (e.OldValue != null)
				((INotifyPropertyChanged)e.OldValue).PropertyChanged -= new PropertyChangedEventHandler(view.OnViewSettingsPropertyChanged);

			if (e.NewValue != null)
				((INotifyPropertyChanged)e.NewValue).PropertyChanged += new PropertyChangedEventHandler(view.OnViewSettingsPropertyChanged);

			// The templates are generated for an orientation.
			GridViewSettings oldSettings = e.OldValue as GridViewSettings;
			Orientation oldOrientation = oldSettings != null ? oldSettings.Orientation : Orientation.Vertical;

			if (oldOrientation != view.LogicalOrientation)
				view.RaiseViewStateChanged(ViewStateChangedAction.InvalidateFieldLayouts);
		}

		private void OnViewSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Orientation")
				this.RaiseViewStateChanged(ViewStateChangedAction.InvalidateFieldLayouts);
		}

		#endregion //ViewSettings

		#region Base class overrides

		internal override Type ItemsPanelType { get { return typeof(GridViewPanel); } }

		internal override FieldLayoutTemplateGenerator GetFieldLayoutTemplateGenerator(FieldLayout fieldLayout)
		{
			return new HeaderedGridViewFieldLayoutTemplateGenerator(fieldLayout, this.LogicalOrientation);
		}

		internal override bool HasLogicalOrientation { get { return true; } }

		/// <summary>
		/// The <see cref="GridViewSettings.Orientation"/> of the settings (vertical without settings,
		/// as the panel assumes).
		/// </summary>
		internal override Orientation LogicalOrientation
		{
			get
			{
				GridViewSettings settings = this.ViewSettings;
				return settings != null ? settings.Orientation : Orientation.Vertical;
			}
		}

		internal override bool IsFixedRecordsSupported { get { return true; } }

		#endregion //Base class overrides
	}

	#endregion //GridView Class
}
