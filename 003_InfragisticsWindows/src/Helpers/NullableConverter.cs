namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// Converts between strings and values of <typeparamref name="T"/>?; an empty string is null.
	/// The framework's converter needs the type as an argument, so this one can be named in a
	/// TypeConverter attribute.
	/// </summary>
	public class NullableConverter<T> : System.ComponentModel.NullableConverter where T : struct
	{
		/// <summary>
		/// Initializes a new converter for <typeparamref name="T"/>?.
		/// </summary>
		public NullableConverter() : base(typeof(T?))
		{
		}
	}
}
