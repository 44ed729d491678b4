/*
 * A DataPresenterBase control that starts with a GridView as its current view and routes a
 * GridViewSettings object into it. The ViewSettings dependency property holds the settings, and
 * OnPropertyChanged mirrors every new value into the _viewSettings field. Coercion turns null into
 * a fresh instance outside design mode. OnInitialized pushes the field's value into the property
 * and then binds the view's ViewSettings to it one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Selection;
using System.Windows.Threading;
using System.ComponentModel.Design.Serialization;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// XamDataGrid control.
	/// </summary>
	[ContentProperty( "DataItems" )]
	[LicenseProvider( typeof( UltraLicenseProvider ) )]
	[TemplatePart( Name = "PART_ContentSiteGrid", Type = typeof( System.Windows.Controls.Grid ) )]
	[UltraLicense( "XamDataGrid" )]
	[System.Drawing.ToolboxBitmap( typeof( XamDataGrid ), "ToolboxBitmaps.CLR3.XamDataGrid.bmp" )]
	public class XamDataGrid : DataPresenterBase
	{
		#region Private Members

		private UltraLicense _license;
		/// <summary>
		/// Starts with an instance so the getter has a value before the property is ever set.
		/// </summary>
		private GridViewSettings _viewSettings = new GridViewSettings( );

		#endregion //Private Members 

		#region Constructor

		static XamDataGrid( )
		{
			// Makes WPF look up the theme style keyed by the XamDataGrid type.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( XamDataGrid ),
				new FrameworkPropertyMetadata( typeof( XamDataGrid ) ) );

			// This loads the associated commands with the XamDataGrid.
			DataPresenterCommands.LoadCommands( );
		}

		/// <summary>
		/// Initializes a new instance of the XamDataGrid class.
		/// </summary>
		public XamDataGrid( )
		{
			// A FileNotFoundException is swallowed, so _license stays null and construction
			// continues; other exceptions propagate.
			try
			{
				_license = LicenseManager.Validate( typeof( XamDataGrid ), this ) as UltraLicense;
			}
			catch ( System.IO.FileNotFoundException )
			{
			}

			this.CurrentViewInternal = new GridView( );
            
		}

		/// <summary>
		/// Called when the object is initialized.
		/// </summary>
		protected override void OnInitialized( EventArgs e )
		{
			base.OnInitialized( e );

			// Stores the field's instance as a local value so the binding below has a source; in
			// design mode the property keeps its current value.
			if ( !DesignerProperties.GetIsInDesignMode(this) )
				this.SetValue(XamDataGrid.ViewSettingsProperty, this.ViewSettings);

			// One-way, so settings assigned to the grid flow into the GridView but not back.
			this.CurrentViewInternal.SetBinding( GridView.ViewSettingsProperty, Utilities.CreateBindingObject( XamDataGrid.ViewSettingsProperty, BindingMode.OneWay, this ) );
		}


		#endregion //Constructor

		#region Base Class Overrides

		/// <summary>
		/// Called when the value of a property of this object changes.
		/// </summary>
		/// <param name="e">DependencyPropertyChangedEventArgs that contains information about the event.</param>
		protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
			base.OnPropertyChanged( e );

			if ( e.Property == XamDataGrid.ViewSettingsProperty )
			{
				// Coercion keeps null out only outside design mode, so in design mode the field
				// can become null here.
				_viewSettings = e.NewValue as GridViewSettings;				
			}
		}
		#endregion //Base Class Overrides

		#region ViewSettings

		/// <summary>
		/// Returns or sets the instance of GridViewSettings that is associated with the XamDataGrid's GridView.
		/// </summary>        
		[Bindable(true)]
		public GridViewSettings ViewSettings
		{
			get
			{
				// Recreates the settings if the field was cleared, though never in design mode,
				// where null can be returned.
				if ( null == _viewSettings && !DesignerProperties.GetIsInDesignMode(this) )
					_viewSettings = new GridViewSettings( );

				return _viewSettings;
			}
			set
			{
				// Going through SetValue runs coercion and OnPropertyChanged, which is where the
				// field is updated.
				this.SetValue(XamDataGrid.ViewSettingsProperty, value);
			}
		}

		#region ShouldSerializeViewSettings

		/// <summary>
		/// For internal use ONLY.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeViewSettings()
		{
			// The registered default is null, so this is true whenever the getter yields an
			// instance, which is every time outside design mode.
			return this.ViewSettings != (GridViewSettings)XamDataGrid.ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}
		#endregion //ShouldSerializeViewSettings	
  
		#region ResetViewSettings

		/// <summary>
		/// For internal use ONLY.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetViewSettings()
		{
			// Assigns null, which coercion replaces with a new GridViewSettings outside design
			// mode, so a reset gives fresh settings rather than none.
			this.ViewSettings = (GridViewSettings)XamDataGrid.ViewSettingsProperty.DefaultMetadata.DefaultValue;
		}
		#endregion //ResetViewSettings	

		/// <summary>
		/// Identifies the 'ViewSettings' dependency property
		/// </summary>
		public static readonly DependencyProperty ViewSettingsProperty = DependencyProperty.Register("ViewSettings",
			typeof(GridViewSettings), typeof(XamDataGrid), new FrameworkPropertyMetadata(null,
			new CoerceValueCallback(XamDataGrid.OnCoerceViewSettings)));

		private static object OnCoerceViewSettings(DependencyObject d, object value)
		{
			// A null value becomes a new GridViewSettings, while a non-null value passes through
			// unchanged.
			if (null == value && !DesignerProperties.GetIsInDesignMode(d))
				return new GridViewSettings();

			return value;
		}
		#endregion //ViewSettings
	} //XamDataGrid
}
