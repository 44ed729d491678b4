using System;
using System.Collections;
using System.Windows;

using Infragistics.Shared;

using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	#region AssigningFieldLayoutToItemEventArgs

	/// <summary>
	/// Arguments for the <see cref="DataPresenterBase.AssigningFieldLayoutToItem"/> .
	/// </summary>
	public class AssigningFieldLayoutToItemEventArgs : RoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="item"><see cref="Item"/></param>
		/// <param name="containingList"><see cref="ContainingList"/></param>
		/// <param name="fieldLayout">FieldLayout we have or are trying to assign</param>
		/// <param name="isAddRecord">Indicates whether this item is for a template add record</param>
		public AssigningFieldLayoutToItemEventArgs(object item, IEnumerable containingList, FieldLayout fieldLayout, bool isAddRecord)
		{
			// The public constructor leaves the presenter and parent collection null, so the
			// FieldLayout getter cannot resolve a layout and returns whatever was passed in.
			_containingList = containingList;
			_item = item;
			_fieldLayout = fieldLayout;
            _isAddRecord = isAddRecord;
		}

		#endregion //Constructor

		#region Internal constructor

		internal AssigningFieldLayoutToItemEventArgs(object item, IEnumerable containingList, FieldLayout fieldLayout, bool isAddRecord, DataPresenterBase dataPresenter, RecordCollectionBase parentCollection, Infragistics.Windows.Internal.PropertyDescriptorProvider propertyDescProvider, int listIndex)
			:this(item, containingList, fieldLayout, isAddRecord)
        {
			_dataPresenter = dataPresenter;
			_parentCollection = parentCollection;
			_propertyDescProvider = propertyDescProvider;
			_listIndex = listIndex;
		}

		#endregion // Internal constructor

		#region Variables

		/// <summary>
        /// Provides an IEnumerable containing the data item 
		/// </summary>
		private IEnumerable _containingList;

		/// <summary>
		/// Variable behind Item
		/// </summary>
		private object _item;

		/// <summary>
		/// The FieldLayout being checked against
		/// </summary>
		private FieldLayout _fieldLayout;

		/// <summary>
		/// Indicates whether this item is for a template add record
		/// </summary>
		private bool _isAddRecord;

		private int _listIndex;
		private DataPresenterBase _dataPresenter;
		private RecordCollectionBase _parentCollection;
		private Infragistics.Windows.Internal.PropertyDescriptorProvider _propertyDescProvider;
		/// <summary>
		/// True only when a handler assigned a non-null layout; a layout resolved lazily by the
		/// getter does not set it.
		/// </summary>
		private bool _isFieldLayoutExplicitlySet;

		#endregion //Variables

		#region Properties

        #region ContainingList

		/// <summary>
		/// Returns or sets the IEnumerable containing the data item
		/// </summary>            
		public IEnumerable ContainingList
		{
			get { return _containingList; }
		}

        #endregion //ContainingList

		#region Item

		/// <summary>
		/// Returns or sets the data item for which the <see cref="FieldLayout"/> is being assigned.
		/// </summary>
		public object Item
		{
			get { return _item; }
		}

		#endregion //Item

        #region FieldLayout

		/// <summary>
		/// Gets/sets the field layout to check
		/// </summary>
		public FieldLayout FieldLayout
		{
			get 
			{ 
				// Resolves a null layout lazily on first read and caches it; later reads return
				// the cached value.
				if (_fieldLayout == null && _dataPresenter != null)
				{
					// A negative list index skips the report path; only the report control reuses
					// the layout of the record already at this index in the unsorted list.
					if (_listIndex >= 0)
					{
						DataPresenterReportControl dpr = _dataPresenter as DataPresenterReportControl;

						if (dpr != null && _parentCollection != null)
						{
							RecordManager rm = _parentCollection.ParentRecordManager.AssociatedRecordManager;

							if (rm != null && _listIndex < (int)rm.Unsorted.Count)
							{
								DataRecord tempRecord = rm.Unsorted[_listIndex] as DataRecord;

								if (tempRecord != null)
								{
									// Take import record comparisions into account when comparing the item vs. the traget record
									object itemObjectToCompare = DataRecord.GetObjectForRecordComparision(_item);
									// Reference comparison of the comparison objects; a different
									// item at that index falls through to the default layout
									// lookup.
									bool itemsMatch = itemObjectToCompare == tempRecord.DataItemForComparison;

									if (itemsMatch)
										_fieldLayout = dpr.GetClonedFieldLayout(tempRecord.FieldLayout);
								}
							}
						}
					}

					// Falls back to the presenter's default layout for the item's type and list.
					if ( _fieldLayout == null )
						_fieldLayout = _dataPresenter.FieldLayouts.GetDefaultLayoutForItem(_item, _containingList, _propertyDescProvider );

					// For a template add record with no item layout found, the parent collection's
					// layout is used.
					if (_fieldLayout == null && this._isAddRecord)
					{
						if (_parentCollection != null)
							_fieldLayout = _parentCollection.FieldLayout;
					}
				}

				return _fieldLayout; 
			}
			set 
			{
				// Assigning null clears the explicit flag, so the getter will resolve a layout
				// lazily again.
				if (value != _fieldLayout)
				{
					_fieldLayout = value;
					this._isFieldLayoutExplicitlySet = _fieldLayout != null;
				}
			}
		}
		#endregion //FieldLayout

		#region IsAddRecord

		/// <summary>
		/// Gets whether the FieldLayout is being assigned to an data item for a template add record.
		/// </summary>
		public bool IsAddRecord
		{
			get { return _isAddRecord; }
        }

        #endregion //IsAddRecord
		#region IsFieldLayoutExplicitlySet

		internal bool IsFieldLayoutExplicitlySet
		{
			get 
			{
				return _isFieldLayoutExplicitlySet;
			}
		}

		#endregion //IsFieldLayoutExplicitlySet
		#endregion //Properties
	}
	
	#endregion //AssigningFieldLayoutToItemEventArgs
}
