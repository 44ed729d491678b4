namespace Infragistics.Windows.Controls
{
	/// <summary>When a resize by the mouse is applied.</summary>
	public enum ResizingMode
	{
		/// <summary>Resolved by the owner.</summary>
		Default = 0,
		/// <summary>A bar shows the new edge while dragging; the size changes when the button is released.</summary>
		Deferred = 1,
		/// <summary>The size changes while dragging.</summary>
		Immediate = 2,
	}
}
