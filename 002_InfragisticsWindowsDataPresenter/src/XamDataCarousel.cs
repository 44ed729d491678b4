using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Helpers;
using Infragistics.Shared;
using System.Windows.Data;
using Infragistics.Windows.Licensing;
using System.Drawing;
using System.IO;
using System.Windows.Markup;

namespace Infragistics.Windows.DataPresenter
{
	#region XamDataCarousel Class

	/// <summary>
	/// Displays a collection of data items in a 3D carousel-like such as a Rolodex.
	/// </summary>
	[ContentProperty("DataItems")]
	[UltraLicense("XamDataCarousel")]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	[ToolboxBitmap(typeof(XamDataCarousel), "ToolboxBitmaps.CLR3.XamDataCarousel.bmp")]
	[TemplatePart(Name = "PART_ContentSiteGrid", Type = typeof(Grid))]
	public class XamDataCarousel : DataPresenterBase
	{
		/// <summary>
		/// Held only so the license object returned by validation stays referenced for the life of
		/// the control.
		/// </summary>
		private UltraLicense _license;
		private CarouselViewSettings _viewSettings;

		#region Constructor

		static XamDataCarousel()
		{
			// The coerce callback turns a null value into a new CarouselViewSettings outside
			// design mode, so readers of the property never see null at run time.
			ViewSettingsProperty = DependencyProperty.Register("ViewSettings",
				typeof(CarouselViewSettings),
				typeof(XamDataCarousel),
				new FrameworkPropertyMetadata(null, new CoerceValueCallback(OnCoerceViewSettings)));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataCarousel), new FrameworkPropertyMetadata(typeof(XamDataCarousel)));

			// Runs once per type so the shared data presenter commands are registered before any
			// instance handles input.
			DataPresenterCommands.LoadCommands();
		}

		/// <summary>
		/// Creates and initializes an instance of XamDataCarousel.
		/// </summary>
		public XamDataCarousel()
		{
			// Check if a valid license exists, and throw a LicenseException if the instance is not licensed.
			try
			{
				// A missing license file is swallowed here; any other validation failure, such as
				// a LicenseException, still propagates out of the constructor.
				this._license = LicenseManager.Validate(typeof(XamDataCarousel), this) as UltraLicense;
			}
			catch (FileNotFoundException)
			{
			}

            // The carousel always uses a CarouselView; unlike the presenter it has no View
            // property, so this is set before initialization.
            this.CurrentViewInternal = new CarouselView();
		}
		#endregion //Constructor

		#region Base class overrides

		/// <summary>
		/// Method called when the object is initialized.
		/// </summary>
		/// <param name="e">Event-specific arguments</param>
		protected override void OnInitialized( EventArgs e )
		{
			base.OnInitialized( e );


			if (false == DesignerProperties.GetIsInDesignMode(this))
			{
				// Pushing the getter's result back through SetValue stores the lazily created
				// settings as a local value, so the binding below and any style see the same
				// instance. Skipped in design mode, where the getter may return null.
				SetValue(ViewSettingsProperty, this.ViewSettings);
			}

            // One-way binding keeps the view's settings following this control's ViewSettings
            // whenever it is replaced.
            this.CurrentViewInternal.SetBinding(CarouselView.ViewSettingsProperty,
                Infragistics.Windows.Utilities.CreateBindingObject(XamDataCarousel.ViewSettingsProperty, System.Windows.Data.BindingMode.OneWay, this));
		}

		/// <summary>
		/// Called when some property on the control has changed value. 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
		{
			switch (e.Property.Name)
			{
				case "ViewSettings":
					// Caches the new value so the ViewSettings getter can read it without a
					// dependency property lookup.
					this._viewSettings = e.NewValue as CarouselViewSettings;
					break;
			}

			base.OnPropertyChanged(e);
		}
		#endregion //Base class overrides

		#region DependencyProperty Member Variables

		/// <summary>
		/// Identifies the <see cref="ViewSettings"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ViewSettingsProperty;

		#endregion DependencyProperty Member Variables

		#region Properties

		#region Public Properties

		#region ViewSettings

		/// <summary>
		/// Returns or sets the <see cref="CarouselViewSettings"/> associated with this instance.
		/// </summary>
		[Bindable(true)]
		public CarouselViewSettings ViewSettings
		{
			get 
			{
				// Lazily creates settings outside design mode so callers get an instance even
				// before the dependency property has been set.
				if (null == this._viewSettings && false == DesignerProperties.GetIsInDesignMode(this))
					this._viewSettings = new CarouselViewSettings();

				return this._viewSettings; 
			}
			set {
				this.SetValue(ViewSettingsProperty, value);
			}
		}

		/// <summary>
		/// Returns true if the ViewSettings property needs to be serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeViewSettings()
		{
			// The registered default is null, so this is true whenever the getter returns an
			// instance, which outside design mode is always.
			return this.ViewSettings != (CarouselViewSettings)ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}

		/// <summary>
		/// Causes the ViewSettings property to be reset to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetViewSettings()
		{
			// Setting null is coerced back into a new CarouselViewSettings outside design mode, so
			// a reset yields fresh default settings rather than null.
			this.ViewSettings = (CarouselViewSettings)ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}

		#endregion //ViewSettings

		#endregion // Public Properties

		#endregion // Properties

		#region Methods

		#region Static Methods

        #region OnCoerceViewSettings
		private static object OnCoerceViewSettings(DependencyObject d, object value)
		{
			// Design mode keeps null so the designer does not serialize an implicitly created
			// settings object.
			if (value == null && false == DesignerProperties.GetIsInDesignMode(d))
				return new CarouselViewSettings();
			return value;
		} 
        #endregion //OnCoerceViewSettings
		#endregion // Static Methods

		#endregion // Methods
	}
	#endregion // XamDataCarousel Class
}
