namespace Infragistics.Windows.Licensing
{
	/// <summary>
	/// The kind of product a component may be licensed with.
	/// </summary>
	public enum ProductType
	{
		/// <summary>A suite of components.</summary>
		Suite
	}
}
