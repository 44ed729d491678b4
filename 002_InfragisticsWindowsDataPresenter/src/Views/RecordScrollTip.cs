using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The tooltip shown beside the scroll bar thumb while it is dragged; its content is a list of
	/// <see cref="RecordScrollTipInfo"/> describing the record that would be scrolled to the top.
	/// </summary>
	public class RecordScrollTip : ToolTip
	{
		static RecordScrollTip()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordScrollTip), new FrameworkPropertyMetadata(typeof(RecordScrollTip)));
		}
	}
}
