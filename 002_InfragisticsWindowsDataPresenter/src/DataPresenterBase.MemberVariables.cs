/*
 * Declares the shared state of the abstract DataPresenterBase control: static routed event and
 * dependency property identifiers, the keys that guard its read-only properties, and the instance
 * fields the class's methods read and write. None of these fields has an initializer. The static
 * readonly ones can therefore only be assigned in a static constructor, and each instance field
 * starts at its type's default (null, false or zero) until code assigns it. The class attributes
 * name a template part PART_ContentSiteGrid of type Grid, send XAML child content to DataItems,
 * and tell design tools which element types the two GroupByArea style properties target.
 */
namespace Infragistics.Windows.DataPresenter {
	[
	 System.Windows.StyleTypedPropertyAttribute(Property="GroupByAreaStyle", StyleTargetType=typeof(Infragistics.Windows.DataPresenter.GroupByArea)), 
	 System.Windows.Markup.ContentProperty("DataItems"), 
	 System.Windows.TemplatePart(Name="PART_ContentSiteGrid", Type=typeof(System.Windows.Controls.Grid)), 
	 System.ComponentModel.LicenseProviderAttribute(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider)), 
	 System.Windows.StyleTypedPropertyAttribute(Property="GroupByAreaFieldLabelStyle", StyleTargetType=typeof(Infragistics.Windows.DataPresenter.GroupByAreaFieldLabel))
	]
	public abstract partial class DataPresenterBase : Infragistics.Windows.Controls.IGControlBase, Infragistics.Windows.Resizing.IResizeHost, Infragistics.Windows.Selection.ISelectionHost, Infragistics.Windows.Commands.ICommandHost, Infragistics.Windows.Scrolling.IDeferredScrollHost, Infragistics.Windows.DataPresenter.IViewPanelInfo, Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory {

		// Constants
		private const int ExpandRecordAnimationDuration = 1000;
		/// <summary>
		/// The two animation lengths differ: collapsing uses 700 against 1000 for expanding, so a
		/// collapse takes 70 percent of the time an expand does, whatever unit the animation code
		/// applies.
		/// </summary>
		private const int CollapseRecordAnimationDuration = 700;

		// Static Fields
		public readonly static System.Windows.RoutedEvent AssigningFieldLayoutToItemEvent;
		/// <summary>
		/// Routed event identifiers, null until the static constructor assigns them. Most of them
		/// come in pairs whose names differ only by an -ing or -ed ending, such as CellActivating
		/// and CellActivated. A few stand alone, such as CellChanged and DataError, and
		/// ThemeChangedEvent is declared further down among the properties.
		/// </summary>
		public readonly static System.Windows.RoutedEvent CellActivatedEvent;
		public readonly static System.Windows.RoutedEvent CellActivatingEvent;
		public readonly static System.Windows.RoutedEvent CellChangedEvent;
		public readonly static System.Windows.RoutedEvent CellDeactivatingEvent;
		public readonly static System.Windows.RoutedEvent CellUpdatingEvent;
		public readonly static System.Windows.RoutedEvent CellUpdatedEvent;
		public readonly static System.Windows.RoutedEvent DataErrorEvent;
		public readonly static System.Windows.RoutedEvent EditModeEndedEvent;
		public readonly static System.Windows.RoutedEvent EditModeEndingEvent;
		public readonly static System.Windows.RoutedEvent EditModeStartedEvent;
		public readonly static System.Windows.RoutedEvent EditModeStartingEvent;
		public readonly static System.Windows.RoutedEvent EditModeValidationErrorEvent;
		public readonly static System.Windows.RoutedEvent ExecutingCommandEvent;
		public readonly static System.Windows.RoutedEvent ExecutedCommandEvent;
		public readonly static System.Windows.RoutedEvent FieldLayoutInitializingEvent;
		public readonly static System.Windows.RoutedEvent FieldLayoutInitializedEvent;
		public readonly static System.Windows.RoutedEvent FieldPositionChangedEvent;
		public readonly static System.Windows.RoutedEvent FieldPositionChangingEvent;
		public readonly static System.Windows.RoutedEvent GroupingEvent;
		public readonly static System.Windows.RoutedEvent GroupedEvent;
		public readonly static System.Windows.RoutedEvent InitializeRecordEvent;
		public readonly static System.Windows.RoutedEvent InitializeTemplateAddRecordEvent;
		public readonly static System.Windows.RoutedEvent RecordActivatedEvent;
		public readonly static System.Windows.RoutedEvent RecordActivatingEvent;
		public readonly static System.Windows.RoutedEvent RecordAddingEvent;
		public readonly static System.Windows.RoutedEvent RecordAddedEvent;
		public readonly static System.Windows.RoutedEvent RecordCollapsedEvent;
		public readonly static System.Windows.RoutedEvent RecordCollapsingEvent;
		public readonly static System.Windows.RoutedEvent RecordDeactivatingEvent;
		public readonly static System.Windows.RoutedEvent RecordsDeletedEvent;
		public readonly static System.Windows.RoutedEvent RecordsDeletingEvent;
		public readonly static System.Windows.RoutedEvent RecordExpandedEvent;
		public readonly static System.Windows.RoutedEvent RecordExpandingEvent;
		public readonly static System.Windows.RoutedEvent RecordsInViewChangedEvent;
		public readonly static System.Windows.RoutedEvent RecordUpdateCancelingEvent;
		public readonly static System.Windows.RoutedEvent RecordUpdateCanceledEvent;
		public readonly static System.Windows.RoutedEvent RecordUpdatingEvent;
		public readonly static System.Windows.RoutedEvent RecordUpdatedEvent;
		public readonly static System.Windows.RoutedEvent SelectedItemsChangedEvent;
		public readonly static System.Windows.RoutedEvent SelectedItemsChangingEvent;
		public readonly static System.Windows.RoutedEvent SortingEvent;
		public readonly static System.Windows.RoutedEvent SortedEvent;
		public readonly static System.Windows.RoutedEvent SummaryResultChangedEvent;
		public readonly static System.Windows.RoutedEvent SummarySelectionControlClosedEvent;
		public readonly static System.Windows.RoutedEvent SummarySelectionControlOpeningEvent;
		/// <summary>
		/// Public dependency property identifiers. Being public lets outside code pass them to
		/// GetValue. Setting a property that was registered as read-only also needs its
		/// DependencyPropertyKey, so a public identifier alone does not make a property writable
		/// from outside.
		/// </summary>
		public readonly static System.Windows.DependencyProperty ActiveCellProperty;
		public readonly static System.Windows.DependencyProperty ActiveRecordProperty;
		public readonly static System.Windows.DependencyProperty AutoFitProperty;
		public readonly static System.Windows.DependencyProperty BindToSampleDataProperty;
		public readonly static System.Windows.DependencyProperty CellContainerGenerationModeProperty;
		public readonly static System.Windows.DependencyProperty CurrentViewProperty;
		public readonly static System.Windows.DependencyProperty DataSourceProperty;
		public readonly static System.Windows.DependencyProperty FieldLayoutSettingsProperty;
		public readonly static System.Windows.DependencyProperty FieldSettingsProperty;
		public readonly static System.Windows.DependencyProperty GroupByAreaFieldLabelStyleProperty;
		public readonly static System.Windows.DependencyProperty GroupByAreaFieldLabelStyleSelectorProperty;
		public readonly static System.Windows.DependencyProperty GroupByAreaLocationProperty;
		public readonly static System.Windows.DependencyProperty GroupByAreaStyleProperty;
		public readonly static System.Windows.DependencyProperty IsGroupByAreaExpandedProperty;
		public readonly static System.Windows.DependencyProperty IsNestedDataDisplayEnabledProperty;
		public readonly static System.Windows.DependencyProperty RecordContainerGenerationModeProperty;
		public readonly static System.Windows.DependencyProperty RecordLoadModeProperty;
		/// <summary>
		/// WPF requires the DependencyPropertyKey to set a read-only dependency property. Keeping
		/// this key private while RecordsProperty is public lets any code read Records but limits
		/// writes to this class.
		/// </summary>
		private readonly static System.Windows.DependencyPropertyKey RecordsPropertyKey;
		public readonly static System.Windows.DependencyProperty RecordsProperty;
		public readonly static System.Windows.DependencyProperty ReportViewProperty;
		public readonly static System.Windows.DependencyProperty ScrollingModeProperty;
		public readonly static System.Windows.DependencyProperty SortRecordsByDataTypeProperty;
		public readonly static System.Windows.DependencyProperty ThemeProperty;
		public readonly static System.Windows.RoutedEvent ThemeChangedEvent;
		public readonly static System.Windows.DependencyProperty UpdateModeProperty;
		/// <summary>
		/// The same pattern as Records: ViewableRecordsProperty is public for reading, while its
		/// key stays private.
		/// </summary>
		private readonly static System.Windows.DependencyPropertyKey ViewableRecordsPropertyKey;
		public readonly static System.Windows.DependencyProperty ViewableRecordsProperty;
		public readonly static System.Windows.DependencyProperty DataPresenterProperty;
		private readonly static System.Windows.DependencyPropertyKey DataSourceInternalPropertyKey;
		/// <summary>
		/// Internal identifiers with private keys, so other classes in the assembly can read these
		/// values but only this class holds the key needed to set them.
		/// </summary>
		internal readonly static System.Windows.DependencyProperty DataSourceInternalProperty;
		private readonly static System.Windows.DependencyPropertyKey InternalRecordsPropertyKey;
		internal readonly static System.Windows.DependencyProperty InternalRecordsProperty;
		private readonly static System.Windows.DependencyPropertyKey ItemsPanelPropertyKey;
		internal readonly static System.Windows.DependencyProperty ItemsPanelProperty;
		/// <summary>
		/// A private identifier with no key beside it, so only this class can refer to this
		/// property through the field.
		/// </summary>
		private readonly static System.Windows.DependencyProperty PanelSettingsProperty;
		private readonly static System.Windows.DependencyPropertyKey RecordsInViewVersionPropertyKey;
		internal readonly static System.Windows.DependencyProperty RecordsInViewVersionProperty;
		private readonly static System.Windows.DependencyPropertyKey RenderVersionPropertyKey;
		internal readonly static System.Windows.DependencyProperty RenderVersionProperty;
		/// <summary>
		/// These two internal version properties have no key field, unlike RecordsInViewVersion and
		/// RenderVersion above.
		/// </summary>
		internal readonly static System.Windows.DependencyProperty ScrollableRecordCountVersionProperty;
		internal readonly static System.Windows.DependencyProperty ScrollVersionProperty;
		private readonly static System.Windows.DependencyPropertyKey HorizontalScrollBarVisibilityPropertyKey;
		/// <summary>
		/// Both the identifier and the key of each scroll bar visibility property are private, so
		/// no code outside this class reaches these properties through these fields.
		/// </summary>
		private readonly static System.Windows.DependencyProperty HorizontalScrollBarVisibilityProperty;
		private readonly static System.Windows.DependencyPropertyKey VerticalScrollBarVisibilityPropertyKey;
		private readonly static System.Windows.DependencyProperty VerticalScrollBarVisibilityProperty;

		// Fields
		private Infragistics.Windows.Resizing.ResizeController _resizeController;
		private Infragistics.Windows.Selection.SelectionController _selectionController;
		/// <summary>
		/// Holds the current selection. _selectionSnapshot further down uses the same nested
		/// SelectedItemHolder type.
		/// </summary>
		private DataPresenterBase.SelectedItemHolder _selectedItems;
		private System.Windows.Controls.Grid _contentSiteGrid;
		private System.Windows.Controls.Grid _dataAreaGrid;
		private System.Windows.FrameworkElement _contentSiteDataAreaContent;
		private System.Windows.Controls.ItemsPanelTemplate _itemsPanel;
		/// <summary>
		/// Typed as a plain IEnumerable, so any enumerable source fits here, not only lists or
		/// collections that raise change notifications.
		/// </summary>
		private System.Collections.IEnumerable _dataSourceRootList;
		/// <summary>
		/// ObservableCollection raises CollectionChanged on each add, remove, move, replace or
		/// clear. Anything bound to this collection therefore sees changes to the set of wrappers,
		/// but not changes to properties of the wrapped objects.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<Infragistics.Windows.Helpers.EnumerableObjectWrapper> _dataSourceRootChildListWrappers;
		private DataPresenterBase.DataSourceRootListChangeListener _dataSourceRootListChangeListener;
		/// <summary>
		/// Two separate RecordListControl references, so the root control and the current one can
		/// be the same object or different ones.
		/// </summary>
		private Infragistics.Windows.DataPresenter.RecordListControl _rootRecordListControl;
		private Infragistics.Windows.DataPresenter.RecordListControl _currentRecordListControl;
		private System.Windows.Controls.ItemsControl _addChildCacheItemsControl;
		private Infragistics.Windows.DataPresenter.RecordManager _recordManager;
		private DataPresenterBase.DataItemsCollection _dataItems;
		private Infragistics.Windows.DataPresenter.FieldLayoutCollection _fieldLayouts;
		private Infragistics.Windows.DataPresenter.FieldLayout _defaultLayout;
		private Infragistics.Windows.DataPresenter.Record _activeRecord;
		private Infragistics.Windows.DataPresenter.Cell _activeCell;
		private Infragistics.Windows.DataPresenter.Record _pivotRecord;
		private Infragistics.Windows.DataPresenter.Field _pivotField;
		private Infragistics.Windows.DataPresenter.Cell _pivotCell;
		private Infragistics.Windows.DataPresenter.CellValuePresenter _cellValuePresenterInEditMode;
		/// <summary>
		/// Nullable, so a missing point (HasValue false) is kept apart from a real point at 0,0,
		/// which a plain Point field could not express.
		/// </summary>
		private System.Nullable<System.Windows.Point> _selectionPoint;
		private bool _snaking;
		private DataPresenterBase.SelectedItemHolder _selectionSnapshot;
		private Infragistics.Windows.Selection.ISelectionStrategyFilter _selectionStrategyFilter;
		private System.Windows.Controls.StyleSelector _internalCellPresenterStyleSelector;
		private System.Windows.Controls.StyleSelector _internalCellValuePresenterStyleSelector;
		private System.Windows.Controls.StyleSelector _internalEditorStyleSelector;
		private System.Windows.Controls.StyleSelector _internalExpandedCellStyleSelector;
		private System.Windows.Controls.StyleSelector _internalLabelPresenterStyleSelector;
		private System.Windows.Controls.StyleSelector _internalHeaderPresenterStyleSelector;
		private System.Windows.Controls.StyleSelector _internalHeaderPrefixAreaStyleSelector;
		private System.Windows.Controls.StyleSelector _internalHeaderLabelAreaStyleSelector;
		private System.Windows.Controls.StyleSelector _internalRecordStyleSelector;
		private System.Windows.Controls.StyleSelector _internalRecordCellAreaStyleSelector;
		private System.Windows.Controls.StyleSelector _internalRecordSelectorStyleSelector;
		/// <summary>
		/// A DispatcherOperation is a work item queued on the WPF Dispatcher. Holding it lets code
		/// check its Status or call Abort before it runs. A null field means no such operation is
		/// held.
		/// </summary>
		private System.Windows.Threading.DispatcherOperation _postRecordsInViewChangedOperation;
		private bool _clearingActiveCell;
		private bool _dataSourceHasBeenCleared;
		/// <summary>
		/// These int counters start at zero. C# integer arithmetic is unchecked by default, so an
		/// increment past int.MaxValue would wrap to int.MinValue rather than throw.
		/// </summary>
		private int _groupbyVersion;
		private int _renderVersion;
		private int _overallScrollCount;
		private int _overallScrollPosition;
		/// <summary>
		/// Internal and mutable, so other classes in the assembly can write it directly. As a Size
		/// struct it starts at 0 by 0 rather than null.
		/// </summary>
		internal System.Windows.Size _cacheedExpansionIndicatorSize;
		private Infragistics.Windows.DataPresenter.GroupByArea _groupByArea;
		private Infragistics.Windows.DataPresenter.ViewBase _currentViewInternal;
		private bool _forceClearActiveRecord;
		private bool _isRecordManagerDataSourceInitialized;
		/// <summary>
		/// A second held dispatcher operation, with the same meaning of null as
		/// _postRecordsInViewChangedOperation.
		/// </summary>
		private System.Windows.Threading.DispatcherOperation _asyncChangePending;
		private bool _invalidateGeneratedStylesPending;
		private bool _haveAnyTemplatesBeenGenerated;
		private System.Windows.ResourceDictionary _themeRegistered_DP_ResourceSet;
		/// <summary>
		/// Null until assigned. Code formatting values with this culture has to handle that case or
		/// assign it first.
		/// </summary>
		private System.Globalization.CultureInfo _defaultConverterCulture;
		private Infragistics.Windows.DataPresenter.CustomizationsManager _customizationsManager;
		private bool _isLoadingCustomizations;
		/// <summary>
		/// Internal rather than private, so other classes in the assembly can read and replace the
		/// drag manager directly.
		/// </summary>
		internal Infragistics.Windows.DataPresenter.FieldDragManager _fieldDragManager;
		private Infragistics.Windows.DataPresenter.Cell _cachedLastActiveCell;
		/// <summary>
		/// Nullable&lt;bool&gt; has three states, so null here stays distinct from both an AutoFit
		/// value of true and one of false.
		/// </summary>
		private System.Nullable<bool> _cachedAutoFit;
		/// <summary>
		/// An enum field without an initializer starts at the enum's zero value, whether or not
		/// that value is a named member of CellContainerGenerationMode.
		/// </summary>
		private Infragistics.Windows.DataPresenter.CellContainerGenerationMode _cachedCellContainerGenerationMode;
		private Infragistics.Windows.DataPresenter.FieldLayoutSettings _x_FieldLayoutSettings;
		private Infragistics.Windows.DataPresenter.FieldSettings _x_FieldSettings;
		/// <summary>
		/// A plain bool, unlike _cachedAutoFit, so this cache cannot tell an unset state from a
		/// stored false. It starts at false.
		/// </summary>
		private bool _cachedIsNestedDataDisplayEnabled;
	}
}
