using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The control in which a user picks the summary calculators of a field; handed to the
	/// SummarySelectionControlOpening event.
	/// </summary>
	/// <remarks>
	/// It lists the registered calculators with those of the field's summaries selected; one or
	/// several can be selected as the field's <see cref="Field.SummaryUITypeResolved"/> says.
	/// </remarks>
	public class SummaryCalculatorSelectionControl : ListBox
	{
		private Field _field;

		static SummaryCalculatorSelectionControl()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryCalculatorSelectionControl), new FrameworkPropertyMetadata(typeof(SummaryCalculatorSelectionControl)));
		}

		internal SummaryCalculatorSelectionControl(Field field)
		{
			SummaryUIType uiType = field.SummaryUITypeResolved;

			_field = field;
			this.SelectionMode = SummaryUIType.SingleSelect == uiType || SummaryUIType.SingleSelectForNumericsOnly == uiType
				? SelectionMode.Single : SelectionMode.Multiple;
			this.ItemsSource = SummaryCalculator.RegisteredCalculators;

			foreach (SummaryDefinition summary in field.Owner.SummaryDefinitions)
			{
				if (summary.SourceFieldName != field.Name || null == summary.Calculator)
					continue;

				if (SelectionMode.Single == this.SelectionMode)
					this.SelectedItem = summary.Calculator;
				else
					this.SelectedItems.Add(summary.Calculator);
			}
		}

		/// <summary>
		/// Raises SummarySelectionControlOpening and, unless it is canceled, shows the control for
		/// the field below the element; when it closes, the selection is applied and
		/// SummarySelectionControlClosed raised.
		/// </summary>
		internal static void Show(Field field, UIElement placementTarget)
		{
			DataPresenterBase dp = field.DataPresenter;
			SummaryCalculatorSelectionControl control = new SummaryCalculatorSelectionControl(field);
			SummarySelectionControlOpeningEventArgs args = new SummarySelectionControlOpeningEventArgs(field, control);

			dp.RaiseSummarySelectionControlOpening(args);

			if (args.Cancel)
				return;

			Popup popup = new Popup();
			popup.Child = control;
			popup.PlacementTarget = placementTarget;
			popup.StaysOpen = false;
			popup.Closed += delegate
			{
				dp.RaiseSummarySelectionControlClosed(new SummarySelectionControlClosedEventArgs(field, control.ApplySelection()));
			};
			popup.IsOpen = true;
		}

		/// <summary>
		/// Makes the summaries of the field those of the selected calculators; returns whether a
		/// summary was added or removed.
		/// </summary>
		private bool ApplySelection()
		{
			FieldLayout fieldLayout = _field.Owner;
			SummaryDefinitionCollection summaries = fieldLayout.SummaryDefinitions;
			bool changed = false;

			for (int i = summaries.Count - 1; i >= 0; i--)
			{
				if (summaries[i].SourceFieldName == _field.Name && !this.SelectedItems.Contains(summaries[i].Calculator))
				{
					summaries.RemoveAt(i);
					changed = true;
				}
			}

			foreach (SummaryCalculator calculator in this.SelectedItems)
			{
				if (!CustomizationsManager.HasSummary(fieldLayout, _field.Name, calculator))
				{
					SummaryDefinition summary = new SummaryDefinition();
					summary.SourceFieldName = _field.Name;
					summary.Calculator = calculator;
					summaries.Add(summary);
					changed = true;
				}
			}

			// the summary record shows the new summaries, as after loaded customizations
			if (changed)
				fieldLayout.InvalidateGeneratedStyles(true, false);

			return changed;
		}
	}
}
