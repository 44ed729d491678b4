namespace Infragistics.Windows.Licensing
{
	/// <summary>
	/// Values that name this release of the components' products.
	/// </summary>
	public static class AssemblyVersion
	{
		/// <summary>
		/// The key of the product suite licensed for run time and design time use.
		/// </summary>
		public const string RuntimeDesignProductSuiteKey = "RuntimeDesign";
	}
}
