using System;
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Windows.Themes
{
	/// <summary>
	/// Keeps the resource sets of the themes, by theme name and grouping, and applies them: an
	/// element whose Theme is set gets the theme's resource sets of the groupings registered for
	/// its type merged into its resources.
	/// </summary>
	public static class ThemeManager
	{
		private static readonly object s_lock = new object();

		// theme name -> grouping -> resource set
		private static readonly Dictionary<string, Dictionary<string, ResourceDictionary>> s_resourceSets =
			new Dictionary<string, Dictionary<string, ResourceDictionary>>(StringComparer.OrdinalIgnoreCase);

		private static readonly Dictionary<Type, string[]> s_groupings = new Dictionary<Type, string[]>();

		/// <summary>
		/// Identifies the Theme attached property: the name of the theme applied to an element.
		/// </summary>
		public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme",
			typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnThemeChanged)));

		/// <summary>
		/// Identifies the ThemeChanged routed event, raised by an element after its theme has changed.
		/// </summary>
		public static readonly RoutedEvent ThemeChangedEvent = EventManager.RegisterRoutedEvent("ThemeChanged",
			RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(ThemeManager));

		/// <summary>
		/// Returns the resource set of <paramref name="theme"/> for <paramref name="grouping"/>, or
		/// null if the theme has none.
		/// </summary>
		public static ResourceDictionary GetResourceSet(string theme, string grouping)
		{
			if (theme == null || grouping == null)
				return null;

			lock (s_lock)
			{
				Dictionary<string, ResourceDictionary> sets;
				ResourceDictionary resources;

				if (s_resourceSets.TryGetValue(theme, out sets) && sets.TryGetValue(grouping, out resources))
					return resources;
			}

			return null;
		}

		/// <summary>
		/// Returns the names of the themes that have a resource set for <paramref name="grouping"/>.
		/// </summary>
		public static string[] GetThemes(string grouping)
		{
			List<string> themes = new List<string>();

			lock (s_lock)
			{
				foreach (KeyValuePair<string, Dictionary<string, ResourceDictionary>> pair in s_resourceSets)
				{
					if (pair.Value.ContainsKey(grouping))
						themes.Add(pair.Key);
				}
			}

			themes.Sort(StringComparer.OrdinalIgnoreCase);
			return themes.ToArray();
		}

		/// <summary>
		/// Registers <paramref name="resources"/> as the resource set of <paramref name="theme"/> for
		/// <paramref name="grouping"/>, replacing any registered before.
		/// </summary>
		public static void Register(string theme, string grouping, ResourceDictionary resources)
		{
			if (theme == null)
				throw new ArgumentNullException("theme");

			if (grouping == null)
				throw new ArgumentNullException("grouping");

			lock (s_lock)
			{
				Dictionary<string, ResourceDictionary> sets;

				if (!s_resourceSets.TryGetValue(theme, out sets))
				{
					sets = new Dictionary<string, ResourceDictionary>(StringComparer.OrdinalIgnoreCase);
					s_resourceSets[theme] = sets;
				}

				sets[grouping] = resources;
			}
		}

		/// <summary>
		/// Sets the groupings whose resource sets are merged into the elements of <paramref name="type"/>
		/// (and of derived types that register none) when their theme is set.
		/// </summary>
		public static void RegisterGroupings(Type type, string[] groupings)
		{
			lock (s_lock)
			{
				s_groupings[type] = (string[])groupings.Clone();
			}
		}

		private static string[] GetGroupings(Type type)
		{
			lock (s_lock)
			{
				for (; type != null; type = type.BaseType)
				{
					string[] groupings;

					if (s_groupings.TryGetValue(type, out groupings))
						return groupings;
				}
			}

			return null;
		}

		private static void OnThemeChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement element = target as FrameworkElement;
			string[] groupings = element != null ? GetGroupings(element.GetType()) : null;

			if (groupings == null)
				return;

			ICollection<ResourceDictionary> merged = element.Resources.MergedDictionaries;

			foreach (string grouping in groupings)
			{
				ResourceDictionary oldResources = GetResourceSet((string)e.OldValue, grouping);

				if (oldResources != null)
					merged.Remove(oldResources);
			}

			foreach (string grouping in groupings)
			{
				ResourceDictionary newResources = GetResourceSet((string)e.NewValue, grouping);

				if (newResources != null)
					merged.Add(newResources);
			}
		}
	}
}
