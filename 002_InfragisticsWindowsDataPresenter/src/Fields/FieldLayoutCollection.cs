using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Infragistics.Windows.Internal;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// The field layouts of a data presenter. It also finds (or makes) the layout for a data
	/// item, and shares one property descriptor provider among compatible data sources.
	/// </summary>
	public class FieldLayoutCollection : ObservableCollection<FieldLayout>
	{
		#region Member Variables

		private DataPresenterBase _presenter;
		private List<PropertyDescriptorProvider> _providers = new List<PropertyDescriptorProvider>();
		private DataRecordCollection _templateDataRecords;

		#endregion // Member Variables

		#region Constructor

		internal FieldLayoutCollection(DataPresenterBase presenter)
		{
			_presenter = presenter;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// Holds the template records of all the layouts; they belong to no data list, but to the
		/// presenter's root record manager, which their records and sparse array read.
		/// </summary>
		internal RecordCollectionBase TemplateDataRecords
		{
			get
			{
				if (null == _templateDataRecords)
					_templateDataRecords = new DataRecordCollection(null, _presenter.RecordManager, null, false);

				return _templateDataRecords;
			}
		}

		#endregion // Properties

		#region Methods

		internal void BumpLayoutVersions()
		{
			foreach (FieldLayout fieldLayout in this)
				fieldLayout.InternalVersion++;
		}

		internal FieldLayout GetDefaultFieldLayout()
		{
			return this.Count > 0 ? this[0] : null;
		}

		internal FieldLayout GetDefaultLayoutForItem(object item, IEnumerable containingList)
		{
			return this.GetDefaultLayoutForItem(item, containingList, null);
		}

		/// <summary>
		/// Returns the layout that already serves the item's provider, else the one whose key is
		/// the provider's source or name, else the first compatible one; without any, a new
		/// layout is added. Null when the item has no provider.
		/// </summary>
		internal FieldLayout GetDefaultLayoutForItem(object item, IEnumerable containingList, PropertyDescriptorProvider provider)
		{
			if (null == provider)
				provider = this.GetPropertyDescriptorProvider(item, containingList);

			if (null == provider)
				return null;

			foreach (FieldLayout fieldLayout in this)
			{
				if (fieldLayout.IsProviderCached(provider))
					return fieldLayout;
			}

			foreach (FieldLayout fieldLayout in this)
			{
				if (fieldLayout.DoesProviderMatchKeyExactly(provider))
					return fieldLayout;
			}

			foreach (FieldLayout fieldLayout in this)
			{
				if (fieldLayout.DoesProviderMatchKeyByName(provider))
					return fieldLayout;
			}

			foreach (FieldLayout fieldLayout in this)
			{
				if (fieldLayout.IsListObjectCompatible(item, containingList, false, provider))
					return fieldLayout;
			}

			FieldLayout newLayout = new FieldLayout();
			this.Add(newLayout);

			return newLayout;
		}

		/// <summary>
		/// Returns the provider for the item, reusing one made earlier for a compatible source.
		/// </summary>
		internal PropertyDescriptorProvider GetPropertyDescriptorProvider(object listObject, IEnumerable containingCollection)
		{
			PropertyDescriptorProvider provider = PropertyDescriptorProvider.CreateProvider(listObject, containingCollection);

			if (null == provider)
				return null;

			foreach (PropertyDescriptorProvider cached in _providers)
			{
				if (cached.IsCompatibleProvider(provider))
					return cached;
			}

			_providers.Add(provider);

			return provider;
		}

		internal void InvalidateGeneratedStyles(bool bumpVersion)
		{
			foreach (FieldLayout fieldLayout in this)
				fieldLayout.InvalidateGeneratedStyles(bumpVersion);
		}

		internal void OnDataSourceChanged()
		{
			_providers.Clear();

			foreach (FieldLayout fieldLayout in this)
				fieldLayout.OnDataSourceChanged();
		}

		/// <summary>
		/// Passes a property added, changed or deleted in a data list on to every layout.
		/// </summary>
		internal void OnListMetaDataChanged(ListChangedEventArgs e, PropertyDescriptorProvider provider)
		{
			foreach (FieldLayout fieldLayout in this)
			{
				switch (e.ListChangedType)
				{
					case ListChangedType.PropertyDescriptorAdded:
						fieldLayout.OnPropertyDescriptorAdded(e.PropertyDescriptor, provider);
						break;
					case ListChangedType.PropertyDescriptorChanged:
						fieldLayout.OnPropertyDescriptorChanged(e.PropertyDescriptor, provider);
						break;
					case ListChangedType.PropertyDescriptorDeleted:
						fieldLayout.OnPropertyDescriptorDeleted(e.PropertyDescriptor, provider);
						break;
				}
			}
		}

		public bool ShouldSerialize()
		{
			foreach (FieldLayout fieldLayout in this)
			{
				if (fieldLayout.ShouldSerialize())
					return true;
			}

			return false;
		}

		#endregion // Methods

		#region Base class overrides

		protected override void ClearItems()
		{
			base.ClearItems();

			_presenter.DefaultFieldLayout = null;
		}

		/// <summary>
		/// The layout is owned by the presenter from now on; one marked as default before becomes
		/// the presenter's default.
		/// </summary>
		protected override void InsertItem(int index, FieldLayout item)
		{
			bool isDefault = item.IsDefault;

			item.InitializeOwner(_presenter);

			base.InsertItem(index, item);

			if (isDefault)
				_presenter.DefaultFieldLayout = item;
		}

		protected override void RemoveItem(int index)
		{
			FieldLayout item = this[index];
			bool wasDefault = item.IsDefault;

			base.RemoveItem(index);

			if (wasDefault)
				_presenter.DefaultFieldLayout = null;
		}

		protected override void SetItem(int index, FieldLayout item)
		{
			bool wasDefault = this[index].IsDefault;
			bool isDefault = item.IsDefault;

			item.InitializeOwner(_presenter);

			base.SetItem(index, item);

			if (isDefault)
				_presenter.DefaultFieldLayout = item;
			else if (wasDefault)
				_presenter.DefaultFieldLayout = null;
		}

		#endregion // Base class overrides
	}
}
