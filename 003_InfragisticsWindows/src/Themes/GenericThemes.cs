using System;
using System.Windows;

namespace Infragistics.Windows.Themes
{
	/// <summary>
	/// The generic theme's resources for the primitive controls: the default styles of this library.
	/// </summary>
	public class PrimitivesGeneric : ResourceDictionary
	{
		/// <summary>The grouping of the primitives' resource sets.</summary>
		public const string GroupingName = "Primitives";

		/// <summary>The name of the generic theme.</summary>
		public const string ThemeName = "Generic";

		private static PrimitivesGeneric s_instance;

		/// <summary>
		/// Loads the default styles of this library.
		/// </summary>
		public PrimitivesGeneric()
		{
			this.Source = GetGenericSource(typeof(PrimitivesGeneric));
		}

		/// <summary>
		/// Returns the address of the default styles (Themes/Generic.xaml) of the library that
		/// holds <paramref name="typeInAssembly"/>.
		/// </summary>
		internal static Uri GetGenericSource(Type typeInAssembly)
		{
			string assembly = typeInAssembly.Assembly.GetName().Name;
			return new Uri("pack://application:,,,/" + assembly + ";component/Themes/Generic.xaml", UriKind.Absolute);
		}

		/// <summary>Returns the shared instance.</summary>
		public static PrimitivesGeneric Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new PrimitivesGeneric();

				return s_instance;
			}
		}

		/// <summary>
		/// Locates the generic primitives' resource set.
		/// </summary>
		public class Locator : ResourceSetLocator
		{
			/// <summary>Returns the name of the generic theme.</summary>
			public override string Theme
			{
				get { return ThemeName; }
			}

			/// <summary>Returns the primitives' grouping.</summary>
			public override string Grouping
			{
				get { return GroupingName; }
			}

			/// <summary>Returns the shared instance.</summary>
			public override ResourceDictionary Resources
			{
				get { return PrimitivesGeneric.Instance; }
			}
		}
	}

	/// <summary>
	/// The generic theme's resources for the editors. The editors' default styles are in
	/// Themes/Generic.xaml, so the set holds only what is added to it.
	/// </summary>
	public class EditorsGeneric : ResourceDictionary
	{
		/// <summary>The grouping of the editors' resource sets.</summary>
		public const string GroupingName = "Editors";

		private static EditorsGeneric s_instance;

		/// <summary>Returns the shared instance.</summary>
		public static EditorsGeneric Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new EditorsGeneric();

				return s_instance;
			}
		}

		/// <summary>
		/// Locates the generic editors' resource set.
		/// </summary>
		public class Locator : ResourceSetLocator
		{
			/// <summary>Returns the name of the generic theme.</summary>
			public override string Theme
			{
				get { return PrimitivesGeneric.ThemeName; }
			}

			/// <summary>Returns the editors' grouping.</summary>
			public override string Grouping
			{
				get { return GroupingName; }
			}

			/// <summary>Returns the shared instance.</summary>
			public override ResourceDictionary Resources
			{
				get { return EditorsGeneric.Instance; }
			}
		}
	}
}
