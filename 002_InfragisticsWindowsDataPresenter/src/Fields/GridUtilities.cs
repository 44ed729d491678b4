/*
 * Small shared helpers: tolerant comparison of doubles, sizes and thicknesses, ordering of fixed
 * field areas, lookups of a field, layout or view from whatever context is at hand, and a few
 * array and enumeration utilities. Two nested classes build on them: a comparer that chains
 * several comparers, and a tracker that watches a bound property path and calls back when its
 * value changes, either at once or coalesced on the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Small helpers shared by the fields, layouts, records and panels of the data presenter.
	/// </summary>
	internal static class GridUtilities
	{
		#region AreClose

		internal static bool AreClose(double x, double y)
		{
			// Checked first so equal infinities count as close; their difference would be NaN and
			// fail both range tests below. A NaN operand is never close to anything.
			if (x == y)
				return true;

			// Only differences strictly inside ±1.53E-06 count as equal: 1.0 and 1.000001
			// (difference 1E-06) are close, while 1.0 and 1.00001 (difference 1E-05) are not.
			double delta = x - y;
			return delta < 1.53E-06 && delta > -1.53E-06;
		}

		internal static bool AreClose(Size x, Size y)
		{
			return AreClose(x.Width, y.Width) && AreClose(x.Height, y.Height);
		}

		internal static bool AreClose(Thickness x, Thickness y)
		{
			return AreClose(x.Left, y.Left) && AreClose(x.Top, y.Top)
				&& AreClose(x.Right, y.Right) && AreClose(x.Bottom, y.Bottom);
		}

		#endregion // AreClose

		#region Compare

		/// <summary>
		/// Orders fixed areas as they appear: near edge, scrollable, far edge.
		/// </summary>
		internal static int Compare(FixedFieldLocation x, FixedFieldLocation y)
		{
			return GetFixedAreaOrder(x).CompareTo(GetFixedAreaOrder(y));
		}

		private static int GetFixedAreaOrder(FixedFieldLocation location)
		{
			// Any location other than the two fixed edges, including the scrollable one, sorts in
			// the middle; for example, Compare(FixedToFarEdge, FixedToNearEdge) is 2.CompareTo(0),
			// which is positive.
			switch (location)
			{
				case FixedFieldLocation.FixedToNearEdge:
					return 0;
				case FixedFieldLocation.FixedToFarEdge:
					return 2;
				default:
					return 1;
			}
		}

		#endregion // Compare

		#region GetFieldFromControl

		internal static Field GetFieldFromControl(Control control)
		{
			if (control is CellValuePresenter)
				return ((CellValuePresenter)control).Field;

			if (control is CellPresenter)
				return ((CellPresenter)control).Field;

			if (control is LabelPresenter)
				return ((LabelPresenter)control).Field;

			// Any other kind of control, or null, has no field.
			return null;
		}

		#endregion // GetFieldFromControl

		#region GetFieldLayout

		/// <summary>
		/// Returns the field layout of the first context given: the record, the field, the records
		/// or the record manager.
		/// </summary>
		internal static FieldLayout GetFieldLayout(Record record, Field field, RecordCollectionBase records, RecordManager recordManager)
		{
			if (null != record && null != record.FieldLayout)
				return record.FieldLayout;

			if (null != field && null != field.Owner)
				return field.Owner;

			if (null != records && null != records.FieldLayout)
				return records.FieldLayout;

			// Reached only when no earlier context yields a layout; the record manager's layout is
			// returned even if it is null.
			if (null != recordManager)
				return recordManager.FieldLayout;

			return null;
		}

		#endregion // GetFieldLayout

		#region GetFields

		internal static FieldCollection GetFields(FieldLayout fieldLayout)
		{
			return null != fieldLayout ? fieldLayout.Fields : null;
		}

		#endregion // GetFields

		#region GetView

		internal static ViewBase GetView(Field field)
		{
			FieldLayout fl = null != field ? field.Owner : null;
			DataPresenterBase dp = null != fl ? fl.DataPresenter : null;

			return null != dp ? dp.CurrentViewInternal : null;
		}

		#endregion // GetView

		#region HasItems

		internal static bool HasItems(IEnumerable items)
		{
			if (null == items)
				return false;

			// A collection answers from its Count without being enumerated; any other sequence is
			// started and at most one item is read.
			ICollection collection = items as ICollection;
			if (null != collection)
				return collection.Count > 0;

			IEnumerator enumerator = items.GetEnumerator();
			return enumerator.MoveNext();
		}

		#endregion // HasItems

		#region IsVariableHeightRecordMode

		/// <summary>
		/// True for the sizing modes in which records can differ in height.
		/// </summary>
		internal static bool IsVariableHeightRecordMode(DataRecordSizingMode mode)
		{
			switch (mode)
			{
				case DataRecordSizingMode.IndividuallySizable:
				case DataRecordSizingMode.SizedToContentAndFixed:
				case DataRecordSizingMode.SizedToContentAndIndividuallySizable:
					return true;
				default:
					return false;
			}
		}

		#endregion // IsVariableHeightRecordMode

		#region SetValue

		internal static void SetValue<T>(T[] array, int start, int count, T value)
		{
			// Writes count entries starting at start; a count of zero or less leaves the array
			// unchanged, and a range running past the end throws once it reaches the bound.
			for (int i = start, end = start + count; i < end; i++)
				array[i] = value;
		}

		#endregion // SetValue

		#region Swap / SwapValues

		internal static void Swap<T>(T[] array, int x, int y)
		{
			T temp = array[x];
			array[x] = array[y];
			array[y] = temp;
		}

		internal static void SwapValues<T>(ref T x, ref T y)
		{
			T temp = x;
			x = y;
			y = temp;
		}

		#endregion // Swap / SwapValues

		#region ToArray

		internal static T[] ToArray<T>(IEnumerable<T> items)
		{
			return new List<T>(items).ToArray();
		}

		#endregion // ToArray

		#region ToString

		/// <summary>
		/// Returns the value's text, or the fallback when the value has none.
		/// </summary>
		internal static string ToString(object value, string fallback)
		{
			string text = null != value ? value.ToString() : null;

			// An empty string from ToString also falls back, not just a null value.
			return string.IsNullOrEmpty(text) ? fallback : text;
		}

		#endregion // ToString

		#region ValidateNotNull

		internal static void ValidateNotNull(object value)
		{
			if (null == value)
				throw new ArgumentNullException();
		}

		#endregion // ValidateNotNull

		#region AggregateComparer class

		/// <summary>
		/// Compares with each comparer in turn until one tells the items apart.
		/// </summary>
		internal class AggregateComparer<T> : IComparer<T>
		{
			private IComparer<T>[] _comparers;

			internal AggregateComparer(IComparer<T>[] comparers)
			{
				ValidateNotNull(comparers);
				_comparers = comparers;
			}

			public int Compare(T x, T y)
			{
				// Comparers are tried in array order, so earlier ones take priority; equal items,
				// or an empty array, give 0.
				for (int i = 0; i < _comparers.Length; i++)
				{
					int result = _comparers[i].Compare(x, y);

					if (result != 0)
						return result;
				}

				return 0;
			}
		}

		#endregion // AggregateComparer class

		#region PropertyValueTracker class

		/// <summary>
		/// Binds to a property path off a target and calls a handler whenever the value at the end
		/// of the path changes (synchronously, or later on the target's dispatcher).
		/// </summary>
		internal class PropertyValueTracker : DependencyObject
		{
			internal delegate void PropertyValueChangedHandler();

			private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
				typeof(object), typeof(PropertyValueTracker), new PropertyMetadata(null, new PropertyChangedCallback(OnValueChanged)));

			/// <summary>
			/// Called with no arguments, so the handler reads the new value from the target itself.
			/// </summary>
			private PropertyValueChangedHandler _handler;
			private bool _asynchronous;
			/// <summary>
			/// Set while an asynchronous callback is queued, so a burst of changes leads to a
			/// single handler call.
			/// </summary>
			private bool _pending;

			internal PropertyValueTracker(object target, string path, PropertyValueChangedHandler handler)
				: this(target, path, handler, false)
			{
			}

			internal PropertyValueTracker(object target, string path, PropertyValueChangedHandler handler, bool asynchronous)
			{
				ValidateNotNull(target);
				ValidateNotNull(handler);

				_handler = handler;
				_asynchronous = asynchronous;

				Binding binding = new Binding(path);
				binding.Source = target;
				// One-way is enough: the tracker only observes the source and never writes to it.
				binding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(this, ValueProperty, binding);
			}

			private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				PropertyValueTracker tracker = (PropertyValueTracker)d;

				if (!tracker._asynchronous)
				{
					// The property-changed callback runs only when the bound value actually
					// differs, so the handler is not called for a value that stays the same.
					tracker._handler();
					return;
				}

				if (tracker._pending)
					return;

				tracker._pending = true;
				tracker.Dispatcher.BeginInvoke(DispatcherPriority.Send, new DispatcherOperationCallback(delegate(object arg)
				{
					// Cleared before the handler runs, so a change raised during the handler
					// queues another call instead of being lost.
					tracker._pending = false;
					tracker._handler();
					return null;
				}), null);
			}
		}

		#endregion // PropertyValueTracker class
	}
}
