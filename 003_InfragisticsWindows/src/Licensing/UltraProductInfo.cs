using System;

namespace Infragistics.Windows.Licensing
{
	/// <summary>
	/// Describes a product that a component may be licensed with.
	/// </summary>
	public abstract class UltraProductInfoBase
	{
		/// <summary>Returns the product's name.</summary>
		public abstract string ProductName { get; }

		/// <summary>Returns false if a licence of the product no longer covers the component.</summary>
		public abstract bool Enabled { get; }

		/// <summary>Returns the product's major version.</summary>
		public abstract byte MajorVersion { get; }

		/// <summary>Returns the product's minor version.</summary>
		public abstract byte MinorVersion { get; }
	}

	/// <summary>
	/// A product that a component may be licensed with, and where its registration is kept.
	/// </summary>
	public class UltraProductInfo : UltraProductInfoBase
	{
		private string _productName;
		private string _registryPath;
		private string _productKey;
		private Guid _productId;
		private bool _enabled;
		private ProductType _productType;
		private byte _majorVersion;
		private byte _minorVersion;

		/// <summary>
		/// Initializes the description of a product.
		/// </summary>
		public UltraProductInfo(string productName, string registryPath, string productKey, Guid productId,
			bool enabled, ProductType productType, byte majorVersion, byte minorVersion)
		{
			this._productName = productName;
			this._registryPath = registryPath;
			this._productKey = productKey;
			this._productId = productId;
			this._enabled = enabled;
			this._productType = productType;
			this._majorVersion = majorVersion;
			this._minorVersion = minorVersion;
		}

		/// <summary>Returns the product's name.</summary>
		public override string ProductName
		{
			get { return this._productName; }
		}

		/// <summary>Returns the registry path under which the product's registration is kept.</summary>
		public string RegistryPath
		{
			get { return this._registryPath; }
		}

		/// <summary>Returns the key of the product.</summary>
		public string ProductKey
		{
			get { return this._productKey; }
		}

		/// <summary>Returns the product's identifier.</summary>
		public Guid ProductId
		{
			get { return this._productId; }
		}

		/// <summary>Returns false if a licence of the product no longer covers the component.</summary>
		public override bool Enabled
		{
			get { return this._enabled; }
		}

		/// <summary>Returns the kind of product.</summary>
		public ProductType ProductType
		{
			get { return this._productType; }
		}

		/// <summary>Returns the product's major version.</summary>
		public override byte MajorVersion
		{
			get { return this._majorVersion; }
		}

		/// <summary>Returns the product's minor version.</summary>
		public override byte MinorVersion
		{
			get { return this._minorVersion; }
		}
	}
}
