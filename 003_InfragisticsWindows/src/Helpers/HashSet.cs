using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// An unordered set of objects, each held once.
	/// </summary>
	public class HashSet : IEnumerable
	{
		private Dictionary<object, object> _items = new Dictionary<object, object>();

		/// <summary>
		/// Returns the number of objects in the set.
		/// </summary>
		public int Count
		{
			get { return this._items.Count; }
		}

		/// <summary>
		/// Adds the object unless the set already holds it.
		/// </summary>
		public void Add(object item)
		{
			this._items[item] = item;
		}

		/// <summary>
		/// Adds each object of <paramref name="items"/>.
		/// </summary>
		public void AddItems(IEnumerable items)
		{
			foreach (object item in items)
				this.Add(item);
		}

		/// <summary>
		/// Returns true if the set holds the object.
		/// </summary>
		public bool Exists(object item)
		{
			return this._items.ContainsKey(item);
		}

		/// <summary>
		/// Returns the objects of the set in an array of <typeparamref name="T"/>.
		/// </summary>
		public T[] ToArray<T>()
		{
			T[] array = new T[this._items.Count];
			int i = 0;

			foreach (object item in this._items.Keys)
				array[i++] = (T)item;

			return array;
		}

		/// <summary>
		/// Returns an enumerator over the objects of the set.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this._items.Keys.GetEnumerator();
		}
	}
}
