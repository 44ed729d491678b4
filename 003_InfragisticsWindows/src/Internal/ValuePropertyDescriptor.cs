using System;
using System.Collections;
using System.ComponentModel;

namespace Infragistics.Windows.Internal
{
	/// <summary>
	/// Describes an item that is itself the value (a string, a number, ...): the value is the item,
	/// and setting it replaces the item in its list, so it is read-only when the list is.
	/// </summary>
	internal class ValuePropertyDescriptor : PropertyDescriptor
	{
		private Type _valueType;
		private IEnumerable _list;

		internal ValuePropertyDescriptor(Type valueType, IEnumerable list)
			: base("Value", null)
		{
			this._valueType = valueType;
			this._list = list;
		}

		/// <summary>
		/// Returns true if the items of <paramref name="list"/> cannot be replaced.
		/// </summary>
		internal bool IsReadOnlyList(IList list)
		{
			return list == null || list.IsReadOnly;
		}

		public override Type ComponentType
		{
			get { return this._valueType; }
		}

		public override bool IsReadOnly
		{
			get { return this.IsReadOnlyList(this._list as IList); }
		}

		public override Type PropertyType
		{
			get { return this._valueType; }
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override object GetValue(object component)
		{
			return component;
		}

		public override void ResetValue(object component)
		{
		}

		/// <summary>
		/// Replaces <paramref name="component"/> in the list with <paramref name="value"/>.
		/// </summary>
		public override void SetValue(object component, object value)
		{
			IList list = this._list as IList;

			if (this.IsReadOnlyList(list))
				throw new NotSupportedException();

			int index = list.IndexOf(component);

			if (index < 0)
				throw new ArgumentException(null, "component");

			list[index] = value;
			this.OnValueChanged(value, EventArgs.Empty);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
