using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.Helpers
{
	#region TempValueReplacement Class

	/// <summary>
	/// Holds a value in a dependency property for a while and gives the property back its former
	/// local value (a plain value, a binding, or none at all) when disposed.
	/// </summary>
	public class TempValueReplacement : IDisposable
	{
		#region Member Variables

		private DependencyObject _object;
		private DependencyProperty _property;
		private object _oldLocalValue;
		private BindingBase _oldBinding;

		#endregion //Member Variables

		#region Constructor

		/// <summary>
		/// Holds the property's current value, so the object keeps it even where it would lose it
		/// (for example an inherited value while the object has no parent).
		/// </summary>
		/// <param name="d">The object whose property is held.</param>
		/// <param name="property">The property to hold.</param>
		public TempValueReplacement(DependencyObject d, DependencyProperty property)
			: this(d, property, d.GetValue(property))
		{
		}

		/// <summary>
		/// Puts <paramref name="newValue"/> into the property until the object is disposed.
		/// </summary>
		/// <param name="d">The object whose property is replaced.</param>
		/// <param name="property">The property to replace.</param>
		/// <param name="newValue">The value the property holds meanwhile.</param>
		public TempValueReplacement(DependencyObject d, DependencyProperty property, object newValue)
		{
			this._object = d;
			this._property = property;

			object localValue = d.ReadLocalValue(property);

			// a binding cannot be set again once it was replaced, so its definition is kept instead
			BindingExpressionBase expression = localValue as BindingExpressionBase;

			if (expression != null)
				this._oldBinding = expression.ParentBindingBase;
			else
				this._oldLocalValue = localValue;

			d.SetValue(property, newValue);
		}

		#endregion //Constructor

		#region IDisposable Members

		/// <summary>
		/// Gives the property back the local value it had before.
		/// </summary>
		public void Dispose()
		{
			DependencyObject d = this._object;

			if (d == null)
				return;

			this._object = null;

			if (this._oldBinding != null)
				BindingOperations.SetBinding(d, this._property, this._oldBinding);
			else if (this._oldLocalValue == DependencyProperty.UnsetValue)
				d.ClearValue(this._property);
			else
				d.SetValue(this._property, this._oldLocalValue);
		}

		#endregion //IDisposable Members
	}

	#endregion //TempValueReplacement Class

	#region GroupTempValueReplacement Class

	/// <summary>
	/// A set of <see cref="TempValueReplacement"/> objects that are all given back at once.
	/// </summary>
	public class GroupTempValueReplacement : IDisposable
	{
		private List<TempValueReplacement> _replacements = new List<TempValueReplacement>();

		/// <summary>
		/// Holds the current value of the property of the object until the group is disposed.
		/// </summary>
		/// <param name="d">The object whose property is held.</param>
		/// <param name="property">The property to hold.</param>
		public void Add(DependencyObject d, DependencyProperty property)
		{
			this._replacements.Add(new TempValueReplacement(d, property));
		}

		/// <summary>
		/// Gives every held property back its former value, the last one added first.
		/// </summary>
		public void Dispose()
		{
			for (int i = this._replacements.Count - 1; i >= 0; i--)
				this._replacements[i].Dispose();

			this._replacements.Clear();
		}
	}

	#endregion //GroupTempValueReplacement Class
}
