using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Infragistics.Windows
{
	public static partial class Utilities
	{
		#region ConvertDataValue

		/// <summary>
		/// Converts <paramref name="value"/> to <paramref name="targetType"/> (or its underlying type,
		/// if nullable) through the types' converters or IConvertible. Returns null if the value is
		/// null or DBNull or cannot be converted.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="targetType">The type wanted.</param>
		/// <param name="culture">The culture of the conversion; the current culture if null.</param>
		/// <param name="format">The format used when converting to a string; may be null.</param>
		public static object ConvertDataValue(object value, Type targetType, CultureInfo culture, string format)
		{
			if (value == null || value is DBNull || targetType == null)
				return null;

			Type type = GetUnderlyingType(targetType);

			if (type.IsInstanceOfType(value))
				return value;

			if (culture == null)
				culture = CultureInfo.CurrentCulture;

			try
			{
				if (type == typeof(string))
				{
					IFormattable formattable = value as IFormattable;

					if (format != null && formattable != null)
						return formattable.ToString(format, culture);
				}

				TypeConverter converter = TypeDescriptor.GetConverter(type);

				if (converter.CanConvertFrom(value.GetType()))
					return converter.ConvertFrom(null, culture, value);

				converter = TypeDescriptor.GetConverter(value.GetType());

				if (converter.CanConvertTo(type))
					return converter.ConvertTo(null, culture, value, type);

				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
					return Convert.ChangeType(value, type, culture);
			}
			catch (Exception e)
			{
				// the value has no meaning in the target type (the number converters wrap their
				// parse error in a plain Exception)
				if (e is FormatException || e is InvalidCastException || e is OverflowException
					|| e is NotSupportedException || e is ArgumentException || e.GetType() == typeof(Exception))
					return null;

				throw;
			}

			return null;
		}

		#endregion //ConvertDataValue

		#region CreateBindingObject

		/// <summary>
		/// Creates a binding to a property of <paramref name="source"/>.
		/// </summary>
		public static Binding CreateBindingObject(DependencyProperty sourceProperty, BindingMode mode, object source)
		{
			Binding binding = new Binding();
			binding.Path = new PropertyPath(sourceProperty);
			binding.Mode = mode;
			binding.Source = source;
			return binding;
		}

		/// <summary>
		/// Creates a binding to the property at <paramref name="path"/> of <paramref name="source"/>;
		/// an empty path binds to the source itself.
		/// </summary>
		public static Binding CreateBindingObject(string path, BindingMode mode, object source)
		{
			Binding binding = new Binding(path);
			binding.Mode = mode;
			binding.Source = source;
			return binding;
		}

		#endregion //CreateBindingObject

		#region DoubleIsZero

		// the difference between 1 and the next larger double
		private const double DoublePrecision = 2.2204460492503131e-016;

		/// <summary>
		/// Returns true if <paramref name="value"/> is zero but for rounding.
		/// </summary>
		public static bool DoubleIsZero(double value)
		{
			return Math.Abs(value) < 10.0 * DoublePrecision;
		}

		#endregion //DoubleIsZero

		#region GetAncestorFromType

		/// <summary>
		/// Returns the nearest ancestor of <paramref name="descendant"/> of <paramref name="type"/>,
		/// or null if <paramref name="stopAt"/> is reached first.
		/// </summary>
		/// <param name="descendant">The element whose ancestors are searched.</param>
		/// <param name="type">The type sought.</param>
		/// <param name="allowSubclass">True to accept types derived from <paramref name="type"/>.</param>
		/// <param name="stopAt">An ancestor above which the search does not go; may be null.</param>
		public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclass, DependencyObject stopAt)
		{
			return GetAncestorFromType(descendant, type, allowSubclass, stopAt, null);
		}

		/// <summary>
		/// Returns the nearest ancestor of <paramref name="descendant"/> of <paramref name="type"/>,
		/// or null if <paramref name="stopAt"/> or an element of <paramref name="stopAtType"/> is
		/// reached first.
		/// </summary>
		/// <param name="descendant">The element whose ancestors are searched.</param>
		/// <param name="type">The type sought.</param>
		/// <param name="allowSubclass">True to accept types derived from <paramref name="type"/>.</param>
		/// <param name="stopAt">An ancestor above which the search does not go; may be null.</param>
		/// <param name="stopAtType">Elements of this type (or derived) end the search; may be null.</param>
		public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclass, DependencyObject stopAt, Type stopAtType)
		{
			if (descendant == null)
				return null;

			for (DependencyObject ancestor = GetParent(descendant); ancestor != null && ancestor != stopAt; ancestor = GetParent(ancestor))
			{
				if (IsOfType(ancestor, type, allowSubclass))
					return ancestor;

				if (stopAtType != null && stopAtType.IsInstanceOfType(ancestor))
					return null;
			}

			return null;
		}

		#endregion //GetAncestorFromType

		#region GetAncestorPropertyValue

		/// <summary>
		/// Returns the value of <paramref name="property"/> on the nearest ancestor of
		/// <paramref name="descendant"/> that has a value for it other than the default, or null if
		/// <paramref name="stopAt"/> is reached first.
		/// </summary>
		public static object GetAncestorPropertyValue(Visual descendant, DependencyProperty property, DependencyObject stopAt)
		{
			if (descendant == null)
				return null;

			for (DependencyObject ancestor = GetParent(descendant); ancestor != null && ancestor != stopAt; ancestor = GetParent(ancestor))
			{
				if (DependencyPropertyHelper.GetValueSource(ancestor, property).BaseValueSource != BaseValueSource.Default)
					return ancestor.GetValue(property);
			}

			return null;
		}

		#endregion //GetAncestorPropertyValue

		#region GetDescendantFromName

		/// <summary>
		/// Returns the nearest element below <paramref name="parent"/> in the visual tree named
		/// <paramref name="name"/>, or null.
		/// </summary>
		public static FrameworkElement GetDescendantFromName(DependencyObject parent, string name)
		{
			foreach (DependencyObject descendant in GetDescendants(parent, null))
			{
				FrameworkElement element = descendant as FrameworkElement;

				if (element != null && element.Name == name)
					return element;
			}

			return null;
		}

		#endregion //GetDescendantFromName

		#region GetDescendantFromType

		/// <summary>
		/// Returns the nearest element below <paramref name="parent"/> in the visual tree of
		/// <paramref name="type"/>, or null.
		/// </summary>
		/// <param name="parent">The element whose descendants are searched.</param>
		/// <param name="type">The type sought.</param>
		/// <param name="allowSubclass">True to accept types derived from <paramref name="type"/>.</param>
		public static DependencyObject GetDescendantFromType(DependencyObject parent, Type type, bool allowSubclass)
		{
			foreach (DependencyObject descendant in GetDescendants(parent, null))
			{
				if (IsOfType(descendant, type, allowSubclass))
					return descendant;
			}

			return null;
		}

		/// <summary>
		/// Returns the nearest element below <paramref name="parent"/> in the visual tree of
		/// <typeparamref name="T"/>, or null. Elements of <paramref name="stopAtType"/> are not
		/// searched below.
		/// </summary>
		/// <param name="parent">The element whose descendants are searched.</param>
		/// <param name="allowSubclass">True to accept types derived from <typeparamref name="T"/>.</param>
		/// <param name="stopAtType">The type of the elements whose descendants are skipped; may be null.</param>
		public static T GetDescendantFromType<T>(DependencyObject parent, bool allowSubclass, Type stopAtType) where T : DependencyObject
		{
			foreach (DependencyObject descendant in GetDescendants(parent, stopAtType))
			{
				if (IsOfType(descendant, typeof(T), allowSubclass))
					return (T)descendant;
			}

			return null;
		}

		// the visual descendants, nearest first
		private static IEnumerable<DependencyObject> GetDescendants(DependencyObject parent, Type stopAtType)
		{
			Queue<DependencyObject> queue = new Queue<DependencyObject>();

			if (parent != null)
				queue.Enqueue(parent);

			while (queue.Count > 0)
			{
				DependencyObject element = queue.Dequeue();

				if (element != parent)
				{
					yield return element;

					if (stopAtType != null && stopAtType.IsInstanceOfType(element))
						continue;
				}

				if (!(element is Visual) && !(element is Visual3D))
					continue;

				for (int i = 0, count = VisualTreeHelper.GetChildrenCount(element); i < count; i++)
					queue.Enqueue(VisualTreeHelper.GetChild(element, i));
			}
		}

		#endregion //GetDescendantFromType

		#region GetItemsHostFromItem

		/// <summary>
		/// Returns the items panel of the ItemsControl that generated the container
		/// <paramref name="item"/>, or null if the container was not generated by an ItemsControl
		/// or is not below its panel.
		/// </summary>
		public static Panel GetItemsHostFromItem(DependencyObject item)
		{
			ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(item);

			if (owner == null)
				return null;

			for (DependencyObject parent = GetParent(item); parent != null && parent != owner; parent = GetParent(parent))
			{
				Panel panel = parent as Panel;

				if (panel != null && panel.IsItemsHost && ItemsControl.GetItemsOwner(panel) == owner)
					return panel;
			}

			return null;
		}

		#endregion //GetItemsHostFromItem

		#region GetNonNeutralCulture

		/// <summary>
		/// Returns the specific culture of the element's Language (a neutral language gets its
		/// default specific culture), or the current culture if there is none.
		/// </summary>
		public static CultureInfo GetNonNeutralCulture(FrameworkElement element)
		{
			CultureInfo culture = null;

			if (element != null && element.Language != null)
			{
				try
				{
					culture = element.Language.GetSpecificCulture();
				}
				catch (InvalidOperationException)
				{
					// the language tag names no culture known here
				}
			}

			return culture ?? CultureInfo.CurrentCulture;
		}

		#endregion //GetNonNeutralCulture

		#region GetParent

		/// <summary>
		/// Returns the visual parent of <paramref name="element"/>, or its logical parent if it has
		/// no visual one.
		/// </summary>
		public static DependencyObject GetParent(DependencyObject element)
		{
			DependencyObject parent = null;

			if (element is Visual || element is Visual3D)
				parent = VisualTreeHelper.GetParent(element);
			else if (element is ContentElement)
				parent = ContentOperations.GetParent((ContentElement)element);

			if (parent == null && element != null)
				parent = LogicalTreeHelper.GetParent(element);

			return parent;
		}

		#endregion //GetParent

		#region GetPropertyValueFromStyle

		/// <summary>
		/// Returns the value a setter of <paramref name="style"/> gives <paramref name="property"/>,
		/// or null if none does.
		/// </summary>
		/// <param name="style">The style searched.</param>
		/// <param name="property">The property whose setter is sought.</param>
		/// <param name="searchBasedOn">True to search the styles the style is based on too.</param>
		/// <param name="resolveResourceReferences">True to return the resource a resource reference
		/// names (looked up in the style's resources, then the application's), rather than the
		/// reference.</param>
		public static object GetPropertyValueFromStyle(Style style, DependencyProperty property, bool searchBasedOn, bool resolveResourceReferences)
		{
			Setter setter = FindSetter(style, property, searchBasedOn);

			if (setter == null)
				return null;

			object value = setter.Value;

			if (resolveResourceReferences)
			{
				object key = null;

				if (value is DynamicResourceExtension)
					key = ((DynamicResourceExtension)value).ResourceKey;
				else if (value is StaticResourceExtension)
					key = ((StaticResourceExtension)value).ResourceKey;

				if (key != null)
				{
					for (Style s = style; s != null && value == setter.Value; s = searchBasedOn ? s.BasedOn : null)
					{
						if (s.Resources.Contains(key))
							value = s.Resources[key];
					}

					if (value == setter.Value)
						value = Application.Current != null ? Application.Current.TryFindResource(key) : null;
				}
			}

			return value;
		}

		// the last setter of the property in the style, or else in the styles it is based on
		private static Setter FindSetter(Style style, DependencyProperty property, bool searchBasedOn)
		{
			for (; style != null; style = searchBasedOn ? style.BasedOn : null)
			{
				for (int i = style.Setters.Count - 1; i >= 0; i--)
				{
					Setter setter = style.Setters[i] as Setter;

					if (setter != null && setter.Property == property && setter.TargetName == null)
						return setter;
				}
			}

			return null;
		}

		#endregion //GetPropertyValueFromStyle

		#region GetUnderlyingType

		/// <summary>
		/// Returns the type a nullable type wraps, or the type itself.
		/// </summary>
		public static Type GetUnderlyingType(Type type)
		{
			if (type == null)
				return null;

			return Nullable.GetUnderlyingType(type) ?? type;
		}

		#endregion //GetUnderlyingType

		#region GetWeakReferenceTargetSafe

		/// <summary>
		/// Returns the target of <paramref name="weakReference"/>; null if it is null, collected, or
		/// the reference itself has been finalized.
		/// </summary>
		public static object GetWeakReferenceTargetSafe(WeakReference weakReference)
		{
			if (weakReference == null)
				return null;

			try
			{
				return weakReference.Target;
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		#endregion //GetWeakReferenceTargetSafe

		#region IsNumericType

		/// <summary>
		/// Returns true for the integral and floating point types and decimal.
		/// </summary>
		public static bool IsNumericType(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return type != null && !type.IsEnum;
				default:
					return false;
			}
		}

		#endregion //IsNumericType

		#region SetPropertyFromStyle

		/// <summary>
		/// Gives <paramref name="targetProperty"/> of <paramref name="target"/> the value a setter of
		/// <paramref name="style"/> gives <paramref name="sourceProperty"/>; a binding or a dynamic
		/// resource reference is set as such. Returns false if no setter gives one.
		/// </summary>
		/// <param name="searchBasedOn">True to search the styles the style is based on too.</param>
		public static bool SetPropertyFromStyle(DependencyObject target, DependencyProperty targetProperty, Style style, DependencyProperty sourceProperty, bool searchBasedOn)
		{
			Setter setter = FindSetter(style, sourceProperty, searchBasedOn);

			if (setter == null)
				return false;

			object value = setter.Value;
			FrameworkElement element = target as FrameworkElement;

			if (value is BindingBase)
				BindingOperations.SetBinding(target, targetProperty, (BindingBase)value);
			else if (value is DynamicResourceExtension && element != null)
				element.SetResourceReference(targetProperty, ((DynamicResourceExtension)value).ResourceKey);
			else
				target.SetValue(targetProperty, value);

			return true;
		}

		#endregion //SetPropertyFromStyle

		#region ShouldSerialize

		/// <summary>
		/// Returns true if <paramref name="property"/> has a local value on <paramref name="owner"/>
		/// other than its default.
		/// </summary>
		public static bool ShouldSerialize(DependencyProperty property, DependencyObject owner)
		{
			object value = owner.ReadLocalValue(property);

			if (value == DependencyProperty.UnsetValue)
				return false;

			return !object.Equals(value, property.GetMetadata(owner).DefaultValue);
		}

		#endregion //ShouldSerialize

		#region ShowMessageBox

		/// <summary>
		/// Shows a message box owned by the window of <paramref name="element"/>, if it is in one.
		/// </summary>
		public static MessageBoxResult ShowMessageBox(DependencyObject element, string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
		{
			Window window = element != null ? Window.GetWindow(element) : null;

			if (window != null)
				return MessageBox.Show(window, message, caption, buttons, image);

			return MessageBox.Show(message, caption, buttons, image);
		}

		#endregion //ShowMessageBox

		#region SortMerge

		/// <summary>
		/// Sorts <paramref name="items"/> with a stable merge sort: items that compare equal keep
		/// their order.
		/// </summary>
		public static void SortMerge(object[] items, IComparer comparer)
		{
			SortMergeHelper(items, new object[items.Length], comparer.Compare, 0, items.Length - 1);
		}

		/// <summary>
		/// Sorts <paramref name="items"/> with a stable merge sort.
		/// </summary>
		public static void SortMergeGeneric<T>(T[] items, IComparer<T> comparer)
		{
			SortMergeHelper(items, new T[items.Length], comparer.Compare, 0, items.Length - 1);
		}

		/// <summary>
		/// Sorts the items of <paramref name="items"/> from <paramref name="startIndex"/> to
		/// <paramref name="endIndex"/> (inclusive) with a stable merge sort.
		/// </summary>
		/// <param name="items">The items to sort.</param>
		/// <param name="temp">An array at least as long as <paramref name="items"/>, used while merging.</param>
		/// <param name="comparer">Compares two items.</param>
		/// <param name="startIndex">The first index sorted.</param>
		/// <param name="endIndex">The last index sorted.</param>
		public static void SortMergeGeneric<T>(T[] items, T[] temp, IComparer<T> comparer, int startIndex, int endIndex)
		{
			SortMergeHelper(items, temp, comparer.Compare, startIndex, endIndex);
		}

		internal static void SortMergeHelper<T>(T[] items, T[] temp, Comparison<T> compare, int start, int end)
		{
			if (end <= start)
				return;

			int middle = start + (end - start) / 2;

			SortMergeHelper(items, temp, compare, start, middle);
			SortMergeHelper(items, temp, compare, middle + 1, end);

			// already in order
			if (compare(items[middle], items[middle + 1]) <= 0)
				return;

			Array.Copy(items, start, temp, start, end - start + 1);

			int left = start;
			int right = middle + 1;

			for (int i = start; i <= end; i++)
			{
				// on a tie the left item goes first, which keeps the sort stable
				if (right > end || (left <= middle && compare(temp[left], temp[right]) <= 0))
					items[i] = temp[left++];
				else
					items[i] = temp[right++];
			}
		}

		#endregion //SortMerge

		#region TransformPointToAncestorCoordinates

		/// <summary>
		/// Returns <paramref name="point"/>, given in the coordinates of <paramref name="descendant"/>,
		/// in the coordinates of <paramref name="ancestor"/>.
		/// </summary>
		public static Point TransformPointToAncestorCoordinates(Point point, Visual descendant, Visual ancestor)
		{
			return descendant.TransformToAncestor(ancestor).Transform(point);
		}

		#endregion //TransformPointToAncestorCoordinates

		#region Private Methods

		private static bool IsOfType(DependencyObject element, Type type, bool allowSubclass)
		{
			return allowSubclass ? type.IsInstanceOfType(element) : element.GetType() == type;
		}

		#endregion //Private Methods
	}
}
