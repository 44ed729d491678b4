/*
 * Hands out one shared boxed object for each bool and each named ScrollBarVisibility value. The
 * bool and Visibility boxes are public fields, while the scroll bar boxes are private and reached
 * only through the FromValue overloads, which pick the matching field.
 */
using System.Windows;
using System.Windows.Controls;
namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// Shared boxed values, so setting a dependency property to a common value does not box it
	/// again each time.
	/// </summary>
	public static class KnownBoxes
	{
		public static readonly object FalseBox = false;
		public static readonly object TrueBox = true;
		public static readonly object VisibilityCollapsedBox = Visibility.Collapsed;
		public static readonly object VisibilityVisibleBox = Visibility.Visible;
		private static readonly object ScrollBarVisibilityAutoBox = ScrollBarVisibility.Auto;
		private static readonly object ScrollBarVisibilityDisabledBox = ScrollBarVisibility.Disabled;
		private static readonly object ScrollBarVisibilityHiddenBox = ScrollBarVisibility.Hidden;
		private static readonly object ScrollBarVisibilityVisibleBox = ScrollBarVisibility.Visible;
		public static object FromValue(bool value)
		{
			return value ? KnownBoxes.TrueBox : KnownBoxes.FalseBox;
		}
		public static object FromValue(ScrollBarVisibility value)
		{
			switch (value)
			{
				case ScrollBarVisibility.Auto:
					return KnownBoxes.ScrollBarVisibilityAutoBox;
				case ScrollBarVisibility.Disabled:
					return KnownBoxes.ScrollBarVisibilityDisabledBox;
				case ScrollBarVisibility.Hidden:
					return KnownBoxes.ScrollBarVisibilityHiddenBox;
				case ScrollBarVisibility.Visible:
					return KnownBoxes.ScrollBarVisibilityVisibleBox;
				// Any other value, such as an integer cast to the enum, is boxed anew on each
				// call, so only the four named members share a box.
				default:
					return value;
			}
		}
	}
}
