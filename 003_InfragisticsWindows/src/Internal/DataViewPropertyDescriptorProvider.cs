using System.ComponentModel;
using System.Data;

namespace Infragistics.Windows.Internal
{
	/// <summary>
	/// Describes the rows of a DataView: a <see cref="DataColumnPropertyDescriptor"/> for each
	/// column, and the view's own descriptors for its other properties (child relations).
	/// </summary>
	internal class DataViewPropertyDescriptorProvider : PropertyDescriptorProvider
	{
		private DataView _view;

		// the view's descriptors last wrapped, and the result
		private PropertyDescriptorCollection _viewProperties;
		private PropertyDescriptorCollection _properties;

		internal DataViewPropertyDescriptorProvider(DataView view)
		{
			this._view = view;
		}

		/// <summary>
		/// Returns the view whose rows are described.
		/// </summary>
		internal DataView View
		{
			get { return this._view; }
		}

		internal override object Source
		{
			get { return (object)this._view.Table ?? this._view; }
		}

		internal override string Name
		{
			get { return this._view.Table != null ? this._view.Table.TableName : null; }
		}

		internal override PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection viewProperties = ((ITypedList)this._view).GetItemProperties(null);

			// the view hands out the same collection until its table's columns or relations change
			if (viewProperties == this._viewProperties && this._properties != null)
				return this._properties;

			DataTable table = this._view.Table;
			PropertyDescriptor[] properties = new PropertyDescriptor[viewProperties.Count];

			for (int i = 0; i < properties.Length; i++)
			{
				PropertyDescriptor property = viewProperties[i];
				DataColumn column = table != null && table.Columns.Contains(property.Name) ? table.Columns[property.Name] : null;

				properties[i] = column != null ? new DataColumnPropertyDescriptor(column, property) : property;
			}

			this._viewProperties = viewProperties;
			this._properties = new PropertyDescriptorCollection(properties, true);

			return this._properties;
		}
	}
}
