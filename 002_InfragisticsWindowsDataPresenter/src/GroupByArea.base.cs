using System;
using System.Windows;
using System.Windows.Media;
using Infragistics;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System.Windows.Controls.Primitives;
using System.Collections.Specialized;
using System.Windows.Shapes;
using System.Collections.Generic;
using Infragistics.Shared;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation.Peers;
using Infragistics.Windows.Licensing;
using System.Windows.Data;
using Infragistics.Windows.Editors;
using System.Windows.Automation;






namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Region at the top of the <see cref="DataPresenterBase"/> used for allowing the user to drag <see cref="Field"/> names onto it to create groups.
	/// </summary>
	/// <remarks>
	/// 	<para class="body">
	/// 		<b>GroupByArea </b>is
	/// used for allowing the user to drag Field names onto it to create
	/// groups. It may also be used to programmatically create groups.
	/// Grouping visual components in the <see cref="DataPresenterBase"></see>
	/// can be displayed as a rows and columns, summaries and as
	/// group-by'ed records.
	/// </para>
	/// </remarks>
	[TemplatePart(Name = "PART_InsertionPoint", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "PART_GroupedFieldLabelsArea", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "PART_AvailableFieldLabelsArea", Type = typeof(FrameworkElement))]
	public class GroupByArea : Control
	{
		#region Private Members

		private DataPresenterBase _dataPresenter;
		private FrameworkElement _groupedFieldLabelsArea;
		private FrameworkElement _availableFieldLabelsArea;
		private FrameworkElement _insertionPoint;
		/// <summary>
		/// -1 means no valid drop slot. DragCompleted cancels adding a field when the index is
		/// below 0 or above the grouped count.
		/// </summary>
		private int _currentFieldLabelDragElementInsertAtIndex = -1;
		private FieldLayout _fieldLayoutWired;
		private Rectangle _currentFieldLabelDragElement;
		private TranslateTransform _currentFieldLabelDragElementTransform;
		private Vector _currentFieldLabelDragElementStartOffset;
		private bool _isFieldLabelDragOverGroupedListArea;
		private bool _isFieldLabelDragOverAvailableListArea;
		private bool _isDragInsertionPointHighlighted;
		private bool _arePropertiesHookedUp;
		private bool _isThemeChangedEventWired;
		/// <summary>
		/// While true, OnSortedFieldsChanged skips its rebuild so a drop can edit labels and
		/// SortedFields step by step.
		/// </summary>
		private bool _ignoreSortedFieldsChange;
		/// <summary>
		/// Used only as a zero or non-zero marker for the prompt transitions.
		/// </summary>
		private int _lastGroupedFieldsCount;
		/// <summary>
		/// Positive infinity marks "no marker position shown yet". Any real offset compares unequal
		/// to it, so the first position always shows the marker.
		/// </summary>
		private Vector _lastDragInsertionPointOffset = new Vector(double.PositiveInfinity, double.PositiveInfinity);

		#endregion Private Members

		#region Public Members

        /// <summary>
        /// Identifies the <see cref="ToggleExpandedState"/> command.
        /// </summary>
        /// <seealso cref="ToggleExpandedState"/>
        public static readonly RoutedCommand ToggleExpandedState;

        #endregion Public Members

        #region Private/Internal Members

        #region Dependency Properties

        /// <summary>
        /// Read-only, so only code holding the key can set the collection.
        /// </summary>
        private static readonly DependencyPropertyKey AvailableFieldLabelsPropertyKey = DependencyProperty.RegisterReadOnly("AvailableFieldLabels", typeof(GroupByAreaFieldLabelCollection), typeof(GroupByArea), new FrameworkPropertyMetadata());

		/// <summary>
		/// Identifies the <see cref="AvailableFieldLabels"/> dependency property
		/// </summary>
		public static readonly DependencyProperty AvailableFieldLabelsProperty = AvailableFieldLabelsPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey FieldLabelDragInProgressPropertyKey = DependencyProperty.RegisterReadOnly("FieldLabelDragInProgress", typeof(bool), typeof(GroupByArea), new FrameworkPropertyMetadata());

		/// <summary>
		/// Identifies the <see cref="FieldLabelDragInProgress"/> dependency property
		/// </summary>
		public static readonly DependencyProperty FieldLabelDragInProgressProperty = FieldLabelDragInProgressPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey GroupedFieldLabelsPropertyKey = DependencyProperty.RegisterReadOnly("GroupedFieldLabels", typeof(GroupByAreaFieldLabelCollection), typeof(GroupByArea), new FrameworkPropertyMetadata());

		/// <summary>
		/// Identifies the <see cref="GroupedFieldLabels"/> dependency property
		/// </summary>
		public static readonly DependencyProperty GroupedFieldLabelsProperty = GroupedFieldLabelsPropertyKey.DependencyProperty;

		/// <summary>
		/// Identifies the <see cref="IsExpanded"/> dependency property
		/// </summary>
		public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded",
																	   typeof(bool),
																	   typeof(GroupByArea),
																	   new FrameworkPropertyMetadata(
																		KnownBoxes.FalseBox,
																		FrameworkPropertyMetadataOptions.None,
																		OnIsExpandedChanged));

		/// <summary>
		/// Identifies the <see cref="Prompt1"/> dependency property
		/// </summary>
		public static readonly DependencyProperty Prompt1Property = DependencyProperty.Register("Prompt1",
																	typeof(string),
																	typeof(GroupByArea),
																	new FrameworkPropertyMetadata());

		/// <summary>
		/// Identifies the <see cref="Prompt2"/> dependency property
		/// </summary>
		public static readonly DependencyProperty Prompt2Property = DependencyProperty.Register("Prompt2",
																	typeof(string),
																	typeof(GroupByArea),
																	new FrameworkPropertyMetadata());

		private static readonly DependencyProperty DefaultPrompt1Property = DependencyProperty.Register("DefaultPrompt1",
																			typeof(string),
																			typeof(GroupByArea),
																			new FrameworkPropertyMetadata());

		private static readonly DependencyProperty DefaultPrompt2Property = DependencyProperty.Register("DefaultPrompt2",
																			typeof(string),
																			typeof(GroupByArea),
																			new FrameworkPropertyMetadata());

		internal static readonly DependencyProperty StyleVersionNumberProperty = DependencyProperty.Register("StyleVersionNumber",
																				typeof(int),
																				typeof(GroupByArea),
																				new FrameworkPropertyMetadata(0, OnStyleVersionNumberPropertyChanged));

		#endregion Dependency Properties

        #endregion Private/Internal Members
		
		#region Class Constructor

		static GroupByArea()
		{
			// AddOwner shares Expander's routed events, so handlers for Expander.Collapsed and
			// Expander.Expanded also receive these.
			CollapsedEvent = Expander.CollapsedEvent.AddOwner(typeof(GroupByArea));
			ExpandedEvent = Expander.ExpandedEvent.AddOwner(typeof(GroupByArea));
			HideInsertionPointEvent = EventManager.RegisterRoutedEvent("HideInsertionPoint",
																	   RoutingStrategy.Bubble,
																	   typeof(RoutedEventHandler),
																	   typeof(GroupByArea));
			HidePromptsEvent = EventManager.RegisterRoutedEvent("HidePrompts",
																RoutingStrategy.Bubble,
																typeof(RoutedEventHandler),
																typeof(GroupByArea));
			ShowInsertionPointEvent = EventManager.RegisterRoutedEvent("ShowInsertionPoint",
																	   RoutingStrategy.Bubble,
																	   typeof(RoutedEventHandler),
																	   typeof(GroupByArea));
			ShowPromptsEvent = EventManager.RegisterRoutedEvent("ShowPrompts",
																RoutingStrategy.Bubble,
																typeof(RoutedEventHandler),
																typeof(GroupByArea));

			// set the default style
			DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupByArea), new FrameworkPropertyMetadata(typeof(GroupByArea)));

			ToggleExpandedState = new RoutedCommand("ToggleExpandedState", typeof(GroupByArea));
			// A class binding, so every GroupByArea handles ToggleExpandedState. The query handler
			// always allows it.
			CommandManager.RegisterClassCommandBinding(typeof(GroupByArea), new CommandBinding(ToggleExpandedState, OnToggleExpandedState, OnQueryToggleExpandedState));
		} //cctor

		/// <summary>
		/// Passes null, so no presenter events are wired and OnApplyTemplate never binds
		/// IsExpanded.
		/// </summary>
		public GroupByArea() : this(null)
		{
			// Since there's a possibility that the GroupByArea is not sited within a Presenter, 
			// we can't use databinding ot the IsGroupyAreaExpanded property on the DP so we
			// default to expanded until we are sited.
			IsExpanded = true;
		} 

		#endregion Class Constructor

		#region Constructor

		/// <summary>
		/// With a presenter, IsExpanded keeps its false default until OnApplyTemplate binds it
		/// two-way to IsGroupByAreaExpanded.
		/// </summary>
		internal GroupByArea(DataPresenterBase dataPresenter)
		{
			_dataPresenter = dataPresenter;

			// set up bindings
			this.SetBinding(GroupByArea.DefaultPrompt1Property, Utilities.CreateBindingObject(
				"Value",
				BindingMode.OneWay,
				SR.GetDynamicResourceString("GroupByArea_Prompt1", null, null)));

			this.SetBinding(GroupByArea.DefaultPrompt2Property, Utilities.CreateBindingObject(
				"Value",
				BindingMode.OneWay,
				SR.GetDynamicResourceString("GroupByArea_Prompt2", null, null)));

			// wireup
			if (_dataPresenter != null)
			{
				_dataPresenter.FieldLayoutInitialized += new EventHandler<FieldLayoutInitializedEventArgs>(OnFieldLayoutInitialized);
			}
		}

		#endregion Constructor

		#region Base Class Overrides

		 
		protected override Visual GetVisualChild(int index)
		{
			// While a drag is shown, the rectangle is child 1 after the template root at 0. Any
			// index above 0 maps to it.
			if (index > 0 && FieldLabelDragInProgress && _currentFieldLabelDragElement != null)
				return _currentFieldLabelDragElement;

			return base.GetVisualChild(index);
		}

		/// <summary>
		/// Called when template is applied by the parent class.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this.InitializePrompts();
            
            this.VerifyAvailableFieldLabelsArea();
			this.VerifyGroupedFieldLabelsArea();
			this.VerifyInsertionPoint();

			// Builds the label collections now if the presenter already has a default field
			// layout.
			this.OnFieldLayoutInitialized();

			
			// at this point template is hooked up; establish bindings to properties on 
			// the DataPresenter
			if (!_arePropertiesHookedUp && _dataPresenter != null)
			{
				// Bound once per instance, so applying the template again keeps the existing
				// binding.
				_arePropertiesHookedUp = true;

				this.SetBinding(GroupByArea.IsExpandedProperty, Utilities.CreateBindingObject(
						DataPresenterBase.IsGroupByAreaExpandedProperty,
						BindingMode.TwoWay,
						_dataPresenter));
			}

		}

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GroupByAreaAutomationPeer(this);
        }

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == DefaultPrompt1Property ||
				e.Property == DefaultPrompt2Property)
			{
				if (IsInitialized)
				{
					DependencyProperty standardPromptProperty;

					if (e.Property == DefaultPrompt1Property)
						standardPromptProperty = Prompt1Property;
					else
						standardPromptProperty = Prompt2Property;

					// -- borrowed from oulook here --
					// This logic assumes that customized prompt values can only be in English
					// and if the prompts value matches the prompt of the old language, it means it 
					// is not a customized value and needs to be updated to the new lanaguage version
					//
					string prompt = this.GetValue(standardPromptProperty) as string;

					// An unset prompt, or one still equal to the previous default, counts as not
					// customized and follows the new default. Any other value is kept.
					if (prompt == null || prompt == (string)(e.OldValue))
					{
						this.SetValue(standardPromptProperty, e.NewValue);
					}
				}
			}
			else if (e.Property == Prompt1Property ||
				 e.Property == Prompt2Property)
			{
				// On native .NET controls, when you set the property explicitly and you 
				// set it to the null, the property automatically gets reset to null.
				//
				if (this.IsInitialized &&
					e.NewValue == null)
					this.InitializePrompts();
			}
		}

		protected override int VisualChildrenCount
		{
			get
			{
				// The template is expected to add a single root child. The drag rectangle is
				// counted only from drag start until completion.
				if (FieldLabelDragInProgress && _currentFieldLabelDragElement != null)
					return 2;

				return base.VisualChildrenCount;
			}
		}

		#endregion Base Class Overrides

		#region Properties

		#region Public Properties

		#region AvailableFieldLabels

		/// <summary>
		/// Read-only. Returns a collection of the field 'prompt labels' representing the fields that are currently available.
		/// </summary>
		public GroupByAreaFieldLabelCollection AvailableFieldLabels
		{
			get
			{
				return this.GetValue(AvailableFieldLabelsProperty) as GroupByAreaFieldLabelCollection;
			}
		}

		#endregion AvailableFieldLabels

		#region FieldLabelDragInProgress

		/// <summary>
		/// Returns true if a field prompt label is being dragged by the user and false otherwise
		/// </summary>
		public bool FieldLabelDragInProgress
		{
			get
			{
				return (bool)this.GetValue(FieldLabelDragInProgressProperty);
			}
		}

		#endregion FieldLabelDragInProgress

		#region GroupedFieldLabels

		/// <summary>
		/// Read-only. Returns a collection of the field 'prompt labels' representing the fields that are grouped.
		/// </summary>
		public GroupByAreaFieldLabelCollection GroupedFieldLabels
		{
			get
			{
				return this.GetValue(GroupedFieldLabelsProperty) as GroupByAreaFieldLabelCollection;
			}
		}

		#endregion GroupedFieldLabels

		#region IsExpanded

		private static void OnIsExpandedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
            GroupByArea area = target as GroupByArea;
			if (area != null)
			{
                // The old state is taken as the opposite of the new one. The automation event goes
                // out only when a peer already exists.
                AutomationPeer peer = UIElementAutomationPeer.FromElement(area);
                if (peer != null)
                {
                    bool isExpanded = (bool)e.NewValue;
                    peer.RaisePropertyChangedEvent(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, isExpanded ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded, isExpanded ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed);
                }

				//call appropriate method
				if ((bool)e.NewValue)
				{
					area.OnExpanded();
				}
				else
				{
					area.OnCollapsed();
				}
			}
		}

		/// <summary>
		/// Determines whether the GroupBy area of the dataPresenter is expanded or collapsed.
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				return (bool)this.GetValue(IsExpandedProperty);
			}
			set
			{
				this.SetValue(IsExpandedProperty, KnownBoxes.FromValue(value));
			}
		}

		#endregion IsExpanded

		#region Prompt1

		/// <summary>
		/// Primary label that appears in the area prompting users to "Drag and drop a column header here to group by that column".
		/// </summary>
		public string Prompt1
		{
			get
			{
				return (string)this.GetValue(GroupByArea.Prompt1Property);
			}
			set
			{
				this.SetValue(GroupByArea.Prompt1Property, value);
			}
		}

		#endregion Prompt1

		#region Prompt2

		/// <summary>
		/// Secondary  label that appears in the area prompting users to "Drag and drop a column header here to group by that column". This prompt appears in a ligher shade
		/// </summary>
		public string Prompt2
		{
			get
			{
				return (string)this.GetValue(GroupByArea.Prompt2Property);
			} 
			set
			{
				this.SetValue(GroupByArea.Prompt2Property, value);
			}
		}

		#endregion Prompt2

		#endregion Public Properties
		#region Private/Internal Properties

		#region DataPresenter

		internal DataPresenterBase DataPresenter
		{
			get
			{
				return _dataPresenter;
			}
		}
		#endregion DataPresenter

		#region DefaultPrompt1

		private string DefaultPrompt1
		{
			get
			{
				return (string)this.GetValue(GroupByArea.DefaultPrompt1Property);
			}
		}

		#endregion DefaultPrompt1

		#region DefaultPrompt2

		private string DefaultPrompt2
		{
			get
			{
				return (string)this.GetValue(GroupByArea.DefaultPrompt2Property);
			}
		}

		#endregion DefaultPrompt2
	
		#region Methods

        internal Style GetDefaultGroupByFieldLabelStyle()
		{
			// This is the implicit style keyed by the label type. It is null when no resource is
			// found and is passed to every new label.
			return this.TryFindResource(typeof(GroupByAreaFieldLabel)) as Style;
		}

		private static void OnStyleVersionNumberPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			GroupByArea area = target as GroupByArea;

			if (area != null)
			{
				// GroupedFieldLabels is created under the same conditions as AvailableFieldLabels,
				// so checking one covers both.
				if (area.DataPresenter != null &&
					area.DataPresenter.DefaultFieldLayout != null &&
					area.AvailableFieldLabels != null)
				{
					area.RefreshAvailableFieldLabels(area.DataPresenter.DefaultFieldLayout, area.AvailableFieldLabels, true);
					area.RefreshGroupedFieldLabels(area.DataPresenter.DefaultFieldLayout, area.GroupedFieldLabels, true);
				}
			}
			else if (target != null)
			{
				// Reached only when the target is not a GroupByArea.
				string exceptionMessage = SR.GetString("LE_InvalidOperationException_12");
				throw new InvalidOperationException(exceptionMessage);
			}
		}

		internal int StyleVersionNumber
		{
			get { return (int)this.GetValue(GroupByArea.StyleVersionNumberProperty); }
			set { this.SetValue(GroupByArea.StyleVersionNumberProperty, value); }
		}

		private Rectangle CurrentFieldLabelDragElement
		{
			get
			{
				// Created lazily and hidden until DragStarted arranges it. It is added as a visual
				// child of this control and removed again in DragCompleted.
				if (_currentFieldLabelDragElement == null)
				{
					_currentFieldLabelDragElement = new Rectangle();
					_currentFieldLabelDragElement.Visibility = Visibility.Hidden;
					_currentFieldLabelDragElementTransform = new TranslateTransform(0, 0);
					_currentFieldLabelDragElement.RenderTransform = _currentFieldLabelDragElementTransform;
					this.AddVisualChild(_currentFieldLabelDragElement);
				}

				return _currentFieldLabelDragElement;
			}
		}
		
        private GroupByAreaFieldLabel CreateGroupByAreaFieldLabelFromField(Field field, Style defaultStyle, bool forGroupedFieldsArea)
		{
			GroupByAreaFieldLabel groupByAreaFieldLabel = new GroupByAreaFieldLabel(this, field, defaultStyle);

			// set up binding on groupByAreaFieldLabel.StyleVersionNumber <-- this.StyleVersionNumber
			Binding binding = new Binding("StyleVersionNumber");
			binding.Mode = BindingMode.OneWay;
			binding.Source = this;

			// The label's StyleVersionNumber follows this area's, one way.
			groupByAreaFieldLabel.SetBinding(GroupByAreaFieldLabel.StyleVersionNumberProperty, binding);

			// Only available labels hide with their field. Grouped labels stay visible whatever
			// the field's visibility.
			if (!forGroupedFieldsArea)
			{
				binding = new Binding("VisibilityResolved");
				binding.Mode = BindingMode.OneWay;
				binding.Source = field;
				groupByAreaFieldLabel.SetBinding(GroupByAreaFieldLabel.VisibilityProperty, binding);
			}


			// field label drag events
			groupByAreaFieldLabel.DragStarted += new DragStartedEventHandler(this.OnGroupByAreaFieldLabelDragStarted);
			// Every created label is wired to this area. A label that is dropped from a collection
			// must be unhooked with UnhookFieldLabelDragEventListeners.
			groupByAreaFieldLabel.DragDelta += new DragDeltaEventHandler(this.OnGroupByAreaFieldLabelDragDelta);
			groupByAreaFieldLabel.DragCompleted += new DragCompletedEventHandler(this.OnGroupByAreaFieldLabelDragCompleted);

			return groupByAreaFieldLabel;
		}

		private FieldSortDescription GetFieldSortDescriptionForField(Field field, IList<FieldSortDescription> sortedFields)
		{
			foreach (FieldSortDescription sortedField in sortedFields)
			{
				// Matches Field by reference and returns the first match, or null when there is
				// none.
				if (sortedField.Field == field)
				{
					return sortedField;
				}
			}
			return null;
		}

		private void InitializeAvailableFieldLabelsCollection()
		{
			if (_dataPresenter == null || _dataPresenter.DefaultFieldLayout == null)
			{
				return;
			}

			// Created once. Later calls leave the same collection instance in place.
			if (this.GetValue(GroupByArea.AvailableFieldLabelsProperty) == null)
			{
				FieldLayout fieldLayout = _dataPresenter.DefaultFieldLayout;

				GroupByAreaFieldLabelCollection availableFieldLabels = GroupByAreaFieldLabelCollection.Create();
				// Stored before the refresh, because the refresh's unhook step enumerates the
				// AvailableFieldLabels property, not its argument.
				this.SetValue(GroupByArea.AvailableFieldLabelsPropertyKey, availableFieldLabels);

				this.RefreshAvailableFieldLabels(fieldLayout, availableFieldLabels, true);
			}
		}

		private void InitializeGroupedFieldLabelsCollection()
		{
			if (_dataPresenter == null || _dataPresenter.DefaultFieldLayout == null)
			{
				return;
			}

			if (this.GetValue(GroupByArea.GroupedFieldLabelsProperty) == null)
			{
				FieldLayout fieldLayout = _dataPresenter.DefaultFieldLayout;

				GroupByAreaFieldLabelCollection groupedFieldLabels = GroupByAreaFieldLabelCollection.Create();
				// Stored before the refresh for the same reason as the available collection.
				this.SetValue(GroupByArea.GroupedFieldLabelsPropertyKey, groupedFieldLabels);
				// Hooked before the first fill so the prompts react to the initial grouped count.
				groupedFieldLabels.CollectionChanged += new NotifyCollectionChangedEventHandler(OnGroupedFieldsChanged);
				this.RefreshGroupedFieldLabels(fieldLayout, groupedFieldLabels, true);
			}
		}

		private void InitializePrompts()
		{
			// the Prompt* props are initialized to the Default* props if not explicitly
			// specificled in a Style, in XAML or through code
			string dummy = this.Prompt1;
			// Only prompts that are still null are filled, so values from a style, XAML or code
			// are kept.
			if (dummy == null) this.Prompt1 = this.DefaultPrompt1;
			dummy = this.Prompt2;
			if (dummy == null) this.Prompt2 = this.DefaultPrompt2;
		}

		private void OnThemeChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
		{
			// now that we've changed the theme/package, we need to reload the various settings for the
			// groupby column labels
			this.RefreshAvailableFieldLabels(this.DataPresenter.DefaultFieldLayout, this.AvailableFieldLabels, true);
			this.RefreshGroupedFieldLabels(this.DataPresenter.DefaultFieldLayout, this.GroupedFieldLabels, true);
		}

		#endregion Methods
        #region Event Handlers

		private void OnFieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
		{
			this.OnFieldLayoutInitialized();
		}

		private void OnFieldLayoutInitialized()
		{
			// There is nothing to build until the presenter has a default field layout.
			if (this.DataPresenter == null ||
				this.DataPresenter.DefaultFieldLayout == null)
			{
				return;
			}

			this.InitializeAvailableFieldLabelsCollection();
			this.InitializeGroupedFieldLabelsCollection();

			// Rebuilt on every call so labels from an earlier default layout are replaced.
			this.RefreshAvailableFieldLabels(this.DataPresenter.DefaultFieldLayout, this.AvailableFieldLabels, true);
			this.RefreshGroupedFieldLabels(this.DataPresenter.DefaultFieldLayout, this.GroupedFieldLabels, true);

			this.InitializeGroupedFieldLabelsCollection();
			this.InitializeAvailableFieldLabelsCollection();

			// listen for changes to the SortedFields collection
			if (_fieldLayoutWired != this.DataPresenter.DefaultFieldLayout)
			{
				// Only the current default layout's SortedFields is listened to. The previous
				// layout's handler is removed.
				if (_fieldLayoutWired != null)
				{
					_fieldLayoutWired.SortedFields.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnSortedFieldsChanged);
				}
				_fieldLayoutWired = this.DataPresenter.DefaultFieldLayout;

				if (_fieldLayoutWired != null)
				{
					_fieldLayoutWired.SortedFields.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnSortedFieldsChanged);
				}
			}

			// wire up events
			if (!_isThemeChangedEventWired)
			{
				// The theme handler is added once for the life of this area.
				_isThemeChangedEventWired = true;
				this.DataPresenter.ThemeChanged += new RoutedPropertyChangedEventHandler<string>(this.OnThemeChanged);
			}
		}

		private void OnExpanderBarAreaMouseDown(object sender, MouseButtonEventArgs e)
		{
			this.IsExpanded = !this.IsExpanded;
		}

		private void OnGroupByAreaFieldLabelDragCompleted(object sender, DragCompletedEventArgs e)
		{
			GroupByAreaFieldLabel groupByAreaFieldLabel = sender as GroupByAreaFieldLabel;

			if (groupByAreaFieldLabel == null)
			{
				return;
			}

			// Clearing the flag first drops the rectangle from VisualChildrenCount. Nulling the
			// field makes the next drag build a fresh rectangle.
			this.SetValue(GroupByArea.FieldLabelDragInProgressPropertyKey, KnownBoxes.FalseBox);
			this.RemoveVisualChild(CurrentFieldLabelDragElement);
			_currentFieldLabelDragElement = null;

			if (_isDragInsertionPointHighlighted)
			{
				this.OnHideInsertionPoint();
			}

			// determine the type of drag that took place
			bool isAmovetoGroupedArea = !groupByAreaFieldLabel.Field.IsGroupBy && _isFieldLabelDragOverGroupedListArea;
			bool isAmoveWithinGroupByArea = groupByAreaFieldLabel.Field.IsGroupBy && _isFieldLabelDragOverGroupedListArea;
			bool isAmoveToAvailableArea = groupByAreaFieldLabel.Field.IsGroupBy && !_isFieldLabelDragOverGroupedListArea;


			// we need to block OnSortedFieldsChanged from reacting to any shenanigans while we move stuff around
			_ignoreSortedFieldsChange = true;

			Style defaultStyle = this.GetDefaultGroupByFieldLabelStyle();

			FieldLayout fieldLayout = this.DataPresenter.DefaultFieldLayout;
			FieldSortDescriptionCollection sortedFields = fieldLayout.SortedFields;

			// build up a collection of grouped fields as they will appear after the move operation
			List<FieldSortDescription> grouped = new List<FieldSortDescription>(sortedFields.CountOfGroupByFields + 1);

			// first populate the collection with the existing grouped fields
			for (int i = 0; i < sortedFields.CountOfGroupByFields; i++)
			{
				// Only the first CountOfGroupByFields entries are read, so the group-by
				// descriptions are expected to lead SortedFields in display order. The same index
				// is later used to insert into SortedFields itself.
				if (sortedFields[i].IsGroupBy == true)
					grouped.Add(sortedFields[i]);
			}

			bool cancelled = false;
			IViewPanelInfo viewInfo;

			try
			{
				// before we proceed with the changes, see if we shouldn't be disallowing the changes based on the current state of the view
				viewInfo = this.DataPresenter;
				// Returning here still runs the finally block, which skips Grouped because
				// cancelled is set.
				if (viewInfo != null && viewInfo.IsOkToScroll() == false)
				{
					cancelled = true;
					return;
				}

				if (isAmoveWithinGroupByArea)
				{
					// if the current index of the field is different than the insert position, then we need to move the field
					if (this.GroupedFieldLabels.IndexOf(groupByAreaFieldLabel) != _currentFieldLabelDragElementInsertAtIndex)
					{
						// because we remove the item first, if we move the item from a position prior to the new position, we
						// need to decrement the new position
						if (this.GroupedFieldLabels.IndexOf(groupByAreaFieldLabel) < _currentFieldLabelDragElementInsertAtIndex)
						{
							// we are moving from lower to higher index
							_currentFieldLabelDragElementInsertAtIndex--;
						}

						// check to ensure index isn't out of bounds
						if (_currentFieldLabelDragElementInsertAtIndex > -1 &&
							_currentFieldLabelDragElementInsertAtIndex != this.GroupedFieldLabels.IndexOf(groupByAreaFieldLabel) &&
							_currentFieldLabelDragElementInsertAtIndex <= this.GroupedFieldLabels.Count)
						{
							// Worked example: grouped A, B, C with A dropped before C gives insert
							// index 2, reduced to 1 above. Removing A leaves B, C, and inserting
							// at 1 gives B, A, C. Dropping A after C gives index 3, reduced to 2,
							// giving B, C, A.
							foreach (FieldSortDescription field in grouped)
							{
								if (field.Field == groupByAreaFieldLabel.Field)
								{
									grouped.Remove(field);
									grouped.Insert(_currentFieldLabelDragElementInsertAtIndex, field);
									break;
								}
							}

							// Grouping is raised with the proposed order before any label or
							// SortedFields change, so a cancel leaves both exactly as they were.
							if (this.RaiseGroupingEventHelper(fieldLayout, grouped) == false)
							{
								cancelled = true;
								return;
							}

							// first move in the available area
							this.GroupedFieldLabels.InternalRemove(groupByAreaFieldLabel, false);
							this.GroupedFieldLabels.InternalInsert(_currentFieldLabelDragElementInsertAtIndex, groupByAreaFieldLabel, true);
							groupByAreaFieldLabel.OnAddedToGroupedList();

							// now update the field layout 
							foreach (FieldSortDescription field in this.DataPresenter.DefaultFieldLayout.SortedFields)
							{
								if (field.Field == groupByAreaFieldLabel.Field)
								{
									// The loop breaks right after editing SortedFields, so
									// enumeration never continues over the changed collection.
									this.DataPresenter.DefaultFieldLayout.SortedFields.Remove(field);
									this.DataPresenter.DefaultFieldLayout.SortedFields.Insert(_currentFieldLabelDragElementInsertAtIndex, field);
									break;
								}
							}
						}
					}
				}
				else if (isAmovetoGroupedArea)
				{
					// Snap dragged field to insert point (may be -1 if user is trying to group
					// between detail and summary fields)
					//
					if (_currentFieldLabelDragElementInsertAtIndex < 0 ||
						_currentFieldLabelDragElementInsertAtIndex > this.GroupedFieldLabels.Count)
					{
						// the user can't drop a field here, so move the label back to its original position
						cancelled = true;
						return;
					}

					// The field may not already be in the sorted fields collection at this point.
					FieldSortDescription existingSortedField = this.GetFieldSortDescriptionForField(groupByAreaFieldLabel.Field, grouped);
					// Normally absent because the field is not grouped yet. It is removed so the
					// field cannot appear twice in the proposed order.
					if (existingSortedField != null)
						grouped.Remove(existingSortedField);


					FieldSortDescription sortedField = new FieldSortDescription();
					sortedField.Field = groupByAreaFieldLabel.Field;
					sortedField.Direction = ListSortDirection.Ascending;

					// Preserve the previous sort direction if the field was sorted already
					if (sortedFields.Contains(sortedField.Field))
						sortedField.Direction = sortedFields[sortedField.Field].Direction;

					sortedField.IsGroupBy = true;

					grouped.Insert(_currentFieldLabelDragElementInsertAtIndex, sortedField);

					if (this.RaiseGroupingEventHelper(fieldLayout, grouped) == false)
					{
						cancelled = true;
						return;
					}

					// move in the available area
					groupByAreaFieldLabel.OnRemovedFromAvailableList();
					// The available label is discarded, and a new label is built for the grouped
					// side because grouped labels are not bound to the field's visibility.
					this.UnhookFieldLabelDragEventListeners(groupByAreaFieldLabel);
					this.AvailableFieldLabels.InternalRemove(groupByAreaFieldLabel, true);

					// and create a new groupByAreaFieldLabel and add to the grouped fields collection
					GroupByAreaFieldLabel newGroupByAreaFieldLabel = this.CreateGroupByAreaFieldLabelFromField(
						groupByAreaFieldLabel.Field,
						defaultStyle,
						true);

					this.GroupedFieldLabels.InternalInsert(_currentFieldLabelDragElementInsertAtIndex, newGroupByAreaFieldLabel, true);
					newGroupByAreaFieldLabel.OnAddedToGroupedList();

					// now update the field layout
					existingSortedField = this.GetFieldSortDescriptionForField(newGroupByAreaFieldLabel.Field, this.DataPresenter.DefaultFieldLayout.SortedFields);
					// A plain sort on this field is replaced by the group-by description, which
					// kept its direction above.
					if (existingSortedField != null)
						this.DataPresenter.DefaultFieldLayout.SortedFields.Remove(existingSortedField);

					this.DataPresenter.DefaultFieldLayout.SortedFields.Insert(_currentFieldLabelDragElementInsertAtIndex, sortedField);
				}
				else if (isAmoveToAvailableArea)
				{
					// update the field layout
					FieldSortDescription fieldSortDescription = this.GetFieldSortDescriptionForField(groupByAreaFieldLabel.Field, grouped);

					// A field with no group-by description in the current order is treated as a
					// cancel.
					if (fieldSortDescription == null)
					{
						cancelled = true;
						return;
					}

					grouped.Remove(fieldSortDescription);

					if (this.RaiseGroupingEventHelper(fieldLayout, grouped) == false)
					{
						cancelled = true;
						return;
					}

					// turn back on collection changed events to the sorted fields collection so that corresponding 
					// prompt label remove from avail to grouped collection happens
					this.GroupedFieldLabels.InternalRemove(groupByAreaFieldLabel, true);
					this.UnhookFieldLabelDragEventListeners(groupByAreaFieldLabel);
					// With listening back on, the SortedFields removal below makes
					// OnSortedFieldsChanged rebuild both label collections from the layout.
					_ignoreSortedFieldsChange = false;

					// find the corresponding groupByAreaFieldLabel and move it over to available field labels
					foreach (GroupByAreaFieldLabel availableGroupByAreaFieldLabel in AvailableFieldLabels)
					{
						if (availableGroupByAreaFieldLabel.Field == groupByAreaFieldLabel.Field)
						{
							availableGroupByAreaFieldLabel.OnAddedToAvailableList();
							break;
						}
					}

					// remove from the field layout
					foreach (FieldSortDescription field in this.DataPresenter.DefaultFieldLayout.SortedFields)
					{
						if (field.Field == groupByAreaFieldLabel.Field)
						{
							this.DataPresenter.DefaultFieldLayout.SortedFields.Remove(field);
							break;
						}
					}
				}
				else
				{
					// neither in available field label drag area or grouped field label drag area,
					// so don't do anything
					if (groupByAreaFieldLabel.Field.IsGroupBy == false)
					{
						// dragging available field label within available fields label area
						cancelled = true;
						// Reached only for an ungrouped field dropped outside the grouped area,
						// because grouped fields dropped there take the previous branch.
						return;
					}
				}
			}
			finally
			{
				// Always restored, also on cancel, so later SortedFields changes made elsewhere
				// refresh the labels again.
				_ignoreSortedFieldsChange = false;
				groupByAreaFieldLabel.Opacity = 1.0;

				// Grouped is raised with the final order only on paths that set no cancel. It gets
				// a copy of the working list.
				if (!cancelled)
				{
					FieldSortDescription[] sortedFieldsArray = new FieldSortDescription[grouped.Count];
					grouped.CopyTo(sortedFieldsArray);

					this.DataPresenter.RaiseGrouped(new GroupedEventArgs(fieldLayout, sortedFieldsArray));
				}
			}
		}

		/// <summary>
		/// A field label dragged from a header and dropped at the point (in this area's
		/// coordinates): dropped on the grouped labels, it is handled as a drop of the field's
		/// available label at the end of the grouped list, so the field is grouped by the same
		/// steps (and events) as a drag within this area.
		/// </summary>
		internal void OnFieldLabelDropped(Field field, Point point)
		{
			if (this.AvailableFieldLabels == null || _groupedFieldLabelsArea == null || _availableFieldLabelsArea == null)
				return;

			foreach (GroupByAreaFieldLabel label in this.AvailableFieldLabels)
			{
				if (label.Field == field)
				{
					this.SetDragPositionFlags(point);
					_currentFieldLabelDragElementInsertAtIndex = this.GroupedFieldLabels.Count;
					this.OnGroupByAreaFieldLabelDragCompleted(label, new DragCompletedEventArgs(0, 0, false));
					return;
				}
			}
		}

		private void OnGroupByAreaFieldLabelDragDelta(object sender, DragDeltaEventArgs e)
		{
			GroupByAreaFieldLabel groupByAreaFieldLabel = sender as GroupByAreaFieldLabel;

			if (groupByAreaFieldLabel == null)
			{
				return;
			}

			// The change is treated as the total offset since drag start, not a step, so it is
			// assigned rather than added.
			_currentFieldLabelDragElementTransform.X = e.HorizontalChange;
			_currentFieldLabelDragElementTransform.Y = e.VerticalChange;

			// The start offset is where the pointer grabbed the label, so this sum is the pointer
			// position relative to the label. The next line maps it into this area's coordinates.
			Point pointInGroupByAreaCoords = new Point(e.HorizontalChange + _currentFieldLabelDragElementStartOffset.X, e.VerticalChange + _currentFieldLabelDragElementStartOffset.Y);
			Point pt = Utilities.TransformPointToAncestorCoordinates(pointInGroupByAreaCoords, groupByAreaFieldLabel, this);

			this.SetDragPositionFlags(pt);

			double yOffset = 0;

			// user is not dragging to the grouped fields area, no need to display the insertion point
			if (_isFieldLabelDragOverGroupedListArea == false)
			{
				if (_isDragInsertionPointHighlighted)
				{
					this.OnHideInsertionPoint();
				}

				// The slot is reset to none and the offset to the sentinel, so re-entering the
				// grouped area always shows the marker again, even at the same spot.
				_currentFieldLabelDragElementInsertAtIndex = -1;
				_lastDragInsertionPointOffset = new Vector(double.PositiveInfinity, double.PositiveInfinity);
				return;
			}

			// if there aren't any field labels in the grouped field area, then show insertion point at beginning
			if (this.GroupedFieldLabels.Count < 1)
			{
				// With nothing grouped, the only slot is index 0 at offset (0, 0).
				Vector offsetToApply = new Vector(0, yOffset);

				if (offsetToApply != _lastDragInsertionPointOffset)
				{
					_insertionPoint.RenderTransform = new TranslateTransform(offsetToApply.X, offsetToApply.Y);
					this.OnShowInsertionPoint();

					_lastDragInsertionPointOffset = new Vector(offsetToApply.X, offsetToApply.Y);
					_currentFieldLabelDragElementInsertAtIndex = 0;
				}

				return;
			}

			bool insertionPointPositionFound = false;
			foreach (GroupByAreaFieldLabel fieldLabel in this.GroupedFieldLabels)
			{
				Rect fieldLabelRect = fieldLabel.RectInGroupByAreaCoordinates;

				// A label is the drop target when the pointer is left of its horizontal midpoint.
				// For a label at X 100 and width 80 the midpoint is 140, so a pointer at 130
				// inserts before that label.
				if (pt.X < (fieldLabelRect.Left + (fieldLabelRect.Width / 2.0)))
				{
					// calculate the width of the insertion point element
					double insertionPointWidth = _insertionPoint.ActualWidth;

                    // For a Polygon, the width of the drawn shape less 3 is used instead of the
                    // layout width.
                    if (_insertionPoint is Polygon)
                        insertionPointWidth = ((Polygon)_insertionPoint).RenderedGeometry.Bounds.Width - 3;

					// The marker's right edge lines up with the label's left edge. A label at X
					// 100 and a marker 10 wide give X 90.
					Vector offsetToApply = new Vector(fieldLabelRect.X - insertionPointWidth, yOffset);

					// Hide and show events fire only when the marker moves, so hovering over one
					// slot raises ShowInsertionPoint once.
					if (offsetToApply != _lastDragInsertionPointOffset)
					{
						// An infinite X means no marker has been shown yet, so there is nothing to
						// hide.
						if (_lastDragInsertionPointOffset.X != double.PositiveInfinity)
						{
							this.OnHideInsertionPoint();
						}

						_insertionPoint.RenderTransform = new TranslateTransform(offsetToApply.X, offsetToApply.Y);
						this.OnShowInsertionPoint();

						_currentFieldLabelDragElementInsertAtIndex = this.GroupedFieldLabels.IndexOf(fieldLabel);

						_lastDragInsertionPointOffset = offsetToApply;
					}
					// Set even when the offset is unchanged, so the append branch below is not
					// taken.
					insertionPointPositionFound = true;
					break;
				}
			} // foreach

			// if the insertion point isn't yet set, then it must go at the end of the collection
			if (insertionPointPositionFound == false)
			{
				// The pointer is past every midpoint, so the marker goes at the right edge of the
				// last label. For example, X 200 and width 60 give 260. An insert index equal to
				// Count means append.
				Rect fieldLabelRect = this.GroupedFieldLabels[this.GroupedFieldLabels.Count - 1].RectInGroupByAreaCoordinates;
				Vector offsetToApply = new Vector(fieldLabelRect.X + fieldLabelRect.Width, yOffset);

				if (offsetToApply != _lastDragInsertionPointOffset)
				{
					if (_lastDragInsertionPointOffset.X != double.PositiveInfinity)
					{
						this.OnHideInsertionPoint();
					}

					_insertionPoint.RenderTransform = new TranslateTransform(offsetToApply.X, offsetToApply.Y);
					this.OnShowInsertionPoint();

					_currentFieldLabelDragElementInsertAtIndex =  this.GroupedFieldLabels.Count;
					_lastDragInsertionPointOffset = offsetToApply;
				}
			}
		}

		private void OnGroupByAreaFieldLabelDragStarted(object sender, DragStartedEventArgs e)
		{
			GroupByAreaFieldLabel groupByAreaFieldLabel = sender as GroupByAreaFieldLabel;

			if (groupByAreaFieldLabel == null)
			{
				return;
			}

			// use visual brush to create the drag element
			VisualBrush visualBrush = new VisualBrush(groupByAreaFieldLabel);
			// The rectangle is painted with a VisualBrush of the label so the dragged image looks
			// like the label.
			CurrentFieldLabelDragElement.Fill = visualBrush;

			_currentFieldLabelDragElementTransform.X = 0;
			_currentFieldLabelDragElementTransform.Y = 0;

			// Placed over the label's top-left corner in this area's coordinates at the label's
			// size. DragDelta then only moves it through the transform.
			this.CurrentFieldLabelDragElement.Arrange(new Rect(
														Utilities.TransformPointToAncestorCoordinates(new System.Windows.Point(0, 0), groupByAreaFieldLabel, this),
														new Size(groupByAreaFieldLabel.ActualWidth, groupByAreaFieldLabel.ActualHeight)));

			this.CurrentFieldLabelDragElement.Visibility = Visibility.Visible;
			// Restored to 1 in the finally block of DragCompleted.
			groupByAreaFieldLabel.Opacity = .30;

			_lastDragInsertionPointOffset = new Vector(double.PositiveInfinity,
													   double.PositiveInfinity);
			_currentFieldLabelDragElementStartOffset = new Vector(e.HorizontalOffset,
																  e.VerticalOffset);
			_currentFieldLabelDragElementInsertAtIndex = -1;

			_isDragInsertionPointHighlighted = false;

			// Set last. From here on, VisualChildrenCount and GetVisualChild include the drag
			// rectangle.
			this.SetValue(GroupByArea.FieldLabelDragInProgressPropertyKey, KnownBoxes.TrueBox);
		}

		private void OnGroupedFieldsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Prompt events fire only on transitions between empty and non-empty. Counts in
			// between are ignored. Since the marker starts at 0, a first fill that groups
			// something raises HidePrompts.
			if (this.GroupedFieldLabels.Count == 0 && _lastGroupedFieldsCount > 0)
			{
				this.OnShowPrompts();
				
				// don't need binding
				_lastGroupedFieldsCount = this.GroupedFieldLabels.Count;
			}
			else if (this.GroupedFieldLabels.Count > 0 && _lastGroupedFieldsCount == 0)
			{
				this.OnHidePrompts();
				
				// don't need binding
				_lastGroupedFieldsCount = this.GroupedFieldLabels.Count;
			}
		}

		private void OnSortedFieldsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Reset to be safe
			if (_ignoreSortedFieldsChange == false)
			{
				// Rebuilds both collections whenever SortedFields changes outside a drop this area
				// is handling.
				this.RefreshAvailableFieldLabels(this.DataPresenter.DefaultFieldLayout, this.AvailableFieldLabels, true);
				this.RefreshGroupedFieldLabels(this.DataPresenter.DefaultFieldLayout, this.GroupedFieldLabels, true);
			}
		}

		private bool RaiseGroupingEventHelper(FieldLayout fl, List<FieldSortDescription> groups)
		{
			// Handlers receive a separate array, not the working list.
			FieldSortDescription[] grps = new FieldSortDescription[groups.Count];
			groups.CopyTo(grps);

			GroupingEventArgs e = new GroupingEventArgs(fl, grps);
			this.DataPresenter.RaiseGrouping(e);

			// True means go ahead. False means a handler cancelled.
			return !e.Cancel;
		}

		private void RefreshAvailableFieldLabels(FieldLayout fieldLayout, GroupByAreaFieldLabelCollection availableFieldLabels, bool notifyCollectionChanged)
		{
			Style defaultStyle = this.GetDefaultGroupByFieldLabelStyle();

			// unhook from field drag events
			this.UnhookAllFieldLabelDragEventListeners(true, false);

			// Old labels were unhooked just before this, so discarded labels no longer call back
			// into this area.
			availableFieldLabels.InternalClear();

			// populate with new data
			if (fieldLayout != null)
			{
				foreach (Field field in fieldLayout.Fields)
				{
					// Only fields that allow grouping, show in the cell area and are not already
					// grouped get an available label.
					if (field.AllowGroupByResolved == true &&
						field.IsVisibleInCellArea == true &&
						field.IsGroupBy == false)
					{
						GroupByAreaFieldLabel availableFieldLabelToAdd = this.CreateGroupByAreaFieldLabelFromField(
							field,
							defaultStyle,
							false);

						availableFieldLabels.InternalAdd(availableFieldLabelToAdd);
					}
				}
			}

			if (notifyCollectionChanged)
			{
				// All callers pass true, so the collection raises one reset after the rebuild.
				availableFieldLabels.InternalReset();
			}
		}

		private void RefreshGroupedFieldLabels(FieldLayout fieldLayout, GroupByAreaFieldLabelCollection groupedFieldLabels, bool notifyCollectionChanged)
		{
			Style defaultStyle = this.GetDefaultGroupByFieldLabelStyle();

			// unhook from field drag events
			this.UnhookAllFieldLabelDragEventListeners(false, true);

			groupedFieldLabels.InternalClear();

			// populate with new data
			if (fieldLayout != null)
			{
				foreach (FieldSortDescription fieldSortDescription in fieldLayout.SortedFields)
				{
					// Grouped labels follow SortedFields order and skip plain sort entries.
					if (fieldSortDescription.IsGroupBy)
					{
						GroupByAreaFieldLabel groupedFieldLabelToAdd = this.CreateGroupByAreaFieldLabelFromField(
							fieldSortDescription.Field,
							defaultStyle,
							true);

						groupedFieldLabels.InternalAdd(groupedFieldLabelToAdd);
					}
				}
			}

			if (notifyCollectionChanged)
			{
				groupedFieldLabels.InternalReset();
			}
		}

		private void SetDragPositionFlags(Point pointInGroupByAreaCoords)
		{
			// Both area parts must be present. Their rectangles are in this area's coordinates to
			// match the pointer point.
			Rect rectGroupedFieldLabelsArea = new Rect(Utilities.TransformPointToAncestorCoordinates(new System.Windows.Point(0, 0), _groupedFieldLabelsArea, this), new Size(_groupedFieldLabelsArea.ActualWidth, _groupedFieldLabelsArea.ActualHeight));
			_isFieldLabelDragOverGroupedListArea = rectGroupedFieldLabelsArea.Contains(pointInGroupByAreaCoords);

			Rect rectAvailableFieldLabelsArea = new Rect(Utilities.TransformPointToAncestorCoordinates(new System.Windows.Point(0, 0), _availableFieldLabelsArea, this), new Size(_availableFieldLabelsArea.ActualWidth, _availableFieldLabelsArea.ActualHeight));
			_isFieldLabelDragOverAvailableListArea = rectAvailableFieldLabelsArea.Contains(pointInGroupByAreaCoords);
		}

		private void UnhookFieldLabelDragEventListeners(GroupByAreaFieldLabel groupByAreaFieldLabel)
		{
			groupByAreaFieldLabel.DragStarted -= new DragStartedEventHandler(this.OnGroupByAreaFieldLabelDragStarted);
			groupByAreaFieldLabel.DragDelta -= new DragDeltaEventHandler(this.OnGroupByAreaFieldLabelDragDelta);
			groupByAreaFieldLabel.DragCompleted -= new DragCompletedEventHandler(this.OnGroupByAreaFieldLabelDragCompleted);
		}

		private void UnhookAllFieldLabelDragEventListeners(bool unhookAvailableFieldLabels, bool unhookGroupedFieldLabels)
		{
			if (unhookAvailableFieldLabels)
			{
				foreach (GroupByAreaFieldLabel groupByAreaFieldLabel in this.AvailableFieldLabels)
				{
					this.UnhookFieldLabelDragEventListeners(groupByAreaFieldLabel);
				}
			}

			if (unhookGroupedFieldLabels)
			{
				foreach (GroupByAreaFieldLabel groupByAreaFieldLabel in this.GroupedFieldLabels)
				{
					this.UnhookFieldLabelDragEventListeners(groupByAreaFieldLabel);
				}
			}
		}

		private void VerifyAvailableFieldLabelsArea()
		{
			DependencyObject depObj = this.GetTemplateChild("PART_AvailableFieldLabelsArea");

			if (depObj == null)
				return;


			FrameworkElement frameworkElem = depObj as FrameworkElement;

			if (frameworkElem == null)
			{
				string exceptionMessage = SR.GetString("LE_NotSupportedException_4", "FrameworkElement", "PART_AvailableFieldLabelsArea", "GroupByArea", depObj.GetType().Name);
				throw new NotSupportedException(exceptionMessage);
			}

			_availableFieldLabelsArea = frameworkElem;
		}

		private void VerifyGroupedFieldLabelsArea()
		{
			DependencyObject depObj = this.GetTemplateChild("PART_GroupedFieldLabelsArea");

			if (depObj == null)
				return;


			FrameworkElement frameworkElem = depObj as FrameworkElement;

			if (frameworkElem == null)
			{
				string exceptionMessage = SR.GetString("LE_NotSupportedException_4", "FrameworkElement", "PART_GroupedFieldLabelsArea", "GroupByArea", depObj.GetType().Name);
				throw new NotSupportedException(exceptionMessage);
			}

			_groupedFieldLabelsArea = frameworkElem;
		}

		private void VerifyInsertionPoint()
		{
			DependencyObject depObj = this.GetTemplateChild("PART_InsertionPoint");

			if (depObj == null)
				return;


			FrameworkElement frameworkElem = depObj as FrameworkElement;

			if (frameworkElem == null)
			{
				string exceptionMessage = SR.GetString("LE_NotSupportedException_4", "FrameworkElement", "PART_InsertionPoint", "GroupByArea", depObj.GetType().Name);
				throw new NotSupportedException(exceptionMessage);
			}

			_insertionPoint = frameworkElem;
		}

		private static void OnToggleExpandedState(object target, ExecutedRoutedEventArgs args)
		{
			GroupByArea area = target as GroupByArea;

			if (area != null)
			{
				// When IsExpanded is bound to the presenter, the two-way binding carries the
				// toggle back to it.
				area.IsExpanded = !area.IsExpanded;
			}
			else
			{
				throw new InvalidOperationException(SR.GetString("LE_InvalidOperationException_13"));
			}
		}

		private static void OnQueryToggleExpandedState(object target, CanExecuteRoutedEventArgs args)
		{
			args.CanExecute = true;
		}

		#endregion Event Handlers

		#endregion Private/Internal Properties
		#endregion Properties
		#region Events

		#region Collapsed Event

		/// <summary>
		/// Identifies the <see cref="Collapsed"/> routed event
		/// </summary>
		public static readonly RoutedEvent CollapsedEvent;

		/// <summary>
		/// Called when the GroupBy is collapsed.
		/// </summary>
		protected internal virtual void OnCollapsed()
		{
			RoutedEventArgs e = new RoutedEventArgs(GroupByArea.CollapsedEvent, this);
			this.RaiseEvent(e);
		}

		/// <summary>
		/// An event indicating that the GroupBy has collapsed.
		/// </summary>
		/// <seealso cref="HideInsertionPoint"/>
		/// <seealso cref="HidePrompts"/>
		/// <seealso cref="ShowInsertionPoint"/>
		/// <seealso cref="ShowPrompts"/>
		/// <seealso cref="Collapsed"/>
		/// <seealso cref="AvailableFieldLabels"/>
		/// <seealso cref="GroupedFieldLabels"/>
		public event RoutedEventHandler Collapsed
		{
			add
			{
				this.AddHandler(GroupByArea.CollapsedEvent, value);
			}
			remove
			{
				this.RemoveHandler(GroupByArea.CollapsedEvent, value);
			}
		}

		#endregion Collapsed Event

		#region Expanded Event

		/// <summary>
		/// Identifies the <see cref="Expanded"/> routed event
		/// </summary>
		public static readonly RoutedEvent ExpandedEvent;

		/// <summary>
		/// Called when the GroupBy is expanded.
		/// </summary>
		protected internal virtual void OnExpanded()
		{
			RoutedEventArgs e = new RoutedEventArgs(GroupByArea.ExpandedEvent, this);
			this.RaiseEvent(e);
		}

		/// <summary>
		/// An event indicating that the GroupBy area has expanded.
		/// </summary>
		/// <seealso cref="HideInsertionPoint"/>
		/// <seealso cref="HidePrompts"/>
		/// <seealso cref="ShowInsertionPoint"/>
		/// <seealso cref="ShowPrompts"/>
		/// <seealso cref="Expanded"/>
		/// <seealso cref="AvailableFieldLabels"/>
		/// <seealso cref="GroupedFieldLabels"/>
		public event RoutedEventHandler Expanded
		{
			add
			{
				this.AddHandler(GroupByArea.ExpandedEvent, value);
			}
			remove
			{
				this.RemoveHandler(GroupByArea.ExpandedEvent, value);
			}
		}

		#endregion Expanded Event

		#region HideInsertionPoint Event

		/// <summary>
		/// Identifies the <see cref="HideInsertionPoint"/> routed event
		/// </summary>
		public static readonly RoutedEvent HideInsertionPointEvent;

		/// <summary>
		/// Called when the insertion point is hidded.
		/// </summary>
		protected internal virtual void OnHideInsertionPoint()
		{
			RoutedEventArgs e = new RoutedEventArgs(GroupByArea.HideInsertionPointEvent, this);
			this.RaiseEvent(e);

			// Kept in step with the marker so DragCompleted and DragDelta know whether a hide is
			// needed.
			_isDragInsertionPointHighlighted = false;
		}

		/// <summary>
		/// Occurs when the insertion point is hidden.
		/// </summary>
		/// <seealso cref="HidePrompts"/>
		/// <seealso cref="ShowInsertionPoint"/>
		/// <seealso cref="ShowPrompts"/>
		/// <seealso cref="HideInsertionPoint"/>
		/// <seealso cref="AvailableFieldLabels"/>
		/// <seealso cref="GroupedFieldLabels"/>
		public event RoutedEventHandler HideInsertionPoint
		{
			add
			{
				this.AddHandler(GroupByArea.HideInsertionPointEvent, value);
			}
			remove
			{
				this.RemoveHandler(GroupByArea.HideInsertionPointEvent, value);
			}
		}

		#endregion HideInsertionPoint Event

		#region HidePrompts Event

		/// <summary>
		/// Identifies the <see cref="HidePrompts"/> routed event
		/// </summary>
		public static readonly RoutedEvent HidePromptsEvent;

		/// <summary>
		/// Called when the prompts are hidden.
		/// </summary>
		protected internal virtual void OnHidePrompts()
		{
			RoutedEventArgs e = new RoutedEventArgs(GroupByArea.HidePromptsEvent, this);
			this.RaiseEvent(e);
		}

		/// <summary>
		/// Occurs when the prompts are hidden
		/// </summary>
		/// <seealso cref="ShowInsertionPoint"/>
		/// <seealso cref="ShowPrompts"/>
		/// <seealso cref="HideInsertionPoint"/>
		/// <seealso cref="AvailableFieldLabels"/>
		/// <seealso cref="GroupedFieldLabels"/>
		public event RoutedEventHandler HidePrompts
		{
			add
			{
				this.AddHandler(GroupByArea.HidePromptsEvent, value);
			}
			remove
			{
				this.RemoveHandler(GroupByArea.HidePromptsEvent, value);
			}
		}

		#endregion HidePrompts Event

		#region ShowInsertionPoint Event

		/// <summary>
		/// Identifies the <see cref="ShowInsertionPoint"/> routed event
		/// </summary>
		public static readonly RoutedEvent ShowInsertionPointEvent;

		/// <summary>
		/// Called when the prompt is shown.
		/// </summary>
		protected internal virtual void OnShowInsertionPoint()
		{
			RoutedEventArgs e = new RoutedEventArgs(GroupByArea.ShowInsertionPointEvent, this);
			this.RaiseEvent(e);

			// Set after the event so DragCompleted knows the marker must be hidden.
			_isDragInsertionPointHighlighted = true;
		}

		/// <summary>
		/// Occurs when the insertion point becomes visible.
		/// </summary>
		/// <seealso cref="HidePrompts"/>
		/// <seealso cref="ShowPrompts"/>
		/// <seealso cref="HideInsertionPoint"/>
		/// <seealso cref="ShowInsertionPoint"/>
		/// <seealso cref="AvailableFieldLabels"/>
		/// <seealso cref="GroupedFieldLabels"/>
		public event RoutedEventHandler ShowInsertionPoint
		{
			add
			{
				this.AddHandler(GroupByArea.ShowInsertionPointEvent, value);
			}
			remove
			{
				this.RemoveHandler(GroupByArea.ShowInsertionPointEvent, value);
			}
		}

		#endregion ShowInsertionPoint Event

		#region ShowPrompts Event

		/// <summary>
		/// Identifies the <see cref="ShowPrompts"/> routed event
		/// </summary>
		public static readonly RoutedEvent ShowPromptsEvent;

		/// <summary>
		/// Called when prompts are shown.
		/// </summary>
		protected internal virtual void OnShowPrompts()
		{
			RoutedEventArgs e = new RoutedEventArgs(GroupByArea.ShowPromptsEvent, this);
			this.RaiseEvent(e);
		}

		/// <summary>
		/// An event indicating that the 'please do something here' prompts are visible.
		/// </summary>
		/// <seealso cref="HidePrompts"/>
		/// <seealso cref="HideInsertionPoint"/>
		/// <seealso cref="ShowInsertionPoint"/>
		/// <seealso cref="ShowPrompts"/>
		/// <seealso cref="AvailableFieldLabels"/>
		/// <seealso cref="GroupedFieldLabels"/>
		public event RoutedEventHandler ShowPrompts
		{
			add
			{
				this.AddHandler(GroupByArea.ShowPromptsEvent, value);
			}
			remove
			{
				this.RemoveHandler(GroupByArea.ShowPromptsEvent, value);
			}
		}

		#endregion ShowPrompts Event

		#endregion Events
	} //GroupByArea
}
