using System;

namespace Infragistics.Windows.Licensing
{
	/// <summary>
	/// Names a licensed component and the products it may be licensed with; read by the
	/// <see cref="UltraLicenseProvider"/>.
	/// </summary>
	public abstract class UltraLicenseBaseAttribute : Attribute
	{
		private string _componentName;

		/// <summary>
		/// Initializes the attribute of the component named <paramref name="componentName"/>.
		/// </summary>
		protected UltraLicenseBaseAttribute(string componentName)
		{
			this._componentName = componentName;
		}

		/// <summary>
		/// Returns the name of the licensed component.
		/// </summary>
		public string ComponentName
		{
			get { return this._componentName; }
		}

		/// <summary>
		/// Returns the products the component may be licensed with.
		/// </summary>
		public abstract UltraProductInfoBase[] GetLicensedWithProducts();
	}
}
