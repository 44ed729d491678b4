using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Licensing;
using Infragistics.Shared;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using System.Drawing;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Markup;

namespace Infragistics.Windows.DataPresenter
{
    #region XamDataPresenter Class

    /// <summary>
    /// A control that displays data from a data source in customizable views.
    /// </summary>
	[ContentProperty("DataItems")]
	[UltraLicense("XamDataPresenter")]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	[ToolboxBitmap(typeof(XamDataPresenter), "ToolboxBitmaps.CLR3.XamDataPresenter.bmp")]
	[TemplatePart(Name = "PART_ContentSiteGrid", Type = typeof(Grid))]    
	public class XamDataPresenter	:
		DataPresenterBase
	{
		#region Private Members

		/// <summary>
		/// Held only so the license object returned by validation stays referenced for the life of
		/// the control.
		/// </summary>
		private UltraLicense _license;

		#endregion //Private Members

		#region Constructor

		static XamDataPresenter()
		{
			// The coerce callback replaces a null View with a new GridView outside design mode.
			ViewProperty = DependencyProperty.Register("View",
				typeof(ViewBase),
				typeof(XamDataPresenter), 
				new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(OnCoerceView)));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataPresenter), new FrameworkPropertyMetadata(typeof(XamDataPresenter)));

			// Runs once per type so the shared data presenter commands are registered before any
			// instance handles input.
			DataPresenterCommands.LoadCommands();
		}

		/// <summary>
		/// Creates and initializes an instance of XamDataPresenter.
		/// </summary>
		public XamDataPresenter()
		{
			// Check if a valid license exists, and throw a LicenseException if the instance is not licensed.
			try
			{
				// A missing license file is swallowed; other validation failures still throw from
				// the constructor.
				this._license = LicenseManager.Validate(typeof(XamDataPresenter), this) as UltraLicense;
			}
			catch (FileNotFoundException)
			{
            }
		}
		#endregion //Constructor

		#region Base class overrides

		#region OnInitialized

		/// <summary>
		/// Method called when the object is initialized.
		/// </summary>
		/// <param name="e">Event-specific arguments</param>
		protected override void OnInitialized( EventArgs e )
		{
			// Done before the base call since the base initializes the record managers which
			// initializes the fieldlayouts.
			//
            ViewBase viewToUse = this.View;

			// Storing the getter result as a local value fixes the default GridView before the
			// base call builds record managers and field layouts that depend on the view.
			if ( DesignerProperties.GetIsInDesignMode(this) == false &&
				DependencyPropertyHelper.GetValueSource(this, XamDataPresenter.ViewProperty).BaseValueSource == BaseValueSource.Default )
			{
				// set the view if it isn't already set
				SetValue( XamDataPresenter.ViewProperty, viewToUse );
			}

			base.OnInitialized(e);
		} 

		#endregion //OnInitialized

		#region OnPropertyChanged

		/// <summary>
		/// Called when a dependency property is changed.
		/// </summary>
		/// <param name="e">Event-specific arguments</param>
		protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
		{
			// The base runs first; the current view is then switched only for a real ViewBase that
			// differs from the one in use, so setting the same view again does nothing.
			base.OnPropertyChanged(e);

			DependencyProperty dp = e.Property;

			if (dp == XamDataPresenter.ViewProperty &&
				e.NewValue is ViewBase && 
				e.NewValue != this.CurrentViewInternal)
			{
				this.CurrentViewInternal = e.NewValue as ViewBase;
			}
		}
		#endregion //OnPropertyChanged

		#endregion //Base class overrides

		#region DependencyProperty Member Variables

		/// <summary>
		/// Identifies the <see cref="View"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ViewProperty;

		#endregion DependencyProperty Member Variables

		#region Properties

        #region OnCoerceView
        private static object OnCoerceView(DependencyObject d, object value)
        {
            // Design mode keeps null so the designer does not serialize an implicitly created
            // GridView.
            if (value == null && false == DesignerProperties.GetIsInDesignMode(d))
                return new GridView();

            return value;
        } 
        #endregion //OnCoerceView

		#region Public Properties

		#region View

		/// <summary>
		/// Returns or sets object used determine how records are displayed.
		/// </summary>
		/// <value>Returns/set a <see cref="ViewBase"/></value>
		/// <remarks>
		/// <para class="note"><b>Note:</b> This property has a cooerce value callback. If the value returned from the binding expression and/or style setter is null and not in design mode, an instance of a GridView will be returned</para>
		/// </remarks>
		/// <seealso cref="ViewProperty"/>
		/// <seealso cref="ViewBase"/>
		/// <seealso cref="Record"/>
		/// <seealso cref="FieldLayout"/>
		/// <seealso cref="Cell"/>
		/// <seealso cref="Field"/>
		/// <seealso cref="GridView"/>
		[Bindable(true)]
		[DefaultValue(null)]
		public ViewBase View
		{
			get
            {
                // Without a stored value this falls back to the current view, creating a GridView
                // if none exists; in design mode it still returns null so nothing is serialized.
                ViewBase view = this.GetValue(XamDataPresenter.ViewProperty) as ViewBase;

                if (null == view)
                {
                    if (null == this.CurrentViewInternal)
                        this.CurrentViewInternal = new GridView();

                    if (DesignerProperties.GetIsInDesignMode(this))
                        return null;
                }

                return this.CurrentViewInternal;
            }
			set 
			{
				this.SetValue( XamDataPresenter.ViewProperty, value );
			}
		}

		#endregion //View

		#endregion // Public Properties

		#endregion // Properties
	}

    #endregion
}
