using System.ComponentModel;

namespace Infragistics.Windows.Licensing
{
	/// <summary>
	/// The licence granted to a component by the <see cref="UltraLicenseProvider"/>.
	/// </summary>
	public sealed class UltraLicense : License
	{
		private string _licenseKey;

		internal UltraLicense(string licenseKey)
		{
			this._licenseKey = licenseKey;
		}

		/// <summary>
		/// Returns the licence key.
		/// </summary>
		public override string LicenseKey
		{
			get { return this._licenseKey; }
		}

		/// <summary>
		/// Releases the licence; it holds no resources.
		/// </summary>
		public override void Dispose()
		{
		}
	}
}
