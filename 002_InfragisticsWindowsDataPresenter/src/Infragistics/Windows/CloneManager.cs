/*
 * Deep-copies a WPF object graph by walking the markup description that MarkupWriter produces for
 * it. Each public Clone call creates a fresh CloneInfo that records source-to-clone pairs, so an
 * object reached twice maps to a single clone. The protected Clone recurses into property values
 * that are Visuals or ContentElements, and into collection items through CloneItems. Subclasses
 * can override ShouldSkipProperty to leave out dependency properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Markup.Primitives;
using System.Windows.Media;
using System.Xml;

namespace Infragistics.Windows
{
	#region CloneInfo
	internal class CloneInfo
	{
		private object _rootSource;
		private Dictionary<object, object> _clonedObjects;
		private IServiceProvider _serviceProvider;

		internal CloneInfo(object rootSource)
		{
			this._rootSource = rootSource;
			this._clonedObjects = new Dictionary<object, object>();
			// The manager is passed as the IServiceProvider when MarkupExtension values are
			// resolved during cloning.
			XamlDesignerSerializationManager manager = new XamlDesignerSerializationManager((XmlWriter)null);
			manager.XamlWriterMode = XamlWriterMode.Expression;
			this._serviceProvider = manager;
		}

		public object RootSource { get { return this._rootSource; } }
		public IServiceProvider ServiceProvider { get { return _serviceProvider; } }

		public bool TryGetClonedObject(object source, out object clone)
		{
			return this._clonedObjects.TryGetValue(source, out clone);
		}

		public void AddClone(object source, object clone)
		{
			// Dictionary.Add throws on a duplicate key, so callers must check TryGetClonedObject
			// first, as Clone does.
			this._clonedObjects.Add(source, clone);
		}
	}
	#endregion //CloneInfo

	#region CloneManager
	internal class CloneManager
	{
		#region Constructor
		public CloneManager()
		{
		}
		#endregion //Constructor

		public object Clone(object source)
		{
			MarkupObject mo = MarkupWriter.GetMarkupObjectFor(source);
			CloneInfo cloneInfo = new CloneInfo(source);
			return this.Clone(mo, cloneInfo);
		}

		protected virtual object Clone(MarkupObject mo, CloneInfo cloneInfo)
		{   
			// Values that are not DependencyObjects are returned as they are, so the clone shares
			// them with the source.
			object result = mo.Instance as DependencyObject;
			if (result == null)
				return mo.Instance;

			if (cloneInfo.TryGetClonedObject(result, out result))
				return result;

			// The source's type must have a public parameterless constructor, or Activator throws.
			result = (DependencyObject)Activator.CreateInstance(mo.ObjectType);
			DependencyObject source = (DependencyObject)mo.Instance;
			// The pair is registered before any properties are copied, so a reference back to this
			// source resolves to the new clone instead of recursing without end.
			cloneInfo.AddClone(source, result);

			foreach (MarkupProperty mp in mo.Properties)
			{
				// Some properties should be skipped
				if (mp.DependencyProperty != null && this.ShouldSkipProperty(mp))
					continue;

				object value = CloneManager.GetValue(source, mp);

				// Only Visual and ContentElement values are cloned recursively; any other value is
				// assigned by reference.
				if (value is Visual || value is ContentElement)
				{
					MarkupObject moChild = MarkupWriter.GetMarkupObjectFor(value);
					value = this.Clone(moChild, cloneInfo);
				}

				MarkupExtension me = value as MarkupExtension;
				if (me != null)
					value = me.ProvideValue(cloneInfo.ServiceProvider);

				// Dependency properties take precedence, then writable CLR properties; read-only
				// non-string properties with items are filled through CloneItems.
				if (mp.DependencyProperty != null)
				{
					((DependencyObject)result).SetValue(mp.DependencyProperty, value);
				}
				else if (mp.PropertyDescriptor != null && !mp.PropertyDescriptor.IsReadOnly)
				{
					mp.PropertyDescriptor.SetValue(result, value);
				}
				else if (mp.Items != null && mp.PropertyType != typeof(string))
				{
					this.CloneItems(result, mp, cloneInfo);
				}
			}

			return result;
		}

		protected virtual void CloneItems(object clone, MarkupProperty mp, CloneInfo cloneInfo)
		{
			if (mp.Items == null || mp.PropertyDescriptor == null)
				return;

			// Items are added to the collection the clone already holds. If that value is not an
			// IList, the items are dropped.
			var propValue = mp.PropertyDescriptor.GetValue(clone);
			var list = propValue as IList;

			if (list != null)
			{
				foreach(MarkupObject mo in mp.Items)
				{
					var cloneItem = this.Clone(mo, cloneInfo);
					list.Add(cloneItem);
				}
			}
		}

		// Overridable to provide the ability to skip cloning of certain properties.
		//
		protected virtual bool ShouldSkipProperty(MarkupProperty property)
		{
			return false;
		}

		private static object GetValue(DependencyObject source, MarkupProperty mp)
		{
			if (mp.DependencyProperty != null)
			{
				// With no local value, ReadLocalValue returns UnsetValue, which is not an Enum, so
				// the markup's Value is used instead.
				object value = source.ReadLocalValue(mp.DependencyProperty);
				if (value is Enum)
					return value;
			}
			else if (mp.PropertyDescriptor != null)
			{
				object value = mp.PropertyDescriptor.GetValue(source);
				if (value is Enum)
					return value;
			}

			return mp.Value;
		}
	}
	#endregion CloneManager
}
