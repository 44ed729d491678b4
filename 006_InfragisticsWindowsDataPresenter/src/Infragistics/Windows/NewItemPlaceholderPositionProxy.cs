using System;

namespace Infragistics.Windows
{
	#region NewItemPlaceholderPositionProxy Enum
	/// <summary>
	/// Identifies where the placeholder for a new item is positioned.
	/// </summary>
	internal enum NewItemPlaceholderPositionProxy
	{
		/// <summary>
		/// Zero is the default value of the enum, so an unset position means no placeholder.
		/// </summary>
		None = 0,
		AtBeginning = 1,
		AtEnd = 2,
	}
	#endregion // NewItemPlaceholderPositionProxy Enum
}
