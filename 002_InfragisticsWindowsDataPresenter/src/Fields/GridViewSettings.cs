using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Settings of a grid view: its orientation and the extent it takes in a container of
	/// infinite size (NaN leaves that to the panel).
	/// </summary>
	public class GridViewSettings : DependencyObjectNotifier
	{
		#region Properties

		public static readonly DependencyProperty HeightInInfiniteContainersProperty = DependencyProperty.Register("HeightInInfiniteContainers",
			typeof(double), typeof(GridViewSettings), new FrameworkPropertyMetadata(double.NaN));

		public double HeightInInfiniteContainers
		{
			get { return (double)this.GetValue(GridViewSettings.HeightInInfiniteContainersProperty); }
			set { this.SetValue(GridViewSettings.HeightInInfiniteContainersProperty, value); }
		}

		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
			typeof(Orientation), typeof(GridViewSettings), new FrameworkPropertyMetadata(Orientation.Vertical));

		public Orientation Orientation
		{
			get { return (Orientation)this.GetValue(GridViewSettings.OrientationProperty); }
			set { this.SetValue(GridViewSettings.OrientationProperty, value); }
		}

		public static readonly DependencyProperty WidthInInfiniteContainersProperty = DependencyProperty.Register("WidthInInfiniteContainers",
			typeof(double), typeof(GridViewSettings), new FrameworkPropertyMetadata(double.NaN));

		public double WidthInInfiniteContainers
		{
			get { return (double)this.GetValue(GridViewSettings.WidthInInfiniteContainersProperty); }
			set { this.SetValue(GridViewSettings.WidthInInfiniteContainersProperty, value); }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Calls the handler once for each property that has been set, as if it had just changed.
		/// </summary>
		internal void EnumeratePropertiesWithNonDefaultValues(PropertyChangedEventHandler handler)
		{
			LocalValueEnumerator enumerator = this.GetLocalValueEnumerator();

			while (enumerator.MoveNext())
				handler(this, new PropertyChangedEventArgs(enumerator.Current.Property.Name));
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			this.RaisePropertyChangedEvent(e.Property.Name);
		}

		#endregion // Methods
	}
}
