using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace Infragistics.Windows.Internal
{
	/// <summary>
	/// Helpers for the data sources of the data presenter.
	/// </summary>
	internal static class DataBindingUtilities
	{
		private static IEnumerable s_sampleData;

		/// <summary>
		/// Returns the list behind <paramref name="source"/>: the source collection of a collection
		/// view, the list of an IListSource (a DataTable gives its default view), repeatedly.
		/// </summary>
		internal static IEnumerable GetUnderlyingItemSource(IEnumerable source)
		{
			while (source != null)
			{
				ICollectionView view = source as ICollectionView;
				IListSource listSource = source as IListSource;
				IEnumerable inner = null;

				if (view != null)
					inner = view.SourceCollection;
				else if (listSource != null)
					inner = listSource.GetList();

				if (inner == null || inner == source)
					break;

				source = inner;
			}

			return source;
		}

		/// <summary>
		/// Returns the rows shown when the presenter is bound to sample data; always the same list.
		/// </summary>
		internal static IEnumerable GetSampleData()
		{
			if (s_sampleData == null)
			{
				DataTable table = new DataTable("SampleData");
				table.Columns.Add("Name", typeof(string));
				table.Columns.Add("Quantity", typeof(int));
				table.Columns.Add("Price", typeof(decimal));
				table.Columns.Add("Date", typeof(DateTime));
				table.Columns.Add("InStock", typeof(bool));

				string[] names = { "Alpha", "Bravo", "Charlie", "Delta", "Echo" };

				for (int i = 0; i < names.Length; i++)
					table.Rows.Add(names[i], (i + 1) * 10, 2.5m * (i + 1), new DateTime(2008, 1, 1).AddDays(i * 7), i % 2 == 0);

				s_sampleData = table.DefaultView;
			}

			return s_sampleData;
		}
	}
}
