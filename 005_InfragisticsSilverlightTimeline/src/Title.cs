using System.Windows;

using System.Windows.Controls;

using System.Windows.Resources;




namespace Infragistics.Silverlight.Timeline

{
	/// <summary>

	/// Control used to display titles to the left of lanes in the timeline.

	/// </summary>

	public class Title : ContentControl

	{

		#region Constructor



		/// <summary>

		/// Default constructor of the Title class.

		/// </summary>

		public Title()

		{

			// Without this key the control would use the ContentControl style instead of the Title
			// template.
			this.DefaultStyleKey = typeof( Title );

		}



		#endregion Constructor

	}

}
