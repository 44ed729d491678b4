using System.ComponentModel;
using System.Windows;

namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// A DependencyObject that also tells listeners through INotifyPropertyChanged when one of its
	/// properties changes.
	/// </summary>
	public abstract class DependencyObjectNotifier : DependencyObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for the named property.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;

			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Raises PropertyChanged for the named property, passing on the change of an object it
		/// holds: <paramref name="nestedSender"/> raised <paramref name="nestedArgs"/>.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName, object nestedSender, PropertyChangedEventArgs nestedArgs)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;

			if (handler != null)
				handler(this, new NestedPropertyChangedEventArgs(propertyName, nestedSender, nestedArgs));
		}
	}
}
