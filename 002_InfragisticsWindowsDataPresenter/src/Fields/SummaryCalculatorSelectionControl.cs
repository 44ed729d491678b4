using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The control in which a user picks the summary calculators of a field; handed to the
	/// SummarySelectionControlOpening event.
	/// </summary>
	public class SummaryCalculatorSelectionControl : Control
	{
	}
}
