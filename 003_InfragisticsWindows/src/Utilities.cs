using System;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Resources;

namespace Infragistics.Windows
{
	/// <summary>
	/// Helpers shared by the controls of the libraries built on this one.
	/// </summary>
	public static partial class Utilities
	{
		#region CreateBindingObject

		/// <summary>
		/// Creates a binding to a property of the element that <paramref name="relativeSource"/>
		/// finds relative to the bound element.
		/// </summary>
		/// <param name="sourceProperty">The property bound to.</param>
		/// <param name="mode">The direction of the binding.</param>
		/// <param name="relativeSource">Finds the element that owns <paramref name="sourceProperty"/>.</param>
		/// <returns>The new binding.</returns>
		public static Binding CreateBindingObject(DependencyProperty sourceProperty, BindingMode mode, RelativeSource relativeSource)
		{
			Binding binding = new Binding();
			binding.Path = new PropertyPath(sourceProperty);
			binding.Mode = mode;
			binding.RelativeSource = relativeSource;
			return binding;
		}

		#endregion //CreateBindingObject

		#region IsDescendantOf

		/// <summary>
		/// Returns true if <paramref name="descendant"/> is <paramref name="ancestor"/> or lies below it.
		/// The visual tree is followed, and the logical tree where an element has no visual parent
		/// (content that is not shown, or not a visual).
		/// </summary>
		/// <param name="ancestor">The element at the top.</param>
		/// <param name="descendant">The element whose ancestors are searched.</param>
		public static bool IsDescendantOf(DependencyObject ancestor, DependencyObject descendant)
		{
			while (descendant != null)
			{
				if (descendant == ancestor)
					return true;

				DependencyObject parent = null;

				if (descendant is Visual || descendant is Visual3D)
					parent = VisualTreeHelper.GetParent(descendant);

				if (parent == null)
					parent = LogicalTreeHelper.GetParent(descendant);

				descendant = parent;
			}

			return false;
		}

		#endregion //IsDescendantOf

		#region LoadCursor

		/// <summary>
		/// Returns a Cursor from a cursor file that is a resource of an assembly.
		/// </summary>
		/// <param name="typeInAssembly">A type in the assembly that contains the resource file.</param>
		/// <param name="cursorPath">The path of the cursor file in that assembly, e.g. "Cursors/Drag.cur".</param>
		/// <returns>A Cursor object.</returns>
		/// <exception cref="System.ArgumentNullException">typeInAssembly is null - or - cursorPath is null.</exception>
		public static Cursor LoadCursor(Type typeInAssembly, string cursorPath)
		{
			if (typeInAssembly == null)
				throw new ArgumentNullException("typeInAssembly");

			if (cursorPath == null)
				throw new ArgumentNullException("cursorPath");

			string assemblyName = typeInAssembly.Assembly.GetName().Name;
			// PackUriHelper registers the pack scheme, which the Uri must know to be parsed
			Uri uri = new Uri(PackUriHelper.UriSchemePack + "://application:,,,/" + assemblyName + ";component/" + cursorPath.TrimStart('/'), UriKind.Absolute);

			StreamResourceInfo info = Application.GetResourceStream(uri);

			return new Cursor(info.Stream);
		}

		#endregion //LoadCursor
	}
}
