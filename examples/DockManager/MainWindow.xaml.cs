using System.Windows;

namespace DockManagerExample
{
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			this.InitializeComponent();
		}

		private void OnToggleDockedState(object sender, RoutedEventArgs e)
		{
			// the tab group that holds the Explorer pane floats in a window of its own; pressed
			// again, its panes go back to their docked places
			FrameworkElement tabGroup = LogicalTreeHelper.GetParent(this.explorerPane) as FrameworkElement;

			if (tabGroup != null)
				this.dockManager.ToggleDockedState(tabGroup);
		}

		private void OnTogglePinned(object sender, RoutedEventArgs e)
		{
			this.outputPane.IsPinned = !this.outputPane.IsPinned;
		}

		private void OnShowFind(object sender, RoutedEventArgs e)
		{
			this.findPane.Visibility = Visibility.Visible;
		}
	}
}
