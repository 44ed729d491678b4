/*
 * Binds one list of orders to both a grid and a carousel, groups the grid's records by customer,
 * and prints the grid on request. The constructor builds the grouping before the data is assigned.
 * The print handler wraps the grid in a one-section report.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Reporting;

namespace DataGridExample
{
	/// <summary>
	/// Its property names become the grid's field names, which the constructor finds by name.
	/// </summary>
	public class Order
	{
		public string Customer { get; set; }
		public string Product { get; set; }
		public int Quantity { get; set; }
		public decimal Amount { get; set; }
	}

	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			this.InitializeComponent();

			// group the records by customer
			FieldLayout layout = this.grid.FieldLayouts[0];
			FieldSortDescription groupByCustomer = new FieldSortDescription();
			// The field is looked up by the string "Customer", so this must match the Order
			// property name.
			groupByCustomer.Field = layout.Fields[layout.Fields.IndexOf("Customer")];
			groupByCustomer.Direction = ListSortDirection.Ascending;
			// IsGroupBy turns the sort into grouping. With an ascending sort, the groups come out
			// as Baker, Cafe, Grocer.
			groupByCustomer.IsGroupBy = true;
			layout.SortedFields.Add(groupByCustomer);

			// Both controls are given the same list instance.
			this.grid.DataSource = this.carousel.DataSource = new List<Order>
			{
				new Order { Customer = "Baker", Product = "Flour", Quantity = 10, Amount = 12.50m },
				new Order { Customer = "Baker", Product = "Sugar", Quantity = 4, Amount = 6.00m },
				new Order { Customer = "Grocer", Product = "Apples", Quantity = 30, Amount = 21.00m },
				new Order { Customer = "Grocer", Product = "Pears", Quantity = 12, Amount = 9.60m },
				new Order { Customer = "Cafe", Product = "Coffee", Quantity = 3, Amount = 27.00m },
			};
		}

		// Prints the grid as one section of a report, through the print dialog.
		private void OnPrint(object sender, RoutedEventArgs e)
		{
			Report report = new Report();
			// IsChecked is a nullable bool, so an unchecked or undetermined box selects Mosaic.
			// Mosaic spreads a wide grid over several pages, while Scale shrinks it to fit the
			// page.
			report.ReportSettings.HorizontalPaginationMode = this.scaleToPage.IsChecked == true ? HorizontalPaginationMode.Scale : HorizontalPaginationMode.Mosaic;
			report.Sections.Add(new ReportSection(report, this.grid));
			report.Print();
		}
	}
}
