using System;

using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml;

using Infragistics.Windows.Helpers;

using Utilities = Infragistics.Windows.Utilities;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase Class
	public abstract partial class DataPresenterBase : Controls.IGControlBase,
		Selection.ISelectionHost, Scrolling.IDeferredScrollHost, Resizing.IResizeHost, IViewPanelInfo, Commands.ICommandHost, Reporting.IEmbeddedVisualPaginatorFactory
	{
		#region Methods

		#region Public

		#region ClearCustomizations

		/// <summary>
		/// Resets the customizations of the specified types to their original settings
		/// </summary>
		/// <param name="customizations">The types of customizations to be resets</param>
		public void ClearCustomizations(CustomizationType customizations)
		{
			this.CustomizationsManager.ClearCustomizations(customizations);
		}

		#endregion //ClearCustomizations

		#region ExecuteCommand
		/// <summary>
		/// Executes the specified wrapped command
		/// </summary>
		/// <param name="commandWrapper">A command wrapper instance which encapsulates the command, the command source, and the command parameter</param>
		/// <returns>True if the command was actually executed</returns>
		public bool ExecuteCommand(Infragistics.Windows.Commands.CommandWrapper commandWrapper)
		{
			if (commandWrapper == null)
				throw new ArgumentNullException("commandWrapper");

			return this.ExecuteCommandImpl(commandWrapper.Command, null, true);
		}

		/// <summary>
		/// Executes the specified <see cref="RoutedCommand"/>.
		/// </summary>
		/// <param name="command">The RoutedCommand to be executed.</param>
		/// <returns>True if the command was actually executed</returns>
		public bool ExecuteCommand(RoutedCommand command)
		{
			return this.ExecuteCommandImpl(command, null, true);
		}
		#endregion //ExecuteCommand

		#region BringCellIntoView

		/// <summary>
		/// Brings the specified cell into view according to the scrolling mode.
		/// </summary>
		/// <param name="cell">The Cell of interest</param>
		/// <exception cref="ArgumentNullException">'cell' is null.</exception>
		/// <exception cref="ArgumentException">'cell' doesn't have a field or it's record is null or the field doesn't
		/// have an owner. This can happen if you call this method before the control has loaded the data. </exception>
		/// <exception cref="ArgumentException">'cell' belongs to a different DataPresenterBase than this one.</exception>
		public void BringCellIntoView(Cell cell)
		{
			if (null == cell)
				throw new ArgumentNullException("cell");

			if (null == cell.Field ||
				null == cell.RecordInternal ||
				null == cell.Field.Owner)
				throw new ArgumentException(Shared.SR.GetString("LE_ArgumentException_4"));

			if (cell.DataPresenter != this)
				throw new ArgumentException(Shared.SR.GetString("LE_ArgumentException_5"));

			Record record = cell.RecordInternal;
			this.BringRecordIntoView(record);

			// First call UpdateLayout so we can get the datarecordpresenter to show
			base.UpdateLayout();

			DataRecordPresenter drp = record.AssociatedRecordPresenter as DataRecordPresenter;

			if (drp != null && drp.ShouldDisplayRecordContent)
			{
				DataRecordCellArea drca = (DataRecordCellArea)Utilities.GetDescendantFromType(drp, typeof(DataRecordCellArea), true);

				// Make sure the cell's element has been created in the virtualizing cell panel
				if (drca != null && drca.Content is VirtualizingDataRecordCellPanel)
				{
					VirtualizingDataRecordCellPanel panel = (VirtualizingDataRecordCellPanel)drca.Content;

					panel.EnsureCellIsCreated(cell);
				}
			}
			if (this.CurrentPanel is IViewPanel)
			{
				IViewPanel panel = (IViewPanel)this.CurrentPanel;

				panel.EnsureCellIsVisible(cell);
			}
		}

		#endregion //BringCellIntoView

		#region BringDataItemIntoView

		/// <summary>
		/// Scrolls the record containing the specified DataItem into view according to the scrolling mode.
		/// </summary>
		/// <param name="dataItem">The DataItem of interest.</param>
		/// <param name="recursive">If true the search for an associated record will recurse
		/// into sub records.</param>
		public void BringDataItemIntoView(object dataItem, bool recursive)
		{
			if (null == dataItem)
				throw new ArgumentNullException("dataItem");

			DataRecord record = this.GetRecordFromDataItem(dataItem, recursive);

			if (record == null)
				return;

			this.BringRecordIntoView(record);
		}

		#endregion //BringDataItemIntoView

		#region BringRecordIntoView

		/// <summary>
		/// Brings the specified record into view according to the scrolling mode.
		/// </summary>
		/// <param name="record">The record of interest</param>
		/// <exception cref="ArgumentNullException">'record' is null.</exception>
		/// <exception cref="ArgumentException">'record' belongs to a different DataPresenter than this one.</exception>
		public void BringRecordIntoView(Record record)
		{
			if (null == record)
				throw new ArgumentNullException("record");

			if (record.DataPresenter != this)
				throw new ArgumentException(Shared.SR.GetString("LE_ArgumentException_6"));

			// If we are about to regenerate all the pending 
			// style overrides, then do that first because 
			// part of what happens in that method may end
			// up refreshing the screen. Since we need to
			// ensure the elements are in the visual
			// tree in order to call bringintoview,
			// we can't have any refreshing in the middle of this
			// method otherwise things won't work properly
			if (this._invalidateGeneratedStylesPending)
				this.OnInvalidateGeneratedStyles();

			// Call updatelayout to ensure the children collection
			// has been updated before we target it below
			base.UpdateLayout();

			IViewPanel panel = this.CurrentPanel as IViewPanel;

			if (panel != null)
				panel.EnsureRecordIsVisible(record);
		}

		#endregion //BringRecordIntoView

		#endregion //Public

		#endregion //Methods

		#region Properties

		#region Public

		#region IsNestedDataDisplayEnabled

		private static void OnIsNestedDataDisplayEnabledChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dp = target as DataPresenterBase;
			bool newValue = (bool)e.NewValue;

			// cache off locally the value since this will be accessed (potentially) many hundreds
			// of times in a typically bound scenario.
			dp._cachedIsNestedDataDisplayEnabled = newValue;

			// The record manager is created lazily and may not exist yet, in which case it picks
			// up the cached value when it is created.
			if (dp != null && dp._recordManager != null)
			{
				dp._recordManager.OnIsNestedDataDisplayEnabledChanged();
			}
		}
		/// <summary>
		/// Gets/sets a boolean indicating whether nested data (child data rows)  are displayed within the control.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(true)]
		public bool IsNestedDataDisplayEnabled
		{
			get
			{
				return this._cachedIsNestedDataDisplayEnabled;
			}
			set
			{
				this.SetValue(IsNestedDataDisplayEnabledProperty, value);
			}
		}

		#endregion //IsNestedDataDisplayEnabled

		#region RecordContainerGenerationMode

		/// <summary>
		/// Gets/sets the mode used for generating the elements that display the records.
		/// </summary>
		public Controls.ItemContainerGenerationMode RecordContainerGenerationMode
		{
			get
			{
				return (Controls.ItemContainerGenerationMode)this.GetValue( DataPresenterBase.RecordContainerGenerationModeProperty );
			}
			set
			{
				this.SetValue( DataPresenterBase.RecordContainerGenerationModeProperty, value );
			}
		}

		#endregion // RecordContainerGenerationMode

		#region RecordLoadMode
        
		/// <summary>
		/// Gets/sets a value indicating whether new records are loaded incrementally or all at once.
		/// </summary>
		/// <remarks>
		/// <p class="body">If this property is set to <b>LoadAll</b>, all the data will immediately load into the control.</p>
		/// <p class="body">When set to <b>LoadOnDemand</b>, new data will be loaded into the control on an as-needed basis.</p>
		/// </remarks>
		[DefaultValue(RecordLoadMode.LoadOnDemand)]
		public RecordLoadMode RecordLoadMode
		{
			get
			{
				return (RecordLoadMode)this.GetValue(RecordLoadModeProperty);
			}
			set
			{
				this.SetValue(RecordLoadModeProperty, value);
			}
		}

		#endregion //RecordLoadMode

		#region RecordManager

		/// <summary>
		/// Gets the <see cref="RecordManager"/> instance, which contains settings
		/// and state information pertaining to the records of data being displayed
		/// in this control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RecordManager RecordManager
		{
			get
			{
				if (this._recordManager == null)
				{
					// The manager is created on first access and its Current collection is
					// published right away so that Records is valid without a later change
					// notification.
					this._recordManager = new RecordManager(this, null, null);
					this._recordManager.PropertyChanged += new PropertyChangedEventHandler(this.OnRecordManagerPropertyChanged);

					this.SetValue(RecordsPropertyKey, this._recordManager.Current);
				}

				return this._recordManager;
			}
		}

		private void OnRecordManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// When the manager's current collection is replaced, both Records and
				// ViewableRecords are republished so bindings follow the new collection.
				case "Current":
					this.SetValue(RecordsPropertyKey, this._recordManager.Current);
					this.SetValue(ViewableRecordsPropertyKey, this._recordManager.ViewableRecords);
					break;
			}
		}

		#endregion //RecordManager

		#region Records

		/// <summary>
		/// Returns a <see cref="RecordCollectionBase"/> object, which is a collection of the top level records, loaded in memory representing the data bound records. 
		/// </summary>
		/// <seealso cref="RecordManager"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public RecordCollectionBase Records
		{
			get
			{
				// Reading Records makes sure the data source has been pushed to the record
				// manager, so callers see loaded records rather than an empty collection.
				if (this._isRecordManagerDataSourceInitialized == false)
					this.VerifyRecordManagerDataSource();

				return (RecordCollectionBase)this.GetValue(RecordsProperty);
			}
		}

		#endregion //Records

		#region ReportView

		/// <summary>
		/// Gets/sets the <see cref="ReportViewBase"/> object that will be used to control how the report displays the data associated with it
		/// </summary>
		public ReportViewBase ReportView
		{
			get
			{
				return (ReportViewBase)this.GetValue(ReportViewProperty);
			}
			set
			{
				this.SetValue(ReportViewProperty, value);
			}
		}

		#endregion //ReportView

		#region ScrollInfo

		/// <summary>
		/// Exposes scrolling, size, and offset features of the UI virtualizing control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IScrollInfo ScrollInfo
		{
			get
			{
				return null != this._rootRecordListControl ? this._rootRecordListControl.ScrollInfo : null;
			}
		}

		#endregion // ScrollInfo

		#region ScrollingMode

        private static bool OnValidateScrollingMode( object value )
        {
            // If the specified value is not a member of the enum, throw an exception
            //
            if (!Enum.IsDefined(typeof(ScrollingMode), value))
            {
                throw new ArgumentException();
            }

            return true;
        }

		/// <summary>
		/// Gets/sets the scrolling mode of the control.
		/// </summary>
		public ScrollingMode ScrollingMode
		{
			get
			{
				return (ScrollingMode)this.GetValue(ScrollingModeProperty);
			}
			set
			{
				this.SetValue(ScrollingModeProperty, value);
			}
		}

		/// <summary>
		/// Indicates whether to serialize <see cref="ScrollingMode"/> property
		/// </summary>
		/// <returns>True if value of this property has been modified from its default value</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeScrollingMode()
		{
			// Only a locally set value is serialized; values from styles or bindings are left out.
			return DependencyProperty.UnsetValue != this.ReadLocalValue(ScrollingModeProperty);
		}
		/// <summary>
		/// Resets this property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetScrollingMode()
		{
			this.ClearValue(ScrollingModeProperty);
		}

		#endregion //ScrollingMode

		#region SelectedItems

		/// <summary>
		/// Returns a list of the selected records.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SelectedItemHolder SelectedItems
		{
			get
			{
				if (null == this._selectedItems)
					this._selectedItems = new SelectedItemHolder(this);

				return this._selectedItems;
			}
		}
		#endregion //SelectedItems

		#region SelectionStrategyFilter

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal Selection.ISelectionStrategyFilter SelectionStrategyFilter
		{
			get { return this._selectionStrategyFilter; }
			set { this._selectionStrategyFilter = value; }
		}

		#endregion //SelectionStrategyFilter

		#region SortRecordsByDataType

		/// <summary>
		/// Gets/sets a value indicating whether records are sorted by data type if the data type implements <see cref="IComparable"/>. The default value is <i>false</i>.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(false)]
		public bool SortRecordsByDataType
		{
			get
			{
				return (bool)this.GetValue(SortRecordsByDataTypeProperty);
			}
			set
			{
				this.SetValue(SortRecordsByDataTypeProperty, value);
			}
		}

		#endregion //SortRecordsByDataType

		#region Theme

		private static void OnThemeChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataPresenterBase dpi = target as DataPresenterBase;

            // A null or empty theme name drops the registered resource set so the default styles
            // apply.
            var newValue = (string)e.NewValue;
            if ( null != newValue && newValue.Length > 0 )
                dpi._themeRegistered_DP_ResourceSet = Themes.ThemeManager.GetResourceSet( newValue, Themes.DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.Location.Grouping );
            else
                dpi._themeRegistered_DP_ResourceSet = null;

			// clear the style cache so that the lookups are repeated
			dpi.ClearStyleCache();

			// call BumpLayoutVersions to ensure that cells and CellValuePresenters redetermine
			// their styles
			//
			dpi.FieldLayouts.BumpLayoutVersions();

			dpi.InvalidateMeasure();
			dpi.UpdateLayout();

			// The items panel is measured separately because invalidating the control alone does
			// not force the panel to re-measure.
			if (dpi.CurrentPanel != null)
				dpi.CurrentPanel.InvalidateMeasure();

			dpi.OnThemeChanged((string)e.OldValue, (string)e.NewValue);
		}

		/// <summary>
		/// Gets/sets the name of the theme being used to style the control.
		/// </summary>
		[Bindable(true)]
		[TypeConverter(typeof(Themes.Internal.DataPresenterThemeTypeConverter))]
		[DefaultValue(null)]
		public string Theme
		{
			get
			{
				return (string)this.GetValue(ThemeProperty);
			}
			set
			{
				this.SetValue(ThemeProperty, value);
			}
		}

		/// <summary>
		/// Raises the <see cref="ThemeChanged"/> event
		/// </summary>
		/// <param name="previousValue">Original value of the <see cref="Theme"/> property.</param>
		/// <param name="currentValue">The new value of the <see cref="Theme"/> property</param>
		protected virtual void OnThemeChanged(string previousValue, string currentValue)
		{
			RoutedPropertyChangedEventArgs<string> routedEventArgs = new RoutedPropertyChangedEventArgs<string>(previousValue, currentValue);

			routedEventArgs.RoutedEvent = ThemeChangedEvent;

			routedEventArgs.Source = this;
			
			this.RaiseEvent(routedEventArgs);
		}

		/// <summary>
		/// Event indicating that the value of the <see cref="Theme"/> property has been changed
		/// </summary>
		public event RoutedPropertyChangedEventHandler<string> ThemeChanged
		{
			add { this.AddHandler(DataPresenterBase.ThemeChangedEvent, value); }
			remove { this.RemoveHandler(DataPresenterBase.ThemeChangedEvent, value); }
		}

		#endregion //Theme

		#region UpdateMode

		/// <summary>
		/// Gets/sets when record data is propogated back to the data source.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(UpdateMode.OnRecordChangeOrLostFocus )]
		public UpdateMode UpdateMode
		{
			get
			{
				return (UpdateMode)this.GetValue(UpdateModeProperty);
			}
			set
			{
				this.SetValue(UpdateModeProperty, value);
			}
		}
		#endregion //UpdateMode

		#region ViewableRecords

		private static void OnViewableRecordsChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if ( dp != null )
			{
				ViewableRecordCollection oldValue = e.OldValue as ViewableRecordCollection;

				// The handler is moved from the old collection to the new one so scroll count
				// changes from a collection that is no longer shown are ignored.
				if ( oldValue != null )
					oldValue.PropertyChanged -= new PropertyChangedEventHandler( dp.OnViewableRecordsPropertyChanged );

				ViewableRecordCollection newValue = e.NewValue as ViewableRecordCollection;

				if ( newValue != null )
				{
					newValue.PropertyChanged += new PropertyChangedEventHandler( dp.OnViewableRecordsPropertyChanged );

					dp._overallScrollCount = newValue.ScrollCount;
				}
				else
				{
					// With no viewable records both the scroll count and position return to zero,
					// keeping the position within range.
					dp._overallScrollCount = 0;
					dp._overallScrollPosition = 0;
				}
			}
		}

		private void OnViewableRecordsPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == "ScrollCount" )
			{
				this._overallScrollCount = this.ViewableRecords.ScrollCount;

				// A report control updates the version at once because it paginates synchronously;
				// an interactive control defers it to input priority so several count changes can
				// settle before scrolling reacts.
				if ( this.IsReportControl )
					this.BumpScrollableRecordCountVersion( );
				else
					this.Dispatcher.BeginInvoke( DispatcherPriority.Input, new MyDelegate(this.BumpScrollableRecordCountVersion ) );
			}
		}

		/// <summary>
		/// Gets the collection of visible records
		/// </summary>
		[Browsable(false)]
		[Bindable(true)]
		[ReadOnly(true)]
		public ViewableRecordCollection ViewableRecords
		{
			get
			{
				ViewableRecordCollection viewableRecords = (ViewableRecordCollection)this.GetValue(ViewableRecordsProperty);

				// The viewable records are fetched from the record manager on first use, which
				// also creates the manager if needed.
				if (viewableRecords == null)
				{
					viewableRecords = this.RecordManager.ViewableRecords;

					this.SetValue(ViewableRecordsPropertyKey, viewableRecords);
				}

				if (this._isRecordManagerDataSourceInitialized == false)
					this.VerifyRecordManagerDataSource();

				return viewableRecords;
			}
		}
		#endregion //ViewableRecords

		#endregion //Public

		#region Internal

		#region CommandsInternal
		internal Commands.CommandsBase CommandsInternal
		{
			get
			{
				return this.Commands;
			}
		}
		#endregion //CommandsInternal

		#region CurrentRecordListControl
		internal RecordListControl  CurrentRecordListControl
		{
			get
			{
				if (this._currentRecordListControl == null)
					this.InitializeRecordManagerDataSource();
				else
				{
					// Only remove the current record list control from its parent grid if that
					// parent isn't the current DataAreaGrid
					if (this._currentRecordListControl.Parent is Grid)
					{
						if (((Grid)this._currentRecordListControl.Parent) != this._dataAreaGrid)
							((Grid)this._currentRecordListControl.Parent).Children.Remove(this._currentRecordListControl);
					}
				}

				return this._currentRecordListControl;
			}
		}
		#endregion //CurrentRecordListControl

		#region CurrentPanel
		internal System.Windows.Controls.Panel CurrentPanel
		{
			get
			{
				// With no record list control yet there is no panel, and null is returned instead
				// of starting initialization.
				if (this._currentRecordListControl != null)
					return this.VerifyCurrentPanel();

				return null;
			}
		}
		#endregion //CurrentPanel

		#region CurrentViewInternal

		internal ViewBase CurrentViewInternal
		{
			get
			{
				return _currentViewInternal;
			}
			set
			{
				if ( value != _currentViewInternal )
				{
					// Teardown happens only when switching from one view to another; setting the
					// first view just subscribes to its state changes.
					bool wasViewAlreadySet = null != _currentViewInternal;

					if ( null != _currentViewInternal )
						_currentViewInternal.ViewStateChanged -= new EventHandler<Events.ViewStateChangedEventArgs>( OnCurrentViewStateChanged );

					_currentViewInternal = value;

					if ( null != value )
						_currentViewInternal.ViewStateChanged += new EventHandler<Events.ViewStateChangedEventArgs>( OnCurrentViewStateChanged );

					// Clear the items panel so that it can be recreated with the current view.
					//
					if ( wasViewAlreadySet )
					{
						// Editing is ended before the panel is cleared because the edited cell's
						// presenter is discarded with the old panel.
						if ( null != _cellValuePresenterInEditMode )
							_cellValuePresenterInEditMode.Cell.EndEditMode( false, true );
						_itemsPanel = null;
						UpdateScrollBarVisibility( );

						ClearItemsHost( );

						InvalidateFormatSettings( );

						// The template is reset before it is reapplied so that an existing record
						// list control gets a panel for the new view at once.
						ResetItemsPanel( );
						// If a current item control is already initialized, then we need to 
						// replace the items panel on that control immediately.
						InitializeItemsPanel( );

						// Clear the state information when the view mode changes.
						DefaultFieldLayout._dragFieldLayoutInfo = null;
					}

					this.VerifyGroupByAreaLocation( );
				}
			}
		}

		#endregion //CurrentViewInternal

		#region CustomizationsManager
		internal CustomizationsManager CustomizationsManager
		{
			get
			{
				if (this._customizationsManager == null)
					this._customizationsManager = new CustomizationsManager(this);

				return this._customizationsManager;
			}
		}
		#endregion //CustomizationsManager

		#region DataPresenter

		private static void OnDataPresenterChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{

		}

		internal static DataPresenterBase GetDataPresenter(DependencyObject d)
		{
			return (DataPresenterBase)d.GetValue(DataPresenterProperty);
		}

		internal static void SetDataPresenter(DependencyObject d, DataPresenterBase value)
		{
			d.SetValue(DataPresenterProperty, value);
		}
		#endregion //DataPresenter

		#region DataSourceInternal

		#region CoerceDataSource
		static private object CoerceDataSourceInternal(DependencyObject target, object value)
		{
			DataPresenterBase dataPresenter = target as DataPresenterBase;

			if (dataPresenter == null)
				return value;

			// if this is an IListSource, return the list
			IListSource source = value as IListSource;

			if (source != null)
				value = source.GetList();

			IEnumerable en = value as IEnumerable;

			// A value that is not enumerable after unwrapping an IListSource clears the data
			// source and releases the wiring to any earlier single-item root list.
			if (en == null)
			{
				dataPresenter.UnwireDataSourceRootList();

				return null;
			}

			IList en_IList = en as IList;

			// A single-item list is treated as a possible wrapper around the real data: the root
			// list is wired first so changes to it can re-coerce, then the lone item is examined.
			if (en_IList != null && en_IList.Count == 1)
			{
				dataPresenter.WireDataSourceRootList(en_IList);

				object rootValue = en_IList[0];

				if (rootValue != null)
				{
					if (rootValue is IEnumerable)
					{
						// Don't unwrap the XmlNode (so that we show the item data source as a single
						// record in case of an XmlNode).
						// 
						if (rootValue is string || rootValue is XmlNode)
							return en;

						return rootValue;
					}

					ITypedList itl = en_IList as ITypedList;

					if (itl != null)
					{
						PropertyDescriptorCollection pdc = itl.GetItemProperties(null);

						if (pdc != null)
						{
							int count = pdc.Count;

							// A typed list whose item exposes no properties yields no data source
							// at all, so nothing is displayed.
							if (count == 0)
								return null;

							// check whether every property of the root item returns a child list
							bool allPropertiesAreLists = true;

							for (int i = 0; i < count; i++)
							{
								Type propertyType = pdc[i].PropertyType;

								// A property counts as a child list only when its type is
								// enumerable and is not a string or XmlNode, matching the
								// unwrapping rule applied to the root item.
								if (propertyType == typeof(string) ||
									propertyType == typeof(XmlNode) ||
									!typeof(IEnumerable).IsAssignableFrom(propertyType))
								{
									allPropertiesAreLists = false;
									break;
								}
							}

							if (allPropertiesAreLists)
							{
								// With exactly one child-list property, that list is shown
								// directly instead of being wrapped, so the control binds to it as
								// if it were the root.
								if (count == 1)
									return pdc[0].GetValue(rootValue);

								// The wrapper collection is reused across coercions so bound
								// consumers see incremental adds and removes instead of a new
								// collection. previousWrappers starts as a copy of the current
								// wrappers and each child list found below is struck from it,
								// leaving only stale entries.
								List<EnumerableObjectWrapper> previousWrappers = null;
								int previousCount = 0;

								if (dataPresenter._dataSourceRootChildListWrappers == null)
									dataPresenter._dataSourceRootChildListWrappers = new ObservableCollection<EnumerableObjectWrapper>();
								else if (dataPresenter._dataSourceRootChildListWrappers.Count > 0)
								{
									previousWrappers = new List<EnumerableObjectWrapper>(dataPresenter._dataSourceRootChildListWrappers);
									// previousCount bounds the stale search below to the slots
									// that existed before this pass; new wrappers are appended
									// after them, so they are never matched as stale.
									previousCount = previousWrappers.Count;
								}

								ObservableCollection<EnumerableObjectWrapper> wrappers = dataPresenter._dataSourceRootChildListWrappers;

								// add a wrapper for every child list that isn't wrapped yet
								for (int i = 0; i < count; i++)
								{
									PropertyDescriptor pd = pdc[i];
									IEnumerable childList = pd.GetValue(rootValue) as IEnumerable;

									if (previousWrappers != null && previousWrappers.Count > 0)
									{
										bool isAlreadyWrapped = false;
										DataView childView = childList as DataView;

										for (int j = 0; j < previousWrappers.Count; j++)
										{
											IEnumerable wrappedList = previousWrappers[j].Items;
											DataView wrappedView = wrappedList as DataView;

											// DataView instances for the same table may differ by
											// reference while comparing equal, so Equals is used
											// as well as reference identity to detect an already
											// wrapped list.
											if (childList == wrappedList || (wrappedView != null && wrappedView.Equals(childView)))
											{
												isAlreadyWrapped = true;
												previousWrappers.RemoveAt(j);
												break;
											}
										}

										if (isAlreadyWrapped)
											continue;
									}

									// A property that returns null, or a value that is not
									// enumerable, gets no wrapper, so the wrapper count can end up
									// below the property count.
									if (childList != null)
										wrappers.Add(new EnumerableObjectWrapper(childList, pd.Name));
								}

								// remove the wrappers whose lists are no longer exposed
								if (previousWrappers != null && previousWrappers.Count > 0)
								{
									// Each leftover wrapper belonged to a list the root item no
									// longer exposes and is removed from the shared collection.
									// For example, with three old wrappers where two were matched,
									// one leftover is searched for among the first three slots and
									// removed.
									for (int i = 0; i < previousWrappers.Count; i++)
									{
										EnumerableObjectWrapper staleWrapper = previousWrappers[i];

										for (int j = 0; j < previousCount; j++)
										{
											if (staleWrapper == wrappers[j])
											{
												wrappers.RemoveAt(j);
												break;
											}
										}
									}
								}

								// keep the wrappers in the order of the properties
								if (count == wrappers.Count)
								{
									for (int i = 0; i < count; i++)
									{
										IEnumerable childList = pdc[i].GetValue(rootValue) as IEnumerable;
										DataView childView = childList as DataView;
										IEnumerable wrappedList = wrappers[i].Items;
										DataView wrappedView = wrappedList as DataView;

										if (childList == wrappedList)
											continue;

										if (childView != null && childView.Equals(wrappedView))
											continue;

										for (int j = i + 1; j < count; j++)
										{
											EnumerableObjectWrapper wrapper = wrappers[j];
											wrappedList = wrapper.Items;
											wrappedView = wrappedList as DataView;

											if (childList == wrappedList || (childView != null && childView.Equals(wrappedView)))
											{
												wrappers.RemoveAt(j);
												wrappers.Insert(i, wrapper);
												break;
											}
										}
									}
								}

								return wrappers;
							}
						}
					}
				}
			}

			// Any other enumerable, including lists with zero or several items, is used as the
			// data source unchanged.
			return en;
		}
		#endregion //CoerceDataSource

		internal object DataSourceInternal
		{
			get
			{
				return this.GetValue(DataSourceInternalProperty);
			}
		}
		#endregion //DataSourceInternal

		#region DefaultConverterCulture

		internal CultureInfo DefaultConverterCulture
		{
			get
			{
				if (this._defaultConverterCulture == null)
					this._defaultConverterCulture  = Utilities.GetNonNeutralCulture( this );
				return this._defaultConverterCulture;
			}
		}
		#endregion //DefaultConverterCulture

		#region CellValuePresenterInEdit
		internal CellValuePresenter CellValuePresenterInEdit
		{
			get { return this._cellValuePresenterInEditMode; }
			set { this._cellValuePresenterInEditMode = value; }
		}

		#endregion //CellValuePresenterInEdit

		#region HasFieldLayoutSettings
		internal bool	HasFieldLayoutSettings
		{
			get
			{
				return null != this._x_FieldLayoutSettings;
			}
		}
		#endregion //HasFieldLayoutSettings

		#region HasFieldLayouts
		internal bool HasFieldLayouts
		{
			get
			{
				return null != this._fieldLayouts;
			}
		}
		#endregion //HasFieldLayouts

		#region HasFieldSettings
		internal bool	HasFieldSettings
		{
			get
			{
				return null != this._x_FieldSettings;
			}
		}
		#endregion //HasFieldSettings
		
		#region InternalCellPresenterStyleSelector
		internal StyleSelector InternalCellPresenterStyleSelector
		{
			get
			{
				if ( null == this._internalCellPresenterStyleSelector )
					this._internalCellPresenterStyleSelector = new DPCellPresenterStyleSelector(this);

				return this._internalCellPresenterStyleSelector;
			}
		}
		#endregion //InternalCellPresenterStyleSelector

		#region InternalCellValuePresenterStyleSelector
		internal StyleSelector InternalCellValuePresenterStyleSelector
		{
			get
			{
				if ( null == this._internalCellValuePresenterStyleSelector )
					this._internalCellValuePresenterStyleSelector = new DPCellValuePresenterStyleSelector(this);

				return this._internalCellValuePresenterStyleSelector;
			}
		}
		#endregion //InternalCellValuePresenterStyleSelector

		#region InternalEditorStyleSelector
		internal StyleSelector InternalEditorStyleSelector
		{
			get
			{
				if ( null == this._internalEditorStyleSelector )
					this._internalEditorStyleSelector = new DPEditorStyleSelector(this);

				return this._internalEditorStyleSelector;
			}
		}
		#endregion //InternalEditorStyleSelector

		#region InternalExpandedCellStyleSelector
		internal StyleSelector	InternalExpandedCellStyleSelector
		{
			get
			{
				if ( null == this._internalExpandedCellStyleSelector )
					this._internalExpandedCellStyleSelector = new DPExpandedCellStyleSelector(this);

				return this._internalExpandedCellStyleSelector;
			}
		}
		#endregion //InternalExpandedCellStyleSelector

		#region InternalHeaderPresenterStyleSelector
		internal StyleSelector InternalHeaderPresenterStyleSelector
		{
			get
			{
				if ( null == this._internalHeaderPresenterStyleSelector )
					this._internalHeaderPresenterStyleSelector = new DPHeaderPresenterStyleSelector(this);

				return this._internalHeaderPresenterStyleSelector;
			}
		}
		#endregion //InternalHeaderPresenterStyleSelector

		#region InternalHeaderLabelAreaStyleSelector
		internal StyleSelector InternalHeaderLabelAreaStyleSelector
		{
			get
			{
				if ( null == this._internalHeaderLabelAreaStyleSelector )
					this._internalHeaderLabelAreaStyleSelector = new DPHeaderLabelAreaStyleSelector(this);

				return this._internalHeaderLabelAreaStyleSelector;
			}
		}
		#endregion //InternalHeaderLabelAreaStyleSelector

		#region InternalHeaderPrefixAreaStyleSelector
		internal StyleSelector InternalHeaderPrefixAreaStyleSelector
		{
			get
			{
				if ( null == this._internalHeaderPrefixAreaStyleSelector )
					this._internalHeaderPrefixAreaStyleSelector = new DPHeaderPrefixAreaStyleSelector(this);

				return this._internalHeaderPrefixAreaStyleSelector;
			}
		}
		#endregion //InternalHeaderPrefixAreaStyleSelector

        #region InternalLabelPresenterStyleSelector
        internal StyleSelector InternalLabelPresenterStyleSelector
        {
            get
            {
                if (null == this._internalLabelPresenterStyleSelector)
                    this._internalLabelPresenterStyleSelector = new DPLabelPresenterStyleSelector(this);

                return this._internalLabelPresenterStyleSelector;
            }
        }
        #endregion //InternalLabelPresenterStyleSelector

        #region InternalRecordCellAreaStyleSelector
		internal StyleSelector InternalRecordCellAreaStyleSelector
		{
			get
			{
				if ( null == this._internalRecordCellAreaStyleSelector )
					this._internalRecordCellAreaStyleSelector = new DPRecordCellAreaStyleSelector(this);

				return this._internalRecordCellAreaStyleSelector;
			}
		}
		#endregion //InternalRecordCellAreaStyleSelector

		#region InternalRecordStyleSelector
		internal StyleSelector InternalRecordStyleSelector
		{
			get
			{
				if ( null == this._internalRecordStyleSelector )
					this._internalRecordStyleSelector = new DPRecordPresenterStyleSelector(this);

				return this._internalRecordStyleSelector;
			}
		}
		#endregion //InternalRecordStyleSelector

		#region InternalRecordSelectorStyleSelector
		internal StyleSelector InternalRecordSelectorStyleSelector
		{
			get
			{
				if ( null == this._internalRecordSelectorStyleSelector )
					this._internalRecordSelectorStyleSelector = new DPRecordSelectorStyleSelector(this);

				return this._internalRecordSelectorStyleSelector;
			}
		}
		#endregion //InternalRecordSelectorStyleSelector

		#region InternalRecords

		internal IList InternalRecords
		{
			get
			{
				return (IList)this.GetValue(InternalRecordsProperty);
			}
		}
		#endregion //InternalRecords

		#region IsAutoFitHeight
		internal bool IsAutoFitHeight
		{
			get
			{
				// Auto-fit applies only when it is resolved on and the current view supports it in
				// that direction.
				if (!this.AutoFitResolved)
					return false;

				return this.CurrentViewInternal.IsAutoFitHeightSupported;
			}
		}
		#endregion //IsAutoFitHeight

		#region IsAutoFitWidth
		internal bool IsAutoFitWidth
		{
			get
			{
				if (!this.AutoFitResolved)
					return false;

				return this.CurrentViewInternal.IsAutoFitWidthSupported;
			}
		}
		#endregion //IsAutoFitWidth

		#region IsReportControl
		internal bool IsReportControl
		{
			// A control is treated as a report control when it also implements the embedded visual
			// paginator interface.
			get { return this is Reporting.IEmbeddedVisualPaginator ; }
		}
		#endregion //IsReportControl

		#region IsApplyingCustomizations
		internal bool IsApplyingCustomizations
		{
			get
			{
				return _isLoadingCustomizations;
			}
			set
			{
				_isLoadingCustomizations = value;
			}
		}
		#endregion //IsApplyingCustomizations

		#region ItemsPanel
		internal System.Windows.Controls.ItemsPanelTemplate ItemsPanel
		{
			get { return (System.Windows.Controls.ItemsPanelTemplate)this.GetValue(ItemsPanelProperty); }
		}
		#endregion //ItemsPanel

		#region ListBoxPanelSettings

		private static ListBoxPanelSettings GetPanelSettings(DependencyObject d)
		{
			return (ListBoxPanelSettings)d.GetValue(PanelSettingsProperty);
		}
		private static void SetPanelSettings(DependencyObject d, ListBoxPanelSettings value)
		{
			d.SetValue(PanelSettingsProperty, value);
		}

		#endregion //ListBoxPanelSettings

		#region RecordsInViewVersion
		internal int RecordsInViewVersion
		{
			get { return (int)this.GetValue(RecordsInViewVersionProperty); }
		}
		#endregion //RecordsInViewVersion

		#region RenderVersion

		internal int RenderVersion
		{
			get { return this._renderVersion; }
		}

		#endregion // RenderVersion

		#region RootRecordListControl

		internal RecordListControl RootRecordListControl
		{
			get { return this._rootRecordListControl; }
		}

		#endregion // RootRecordListControl

		#region ScrollableRecordCountVersion
		internal int ScrollableRecordCountVersion
		{
			get
			{
				return (int)this.GetValue(ScrollableRecordCountVersionProperty);
			}
			set
			{
				this.SetValue(ScrollableRecordCountVersionProperty, value);
			}
		}
		#endregion //ScrollableRecordCountVersion

		#region ScrollVersion
		internal int ScrollVersion
		{ 
			get
			{
				return (int)this.GetValue(ScrollVersionProperty);
			}
			set
			{
				this.SetValue(ScrollVersionProperty, value);
			}
		}
		#endregion //ScrollVersion

		#region SelectionSnapshot
		private SelectedItemHolder SelectionSnapshot
		{
			get
			{
				if (null == this._selectionSnapshot)
					this._selectionSnapshot = new SelectedItemHolder(this);

				return this._selectionSnapshot;
			}
		}
		#endregion //SelectionSnapshot

		#endregion //Internal

		#region Private

		#region FirstOverallDataRecord
		private DataRecord FirstOverallDataRecord
		{
			get 
			{
				// Scans forward through scroll positions for the first data record, skipping
				// non-data records such as group rows and the add-record template; returns null
				// when none exist.
				ViewableRecordCollection records = this.ViewableRecords;

				int maxScroll = records.ScrollCount;

				for (int i = 0; i < maxScroll; i++)
				{
					Record temp = records.GetRecordAtScrollPosition(i);

					if (temp is DataRecord && !((DataRecord)temp).IsAddRecordTemplate)
						return temp as DataRecord;
				}

				return null;
			}
		}
		#endregion //FirstOverallDataRecord

		#region HorizontalScrollBarVisibility
		private ScrollBarVisibility HorizontalScrollBarVisibility
		{
			get { return (ScrollBarVisibility)this.GetValue(HorizontalScrollBarVisibilityProperty); }
		}
		#endregion //HorizontalScrollBarVisibility

		#region LastOverallDataRecord
		private DataRecord LastOverallDataRecord
		{
			get
			{
				// Same scan as the first record, run backwards from the last scroll position.
				ViewableRecordCollection records = this.ViewableRecords;

				int maxScroll = records.ScrollCount;

				for (int i = maxScroll - 1; i >=0; i--)
				{
					Record temp = records.GetRecordAtScrollPosition(i);

					if (temp is DataRecord && !((DataRecord)temp).IsAddRecordTemplate)
						return temp as DataRecord;
				}

				return null;
			}
		}
		#endregion //LastOverallDataRecord

		#region VerticalScrollBarVisibility
		private ScrollBarVisibility VerticalScrollBarVisibility
		{
			get { return (ScrollBarVisibility)this.GetValue(VerticalScrollBarVisibilityProperty); }
		}
		#endregion //VerticalScrollBarVisibility

		#endregion //Private

		#endregion //Properties
	}

	#endregion // DataPresenterBase Class
}
