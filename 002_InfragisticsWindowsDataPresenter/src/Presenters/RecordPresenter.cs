/*
 * Presents one record as a templated WPF control and keeps it in step with that record. Assigning
 * Record, usually through PrepareContainerForItem, subscribes weakly to the record's
 * PropertyChanged, sets the inherited FieldLayout and then copies active, selected, expanded and
 * description state into read-only properties; later record notifications repeat that copy. A
 * FieldLayout change, and any change of the layout's InternalVersion, picks the control template
 * for grid or card presentation and the cell area template. Expansion flows both ways through
 * IsExpanded, guarded against echo, and an expanded record gets nested content that is built once
 * and reused. Mouse clicks activate and select through the data presenter's selection host.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region RecordPresenter Class

	/// <summary>
	/// Abstract base of the elements that display a <see cref="Record"/>: it mirrors the state of the
	/// record, holds the header and nested content and picks the template of the current view.
	/// </summary>
	[TemplatePart(Name = "PART_RecordContentSite", Type = typeof(FrameworkElement))]
	public abstract class RecordPresenter : Control, ISelectableElement, IWeakEventListener
	{
		#region Member Variables

		/// <summary>
		/// The record whose PropertyChanged this presenter is subscribed to through the weak event
		/// manager; ReceiveWeakEvent ignores events from any other sender, and OnRecordChanged
		/// unsubscribes only when the outgoing record is this one.
		/// </summary>
		private Record _listenedRecord;
		/// <summary>
		/// The record for which IsAlternate was last computed, so InitializeIsAlternate(false) can
		/// skip the work when the same record is prepared again.
		/// </summary>
		private Record _alternateRecord;
		private bool _isArrangedInView;
		private bool _treatAsCollapsed;
		/// <summary>
		/// True only while OnRecordChanged tears down bindings, the expanded value and the header
		/// for a null record; the finally block resets it even if one of those steps throws.
		/// </summary>
		private bool _isClearingBindings;
		/// <summary>
		/// Set while SyncRecordState copies the record's expansion into IsExpanded, so
		/// OnIsExpandedChanged does not write that same value back into the record.
		/// </summary>
		private bool _isSyncingExpanded;
		/// <summary>
		/// Created lazily by UpdateNestedContent and kept for reuse across expand and collapse; it
		/// is rebuilt only when the data presenter differs.
		/// </summary>
		private RecordListControl _nestedRecordList;
		private ExpandedCellPresenter _expandedCellPresenter;

		#endregion //Member Variables

		#region Dependency properties

		public static readonly DependencyProperty RecordProperty = DependencyProperty.Register("Record",
			typeof(Record), typeof(RecordPresenter), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnRecordPropertyChangedCallback)));

		// Inherited, so that the areas inside the template and the cell panels get the layout too.
		public static readonly DependencyProperty FieldLayoutProperty = DependencyProperty.Register("FieldLayout",
			typeof(FieldLayout), typeof(RecordPresenter), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnFieldLayoutChanged)));

		// The template of the cell area of the record, inherited by the DataRecordCellArea that loads it.
		public static readonly DependencyProperty RecordContentAreaTemplateProperty = DependencyProperty.Register("RecordContentAreaTemplate",
			typeof(DataTemplate), typeof(RecordPresenter), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Binds two-way by default, so a template binding on it pushes user toggles into
		/// OnIsExpandedChanged, which forwards them to the record.
		/// </summary>
		public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded",
			typeof(bool), typeof(RecordPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnIsExpandedChanged)));

		public static readonly DependencyProperty ExpansionIndicatorVisibilityProperty = DependencyProperty.Register("ExpansionIndicatorVisibility",
			typeof(Visibility), typeof(RecordPresenter), new FrameworkPropertyMetadata(KnownBoxes.VisibilityCollapsedBox));

		public static readonly DependencyProperty TemplateGridViewProperty = DependencyProperty.Register("TemplateGridView",
			typeof(ControlTemplate), typeof(RecordPresenter), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnTemplatePropertyChanged)));

		public static readonly DependencyProperty TemplateCardViewProperty = DependencyProperty.Register("TemplateCardView",
			typeof(ControlTemplate), typeof(RecordPresenter), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnTemplatePropertyChanged)));

		private static readonly DependencyPropertyKey IsActivePropertyKey = RegisterReadOnly("IsActive", typeof(bool), KnownBoxes.FalseBox);
		public static readonly DependencyProperty IsActiveProperty = IsActivePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsSelectedPropertyKey = RegisterReadOnly("IsSelected", typeof(bool), KnownBoxes.FalseBox);
		public static readonly DependencyProperty IsSelectedProperty = IsSelectedPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsAlternatePropertyKey = RegisterReadOnly("IsAlternate", typeof(bool), KnownBoxes.FalseBox);
		public static readonly DependencyProperty IsAlternateProperty = IsAlternatePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsBoundaryRecordPropertyKey = RegisterReadOnly("IsBoundaryRecord", typeof(bool), KnownBoxes.FalseBox);
		public static readonly DependencyProperty IsBoundaryRecordProperty = IsBoundaryRecordPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsHeaderRecordPropertyKey = RegisterReadOnly("IsHeaderRecord", typeof(bool), KnownBoxes.FalseBox);
		public static readonly DependencyProperty IsHeaderRecordProperty = IsHeaderRecordPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey HeaderContentPropertyKey = RegisterReadOnly("HeaderContent", typeof(object), null);
		public static readonly DependencyProperty HeaderContentProperty = HeaderContentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey HasHeaderContentPropertyKey = RegisterReadOnly("HasHeaderContent", typeof(bool), KnownBoxes.FalseBox);
		public static readonly DependencyProperty HasHeaderContentProperty = HasHeaderContentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey NestedContentPropertyKey = RegisterReadOnly("NestedContent", typeof(FrameworkElement), null);
		public static readonly DependencyProperty NestedContentProperty = NestedContentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey HasNestedContentPropertyKey = RegisterReadOnly("HasNestedContent", typeof(bool), KnownBoxes.FalseBox);
		public static readonly DependencyProperty HasNestedContentProperty = HasNestedContentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShouldDisplayRecordContentPropertyKey = RegisterReadOnly("ShouldDisplayRecordContent", typeof(bool), KnownBoxes.TrueBox);
		public static readonly DependencyProperty ShouldDisplayRecordContentProperty = ShouldDisplayRecordContentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShouldDisplayGroupByRecordContentPropertyKey = RegisterReadOnly("ShouldDisplayGroupByRecordContent", typeof(bool), KnownBoxes.TrueBox);
		public static readonly DependencyProperty ShouldDisplayGroupByRecordContentProperty = ShouldDisplayGroupByRecordContentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShouldDisplayExpandableRecordContentPropertyKey = RegisterReadOnly("ShouldDisplayExpandableRecordContent", typeof(bool), KnownBoxes.TrueBox);
		public static readonly DependencyProperty ShouldDisplayExpandableRecordContentProperty = ShouldDisplayExpandableRecordContentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey DescriptionPropertyKey = RegisterReadOnly("Description", typeof(string), null);
		public static readonly DependencyProperty DescriptionProperty = DescriptionPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey RecordSelectorVisibilityPropertyKey = RegisterReadOnly("RecordSelectorVisibility", typeof(Visibility), KnownBoxes.VisibilityCollapsedBox);
		public static readonly DependencyProperty RecordSelectorVisibilityProperty = RecordSelectorVisibilityPropertyKey.DependencyProperty;

		// bound to the layout's InternalVersion, which changes whenever its templates are regenerated
		private static readonly DependencyProperty InternalVersionProperty = DependencyProperty.Register("InternalVersion",
			typeof(int), typeof(RecordPresenter), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnInternalVersionChanged)));

		/// <summary>
		/// Every read-only property here is owned by RecordPresenter with only a default value and
		/// no change callback; their values are written by this class through the private keys.
		/// </summary>
		private static DependencyPropertyKey RegisterReadOnly(string name, Type type, object defaultValue)
		{
			return DependencyProperty.RegisterReadOnly(name, type, typeof(RecordPresenter), new FrameworkPropertyMetadata(defaultValue));
		}

		#endregion //Dependency properties

		#region Properties

		public Record Record
		{
			get { return (Record)this.GetValue(RecordProperty); }
			set { this.SetValue(RecordProperty, value); }
		}

		public FieldLayout FieldLayout
		{
			get { return (FieldLayout)this.GetValue(FieldLayoutProperty); }
		}

		public DataPresenterBase DataPresenter
		{
			// The presenter is found in this order: the record's own, then the layout's, then a
			// lookup on this element, so a presenter with no record yet still reaches it through
			// an inherited layout.
			get
			{
				Record record = this.Record;

				if (null != record)
					return record.DataPresenter;

				FieldLayout fl = this.FieldLayout;

				return null != fl ? fl.DataPresenter : DataPresenterBase.GetDataPresenter(this);
			}
		}

		public bool IsExpanded
		{
			get { return (bool)this.GetValue(IsExpandedProperty); }
			set { this.SetValue(IsExpandedProperty, KnownBoxes.FromValue(value)); }
		}

		public Visibility ExpansionIndicatorVisibility
		{
			get { return (Visibility)this.GetValue(ExpansionIndicatorVisibilityProperty); }
			set { this.SetValue(ExpansionIndicatorVisibilityProperty, value); }
		}

		public ControlTemplate TemplateGridView
		{
			get { return (ControlTemplate)this.GetValue(TemplateGridViewProperty); }
			set { this.SetValue(TemplateGridViewProperty, value); }
		}

		public ControlTemplate TemplateCardView
		{
			get { return (ControlTemplate)this.GetValue(TemplateCardViewProperty); }
			set { this.SetValue(TemplateCardViewProperty, value); }
		}

		public bool IsActive { get { return (bool)this.GetValue(IsActiveProperty); } }
		public bool IsSelected { get { return (bool)this.GetValue(IsSelectedProperty); } }
		public bool IsAlternate { get { return (bool)this.GetValue(IsAlternateProperty); } }
		public bool IsHeaderRecord { get { return (bool)this.GetValue(IsHeaderRecordProperty); } }
		public object HeaderContent { get { return this.GetValue(HeaderContentProperty); } }
		public bool HasHeaderContent { get { return (bool)this.GetValue(HasHeaderContentProperty); } }
		public FrameworkElement NestedContent { get { return (FrameworkElement)this.GetValue(NestedContentProperty); } }
		public bool ShouldDisplayRecordContent { get { return (bool)this.GetValue(ShouldDisplayRecordContentProperty); } }
		public bool ShouldDisplayGroupByRecordContent { get { return (bool)this.GetValue(ShouldDisplayGroupByRecordContentProperty); } }
		public bool ShouldDisplayExpandableRecordContent { get { return (bool)this.GetValue(ShouldDisplayExpandableRecordContentProperty); } }
		public string Description { get { return (string)this.GetValue(DescriptionProperty); } }

		/// <summary>
		/// Only this class and others in the assembly can write it; the setter goes through the
		/// read-only key.
		/// </summary>
		internal bool IsBoundaryRecord
		{
			get { return (bool)this.GetValue(IsBoundaryRecordProperty); }
			set { this.SetValue(IsBoundaryRecordPropertyKey, KnownBoxes.FromValue(value)); }
		}

		internal bool IsClearingBindings
		{
			get { return this._isClearingBindings; }
		}

		// Set by the panel: only a presenter arranged in view computes its auto-fit extents.
		internal bool IsArrangedInView
		{
			// A change calls UpdateAutoFitProperties so the cell and label areas measure again
			// with MeasureAutoFit; setting the same value does nothing.
			get { return this._isArrangedInView; }
			set
			{
				if (value != this._isArrangedInView)
				{
					this._isArrangedInView = value;
					this.UpdateAutoFitProperties();
				}
			}
		}

		// Set by the panel for a presenter that stays generated but is out of view; its content is then
		// arranged out of sight instead of collapsing the element, which would force a new layout.
		internal bool TreatAsCollapsed
		{
			get { return this._treatAsCollapsed; }
			set
			{
				if (value != this._treatAsCollapsed)
				{
					this._treatAsCollapsed = value;
					this.InvalidateArrange();
				}
			}
		}

		#endregion //Properties

		#region Overridables

		internal abstract ControlTemplate GetDefaultTemplateProperty(DependencyProperty templateProperty);

		internal virtual DataTemplate GetRecordContentAreaTemplate(FieldLayoutTemplateGenerator generator)
		{
			return this.Record is DataRecord ? generator.GeneratedRecordContentAreaTemplate : null;
		}

		internal virtual string GetRecordDescription()
		{
			Record record = this.Record;

			return null != record ? record.Description : null;
		}

		/// <summary>
		/// Order matters: the old record is detached before the new one is attached, and the state
		/// sync, template choice and alternate flag run last so they read the new Record and
		/// FieldLayout.
		/// </summary>
		protected virtual void OnRecordChanged(Record oldRecord, Record newRecord)
		{
			if (null != oldRecord)
			{
				if (oldRecord == this._listenedRecord)
				{
					// An empty property name subscribes to every property of the record, matching
					// the AddListener call below.
					PropertyChangedEventManager.RemoveListener(oldRecord, this, string.Empty);
					this._listenedRecord = null;
				}

				// The association is cleared only when it still points here, so a record already
				// taken over by another presenter keeps that presenter.
				if (oldRecord.AssociatedRecordPresenter == this)
					oldRecord.AssociatedRecordPresenter = null;
			}

			if (null == newRecord)
			{
				this._isClearingBindings = true;

				try
				{
					BindingOperations.ClearBinding(this, ExpansionIndicatorVisibilityProperty);
					// Clearing IsExpanded raises OnIsExpandedChanged, but Record is already null
					// at this point, so that callback returns without touching any record.
					this.ClearValue(IsExpandedProperty);
					this.InitializeHeaderContent(false);
				}
				finally
				{
					this._isClearingBindings = false;
				}
			}
			else
			{
				PropertyChangedEventManager.AddListener(newRecord, this, string.Empty);
				this._listenedRecord = newRecord;

				// a presenter that only shows the header is not the one that presents the record
				if (!this.IsHeaderRecord)
					newRecord.AssociatedRecordPresenter = this;

				// Setting the layout here raises OnFieldLayoutChanged, which returns any cached
				// header to the old layout and picks the template before SyncRecordState runs.
				this.SetValue(FieldLayoutProperty, newRecord.FieldLayout);

				this.SetBinding(ExpansionIndicatorVisibilityProperty, Utilities.CreateBindingObject("ExpansionIndicatorVisibility", BindingMode.OneWay, newRecord));
			}

			this.SyncRecordState();
			this.UpdateRecordContentAreaTemplate();
			this.InitializeIsAlternate(false);
		}

		/// <summary>
		/// An empty property name means all properties changed, so it resyncs like the named ones;
		/// properties not listed are ignored.
		/// </summary>
		protected virtual void OnRecordPropertyChanged(PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "IsActive":
				case "IsSelected":
				case "IsExpanded":
				case "Description":
				case "DescriptionWithSummaries":
				case "ViewableChildRecords":
				case "":
					this.SyncRecordState();
					break;
			}
		}

		// The base refreshes the areas that size themselves to the auto-fit extents of the record.
		internal virtual void UpdateAutoFitProperties()
		{
			// Only the first descendant of each area type is refreshed; invalidating its measure
			// makes MeasureAutoFit read this presenter's auto-fit extents again.
			UIElement area = Utilities.GetDescendantFromType(this, typeof(DataRecordCellArea), true) as UIElement;

			if (null != area)
				area.InvalidateMeasure();

			area = Utilities.GetDescendantFromType(this, typeof(HeaderLabelArea), true) as UIElement;

			if (null != area)
				area.InvalidateMeasure();
		}

		/// <summary>
		/// The header-only flags are set before Record is assigned, so OnRecordChanged already sees
		/// IsHeaderRecord when deciding whether to become the record's associated presenter. The
		/// style is chosen after the assignment because DataPresenter is resolved through the
		/// record.
		/// </summary>
		internal virtual void PrepareContainerForItem(object item, bool isUsedForHeaderOnly)
		{
			Record record = item as Record;

			this.SetValue(IsHeaderRecordPropertyKey, KnownBoxes.FromValue(isUsedForHeaderOnly));
			this.SetValue(ShouldDisplayRecordContentPropertyKey, KnownBoxes.FromValue(!isUsedForHeaderOnly));
			this.SetValue(ShouldDisplayGroupByRecordContentPropertyKey, KnownBoxes.FromValue(!isUsedForHeaderOnly));
			this.SetValue(ShouldDisplayExpandableRecordContentPropertyKey, KnownBoxes.FromValue(!isUsedForHeaderOnly));

			this.Record = record;

			DataPresenterBase dp = this.DataPresenter;

			if (null != dp && null != record)
			{
				Style style = dp.InternalRecordStyleSelector.SelectStyle(record, this);

				if (null != style)
					this.Style = style;
			}

			// A presenter that is not header-only keeps whatever header it holds here;
			// InitializeHeaderContent(false) is what gives one back.
			if (isUsedForHeaderOnly)
				this.InitializeHeaderContent(true);

			// After a new record this returns at once, since OnRecordChanged already computed the
			// flag for it.
			this.InitializeIsAlternate(false);
		}

		#endregion //Overridables

		#region Methods

		internal void PrepareContainerForItem(object item)
		{
			this.PrepareContainerForItem(item, false);
		}

		/// <summary>
		/// Focus moves only when it is already somewhere inside the data presenter and not yet in
		/// this record, so a click never pulls focus in from a control outside.
		/// </summary>
		internal void FocusIfAppropriate()
		{
			DataPresenterBase dp = this.DataPresenter;

			if (null != dp && dp.IsKeyboardFocusWithin && !this.IsKeyboardFocusWithin && this.Focusable)
				this.Focus();
		}

		internal FrameworkElement GetRecordContentSite()
		{
			return this.GetTemplateChild("PART_RecordContentSite") as FrameworkElement;
		}

		// Shows the field layout's header in this record, or gives it back to the layout's cache.
		internal void InitializeHeaderContent(bool hasHeaderContent)
		{
			// A header is taken from the layout's cache only when one is asked for and the layout
			// keeps a separate header; in every other case a header that is present goes back to
			// the cache. An existing header is kept and no second one is fetched.
			FieldLayout fl = this.FieldLayout;
			HeaderPresenter current = this.HeaderContent as HeaderPresenter;

			if (hasHeaderContent && null != fl && fl.HasSeparateHeader)
			{
				if (null == current)
					this.SetHeaderContent(fl.GetHeaderPresenterFromCache());
			}
			else if (null != current)
			{
				this.SetHeaderContent(null);

				if (null != fl)
					fl.ReturnHeaderPresenterToCache(current);
			}
		}

		/// <summary>
		/// Each of these three flags is true only for a detail record in a presenter that does not
		/// serve the header alone.
		/// </summary>
		internal void InitializeRecordContentVisibility(bool isDetailRecord)
		{
			this.SetValue(ShouldDisplayRecordContentPropertyKey, KnownBoxes.FromValue(isDetailRecord && !this.IsHeaderRecord));
		}

		internal void InitializeExpandableRecordContentVisibility(bool isDetailRecord)
		{
			this.SetValue(ShouldDisplayExpandableRecordContentPropertyKey, KnownBoxes.FromValue(isDetailRecord && !this.IsHeaderRecord));
		}

		internal void InitializeGroupByRecordContentVisibility(bool isDetailRecord)
		{
			this.SetValue(ShouldDisplayGroupByRecordContentPropertyKey, KnownBoxes.FromValue(isDetailRecord && !this.IsHeaderRecord));
		}

		// Every other visible record is an alternate record when the layout highlights them. Without
		// force the state is only computed once per record.
		internal void InitializeIsAlternate(bool force)
		{
			// For example, with alternate highlighting on, visible indexes 1 and 3 are alternate
			// while 0 and 2 are not; an index of -1 gives -1 from the C# remainder, so it is not
			// alternate either.
			Record record = this.Record;

			if (!force && record == this._alternateRecord)
				return;

			this._alternateRecord = record;

			FieldLayout fl = this.FieldLayout;
			bool isAlternate = null != record && null != fl && !this.IsHeaderRecord
				&& fl.HighlightAlternateRecordsResolved && record.VisibleIndex % 2 == 1;

			this.SetValue(IsAlternatePropertyKey, KnownBoxes.FromValue(isAlternate));
		}

		// Activates the item as the host does, then selects it the way the keyboard modifiers ask for.
		internal static void ActivateAndSelect(DataPresenterBase dp, ISelectableItem item)
		{
			// The host may translate the item into another one; if there is none, activation fails
			// or the item cannot be selected, nothing else happens.
			ISelectionHost host = dp;
			ISelectableItem target = host.TranslateItem(item);

			if (null == target || !host.ActivateItem(target) || !target.IsSelectable)
				return;

			bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
			bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;

			// Shift with a pivot selects the range from the pivot to the target, passing true as
			// the second argument only when Ctrl is up. Otherwise the target becomes the pivot and
			// Ctrl toggles it: an already selected target is deselected, and any other is
			// selected, again passing true only without Ctrl.
			if (shift && null != host.GetPivotItem(target))
			{
				host.SelectRange(target, !ctrl);
				return;
			}

			host.SetPivotItem(target, false);

			if (ctrl && target.IsSelected)
				host.DeselectItem(target);
			else
				host.SelectItem(target, !ctrl);
		}

		/// <summary>
		/// Both header properties are written together, so HasHeaderContent is true exactly when
		/// HeaderContent holds a header.
		/// </summary>
		private void SetHeaderContent(HeaderPresenter header)
		{
			HeaderPresenter oldHeader = this.HeaderContent as HeaderPresenter;

			this.SetValue(HeaderContentPropertyKey, header);
			this.SetValue(HasHeaderContentPropertyKey, KnownBoxes.FromValue(null != header));

			// The layout hands the header to another record at once, so the presenter that showed it
			// lets go of it now rather than at its next measure.
			ContentPresenter host = null != oldHeader ? VisualTreeHelper.GetParent(oldHeader) as ContentPresenter : null;

			if (null != host)
				host.ApplyTemplate();
		}

		// Copies the state of the record into the presenter's read-only properties.
		private void SyncRecordState()
		{
			// IsActive also needs the record to reach a data presenter, so a detached record never
			// shows as active.
			Record record = this.Record;

			this.SetValue(IsActivePropertyKey, KnownBoxes.FromValue(null != record && null != record.DataPresenter && record.IsActive));
			this.SetValue(IsSelectedPropertyKey, KnownBoxes.FromValue(null != record && record.IsSelected));
			this.SetValue(DescriptionPropertyKey, this.GetRecordDescription());

			this._isSyncingExpanded = true;

			try
			{
				// Writing IsExpanded raises OnIsExpandedChanged, which sees the guard flag and
				// returns at once.
				this.IsExpanded = null != record && record.IsExpanded;
			}
			finally
			{
				this._isSyncingExpanded = false;
			}

			// Nested content follows the expansion just copied, so a collapse here drops it in the
			// same pass.
			this.UpdateNestedContent();
		}

		// An expanded record shows its children below itself, in a record list of their own (or, for an
		// expandable field that holds no records, the cell's value) when the view nests panels.
		private void UpdateNestedContent()
		{
			Record record = this.Record;
			DataPresenterBase dp = this.DataPresenter;
			ViewBase view = null != dp ? dp.CurrentViewInternal : null;
			FrameworkElement content = null;

			// Nested content exists only for an expanded record, in a view that supports nested
			// panels, in a presenter that does not serve the header alone.
			if (null != record && null != view && view.IsNestedPanelsSupported && record.IsExpanded && !this.IsHeaderRecord)
			{
				ExpandableFieldRecord fieldRecord = record as ExpandableFieldRecord;

				// An expandable field record whose field is not expandable by default shows the
				// parent data record's value for that field in one reused ExpandedCellPresenter
				// instead of a list of child records.
				if (null != fieldRecord && !fieldRecord.Field.IsExpandableByDefault)
				{
					if (null == this._expandedCellPresenter)
						this._expandedCellPresenter = new ExpandedCellPresenter();

					this._expandedCellPresenter.Initialize(fieldRecord.ParentDataRecord, fieldRecord.Field);
					content = this._expandedCellPresenter;
				}
				else if (null != record.ViewableChildRecords)
				{
					// The list is bound to the data presenter's ItemsPanel so nested records lay
					// out with the same panel as the root list.
					if (null == this._nestedRecordList || this._nestedRecordList.DataPresenter != dp)
					{
						this._nestedRecordList = new RecordListControl(dp);
						this._nestedRecordList.SetBinding(ItemsControl.ItemsPanelProperty, Utilities.CreateBindingObject(DataPresenterBase.ItemsPanelProperty, BindingMode.OneWay, dp));

						// nested records take the room they need; the root list scrolls
						this._nestedRecordList.SetValue(RecordListControl.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);
						this._nestedRecordList.SetValue(RecordListControl.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);
					}

					// ItemsSource is set only when the child collection changes, so re-syncing an
					// expanded record does not regenerate its nested presenters.
					if (this._nestedRecordList.ItemsSource != record.ViewableChildRecords)
						this._nestedRecordList.ItemsSource = record.ViewableChildRecords;

					content = this._nestedRecordList;
				}
			}

			// The kept list drops its items when nothing nested is shown, while the list itself
			// stays for the next expansion.
			if (null == content && null != this._nestedRecordList)
				this._nestedRecordList.ItemsSource = null;

			// Both properties are written only on a change, and HasNestedContent always matches
			// whether content is present.
			if (content != this.NestedContent)
			{
				this.SetValue(NestedContentPropertyKey, content);
				this.SetValue(HasNestedContentPropertyKey, KnownBoxes.FromValue(null != content));
			}
		}

		private void UpdateRecordContentAreaTemplate()
		{
			FieldLayout fl = this.FieldLayout;
			FieldLayoutTemplateGenerator generator = null != fl ? fl.StyleGenerator : null;

			// Without a layout or its generator the cell area template is cleared; the base
			// override also clears it for any record that is not a DataRecord.
			this.SetValue(RecordContentAreaTemplateProperty, null != generator ? this.GetRecordContentAreaTemplate(generator) : null);

			DataPresenterBase dp = this.DataPresenter;
			ViewBase view = null != dp ? dp.CurrentViewInternal : null;
			// The record selector is shown only when the current view displays selectors and the
			// layout's resolved selector location is not None; without a layout or view it stays
			// collapsed.
			bool showSelector = null != fl && null != view && view.ShouldDisplayRecordSelectors
				&& fl.RecordSelectorLocationResolved != RecordSelectorLocation.None;

			this.SetValue(RecordSelectorVisibilityPropertyKey, showSelector ? KnownBoxes.VisibilityVisibleBox : KnownBoxes.VisibilityCollapsedBox);
		}

		// Uses the template that the style (or else the default style) supplies for the presentation of
		// the layout's cells.
		private void UpdateTemplate()
		{
			FieldLayout fl = this.FieldLayout;
			// Card presentation reads TemplateCardView; every other presentation, and a missing
			// layout, reads TemplateGridView.
			DependencyProperty templateProperty = null != fl && fl.CellPresentation == CellPresentation.CardView
				? TemplateCardViewProperty : TemplateGridViewProperty;

			// A value set on the property wins over the default the subclass supplies; the
			// template is replaced only when a different, non-null one results, so the same
			// template is not applied twice.
			ControlTemplate template = (ControlTemplate)this.GetValue(templateProperty) ?? this.GetDefaultTemplateProperty(templateProperty);

			if (null != template && template != this.Template)
				this.Template = template;
		}

		#endregion //Methods

		#region Property changed callbacks

		private static void OnRecordPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RecordPresenter)d).OnRecordChanged((Record)e.OldValue, (Record)e.NewValue);
		}

		private static void OnFieldLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RecordPresenter rp = (RecordPresenter)d;
			FieldLayout oldLayout = (FieldLayout)e.OldValue;
			FieldLayout newLayout = (FieldLayout)e.NewValue;
			HeaderPresenter header = rp.HeaderContent as HeaderPresenter;

			// the header belongs to the old layout
			if (null != header)
			{
				rp.SetHeaderContent(null);

				if (null != oldLayout)
					oldLayout.ReturnHeaderPresenterToCache(header);
			}

			// Binding to the layout's version lets OnInternalVersionChanged redo the template
			// choice whenever the layout regenerates its templates; without a layout the binding
			// is removed.
			if (null != newLayout)
				rp.SetBinding(InternalVersionProperty, Utilities.CreateBindingObject(FieldLayout.InternalVersionProperty, BindingMode.OneWay, newLayout));
			else
				BindingOperations.ClearBinding(rp, InternalVersionProperty);

			rp.UpdateTemplate();
			rp.UpdateRecordContentAreaTemplate();
		}

		private static void OnInternalVersionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RecordPresenter rp = (RecordPresenter)d;

			rp.UpdateTemplate();
			rp.UpdateRecordContentAreaTemplate();
		}

		private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RecordPresenter rp = (RecordPresenter)d;
			Record record = rp.Record;

			if (rp._isSyncingExpanded || null == record)
				return;

			bool value = (bool)e.NewValue;

			// The presenter's value is written into the record only when they differ.
			if (record.IsExpanded != value)
				record.IsExpanded = value;

			// the record may refuse the change
			rp.SyncRecordState();
		}

		private static void OnTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RecordPresenter)d).UpdateTemplate();
		}

		#endregion //Property changed callbacks

		#region Base class overrides

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			// While treated as collapsed, the first visual child is arranged at its desired size
			// far off screen, and the presenter still reports the full bounds it was given, so its
			// slot keeps its size.
			if (this._treatAsCollapsed && this.VisualChildrenCount > 0)
			{
				UIElement child = this.GetVisualChild(0) as UIElement;

				if (null != child)
					child.Arrange(new Rect(new Point(-100000, -100000), child.DesiredSize));

				return arrangeBounds;
			}

			return base.ArrangeOverride(arrangeBounds);
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			Record record = this.Record;
			DataPresenterBase dp = this.DataPresenter;

			// Clicks that a child already handled, or that land on a presenter serving the header
			// alone, are left alone.
			if (!e.Handled && null != record && null != dp && !this.IsHeaderRecord)
			{
				RecordPresenter.ActivateAndSelect(dp, record);
				this.FocusIfAppropriate();
				e.Handled = true;
			}
		}

		#endregion //Base class overrides

		#region Interfaces

		ISelectableItem ISelectableElement.SelectableItem
		{
			get { return this.Record; }
		}

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Events from any record other than the one listened to are dropped, but true is still
			// returned for every event so the manager treats all of them as handled.
			if (sender == this._listenedRecord && e is PropertyChangedEventArgs)
				this.OnRecordPropertyChanged((PropertyChangedEventArgs)e);

			return true;
		}

		#endregion //Interfaces
	}

	#endregion //RecordPresenter Class
}
