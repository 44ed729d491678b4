/*
 * Defines the shared base for controls that show data records. The static constructor runs once,
 * before any instance exists. It registers the bubbling routed events and the dependency
 * properties, sets up theme groupings and keyboard-navigation defaults, and hooks the
 * deferred-scroll, scroll-changed and focus-within services. Each instance then caches the default
 * values of three of those properties, subscribes to its own Unloaded event and creates a
 * selection controller. Later overrides push resolved settings into dependency properties at
 * initialization. They also route mouse moves and capture loss to an active field drag, which ends
 * on capture loss and is then discarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

using System.ComponentModel.Design;
using System.Windows.Automation.Peers;
using System.Security.Permissions;
using System.Windows.Automation;
using System.Security;

using Infragistics.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Themes;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Abstract base class for controls that present data records.
	/// </summary>
	public abstract partial class DataPresenterBase : 
		IGControlBase, 
		IResizeHost, 
		ISelectionHost, 
		ICommandHost,
        IDeferredScrollHost,
        IViewPanelInfo,
        IEmbeddedVisualPaginatorFactory
	{
		#region Private Members

		/// <summary>
		/// Backing store for LogicalChildren. It starts empty, and its enumerator is what the
		/// LogicalChildren override hands to WPF.
		/// </summary>
		private List<IFrameworkInputElement> _logicalChildren = new List<IFrameworkInputElement>();

		#endregion //Private Members

		#region Constructor
		
		/// <summary>
		/// Creates a DataPresenter
		/// </summary>
		protected DataPresenterBase()
		{
			// Safe because the static constructor has already registered these properties before
			// any instance is built. GetMetadata(this) reads the metadata for the runtime type, so
			// a derived type that overrides a default is cached correctly. With the base defaults
			// the cached values are null, true and Recycle.
			this._cachedAutoFit							= (Nullable<bool>)DataPresenterBase.AutoFitProperty.GetMetadata(this).DefaultValue;
			// The cast to bool matches the registered boxed default (true). An override with a
			// non-bool default would throw here.
			this._cachedIsNestedDataDisplayEnabled		= (bool)DataPresenterBase.IsNestedDataDisplayEnabledProperty.GetMetadata(this).DefaultValue;
			// Unboxes the enum default, CellContainerGenerationMode.Recycle in the base
			// registration.
			this._cachedCellContainerGenerationMode		= (CellContainerGenerationMode)DataPresenterBase.CellContainerGenerationModeProperty.GetMetadata(this).DefaultValue;
            // Subscribed once per instance in the constructor. Because of that, OnUnloaded sees
            // every unload of this control, not only the first.
            this.Unloaded += new RoutedEventHandler(this.OnUnloaded);

			// follows the mouse over the records and cells, to select by dragging
			this._selectionController = new SelectionController(this);
		} 

		#endregion // Constructor

		#region Base Class Overrides

		#region Commands

		/// <summary>
		/// Returns the instance of the commands class that is associated with this control.
		/// </summary>
		protected override CommandsBase Commands
		{
			// Every presenter returns the same DataPresenterCommands.Instance object, so the
			// command set is shared rather than per control.
			get { return DataPresenterCommands.Instance; }
		} 
		#endregion //Commands	

		#region OnApplyTemplate
		/// <summary>
		/// Called when the template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// The base call comes first so the new template is applied before
			// VerifyContentSiteGrid inspects what it produced.
			base.OnApplyTemplate();

			this.VerifyContentSiteGrid();
		}

		#endregion //OnApplyTemplate

		#region OnCreateAutomationPeer

        /// <summary>
        /// Used to get the <see cref="AutomationPeer"/> associated with the <see cref="DataPresenterBase"/>.
        /// <seealso cref="DataPresenterBaseAutomationPeer"/>
        /// </summary>
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            // WPF asks for this when an automation peer is needed for the control. A new
            // DataPresenterBaseAutomationPeer is built around this instance.
            return new DataPresenterBaseAutomationPeer(this);
        }
		#endregion // OnCreateAutomationPeer

		#region OnInitialized
		/// <summary>
		/// Called after all of the properties have been intialized.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			// The base call raises the Initialized event before the settings below are written
			// back.
			base.OnInitialized(e);

			// Only call SetValue in non-design mode. Its handled in the
			// design adapter
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// Set these to the resolved value.
				this.SetValue(DataPresenterBase.FieldLayoutSettingsProperty, this.FieldLayoutSettings);
				// Reads each CLR property and stores the result as the local value of its
				// dependency property. Later reads of the dependency property then return that
				// same object. In design mode the block is skipped and the properties keep
				// whatever value they already had.
				this.SetValue(DataPresenterBase.FieldSettingsProperty, this.FieldSettings);
			}

			// Cache the records so that they are accessible in design mode as well
			this.SetValue(DataPresenterBase.ViewableRecordsPropertyKey, this.RecordManager.ViewableRecords);
		}
		#endregion //OnInitialized
		#region LogicalChildren

		/// <summary>
		/// Returns an IEnumerator for the logical children of this <see cref="DataPresenterBase"/>.
		/// </summary>
		protected override System.Collections.IEnumerator LogicalChildren
		{
			// Enumerates the live list, so adding to or removing from _logicalChildren while WPF
			// walks the tree would invalidate the enumerator.
			get { return _logicalChildren.GetEnumerator(); }
		}
		#endregion //LogicalChildren

		#region OnLostMouseCapture
		
		/// <summary>
		/// Called when this object loses mouse capture.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnLostMouseCapture(System.Windows.Input.MouseEventArgs e)
		{
			// Base handling runs first. Afterward, a drag in progress is ended no matter why
			// capture was lost.
			base.OnLostMouseCapture(e);

			// A null manager means no field drag is active, so capture loss needs no further work.
			if (this._fieldDragManager != null)
			{
				// OnDragEnd must run before the field is cleared so the manager can finish its own
				// teardown. The true argument is passed for every capture-loss path.
				this._fieldDragManager.OnDragEnd(e, true);
				// Clearing the field stops OnMouseMove from forwarding further moves to the
				// finished drag.
				this._fieldDragManager = null;
			}
		} 
		#endregion //OnLostMouseCapture	
 
		#region OnMouseMove
		/// <summary>
		/// Called when the mouse is moved.
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
		{
			// The base runs for every move. The drag manager only receives moves while a field
			// drag is active.
			base.OnMouseMove(e);

			// Between the start of a drag and its end in OnLostMouseCapture, every mouse move over
			// the control reaches the drag manager.
			if (this._fieldDragManager != null)
				this._fieldDragManager.OnMouseMove(e);
		}
		#endregion //OnMouseMove		
 
		#endregion //Base Class Overrides

		#region Static Constructor

		/// <summary>
		/// Runs once per AppDomain, before the first instance or static member is used.
		/// EventManager and DependencyProperty throw on a duplicate name for the same owner type,
		/// so these registrations cannot be repeated elsewhere for DataPresenterBase.
		/// </summary>
		static DataPresenterBase()
		{
			// Create routed events
			#region Create RoutedEvents

		   DataPresenterBase.AssigningFieldLayoutToItemEvent = EventManager.RegisterRoutedEvent("AssigningFieldLayoutToItem", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.AssigningFieldLayoutToItemEventArgs>), typeof(DataPresenterBase));
		   // Every event in this block uses RoutingStrategy.Bubble and a generic EventHandler of
		   // its own args type. A handler on any ancestor of the raising element therefore
		   // receives it. Most come in before/after pairs, such as CellActivating and
		   // CellActivated.
		   DataPresenterBase.CellActivatedEvent = EventManager.RegisterRoutedEvent("CellActivated", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.CellActivatingEvent = EventManager.RegisterRoutedEvent("CellActivating", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.CellActivatingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.CellChangedEvent = EventManager.RegisterRoutedEvent("CellChanged", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.CellChangedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.CellDeactivatingEvent = EventManager.RegisterRoutedEvent("CellDeactivating", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.CellDeactivatingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.CellUpdatingEvent = EventManager.RegisterRoutedEvent("CellUpdating", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.CellUpdatedEvent = EventManager.RegisterRoutedEvent("CellUpdated", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.DataErrorEvent = EventManager.RegisterRoutedEvent("DataError", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.DataErrorEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.EditModeEndedEvent = EventManager.RegisterRoutedEvent("EditModeEnded", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.EditModeEndedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.EditModeEndingEvent = EventManager.RegisterRoutedEvent("EditModeEnding", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.EditModeEndingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.EditModeStartedEvent = EventManager.RegisterRoutedEvent("EditModeStarted", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.EditModeStartedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.EditModeStartingEvent = EventManager.RegisterRoutedEvent("EditModeStarting", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.EditModeStartingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.EditModeValidationErrorEvent = EventManager.RegisterRoutedEvent("EditModeValidationError", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.EditModeValidationErrorEventArgs>), typeof(DataPresenterBase));
		   // The two command events take their args types from
		   // Infragistics.Windows.Controls.Events, unlike the DataPresenter-specific args used by
		   // the rest of this block.
		   DataPresenterBase.ExecutingCommandEvent = EventManager.RegisterRoutedEvent("ExecutingCommand", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.ExecutedCommandEvent = EventManager.RegisterRoutedEvent("ExecutedCommand", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.Controls.Events.ExecutedCommandEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.FieldLayoutInitializingEvent = EventManager.RegisterRoutedEvent("FieldLayoutInitializing", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.FieldLayoutInitializedEvent = EventManager.RegisterRoutedEvent("FieldLayoutInitialized", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.FieldPositionChangedEvent = EventManager.RegisterRoutedEvent("FieldPositionChanged", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.FieldPositionChangedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.FieldPositionChangingEvent = EventManager.RegisterRoutedEvent("FieldPositionChanging", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.FieldPositionChangingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.GroupingEvent = EventManager.RegisterRoutedEvent("Grouping", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.GroupingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.GroupedEvent = EventManager.RegisterRoutedEvent("Grouped", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.GroupedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.InitializeRecordEvent = EventManager.RegisterRoutedEvent("InitializeRecord", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.InitializeTemplateAddRecordEvent = EventManager.RegisterRoutedEvent("InitializeTemplateAddRecord", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeTemplateAddRecordEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordActivatedEvent = EventManager.RegisterRoutedEvent("RecordActivated", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordActivatedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordActivatingEvent = EventManager.RegisterRoutedEvent("RecordActivating", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordActivatingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordAddingEvent = EventManager.RegisterRoutedEvent("RecordAdding", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordAddingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordAddedEvent = EventManager.RegisterRoutedEvent("RecordAdded", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordAddedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordCollapsedEvent = EventManager.RegisterRoutedEvent("RecordCollapsed", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordCollapsedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordCollapsingEvent = EventManager.RegisterRoutedEvent("RecordCollapsing", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordCollapsingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordDeactivatingEvent = EventManager.RegisterRoutedEvent("RecordDeactivating", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordDeactivatingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordsDeletedEvent = EventManager.RegisterRoutedEvent("RecordsDeleted", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordsDeletedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordsDeletingEvent = EventManager.RegisterRoutedEvent("RecordsDeleting", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordsDeletingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordExpandedEvent = EventManager.RegisterRoutedEvent("RecordExpanded", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordExpandedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordExpandingEvent = EventManager.RegisterRoutedEvent("RecordExpanding", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordExpandingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordsInViewChangedEvent = EventManager.RegisterRoutedEvent("RecordsInViewChanged", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordsInViewChangedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordUpdateCancelingEvent = EventManager.RegisterRoutedEvent("RecordUpdateCanceling", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordUpdateCancelingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordUpdateCanceledEvent = EventManager.RegisterRoutedEvent("RecordUpdateCanceled", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordUpdateCanceledEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordUpdatingEvent = EventManager.RegisterRoutedEvent("RecordUpdating", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordUpdatingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.RecordUpdatedEvent = EventManager.RegisterRoutedEvent("RecordUpdated", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.RecordUpdatedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.SelectedItemsChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemsChanged", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.SelectedItemsChangingEvent = EventManager.RegisterRoutedEvent("SelectedItemsChanging", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.SelectedItemsChangingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.SortingEvent = EventManager.RegisterRoutedEvent("Sorting", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.SortingEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.SortedEvent = EventManager.RegisterRoutedEvent("Sorted", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.SortedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.SummaryResultChangedEvent = EventManager.RegisterRoutedEvent("SummaryResultChanged", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.SummaryResultChangedEventArgs>), typeof(DataPresenterBase));
		   DataPresenterBase.SummarySelectionControlClosedEvent = EventManager.RegisterRoutedEvent("SummarySelectionControlClosed", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.SummarySelectionControlClosedEventArgs>), typeof(DataPresenterBase));
		   // Last routed event registration. Everything after this registers properties and
		   // services.
		   DataPresenterBase.SummarySelectionControlOpeningEvent = EventManager.RegisterRoutedEvent("SummarySelectionControlOpening", RoutingStrategy.Bubble, typeof(EventHandler<Infragistics.Windows.DataPresenter.Events.SummarySelectionControlOpeningEventArgs>), typeof(DataPresenterBase));       

			#endregion //Create RoutedEvents

			#region Register DependencyProperties
			// WPF runs OnCoerceActiveCell on every set and on each CoerceValue request.
			// OnActiveCellChangedCallback fires only when the coerced effective value actually
			// differs from the old one.
			DataPresenterBase.ActiveCellProperty = DependencyProperty.Register("ActiveCell",
				typeof(Cell), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(null,
					new PropertyChangedCallback(DataPresenterBase.OnActiveCellChangedCallback),
					new CoerceValueCallback(DataPresenterBase.OnCoerceActiveCell)));

			// Follows the same coerce-then-notify order as ActiveCell. The default is null,
			// meaning no active record.
			DataPresenterBase.ActiveRecordProperty = DependencyProperty.Register("ActiveRecord",
				typeof(Record), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(null,
					new PropertyChangedCallback(DataPresenterBase.OnActiveRecordChangedCallback),
					new CoerceValueCallback(DataPresenterBase.OnCoerceActiveRecord)));

			// Nullable bool gives three states, with null as the default. The constructor caches
			// this default in _cachedAutoFit, and OnAutoFitChanged runs when it changes.
			DataPresenterBase.AutoFitProperty = DependencyProperty.Register("AutoFit",
				typeof(Nullable<bool>), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata((Nullable<bool>)null,
					new PropertyChangedCallback(DataPresenterBase.OnAutoFitChanged)));

			// The default is false. OnBindToSampleDataChanged runs only on an actual change of the
			// effective value.
			DataPresenterBase.BindToSampleDataProperty = DependencyProperty.Register("BindToSampleData",
				typeof(bool), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					KnownBoxes.FalseBox, // Default Value
					new PropertyChangedCallback(DataPresenterBase.OnBindToSampleDataChanged)));

			// The default is Recycle, the same value the constructor copies into
			// _cachedCellContainerGenerationMode.
			DataPresenterBase.CellContainerGenerationModeProperty = DependencyProperty.Register("CellContainerGenerationMode",
				typeof(Infragistics.Windows.DataPresenter.CellContainerGenerationMode), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(CellContainerGenerationMode.Recycle,	// Default Value
					new PropertyChangedCallback(DataPresenterBase.OnCellContainerGenerationModeChanged)));

			// Registered as attached with no callback, so it can be set on any element. Changes
			// raise no notification here.
			DataPresenterBase.CurrentViewProperty = DependencyProperty.RegisterAttached("CurrentView",
				typeof(ViewBase), typeof(DataPresenterBase),new FrameworkPropertyMetadata(null));

			// Metadata with no default gives null for this reference type, and there is no change
			// callback at this level.
			DataPresenterBase.DataSourceProperty = DependencyProperty.Register("DataSource",
				typeof(System.Collections.IEnumerable), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());
			
			// The default is null. Outside design mode, OnInitialized stores the value read
			// through the FieldLayoutSettings CLR property back into this property.
			DataPresenterBase.FieldLayoutSettingsProperty = DependencyProperty.Register("FieldLayoutSettings",
				typeof(FieldLayoutSettings), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());

			// The OnInitialized write-back applies here as well, through FieldSettings.
			DataPresenterBase.FieldSettingsProperty = DependencyProperty.Register("FieldSettings",
				typeof(FieldSettings), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());


			// The group-by area properties from here to IsGroupByAreaExpanded have defaults and no
			// callbacks, so changing them triggers nothing in this class.
			DataPresenterBase.GroupByAreaFieldLabelStyleProperty = DependencyProperty.Register("GroupByAreaFieldLabelStyle",
				typeof(Style), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					(object)null));   // Default Value

			DataPresenterBase.GroupByAreaFieldLabelStyleSelectorProperty = DependencyProperty.Register("GroupByAreaFieldLabelStyleSelector",
				typeof(StyleSelector), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(null));

			// The default location is AboveDataArea.
			DataPresenterBase.GroupByAreaLocationProperty = DependencyProperty.Register("GroupByAreaLocation",
				typeof(GroupByAreaLocation), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					GroupByAreaLocation.AboveDataArea));   // Default Value

			DataPresenterBase.GroupByAreaStyleProperty = DependencyProperty.Register("GroupByAreaStyle",
				typeof(Style), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					(object)null)); // Default Value

			// The default is false.
			DataPresenterBase.IsGroupByAreaExpandedProperty = DependencyProperty.Register("IsGroupByAreaExpanded",
				typeof(bool), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					KnownBoxes.FalseBox)); // Default Value

			// The default is true and is cached at construction.
			// OnIsNestedDataDisplayEnabledChanged runs on every later change.
			DataPresenterBase.IsNestedDataDisplayEnabledProperty = DependencyProperty.Register("IsNestedDataDisplayEnabled",
				typeof(bool), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					KnownBoxes.TrueBox, // Default Value
					new PropertyChangedCallback(OnIsNestedDataDisplayEnabledChanged)));

			// The record panels read the mode that is set here, inherited.
			DataPresenterBase.RecordContainerGenerationModeProperty = Infragistics.Windows.Virtualization.RecyclingItemsPanel.ItemContainerGenerationModeProperty.AddOwner(
				typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(Infragistics.Windows.Controls.ItemContainerGenerationMode.Recycle, FrameworkPropertyMetadataOptions.Inherits));

			// The default is LoadOnDemand, with no callback.
			DataPresenterBase.RecordLoadModeProperty = DependencyProperty.Register("RecordLoadMode",
				typeof(Infragistics.Windows.DataPresenter.RecordLoadMode), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					RecordLoadMode.LoadOnDemand)); // Default Value

			// Read-only pattern. The key is kept for internal SetValue calls, and calling SetValue
			// with the public DependencyProperty throws InvalidOperationException.
			DataPresenterBase.RecordsPropertyKey = DependencyProperty.RegisterReadOnly("Records",
				typeof(RecordCollectionBase), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());
			// The public identifier is taken from the key, so GetValue and bindings read what the
			// key wrote.
			DataPresenterBase.RecordsProperty = DataPresenterBase.RecordsPropertyKey.DependencyProperty;


			// Plain property of type ReportViewBase, with a null default.
			DataPresenterBase.ReportViewProperty = DependencyProperty.Register("ReportView",
				typeof(ReportViewBase), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());

			// OnValidateScrollingMode also runs against the default DeferredWithScrollTips during
			// registration. On later sets, a false result makes WPF reject the value with an
			// ArgumentException.
			DataPresenterBase.ScrollingModeProperty = DependencyProperty.Register("ScrollingMode",
				typeof(Infragistics.Windows.DataPresenter.ScrollingMode), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					Infragistics.Windows.DataPresenter.ScrollingMode.DeferredWithScrollTips),	// Default Value
				new ValidateValueCallback(DataPresenterBase.OnValidateScrollingMode));

			// The default is false, with no callback.
			DataPresenterBase.SortRecordsByDataTypeProperty = DependencyProperty.Register("SortRecordsByDataType",
				typeof(bool), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					KnownBoxes.FalseBox)); // Default Value

			// Shares ThemeManager's Theme property identity instead of registering a new one,
			// while adding its own OnThemeChanged callback for this type.
			DataPresenterBase.ThemeProperty = Infragistics.Windows.Themes.ThemeManager.ThemeProperty.AddOwner(typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					new PropertyChangedCallback(DataPresenterBase.OnThemeChanged)));

			// AddOwner returns the same RoutedEvent, so handlers for ThemeManager's event and this
			// field are interchangeable.
			ThemeChangedEvent = Infragistics.Windows.Themes.ThemeManager.ThemeChangedEvent.AddOwner(typeof(DataPresenterBase));

			// The default is OnRecordChangeOrLostFocus.
			DataPresenterBase.UpdateModeProperty = DependencyProperty.Register("UpdateMode",
				typeof(UpdateMode), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					UpdateMode.OnRecordChangeOrLostFocus));   // Default Value

			// Read-only, with a null default. The first write through the key in OnInitialized
			// changes it from null, so OnViewableRecordsChanged fires as long as ViewableRecords
			// is non-null.
			DataPresenterBase.ViewableRecordsPropertyKey = DependencyProperty.RegisterReadOnly("ViewableRecords",
				typeof(ViewableRecordCollection), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					null,	// Default Value
					new PropertyChangedCallback(DataPresenterBase.OnViewableRecordsChanged)));
			// Public identifier of ViewableRecords, obtained from its key.
			DataPresenterBase.ViewableRecordsProperty = DataPresenterBase.ViewableRecordsPropertyKey.DependencyProperty;


			// Attached property whose change callback, OnDataPresenterChanged, runs on whatever
			// element receives a different value.
			DataPresenterBase.DataPresenterProperty = DependencyProperty.RegisterAttached("DataPresenterBase",
				typeof(DataPresenterBase), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(null, // Default Value
					new PropertyChangedCallback(DataPresenterBase.OnDataPresenterChanged)));

			// Read-only, with a coerce callback. CoerceDataSourceInternal decides the effective
			// value whenever it is set through the key or re-coerced.
			DataPresenterBase.DataSourceInternalPropertyKey = DependencyProperty.RegisterReadOnly("DataSourceInternal",
				typeof(object), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(
					null,
					new CoerceValueCallback(CoerceDataSourceInternal)));
			// Public identifier of DataSourceInternal, obtained from its key.
			DataPresenterBase.DataSourceInternalProperty = DataPresenterBase.DataSourceInternalPropertyKey.DependencyProperty;

			// Read-only IList property, so only holders of InternalRecordsPropertyKey can write
			// it.
			DataPresenterBase.InternalRecordsPropertyKey = DependencyProperty.RegisterReadOnly("InternalRecords",
				typeof(System.Collections.IList), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());
			// InternalRecordsProperty is taken from InternalRecordsPropertyKey, so reads of it
			// return the InternalRecords value.
			DataPresenterBase.InternalRecordsProperty = DataPresenterBase.InternalRecordsPropertyKey.DependencyProperty;

			// Read-only ItemsPanelTemplate, with no default given, so it reads null until written
			// through ItemsPanelPropertyKey.
			DataPresenterBase.ItemsPanelPropertyKey = DependencyProperty.RegisterReadOnly("ItemsPanel",
				typeof(System.Windows.Controls.ItemsPanelTemplate), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());

			// Public identifier of ItemsPanel, obtained from its key.
			DataPresenterBase.ItemsPanelProperty = DataPresenterBase.ItemsPanelPropertyKey.DependencyProperty;

			// Attached property typed to the nested ListBoxPanelSettings class, with no default or
			// callback.
			DataPresenterBase.PanelSettingsProperty = DependencyProperty.RegisterAttached("PanelSettings",
				typeof(DataPresenterBase.ListBoxPanelSettings), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata());

			// Integer starting at 0 that can only be written through its key. WPF notifies
			// dependents only when a new value differs from the current one.
			DataPresenterBase.RecordsInViewVersionPropertyKey = DependencyProperty.RegisterReadOnly("RecordsInViewVersion",
				typeof(int), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(0));
			// Public identifier of RecordsInViewVersion, obtained from its key.
			DataPresenterBase.RecordsInViewVersionProperty = DataPresenterBase.RecordsInViewVersionPropertyKey.DependencyProperty;


			// Same read-only integer pattern as RecordsInViewVersion, also starting at 0.
			DataPresenterBase.RenderVersionPropertyKey = DependencyProperty.RegisterReadOnly("RenderVersion",
				typeof(int), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(0));
			// Public identifier of RenderVersion, obtained from its key.
			DataPresenterBase.RenderVersionProperty = DataPresenterBase.RenderVersionPropertyKey.DependencyProperty;

			// Unlike the two counters above, this is registered writable, so any caller can set it
			// directly.
			DataPresenterBase.ScrollableRecordCountVersionProperty = DependencyProperty.Register("ScrollableRecordCountVersion",
				typeof(int), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(0));

			// Also writable and starting at 0, with no callback.
			DataPresenterBase.ScrollVersionProperty = DependencyProperty.Register("ScrollVersion",
                typeof(int), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(0));

			// Read-only, defaulting to ScrollBarVisibility.Auto, so outside code can observe the
			// value but not set it.
			DataPresenterBase.HorizontalScrollBarVisibilityPropertyKey = DependencyProperty.RegisterReadOnly(
				"HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(KnownBoxes.FromValue(ScrollBarVisibility.Auto)));

			// Public identifier of HorizontalScrollBarVisibility, obtained from its key.
			DataPresenterBase.HorizontalScrollBarVisibilityProperty = DataPresenterBase.HorizontalScrollBarVisibilityPropertyKey.DependencyProperty;

			// Vertical counterpart, with the same Auto default and read-only key.
			DataPresenterBase.VerticalScrollBarVisibilityPropertyKey = DependencyProperty.RegisterReadOnly(
                "VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(KnownBoxes.FromValue(ScrollBarVisibility.Auto)));

			// Public identifier of VerticalScrollBarVisibility, obtained from its key.
			DataPresenterBase.VerticalScrollBarVisibilityProperty = DataPresenterBase.VerticalScrollBarVisibilityPropertyKey.DependencyProperty;
			
			#endregion //Register DependencyProperties

			#region Set up ThemeManager Grouping

			// Registers three groupings for this type with ThemeManager: primitives, editors and
			// data presenter resource sets.
			Infragistics.Windows.Themes.ThemeManager.RegisterGroupings(
                typeof(DataPresenterBase), 
                new string[]{ 
                    Themes.PrimitivesResourceSet<Themes.PrimitivesGeneric.Locator>.Location.Grouping,
                    Themes.EditorsResourceSet<Themes.EditorsGeneric.Locator>.Location.Grouping,
                    Themes.DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.Location.Grouping } );
            #endregion //Set up ThemeManager Grouping
			
			#region Override Attached properties
			// Sets the type-level default to KeyboardNavigationMode.None, which turns off WPF's
			// built-in Ctrl+Tab navigation inside the control. A local value on an instance still
			// overrides it.
			KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(KeyboardNavigationMode.None));

			// Arrow-key navigation inside the control is likewise left out of WPF's built-in
			// handling by default.
			KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(KeyboardNavigationMode.None));

			// The same applies to Tab. Calling OverrideMetadata twice for one type throws, which
			// is why this sits in the once-only static constructor.
			KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(DataPresenterBase),
				new FrameworkPropertyMetadata(KeyboardNavigationMode.None));


			#endregion //Override Attached properties			

			// Registers the type with DeferredScrollService, matching the IDeferredScrollHost
			// interface this class implements.
			Infragistics.Windows.Scrolling.DeferredScrollService.RegisterDeferredScrollHost(typeof(DataPresenterBase));

            // A class handler runs for every instance, ahead of instance handlers, whenever a
            // ScrollChanged event from any ScrollViewer inside the control bubbles up. Without
            // handledEventsToo, it is skipped for events already marked handled.
            EventManager.RegisterClassHandler(typeof(DataPresenterBase), System.Windows.Controls.ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(OnScrollViewerScrollChanged));

			// Last step: enrolls the type with FocusWithinManager after all properties and
			// handlers exist.
			Infragistics.Windows.Helpers.FocusWithinManager.RegisterType(typeof(DataPresenterBase));
		}

		#endregion // Static Constructor
	}
}
