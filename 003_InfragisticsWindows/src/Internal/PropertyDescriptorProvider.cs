using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Xml;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.Internal
{
	/// <summary>
	/// Supplies the property descriptors of the items of a data source, one per field, and tells
	/// which providers describe items of the same shape.
	/// </summary>
	internal abstract class PropertyDescriptorProvider
	{
		/// <summary>
		/// Returns the object the described items come from (a type, a list, a table or an XML
		/// node); a field layout made from the provider takes it as its key.
		/// </summary>
		internal abstract object Source { get; }

		/// <summary>
		/// Returns the name of the described items, matched against a field layout's string key.
		/// </summary>
		internal abstract string Name { get; }

		/// <summary>
		/// Returns the property descriptors of the described items.
		/// </summary>
		internal abstract PropertyDescriptorCollection GetProperties();

		/// <summary>
		/// Returns true if <paramref name="provider"/> describes items of the same shape.
		/// </summary>
		internal virtual bool IsCompatibleProvider(PropertyDescriptorProvider provider)
		{
			return provider != null && provider.GetType() == this.GetType() && object.Equals(provider.Source, this.Source);
		}

		/// <summary>
		/// Returns the name of the described items.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Returns the provider for <paramref name="listObject"/>, an item of <paramref name="containingList"/>:
		/// the rows of a DataView are described by its columns, the items of an ITypedList by its
		/// item properties, other objects by their own properties, and plain values (and objects
		/// with no properties) by one <see cref="ValuePropertyDescriptor"/>.
		/// </summary>
		internal static PropertyDescriptorProvider CreateProvider(object listObject, IEnumerable containingList)
		{
			DataRowView rowView = listObject as DataRowView;

			if (rowView != null)
				return new DataViewPropertyDescriptorProvider(rowView.DataView);

			return new ItemPropertyDescriptorProvider(listObject, containingList);
		}
	}

	/// <summary>
	/// Describes the items of a list that is not a DataView.
	/// </summary>
	internal class ItemPropertyDescriptorProvider : PropertyDescriptorProvider
	{
		private object _listObject;
		private IEnumerable _containingList;
		private ITypedList _typedList;

		internal ItemPropertyDescriptorProvider(object listObject, IEnumerable containingList)
		{
			this._listObject = listObject;
			this._containingList = containingList;

			// a wrapped child list is an item of its own shape, not one of the list's items
			if (!(listObject is EnumerableObjectWrapper))
				this._typedList = containingList as ITypedList;
		}

		internal override object Source
		{
			get
			{
				if (this._typedList != null)
					return this._typedList;

				if (this._listObject is XmlNode)
					return this._listObject;

				return this._listObject != null ? this._listObject.GetType() : typeof(object);
			}
		}

		internal override string Name
		{
			get
			{
				if (this._typedList != null)
					return this._typedList.GetListName(null);

				XmlNode node = this._listObject as XmlNode;

				if (node != null)
					return node.LocalName;

				EnumerableObjectWrapper wrapper = this._listObject as EnumerableObjectWrapper;

				if (wrapper != null)
					return wrapper.Name;

				return this._listObject != null ? this._listObject.GetType().Name : typeof(object).Name;
			}
		}

		internal override PropertyDescriptorCollection GetProperties()
		{
			if (this._typedList != null)
				return this._typedList.GetItemProperties(null);

			PropertyDescriptorCollection properties = null;

			if (this._listObject != null && !IsValueType(this._listObject.GetType()))
				properties = TypeDescriptor.GetProperties(this._listObject);

			if (properties != null && properties.Count > 0)
				return properties;

			// the item itself is the one value
			Type valueType = this._listObject != null && IsValueType(this._listObject.GetType()) ? this._listObject.GetType() : typeof(object);

			return new PropertyDescriptorCollection(new PropertyDescriptor[] { new ValuePropertyDescriptor(valueType, this._containingList) }, true);
		}

		internal override bool IsCompatibleProvider(PropertyDescriptorProvider provider)
		{
			XmlNode node = this._listObject as XmlNode;

			if (node != null)
			{
				ItemPropertyDescriptorProvider other = provider as ItemPropertyDescriptorProvider;
				XmlNode otherNode = other != null ? other._listObject as XmlNode : null;

				return otherNode != null && otherNode.LocalName == node.LocalName;
			}

			return base.IsCompatibleProvider(provider);
		}

		// types whose values are shown as they are rather than by their properties
		private static bool IsValueType(Type type)
		{
			type = Utilities.GetUnderlyingType(type);

			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
				|| type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
		}
	}
}
