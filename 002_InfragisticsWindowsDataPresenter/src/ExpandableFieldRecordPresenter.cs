/*
 * Supplies the presenter for expandable field records: it picks default templates from the generic
 * theme style and drives a read-only HeaderVisibility value from the record's expansion state. The
 * three template fields are static, so every instance shares them, and GetDefaultTemplateProperty
 * fills them on its first call. HeaderVisibility is recalculated in two places: when the item
 * container is prepared for a record, and whenever IsExpanded changes. Both paths go through
 * SetHeaderVisibility, which does nothing unless Record is an ExpandableFieldRecord.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Themes;

namespace Infragistics.Windows.DataPresenter
{
	#region ExpandableFieldRecordPresenter Class

	/// <summary>
	/// A control that can be used to display <see cref="ExpandableFieldRecord"/> elements.
	/// </summary>
	public class ExpandableFieldRecordPresenter : RecordPresenter
	{
		#region Private Vars

		// Initialize all templates to be supported
		private static bool s_DefaultTemplatesCached = false;
		/// <summary>
		/// Holds the Control.TemplateProperty default; the next two hold the grid-view and
		/// card-view defaults. All stay null if the theme style is missing.
		/// </summary>
		private static System.Windows.Controls.ControlTemplate s_DefaultTemplate = null;
		private static System.Windows.Controls.ControlTemplate s_DefaultTemplateTabluar = null;
		private static System.Windows.Controls.ControlTemplate s_DefaultTemplateCardView = null;
		#endregion //Private Vars

		#region Constructor
		static ExpandableFieldRecordPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandableFieldRecordPresenter), new FrameworkPropertyMetadata(typeof(ExpandableFieldRecordPresenter)));
			
			// Defaults of Left and Top keep the presenter at its desired size in the top-left
			// corner rather than stretching to fill its slot; local or style values still override
			// them.
			System.Windows.FrameworkElement.HorizontalAlignmentProperty.OverrideMetadata(typeof(ExpandableFieldRecordPresenter),
				new FrameworkPropertyMetadata (System.Windows.HorizontalAlignment.Left));

			System.Windows.FrameworkElement.VerticalAlignmentProperty.OverrideMetadata(typeof(ExpandableFieldRecordPresenter),
				new FrameworkPropertyMetadata (System.Windows.VerticalAlignment.Top));
		}
		#endregion //Constructor	

		#region Base Class Overrides

		#region GetDefaultTemplateProperty

		internal override System.Windows.Controls.ControlTemplate GetDefaultTemplateProperty(DependencyProperty templateProperty)
		{
			if (false == ExpandableFieldRecordPresenter.s_DefaultTemplatesCached)
			{
				lock (typeof(ExpandableFieldRecordPresenter))
				{
					if (false == ExpandableFieldRecordPresenter.s_DefaultTemplatesCached)
					{
						// The flag is set before the style is read, so the lookup runs only once
						// per process even when the style is null or lacks a template, and later
						// calls then return null.
						ExpandableFieldRecordPresenter.s_DefaultTemplatesCached = true;

						Style style = DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.ExpandableFieldRecordPresenter;
						if (null != style)
						{
							ExpandableFieldRecordPresenter.s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(style, Control.TemplateProperty, true, false) as System.Windows.Controls.ControlTemplate;
							ExpandableFieldRecordPresenter.s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle(style, TemplateGridViewProperty, true, false) as System.Windows.Controls.ControlTemplate;
							ExpandableFieldRecordPresenter.s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(style, TemplateCardViewProperty, true, false) as System.Windows.Controls.ControlTemplate;
						}
					}
				}
			}

			// The requested template property selects one of the three cached templates; any other
			// property gets null.
			if (templateProperty == Control.TemplateProperty)
				return ExpandableFieldRecordPresenter.s_DefaultTemplate;

			if (templateProperty == TemplateGridViewProperty)
				return ExpandableFieldRecordPresenter.s_DefaultTemplateTabluar;

			if (templateProperty == TemplateCardViewProperty)
				return ExpandableFieldRecordPresenter.s_DefaultTemplateCardView;

			return null;
		}

		#endregion //GetDefaultTemplateProperty

		#region OnPropertyChanged

		/// <summary>
		/// Called when a property has been assigned a new value.
		/// </summary>
		/// <param name="e">An instance of <see cref="DependencyPropertyChangedEventArgs"/> providing the detailed information about the event.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// While bindings are being cleared, property changes are transitional, so header
			// visibility is left untouched.
			if (this.IsClearingBindings)
				return;

			// The IsExpanded property changes whenever expansion is toggled, so the header is
			// recalculated here to follow modes that depend on expansion.
			if (e.Property == RecordPresenter.IsExpandedProperty)
			{
				this.SetHeaderVisibility();
			}
		}
		#endregion //OnPropertyChanged

		#region PrepareContainerForItemOverride
		
		internal override void PrepareContainerForItem(object item, bool isUsedForHeaderOnly)
		{
			base.PrepareContainerForItem(item, isUsedForHeaderOnly);

			// With a null item, the base preparation still runs, but no binding is created and
			// HeaderVisibility keeps its previous value.
			if (item == null)
				return;
			
			ExpandableFieldRecord erb = this.Record as ExpandableFieldRecord;

			if (erb != null)
			{
				// This one-way binding lets ExpansionIndicatorVisibility follow the record's own
				// property, so later changes on the record reach the presenter without further
				// calls.
				this.SetBinding(ExpansionIndicatorVisibilityProperty, new System.Windows.Data.Binding
				{
					Path = new PropertyPath("ExpansionIndicatorVisibility"),
					Mode = System.Windows.Data.BindingMode.OneWay,
					Source = erb ,
				});

				this.SetHeaderVisibility();
			}
		}

		#endregion //PrepareContainerForItemOverride	

		#endregion //Base Class Overrides

		#region Properties

		#region Public

		#region HeaderVisibility

		/// <summary>
		/// The key is private, so only SetHeaderVisibility can write the value; it is Visible until
		/// a record is prepared.
		/// </summary>
		private static readonly DependencyPropertyKey HeaderVisibilityPropertyKey =
			DependencyProperty.RegisterReadOnly("HeaderVisibility", typeof(Visibility), typeof(ExpandableFieldRecordPresenter),
			new FrameworkPropertyMetadata(KnownBoxes.VisibilityVisibleBox));

		/// <summary>
		/// Identifies the <see cref="HeaderVisibility"/> dependency property
		/// </summary>
		public static readonly DependencyProperty HeaderVisibilityProperty = ExpandableFieldRecordPresenter.HeaderVisibilityPropertyKey.DependencyProperty;

		/// <summary>
		/// Gets the visibility of the header as a whole
		/// </summary>
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[ReadOnly(true)]
		public Visibility HeaderVisibility
		{
			get
			{
				return (Visibility)this.GetValue(ExpandableFieldRecordPresenter.HeaderVisibilityProperty);
			}
		}

		#endregion //HeaderVisibility

		#endregion //Public

		#region Private

		#region SetHeaderVisibility

		private void SetHeaderVisibility()
		{
			ExpandableFieldRecord erb = this.Record as ExpandableFieldRecord;

			if (erb != null)
			{
				bool isHeaderVisible = true;

				// Any mode not listed here leaves the header visible.
				switch (erb.Field.ExpandableFieldRecordHeaderDisplayModeResolved)
				{
					case ExpandableFieldRecordHeaderDisplayMode.DisplayHeaderOnlyWhenCollapsed:
						// Reads the record's IsExpanded, not the presenter's. Example: with
						// DisplayHeaderOnlyWhenCollapsed and IsExpanded true, the header becomes
						// Collapsed.
						isHeaderVisible = erb.IsExpanded == false;
						break;
					case ExpandableFieldRecordHeaderDisplayMode.DisplayHeaderOnlyWhenExpanded:
						isHeaderVisible = erb.IsExpanded == true;
						break;
					case ExpandableFieldRecordHeaderDisplayMode.NeverDisplayHeader:
						isHeaderVisible = false;
						break;
				}

				// The cached boxed Visibility values avoid allocating a new box on each call.
				this.SetValue(HeaderVisibilityPropertyKey, isHeaderVisible ? KnownBoxes.VisibilityVisibleBox : KnownBoxes.VisibilityCollapsedBox);
			}
		}
		#endregion //SetHeaderVisibility

		#endregion //Private

		#endregion //Properties
	}

	#endregion ExpandableFieldRecordPresenter Class
}
