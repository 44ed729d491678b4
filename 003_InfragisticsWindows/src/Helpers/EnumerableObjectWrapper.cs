/*
 * Wraps a non-string enumerable together with a display name that can change, and raises change
 * notifications through the PropertyChangeNotifier base. The name comes from the explicit
 * argument, otherwise from the list name an ITypedList reports, otherwise from the items'
 * ToString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows;
using System.ComponentModel;
using Infragistics.Shared;
using Infragistics.Windows.Helpers;
namespace Infragistics.Windows.Helpers
{
	public class EnumerableObjectWrapper : PropertyChangeNotifier
	{
		private string _name;
		private IEnumerable _items;
		public EnumerableObjectWrapper(IEnumerable items) : this(items, null)
		{
		}
		public EnumerableObjectWrapper(IEnumerable items, string name)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			// A string is itself an IEnumerable of chars, so it is rejected here with a
			// resource-based message.
			if (items is string)
			{
				throw new ArgumentException(SR.GetString("LE_ArgumentException_22"));
			}
			this._items = items;
			if (name != null)
			{
				this._name = name;
				return;
			}
			ITypedList typedList = this._items as ITypedList;
			if (typedList != null)
			{
				this._name = typedList.GetListName(null);
				return;
			}
			this._name = items.ToString();
		}
		public IEnumerable Items
		{
			get
			{
				return this._items;
			}
		}
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				// Strings compare by value, so assigning an equal name raises no PropertyChanged;
				// null is accepted.
				if (value != this._name)
				{
					this._name = value;
					base.RaisePropertyChangedEvent("Name");
				}
			}
		}
	}
}
