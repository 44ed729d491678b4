/*
 * Supplies the list of suite products that a component marked with this attribute can be licensed
 * through. A static constructor builds the array once from a fixed version string, deriving
 * two-digit key prefixes from its major and minor numbers. GetLicensedWithProducts returns that
 * same array to every caller.
 */
namespace Infragistics.Windows.Licensing
{
	using System;

	[AttributeUsage( AttributeTargets.Class )]
	internal sealed class UltraLicenseAttribute : UltraLicenseBaseAttribute
	{
		private static readonly UltraProductInfoBase[] products;

		static UltraLicenseAttribute()
		{
			// For this version string, major is 8 and minor is 2; both fit in a byte.
			Version version = new Version( "8.2.20082.1002" );
			byte major = (byte)version.Major;
			byte minor = (byte)version.Minor;

			// Minor is 2, not 1, so thisEditionBuild is 3.
			byte thisEditionBuild = (byte)( minor == 1 ? 1 : 3 );
			// 8 * 3 + 3 - 19 = 8, which formats as "08".
			int control2010   = ( ( major * 3 ) + thisEditionBuild ) - 19 ;
			string sControl2010 = control2010.ToString("00");
			// 8 * 2 + 2 - 14 = 4, which formats as "04".
			int control2008CTP2 = ( ( major* 2 ) + minor ) - 14 ;
			string sControl2008CTP2 = control2008CTP2.ToString("00");

			// Each product appears twice, once with the plain suite key and once with the
			// two-digit prefix put in front of it. The first group passes thisEditionBuild and the
			// second passes minor.
			products = new UltraProductInfoBase[]{
			new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR2x", AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{FCF31B8B-A325-4C88-9D25-889697B7902C}" ), true, ProductType.Suite, major, thisEditionBuild),
			new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR3x", AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{5DEBFEDC-01EA-40c5-8E82-1BC473248E95}" ), true, ProductType.Suite, major, thisEditionBuild),
			new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR2x", sControl2010+AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{FCF31B8B-A325-4C88-9D25-889697B7902C}" ), true, ProductType.Suite, major, thisEditionBuild),
			new UltraProductInfo( "NetAdvantage for .NET", @"Infragistics\NetAdvantage\Net\CLR3x", sControl2010+AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{5DEBFEDC-01EA-40c5-8E82-1BC473248E95}" ), true, ProductType.Suite, major, thisEditionBuild),
			new UltraProductInfo( "NetAdvantage Win Client", @"Infragistics\NetAdvantage\Net\Full\WinForms\CLR2x", AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{EC1C0DCF-1A52-4AE9-9CDC-CB3A9501AFDD}" ), true, ProductType.Suite, major, minor),
			new UltraProductInfo( "NetAdvantage Win Client", @"Infragistics\NetAdvantage\Net\Full\WinForms\CLR3x", AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{1F5E9CDC-67B7-456c-AF35-9D79D498BA0A}" ), true, ProductType.Suite, major, minor),
			new UltraProductInfo( "NetAdvantage Win Client", @"Infragistics\NetAdvantage\Net\Full\WinForms\CLR2x", sControl2008CTP2+AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{EC1C0DCF-1A52-4AE9-9CDC-CB3A9501AFDD}" ), true, ProductType.Suite, major, minor),
			new UltraProductInfo( "NetAdvantage Win Client", @"Infragistics\NetAdvantage\Net\Full\WinForms\CLR3x", sControl2008CTP2+AssemblyVersion.RuntimeDesignProductSuiteKey, new Guid( "{1F5E9CDC-67B7-456c-AF35-9D79D498BA0A}" ), true, ProductType.Suite, major, minor)
			};
		}

		internal UltraLicenseAttribute( string componentName ) : base( componentName )
		{
		}

		public override UltraProductInfoBase[] GetLicensedWithProducts()
		{
			// The array itself is returned, not a copy, so a caller that changes its elements
			// changes them for every caller.
			return products;
		}
	}
}
