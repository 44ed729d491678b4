using System;
using System.Globalization;
using Infragistics.Windows.Helpers;
namespace Infragistics.Shared
{
	/// <summary>
	/// A resource string that can be bound to: Value is the string for its name and culture,
	/// formatted with its arguments, and a change of the customized strings re-reads it and
	/// raises PropertyChanged for Value.
	/// </summary>
	public abstract class DynamicResourceString : PropertyChangeNotifier
	{
		private ResourceCustomizer _customizer;
		private CultureInfo _culture;
		private string _resourceName;
		private object[] _args;
		private string _value;
		protected DynamicResourceString(ResourceCustomizer customizer, CultureInfo cultureInfo, string resourceName, object[] args)
		{
			this._customizer = customizer;
			this._culture = cultureInfo;
			this._resourceName = resourceName;
			this._args = args;
			this._customizer.ResourceCustomized += new EventHandler(this.OnResourceCustomized);
		}
		public string Value
		{
			get
			{
				if (this._value == null)
					this._value = this.FormatValue(this.GetStringFromResource(this._resourceName, this._culture));
				return this._value;
			}
		}
		/// <summary>
		/// Returns the unformatted string for the resource name and culture.
		/// </summary>
		protected abstract string GetStringFromResource(string resourceName, CultureInfo culture);
		private string FormatValue(string text)
		{
			if (text == null)
				return string.Empty;
			if (this._args == null || this._args.Length == 0)
				return text;
			try
			{
				return string.Format(this._culture, text, this._args);
			}
			catch (FormatException)
			{
				// A string that does not fit its arguments is shown as it is, as SR does.
				return text;
			}
		}
		private void OnResourceCustomized(object sender, EventArgs e)
		{
			string oldValue = this._value;
			this._value = null;
			if (oldValue != this.Value)
				this.RaisePropertyChangedEvent("Value");
		}
		/// <summary>
		/// Identifies a dynamic resource string by culture, resource name and arguments.
		/// </summary>
		internal struct ID : IEquatable<ID>
		{
			private CultureInfo _culture;
			private string _name;
			private object[] _args;
			internal ID(CultureInfo culture, string name, object[] args)
			{
				this._culture = culture;
				this._name = name;
				this._args = args;
			}
			public bool Equals(ID other)
			{
				if (!object.Equals(this._culture, other._culture) || this._name != other._name)
					return false;
				int count = this._args == null ? 0 : this._args.Length;
				int otherCount = other._args == null ? 0 : other._args.Length;
				if (count != otherCount)
					return false;
				for (int i = 0; i < count; i++)
				{
					if (!object.Equals(this._args[i], other._args[i]))
						return false;
				}
				return true;
			}
			public override bool Equals(object obj)
			{
				return obj is ID && this.Equals((ID)obj);
			}
			public override int GetHashCode()
			{
				int hash = this._name == null ? 0 : this._name.GetHashCode();
				if (this._culture != null)
					hash = hash * 31 + this._culture.GetHashCode();
				if (this._args != null)
				{
					foreach (object arg in this._args)
						hash = hash * 31 + (arg == null ? 0 : arg.GetHashCode());
				}
				return hash;
			}
		}
	}
}
