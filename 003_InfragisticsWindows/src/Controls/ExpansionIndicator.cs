/*
 * ToggleButton subclass that only changes metadata: its default style key becomes its own type,
 * and the Focusable default is overridden with KnownBoxes.FalseBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Helpers;
namespace Infragistics.Windows.Controls
{
	public class ExpansionIndicator : ToggleButton
	{
		static ExpansionIndicator()
		{
			
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpansionIndicator), new FrameworkPropertyMetadata(typeof(ExpansionIndicator)));
			UIElement.FocusableProperty.OverrideMetadata(typeof(ExpansionIndicator), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
		}
	}
}
