using System.ComponentModel;
using Infragistics.Windows.Helpers;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Provides information about a field whose value is obtained through a binding instead of being mapped to the data source.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <see cref="Field.IsUnbound"/> property always returns true for an <see cref="UnboundField"/>.</para>
	/// <para class="body">Use the BindingMode and BindingPath properties to change the binding information for a given field as necessary.</para>
	/// </remarks>
	/// <seealso cref="Field"/>
	/// <seealso cref="Field.IsUnbound"/>
	public class UnboundField : Field
	{
		#region Static Variables

		/// <summary>
		/// Identifies the <see cref="BindingMode"/> dependency property.
		/// </summary>
		/// <seealso cref="BindingMode"/>
		public static readonly DependencyProperty BindingModeProperty = DependencyProperty.Register("BindingMode",
			typeof(BindingMode), typeof(UnboundField),
			new FrameworkPropertyMetadata(BindingMode.OneWay));
		
		/// <summary>
		/// Identifies the <see cref="BindingPath"/> dependency property.
		/// </summary>
		/// <seealso cref="BindingPath"/>
		public static readonly DependencyProperty BindingPathProperty = DependencyProperty.Register("BindingPath",
			typeof(PropertyPath), typeof(UnboundField),
			new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		#endregion //Static Variables

		#region Constructors

		static UnboundField()
		{
			// Unbound fields default their DataType to string instead of the base Field default.
			Field.DataTypeProperty.OverrideMetadata(typeof(UnboundField), new FrameworkPropertyMetadata(typeof(string)));

			// The IsUnbound dependency property defaults to true for this type, so it agrees with
			// the IsUnbound override below.
			Field.IsUnboundPropertyKey.OverrideMetadata(typeof(UnboundField), new FrameworkPropertyMetadata(KnownBoxes.TrueBox));
		}

		/// <summary>
		/// Initializes a new <see cref="UnboundField"/>
		/// </summary>
		public UnboundField()
		{
		}

		#endregion //Constructors

		#region Base class overrides

		#region InitializeFrom

		/// <summary>
		/// Copies the base Field settings first, then the binding mode and path; source is read as
		/// an UnboundField, so callers pass an instance of this type.
		/// </summary>
		internal override void InitializeFrom(Field source)
		{
			UnboundField from = source as UnboundField;
				
			base.InitializeFrom(source);
			this.BindingMode = from.BindingMode;
			this.BindingPath = from.BindingPath;
		}

			#endregion // InitializeFrom

		#endregion //Base class overrides

		#region Properties

			#region Public Properties

				#region BindingMode

		/// <summary>
		/// Gets/sets the mode used when applying bindings.
		/// </summary>
		/// <remarks>
		/// <para class="body">The BindingMode property of the UnboundField class indicates the mode to use when defining the binding used to establish the value to display 
		/// in the field. By default, the BindingMode property is set to OneWay.</para>
		/// </remarks>
		/// <seealso cref="BindingModeProperty"/>
		/// <seealso cref="BindingPath"/>
		/// <seealso cref="UnboundField"/>
		[DefaultValue(BindingMode.OneWay)]
		public BindingMode BindingMode
		{
			// Defaults to OneWay through the property metadata, matching the DefaultValue
			// attribute.
			get
			{
				return (BindingMode)this.GetValue(UnboundField.BindingModeProperty);
			}
			set
			{
				this.SetValue(UnboundField.BindingModeProperty, value);
			}
		}

				#endregion //BindingMode

				#region BindingPath

		/// <summary>
		/// Gets/sets the path to the bound value that will be used to retrieve the value to display in this field.
		/// </summary>
		/// <seealso cref="BindingPathProperty"/>
		/// <seealso cref="BindingMode"/>
		/// <seealso cref="UnboundField"/>
		[DefaultValue((string)null)]
		public PropertyPath BindingPath
		{
			// Null until set; the metadata has no change callback, so assigning a path triggers no
			// handling in this class.
			get
			{
				return (PropertyPath)this.GetValue(UnboundField.BindingPathProperty);
			}
			set
			{
				this.SetValue(UnboundField.BindingPathProperty, value);
			}
		}

				#endregion //BindingPath

				#region IsUnbound

		/// <summary>
		/// Indicates if the field is not mapped to the data source. 
		/// Always returns true for UnboundField objects.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override bool IsUnbound
		{
			get
			{
				// Fixed true regardless of the value held by the IsUnbound dependency property.
				return true;
			}
		}
				#endregion //IsUnbound

			#endregion //Public Properties

		#endregion // Properties
	}

}
