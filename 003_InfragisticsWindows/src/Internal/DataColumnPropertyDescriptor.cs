using System;
using System.ComponentModel;
using System.Data;

namespace Infragistics.Windows.Internal
{
	/// <summary>
	/// The descriptor of a DataColumn of a DataView's rows: it reads and writes through the view's
	/// own descriptor, and gives the column.
	/// </summary>
	internal class DataColumnPropertyDescriptor : PropertyDescriptor
	{
		private DataColumn _column;
		private PropertyDescriptor _viewProperty;

		internal DataColumnPropertyDescriptor(DataColumn column, PropertyDescriptor viewProperty)
			: base(viewProperty)
		{
			this._column = column;
			this._viewProperty = viewProperty;
		}

		/// <summary>
		/// Returns the column described.
		/// </summary>
		internal DataColumn Column
		{
			get { return this._column; }
		}

		public override Type ComponentType
		{
			get { return this._viewProperty.ComponentType; }
		}

		public override bool IsReadOnly
		{
			get { return this._viewProperty.IsReadOnly; }
		}

		public override Type PropertyType
		{
			get { return this._viewProperty.PropertyType; }
		}

		public override bool CanResetValue(object component)
		{
			return this._viewProperty.CanResetValue(component);
		}

		public override object GetValue(object component)
		{
			return this._viewProperty.GetValue(component);
		}

		public override void ResetValue(object component)
		{
			this._viewProperty.ResetValue(component);
		}

		public override void SetValue(object component, object value)
		{
			this._viewProperty.SetValue(component, value);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return this._viewProperty.ShouldSerializeValue(component);
		}
	}
}
