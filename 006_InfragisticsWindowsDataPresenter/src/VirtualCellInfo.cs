/*
 * Holds, unchangeable once built, where one field's cell sits in a virtualizing panel, with its
 * clip area, its fixed-field location and the element that renders it.
 */
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	#region VirtualCellInfo Class
	/// <summary>
	/// A class representing an element in a virtualizing panel.
	/// </summary>
	internal class VirtualCellInfo
	{
		#region Private Vars

		internal readonly Rect CellRect;
		internal readonly Field Field;
		internal readonly FixedFieldLocation FixedLocation;

		internal readonly Rect ClipRect;

		/// <summary>
		/// The element has its own rectangle, separate from the cell's, so the two can be placed
		/// differently.
		/// </summary>
		internal readonly FrameworkElement Element;
		internal readonly Rect ElementRect;

		#endregion // Private Vars

		#region Constructor

		internal VirtualCellInfo( Rect cellRect, Rect clipRect, Field field, FixedFieldLocation fixedLocation, FrameworkElement element, Rect elementRect )
		{
			this.CellRect = cellRect;
			this.ClipRect = clipRect;
			this.Field = field;
			this.FixedLocation = fixedLocation;
			this.Element = element;
			this.ElementRect = elementRect;			
		}

		#endregion // Constructor
	}
	#endregion // VirtualCellInfo Class	
}
