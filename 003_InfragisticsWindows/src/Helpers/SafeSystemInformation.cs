using System.Security;
using System.Windows;

namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// System metrics that fall back to the primary screen where the virtual screen may not be read.
	/// </summary>
	internal static class SafeSystemInformation
	{
		/// <summary>
		/// Returns the height of the virtual screen (all monitors).
		/// </summary>
		internal static double VirtualScreenHeight
		{
			get
			{
				try
				{
					return SystemParameters.VirtualScreenHeight;
				}
				catch (SecurityException)
				{
					return SystemParameters.PrimaryScreenHeight;
				}
			}
		}

		/// <summary>
		/// Returns the width of the virtual screen (all monitors).
		/// </summary>
		internal static double VirtualScreenWidth
		{
			get
			{
				try
				{
					return SystemParameters.VirtualScreenWidth;
				}
				catch (SecurityException)
				{
					return SystemParameters.PrimaryScreenWidth;
				}
			}
		}
	}
}
