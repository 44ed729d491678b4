using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
	/// <summary>
	/// The action an editor takes when the value entered is invalid.
	/// </summary>
	public enum InvalidValueBehavior
	{
		/// <summary>The action is left to the owner of the setting (for a field, its layout, then the presenter).</summary>
		Default
	}

	/// <summary>
	/// The base of the controls that show and edit a value (for example, in a cell).
	/// </summary>
	public abstract class ValueEditor : Control
	{
		private static readonly Dictionary<Type, Type> s_defaultEditors = new Dictionary<Type, Type>();

		private bool _isInEditMode;
		private object _originalValue;

		// the types a data presenter shows (text, numbers, dates) are edited as text unless another
		// editor is registered for them
		static ValueEditor()
		{
			foreach (Type type in new Type[] { typeof(string), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int),
				typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal), typeof(DateTime) })
				s_defaultEditors[type] = typeof(XamTextEditor);
		}

		/// <summary>
		/// Identifies the <see cref="Value"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
			typeof(object), typeof(ValueEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Gets or sets the value shown and edited.
		/// </summary>
		public object Value
		{
			get { return this.GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of the value edited (for a cell, its field's edit-as type).
		/// </summary>
		public Type ValueType { get; set; }

		/// <summary>
		/// Gets or sets the culture the value is shown and typed in (for a cell, its field's
		/// converter culture); the current culture if null.
		/// </summary>
		public CultureInfo Culture { get; set; }

		/// <summary>
		/// Returns true between <see cref="StartEditMode"/> and <see cref="EndEditMode"/>.
		/// </summary>
		public bool IsInEditMode
		{
			get { return this._isInEditMode; }
		}

		/// <summary>
		/// Returns true if the value has changed since the editor entered edit mode.
		/// </summary>
		public bool HasValueChanged
		{
			get { return this._isInEditMode && !object.Equals(this.Value, this._originalValue); }
		}

		/// <summary>
		/// Returns true if the value may be committed.
		/// </summary>
		protected abstract bool IsValueValid { get; }

		/// <summary>
		/// Enters edit mode; the current value is kept to be restored if the changes are not accepted.
		/// </summary>
		public void StartEditMode()
		{
			if (this._isInEditMode)
				return;

			this._originalValue = this.Value;
			this._isInEditMode = true;
		}

		/// <summary>
		/// Leaves edit mode, keeping the value if <paramref name="acceptChanges"/>, else restoring the
		/// value it had when edit mode started. Unless <paramref name="force"/> is set, an invalid
		/// value to be accepted keeps the editor in edit mode. Returns true if edit mode was left.
		/// </summary>
		public bool EndEditMode(bool acceptChanges, bool force)
		{
			if (!this._isInEditMode)
				return true;

			if (acceptChanges && !force && !this.IsValueValid)
				return false;

			if (!acceptChanges)
				this.Value = this._originalValue;

			this._isInEditMode = false;
			this._originalValue = null;
			return true;
		}

		/// <summary>
		/// Returns true if the size of the editor in <paramref name="orientation"/> depends on the
		/// value shown, so the size of one editor does not stand for all.
		/// </summary>
		public abstract bool IsExtentBasedOnValue(Orientation orientation);

		/// <summary>
		/// Returns the type of the editor registered for values of <paramref name="valueType"/> (a
		/// nullable type is taken as its underlying type), else for its nearest base type; null if
		/// none is registered.
		/// </summary>
		public static Type GetDefaultEditorForType(Type valueType)
		{
			lock (s_defaultEditors)
			{
				for (Type type = Utilities.GetUnderlyingType(valueType); type != null; type = type.BaseType)
				{
					Type editorType;

					if (s_defaultEditors.TryGetValue(type, out editorType))
						return editorType;
				}
			}

			return null;
		}

		/// <summary>
		/// Registers <paramref name="editorType"/> as the default editor of values of <paramref name="valueType"/>.
		/// </summary>
		public static void RegisterDefaultEditorForType(Type valueType, Type editorType)
		{
			if (valueType == null)
				throw new ArgumentNullException("valueType");

			if (editorType == null || !typeof(ValueEditor).IsAssignableFrom(editorType))
				throw new ArgumentException(null, "editorType");

			lock (s_defaultEditors)
			{
				s_defaultEditors[valueType] = editorType;
			}
		}
	}
}
