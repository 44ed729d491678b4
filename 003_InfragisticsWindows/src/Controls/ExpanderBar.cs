/*
 * Button subclass that adds two Brush dependency properties, one for the hover background and one
 * for the hover border, both defaulting to null. It points its default style key at its own type,
 * so a theme style keyed on ExpanderBar supplies its look. The CLR properties are thin wrappers
 * over GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Helpers;
namespace Infragistics.Windows.Controls
{
	public class ExpanderBar : Button
	{
		public static readonly DependencyProperty BackgroundHoverProperty;
		public static readonly DependencyProperty BorderHoverBrushProperty;
		static ExpanderBar()
		{
			
			ExpanderBar.BackgroundHoverProperty = DependencyProperty.Register("BackgroundHover", typeof(Brush), typeof(ExpanderBar), new FrameworkPropertyMetadata((object)null));
			ExpanderBar.BorderHoverBrushProperty = DependencyProperty.Register("BorderHoverBrush", typeof(Brush), typeof(ExpanderBar), new FrameworkPropertyMetadata((object)null));
			// Without this override the control would take the Button style instead of one keyed
			// to ExpanderBar.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpanderBar), new FrameworkPropertyMetadata(typeof(ExpanderBar)));
		}
		public Brush BackgroundHover
		{
			get
			{
				return (Brush)base.GetValue(ExpanderBar.BackgroundHoverProperty);
			}
			set
			{
				base.SetValue(ExpanderBar.BackgroundHoverProperty, value);
			}
		}
		public Brush BorderHoverBrush
		{
			get
			{
				return (Brush)base.GetValue(ExpanderBar.BorderHoverBrushProperty);
			}
			set
			{
				base.SetValue(ExpanderBar.BorderHoverBrushProperty, value);
			}
		}
	}
}
