/*
 * Routed event args recording a sort status change as a previous and current SortStatus pair,
 * captured in the constructor and exposed read-only; no routed event is set here.
 */
using System.Windows;
namespace Infragistics.Windows.Controls.Events
{
	public class SortStatusChangedEventArgs : RoutedEventArgs
	{
		private SortStatus _previousValue;
		private SortStatus _currentValue;
		public SortStatusChangedEventArgs(SortStatus previousValue, SortStatus currentValue)
		{
			this._previousValue = previousValue;
			this._currentValue = currentValue;
		}
		public SortStatus PreviousValue
		{
			get
			{
				return this._previousValue;
			}
		}
		public SortStatus CurrentValue
		{
			get
			{
				return this._currentValue;
			}
		}
	}
}
