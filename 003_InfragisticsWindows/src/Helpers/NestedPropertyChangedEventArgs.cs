using System.ComponentModel;
namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// Property change args that also carry the change of a nested object which caused it: the
	/// nested sender and the args it raised.
	/// </summary>
	public class NestedPropertyChangedEventArgs : PropertyChangedEventArgs
	{
		private object _nestedSender;
		private PropertyChangedEventArgs _nestedArgs;
		public NestedPropertyChangedEventArgs(string propertyName, object nestedSender, PropertyChangedEventArgs nestedArgs)
			: base(propertyName)
		{
			this._nestedSender = nestedSender;
			this._nestedArgs = nestedArgs;
		}
		public object NestedSender
		{
			get
			{
				return this._nestedSender;
			}
		}
		public PropertyChangedEventArgs NestedArgs
		{
			get
			{
				return this._nestedArgs;
			}
		}
	}
}
