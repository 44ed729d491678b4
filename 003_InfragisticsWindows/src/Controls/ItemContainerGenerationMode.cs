namespace Infragistics.Windows.Controls
{
	/// <summary>
	/// What a recycling items panel does with the containers of items that leave the view.
	/// </summary>
	public enum ItemContainerGenerationMode
	{
		/// <summary>The containers are discarded and new ones are made when needed.</summary>
		Virtualize = 0,
		/// <summary>The containers are kept and reused for other items.</summary>
		Recycle = 1,
	}
}
