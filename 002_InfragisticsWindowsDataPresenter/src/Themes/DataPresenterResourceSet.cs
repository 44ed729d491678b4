using System;
using System.ComponentModel;
using System.Windows;

namespace Infragistics.Windows.Themes
{
	/// <summary>
	/// The resource set of a theme for the data presenter's elements, with the styles of the
	/// record presenters that read their default templates from it.
	/// </summary>
	public static class DataPresenterResourceSet<T> where T : ResourceSetLocator, new()
	{
		private static readonly T s_location = ResourceSetLocator.Register(new T());

		/// <summary>Returns the locator of the set, registered with the ThemeManager.</summary>
		public static T Location
		{
			get { return s_location; }
		}

		/// <summary>Returns the set's style of the DataRecordPresenter, or null.</summary>
		public static Style DataRecordPresenter
		{
			get { return GetStyle(typeof(Infragistics.Windows.DataPresenter.DataRecordPresenter)); }
		}

		/// <summary>Returns the set's style of the ExpandableFieldRecordPresenter, or null.</summary>
		public static Style ExpandableFieldRecordPresenter
		{
			get { return GetStyle(typeof(Infragistics.Windows.DataPresenter.ExpandableFieldRecordPresenter)); }
		}

		/// <summary>Returns the set's style of the GroupByRecordPresenter, or null.</summary>
		public static Style GroupByRecordPresenter
		{
			get { return GetStyle(typeof(Infragistics.Windows.DataPresenter.GroupByRecordPresenter)); }
		}

		/// <summary>Returns the set's style of the SummaryRecordPresenter, or null.</summary>
		public static Style SummaryRecordPresenter
		{
			get { return GetStyle(typeof(Infragistics.Windows.DataPresenter.SummaryRecordPresenter)); }
		}

		private static Style GetStyle(Type elementType)
		{
			ResourceDictionary resources = s_location.Resources;

			return resources != null && resources.Contains(elementType) ? resources[elementType] as Style : null;
		}
	}

	/// <summary>
	/// The generic theme's resources for the data presenter: the default styles of this library.
	/// </summary>
	public class DataPresenterGeneric : ResourceDictionary
	{
		/// <summary>The grouping of the data presenter's resource sets.</summary>
		public const string GroupingName = "DataPresenter";

		private static DataPresenterGeneric s_instance;

		/// <summary>
		/// Loads the default styles of this library.
		/// </summary>
		public DataPresenterGeneric()
		{
			this.Source = PrimitivesGeneric.GetGenericSource(typeof(DataPresenterGeneric));
		}

		/// <summary>Returns the shared instance.</summary>
		public static DataPresenterGeneric Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new DataPresenterGeneric();

				return s_instance;
			}
		}

		/// <summary>
		/// Locates the generic data presenter resource set.
		/// </summary>
		public class Locator : ResourceSetLocator
		{
			/// <summary>Returns the name of the generic theme.</summary>
			public override string Theme
			{
				get { return PrimitivesGeneric.ThemeName; }
			}

			/// <summary>Returns the data presenter's grouping.</summary>
			public override string Grouping
			{
				get { return GroupingName; }
			}

			/// <summary>Returns the shared instance.</summary>
			public override ResourceDictionary Resources
			{
				get { return DataPresenterGeneric.Instance; }
			}
		}
	}
}

namespace Infragistics.Windows.Themes.Internal
{
	/// <summary>
	/// Converts the Theme of a data presenter, offering the themes that have a data presenter
	/// resource set; other names may be typed too.
	/// </summary>
	public class DataPresenterThemeTypeConverter : StringConverter
	{
		/// <summary>Returns true: the registered themes are offered.</summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>Returns false: a theme registered later may be named.</summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		/// <summary>Returns the names of the themes that have a data presenter resource set.</summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			string grouping = DataPresenterResourceSet<DataPresenterGeneric.Locator>.Location.Grouping;

			return new StandardValuesCollection(ThemeManager.GetThemes(grouping));
		}
	}
}
