using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace Infragistics.Windows.Licensing
{
	/// <summary>
	/// The licence check of the components that carry an <see cref="UltraLicenseBaseAttribute"/>.
	/// A component's licence is the file "&lt;component name&gt;.lic" beside its assembly. A missing
	/// file gives a FileNotFoundException; any file found is refused with a LicenseException, as
	/// this library holds no key to verify one against, and a component with no attribute is
	/// refused too.
	/// </summary>
	public class UltraLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Returns the licence of <paramref name="type"/>, or refuses it.
		/// </summary>
		/// <param name="context">The context of the check.</param>
		/// <param name="type">The type of the component.</param>
		/// <param name="instance">The component being created, if any.</param>
		/// <param name="allowExceptions">False to return null rather than throw a LicenseException.</param>
		/// <exception cref="FileNotFoundException">The component's licence file is missing.</exception>
		/// <exception cref="LicenseException">The licence is refused and <paramref name="allowExceptions"/> is true.</exception>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			UltraLicenseBaseAttribute attribute = (UltraLicenseBaseAttribute)Attribute.GetCustomAttribute(type, typeof(UltraLicenseBaseAttribute), true);

			if (attribute == null)
				return Refuse(type, instance, allowExceptions, type.FullName + " names no licensed component.");

			string location = type.Assembly.Location;
			string folder = string.IsNullOrEmpty(location) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(location);
			string licenseFile = Path.Combine(folder, attribute.ComponentName + ".lic");

			if (!File.Exists(licenseFile))
				throw new FileNotFoundException("The licence file of " + attribute.ComponentName + " is missing.", licenseFile);

			StringBuilder message = new StringBuilder();
			message.Append("The licence of ").Append(attribute.ComponentName).Append(" in ").Append(licenseFile)
				.Append(" cannot be verified. The component is licensed with:");

			foreach (UltraProductInfoBase product in attribute.GetLicensedWithProducts())
			{
				if (product.Enabled)
					message.Append(' ').Append(product.ProductName).Append(' ').Append(product.MajorVersion).Append('.').Append(product.MinorVersion).Append(';');
			}

			return Refuse(type, instance, allowExceptions, message.ToString());
		}

		private static License Refuse(Type type, object instance, bool allowExceptions, string message)
		{
			if (allowExceptions)
				throw new LicenseException(type, instance, message);

			return null;
		}
	}
}
