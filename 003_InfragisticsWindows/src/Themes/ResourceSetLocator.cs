using System.Windows;

namespace Infragistics.Windows.Themes
{
	/// <summary>
	/// Names a theme's resource set for a grouping and supplies it. A resource set class registers
	/// the set of its locator with the <see cref="ThemeManager"/> when first used.
	/// </summary>
	public abstract class ResourceSetLocator
	{
		/// <summary>Returns the name of the theme.</summary>
		public abstract string Theme { get; }

		/// <summary>Returns the grouping of the resources (the controls they style).</summary>
		public abstract string Grouping { get; }

		/// <summary>Returns the resources of the set.</summary>
		public abstract ResourceDictionary Resources { get; }

		/// <summary>
		/// Registers the resources of <paramref name="locator"/> with the ThemeManager and returns it.
		/// </summary>
		public static T Register<T>(T locator) where T : ResourceSetLocator
		{
			ThemeManager.Register(locator.Theme, locator.Grouping, locator.Resources);
			return locator;
		}
	}

	/// <summary>
	/// The resource set of a theme for the primitive controls.
	/// </summary>
	public static class PrimitivesResourceSet<T> where T : ResourceSetLocator, new()
	{
		private static readonly T s_location = ResourceSetLocator.Register(new T());

		/// <summary>Returns the locator of the set, registered with the ThemeManager.</summary>
		public static T Location
		{
			get { return s_location; }
		}
	}

	/// <summary>
	/// The resource set of a theme for the editors.
	/// </summary>
	public static class EditorsResourceSet<T> where T : ResourceSetLocator, new()
	{
		private static readonly T s_location = ResourceSetLocator.Register(new T());

		/// <summary>Returns the locator of the set, registered with the ThemeManager.</summary>
		public static T Location
		{
			get { return s_location; }
		}
	}
}
