using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Markup;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Themes;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using System.Windows.Threading;
using System.Windows.Media;

namespace Infragistics.Windows.DataPresenter
{
	#region DataRecordPresenter Class
	/// <summary>
	/// A control that can be used to display data records.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// The <b>DataRecordPresenter</b> control can be placed on a Window to display a data record. The 
	/// <see cref="RecordPresenter.Record"/> property needs to be set to a valid <see cref="DataRecord"/>.
	/// </para>
	/// <para class="note"><b>Note:</b> when display a <b>DataRecordPresenter</b> outside the scope of
	/// a <see cref="XamDataGrid"/> the <see cref="RecordPresenter.Record"/> should be
	/// bound to the <see cref="Infragistics.Windows.Controls.SnapshotDataProvider.LastSelectedRecord"/>
	/// property of the <see cref="Infragistics.Windows.Controls.SnapshotDataProvider"/> control, the
	/// <see cref="RecordPresenter.DataProvider"/> property should be set to the <b>SnapshotDataProvider</b>,
	/// and the <see cref="PresenterSettings"/> should be set to a <see cref="FieldLayoutPresenterSettings"/>
	/// instance to provide the <see cref="FieldLayoutSettings"/> and <see cref="FieldLayoutResourceSet"/>.</para> 
	/// <para class="body">
	/// The layout of the record is controlled by its <see cref="FieldLayout"/> as shown below.
	/// </para>
	/// <para class="body">
	/// The <b>DataRecordPresenter</b> extends <see cref="RecordPresenter"/> by adding several additional 
	/// properties.
	/// <ol>
	/// <li>
	/// The <see cref="IsDataChanged"/> property designed to be bound to XamDataGrid CellValuePresenter 
	/// instances to conditionally display cell values that have been changed.
	/// </li>
	/// <li>
	/// The <see cref="IsAddRecord"/> property used to indicate whether the record is an add-record.
	/// </li>
	/// </ol>
	/// </para>
	/// <para class="body">
	/// Please note this control is designed to render field input. If specific behaviors, such as nested records,  
	/// are needed that it doesn't provide, creating a customized version of the <i>DataRecordPresenter</i> 
	/// control is discussed in the topic <a href="XamDataGrid_Appearance_And_Behaviors_Overview.html#_Behaviors">Creating Custom Behavior for DataPresenter</a>.
	/// </para>
	/// </remarks>
	/// <seealso cref="DataRecordPresenter.DataRecordProperty"/>
	/// <seealso cref="DataRecordPresenter.IsAddRecordProperty"/>
	/// <seealso cref="DataRecordPresenter.IsDataChangedProperty"/>
	/// <seealso cref="RecordPresenter"/>
	/// <seealso cref="FieldLayout"/>
	/// <seealso cref="Field"/>
	/// <seealso cref="FieldLayoutPresenterSettings"/>
	/// <seealso cref="FieldLayoutSettings"/>
	/// <seealso cref="FieldLayoutResourceSet"/>
	public class DataRecordPresenter : RecordPresenter
	{
		#region Constructor

		static DataRecordPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataRecordPresenter), new FrameworkPropertyMetadata(typeof(DataRecordPresenter)));
		}

		/// <summary>
		/// Initializes a new instance of the DataRecordPresenter class.
		/// </summary>
		public DataRecordPresenter()
		{
		}

		#endregion //Constructor	

		#region Base Class Overrides

		#region GetDefaultTemplateProperty

		internal override System.Windows.Controls.ControlTemplate GetDefaultTemplateProperty(DependencyProperty templateProperty)
		{
			// Default templates are read from the generic theme style once per process and shared
			// by every instance. The flag is checked again inside the lock so that only one thread
			// does the lookup.
			if (false == DataRecordPresenter.s_DefaultTemplatesCached)
			{
				lock (typeof(DataRecordPresenter))
				{
					if (false == DataRecordPresenter.s_DefaultTemplatesCached)
					{
						// The flag is set before the style is read. If the style is missing or
						// throws partway through, later calls never retry, and the templates stay
						// null.
						DataRecordPresenter.s_DefaultTemplatesCached = true;

						Style style = DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.DataRecordPresenter;
						if (null != style)
						{
							// Only templates that the style itself sets are picked up. Any
							// property the style does not supply leaves its cache null, and that
							// null is returned to callers.
							DataRecordPresenter.s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(style, System.Windows.Controls.Control.TemplateProperty, true, false) as System.Windows.Controls.ControlTemplate;
							DataRecordPresenter.s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle(style, TemplateGridViewProperty, true, false) as System.Windows.Controls.ControlTemplate;
							DataRecordPresenter.s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(style, TemplateCardViewProperty, true, false) as System.Windows.Controls.ControlTemplate;
						}
					}
				}
			}

			if (templateProperty == Control.TemplateProperty)
				return DataRecordPresenter.s_DefaultTemplate;

			if (templateProperty == TemplateGridViewProperty)
				return DataRecordPresenter.s_DefaultTemplateTabluar;

			if (templateProperty == TemplateCardViewProperty)
				return DataRecordPresenter.s_DefaultTemplateCardView;

			// A template property other than the three known ones has no default.
			return null;
		}

		#endregion //GetDefaultTemplateProperty

		#region GetRecordContentAreaTemplateOverride

		internal override System.Windows.DataTemplate GetRecordContentAreaTemplate(FieldLayoutTemplateGenerator generator)
		{
			// The layout's template record always gets the full cell area template. Other records
			// may switch to the virtualized template, but only when the layout allows it.
			Record templateDataRecord = this.Record;
			FieldLayout fl = this.FieldLayout;
			if (templateDataRecord != fl.TemplateDataRecord && fl.CanUseVirtualizedCellAreaTemplate)
				return generator.GeneratedVirtualRecordContentAreaTemplate;

			return generator.GeneratedRecordContentAreaTemplate;
		}

		#endregion //GetRecordContentAreaTemplateOverride

		#region OnMouseLeftButtonDown
		/// <summary>
		/// Invoked when an unhandled <see cref="System.Windows.Input.Mouse.MouseDown"/> attached event reaches an element in its route that is derived from this class. 
		/// </summary>
		/// <param name="e">The event data. This event data reports details about the mouse button that was pressed and the handled state. </param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			if (false == e.Handled)
			{
				// A header record that shows no record or group-by content only displays labels.
				// Here a left click is swallowed so that it does not reach anything further up the
				// route.
				if (this.IsHeaderRecord && this.ShouldDisplayRecordContent == false && this.ShouldDisplayGroupByRecordContent == false)
				{
					DependencyObject originalSource = e.OriginalSource as DependencyObject;							

					if ( originalSource != null )
					{
						LabelPresenter labelPresenter = originalSource as LabelPresenter;

						if (labelPresenter == null)
							labelPresenter = Utilities.GetAncestorFromType(originalSource, typeof(LabelPresenter), true, this) as LabelPresenter;

						if ( labelPresenter != null)
						{
							// A label with a click action, such as sorting, must still receive the
							// click, so the event is left unhandled.
							if (labelPresenter.Field != null &&
								labelPresenter.Field.LabelClickActionResolved != LabelClickAction.Nothing)
								return;
						}
					}

					e.Handled = true;
				}                
			}        
		}
		#endregion //OnMouseLeftButtonDown	
    
		#region OnPropertyChanged

		/// <summary>
		/// Called when a property has been assigned a new value.
		/// </summary>
		/// <param name="e">An instance of <see cref="DependencyPropertyChangedEventArgs"/> providing the detailed information about the event.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// While bindings are being cleared, property changes come from teardown, so the
			// mirrored record state is left as it is.
			if (this.IsClearingBindings)
				return;

			if (e.Property == DataRecordPresenter.RecordProperty)
			{
				DataRecord record = e.NewValue as DataRecord;

				// DataRecord is cleared to null when the new record is not a DataRecord, for
				// example a group-by record.
				this.SetValue(DataRecordPropertyKey, record);

				// Header records and null records keep their previous IsAddRecord and
				// IsDataChanged values. Those values are not reset to false.
				if (null != record && false == this.IsHeaderRecord)
				{
					this.SetValue(IsAddRecordPropertyKey, KnownBoxes.FromValue(record.IsAddRecord));
					this.SetValue(IsDataChangedPropertyKey, KnownBoxes.FromValue(record.IsDataChanged));
				}
			}
			else if (e.Property == FrameworkElement.ActualHeightProperty ||
				e.Property == FrameworkElement.ActualWidthProperty)
			{
				DataPresenterBase dp = this.DataPresenter;
				if (dp != null)
				{
					// Width and height are checked separately so that a size change only triggers
					// an update along an axis that is set to auto-fit.
					if (e.Property == FrameworkElement.ActualHeightProperty && dp.IsAutoFitHeight)
						this.UpdateAutoFitProperties();
					
					if (e.Property == FrameworkElement.ActualWidthProperty && dp.IsAutoFitWidth)
						this.UpdateAutoFitProperties();
				}
			}
		}
		#endregion //OnPropertyChanged

		#region OnRecordPropertyChanged

		/// <summary>
		/// Called when a DataRecord property has been assigned a new value.
		/// </summary>
		/// <param name="e">An instance of <see cref="System.ComponentModel.PropertyChangedEventArgs"/> providing the detailed information about the event.</param>
		protected override void OnRecordPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnRecordPropertyChanged(e);

			switch (e.PropertyName)
			{
				case "IsAddRecord":
					// This assumes the record raising the change is a DataRecord. If DataRecord is
					// null, this line throws.
					this.SetValue(IsAddRecordPropertyKey, KnownBoxes.FromValue(this.DataRecord.IsAddRecord));
					return;

				case "IsDataChanged":
					this.SetValue(IsDataChangedPropertyKey, KnownBoxes.FromValue(this.DataRecord.IsDataChanged));
					return;
			}
		}
		#endregion //OnRecordPropertyChanged	  

		#endregion //Base Class Overrides	

		#region Properties

		#region Public Properties

		#region AutoFitCellAreaHeight (internal)

		/// <summary>
		/// These getters compute the value fresh each time. They do not read the cached
		/// AutoFitCellArea dependency properties.
		/// </summary>
		internal double AutoFitCellAreaHeight
		{
			get { return DataRecordPresenter.CalculateCellAreaAutoFitExtent(this, false); }
		}

		#endregion //AutoFitCellAreaHeight

		#region AutoFitCellAreaWidth (internal)

		internal double AutoFitCellAreaWidth
		{
			get { return DataRecordPresenter.CalculateCellAreaAutoFitExtent(this, true); }
		}

		#endregion //AutoFitCellAreaWidth

		#region DataRecord

		/// <summary>
		/// Returns the <see cref="DataRecord"/> associated with this instance 
		/// </summary>
		/// <seealso cref="RecordPresenter.Record"/>
		/// <seealso cref="RecordPresenter.RecordProperty"/>
		public DataRecord DataRecord
		{
			get { return this.Record as DataRecord; }
		}

		#endregion //DataRecord

		#region IsAddRecord

		/// <summary>
		/// Returns whether the <see cref="DataRecord"/> is an add-record, i.e. not an actual data record. (read-only)
		/// </summary>
		[ReadOnly(true)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsAddRecord
		{
			get { return (bool)this.GetValue(DataRecordPresenter.IsAddRecordProperty);		}
		}
		#endregion //IsAddRecord

		#region IsDataChanged

		/// <summary>
		/// Returns whether the <see cref="DataRecord"/> has any uncommitted changes. (read-only)
		/// </summary>
		[ReadOnly(true)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDataChanged
		{
			get { return (bool)this.GetValue(DataRecordPresenter.IsDataChangedProperty); }
		}
		#endregion //IsDataChanged

		#region HeaderAreaBackground

		/// <summary>
		/// Identifies the <see cref="HeaderAreaBackground"/> dependency property
		/// </summary>
		public static readonly DependencyProperty HeaderAreaBackgroundProperty = DependencyProperty.Register("HeaderAreaBackground",
			typeof(Brush), typeof(DataRecordPresenter), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Gets sets the background of the header area of the record
		/// </summary>
		public Brush HeaderAreaBackground
		{
			get
			{
				return (Brush)this.GetValue(DataRecordPresenter.HeaderAreaBackgroundProperty);
			}
			set
			{
				this.SetValue(DataRecordPresenter.HeaderAreaBackgroundProperty, value);
			}
		}

		#endregion //HeaderAreaBackground

		#endregion //Public Properties	
    
		#endregion //Properties

		#region Methods

		#region Public

		#region GetChildCellValuePresenters

		/// <summary>
		/// Returns a <see cref="CellValuePresenter"/> array containing the presenters that are currently displayed for the
		/// child <see cref="Field"/> elements in their associated cells.
		/// </summary>
		/// <returns>An array of <see cref="CellValuePresenter"/> instances.</returns>
		/// <seealso cref="CellValuePresenter"/>
		public CellValuePresenter[] GetChildCellValuePresenters()
		{
			List<CellValuePresenter> list = this.GetChildCellValuePresenterList();

			// The result is always a new array, and it is empty rather than null when no cells are
			// found.
			CellValuePresenter[] result = new CellValuePresenter[list.Count];

			if (list.Count > 0)
				list.CopyTo(result);

			return result;
		}
		#endregion // GetChildCellValuePresenters	

		#region OnRecordResized (Internal)
		/// <summary>
		/// Every cell is re-measured after the record's size changes. The hosting panel is
		/// re-measured as well, so it can recompute spanning and clipping.
		/// </summary>
		internal void OnRecordResized()
		{
			// The cells may need to be clipped so we need to tell the parent of the panel to update
			// so it can make the panel clip.
			this.InvalidateMeasure();

            UIElement spanningUIElement = null;
            // Cells are wrapped either in CellPresenters or as bare CellValuePresenters.
            // CellPresenters are tried first, and the value-presenter list is used only when there
            // are none.
            List<CellPresenter> cellPresenters = this.GetChildCellPresenterList();
            if (cellPresenters.Count > 0)
            {
                foreach(CellPresenter cp in cellPresenters)
                    cp.OnRecordResized();

                // Get the panel the cell presenters are embedded in 
                // so we can check if they are embedded in a 
                // VirtualizingDataRecordCellPanel and invalidate it's measure if so
                spanningUIElement = VisualTreeHelper.GetParent(cellPresenters[0]) as UIElement; 

            }
            else
            {
                List<CellValuePresenter> cvps = this.GetChildCellValuePresenterList();
                foreach (CellValuePresenter cvp in cvps)
                    cvp.InvalidateMeasure(); 
      

                // Get the panel the cell value presenters are embedded in 
                // so we can check if they are embedded in a 
                // VirtualizingDataRecordCellPanel and invalidate it's measure if so
                spanningUIElement =  cvps.Count > 0 ?
                                (VisualTreeHelper.GetParent(cvps[0]) as UIElement) :
                                null;
            }

            // Only a VirtualizingDataRecordCellPanel needs an explicit re-measure. Other panels
            // are skipped.
            if (spanningUIElement is VirtualizingDataRecordCellPanel)
                spanningUIElement.InvalidateMeasure();
		}
		#endregion //OnRecordResized

		#endregion //Public

		#region Internal

		#region CalculateCellAreaAutoFitExtent

		/// <summary>
		/// This returns the space available to the cell area along one axis, or NaN when auto-fit
		/// is off or the elements cannot be found. The result is at least 1. For example, with a
		/// clip width of 500 and a cell area offset of 120, the result is 380.
		/// </summary>
		internal static double CalculateCellAreaAutoFitExtent(RecordPresenter rp, bool isAutoFitWidth)
		{
			DataPresenterBase dp = rp.DataPresenter;

			if (dp == null)
				return double.NaN;

			if (isAutoFitWidth)
			{
				if (dp.IsAutoFitWidth == false)
					return double.NaN;
			}
			else
			{
				if (dp.IsAutoFitHeight == false)
					return double.NaN;
			}

			FrameworkElement clipToElement = null;
			FrameworkElement contentArea = null;
			bool isScaled;

			GetCellAreaAndRestrictToElement(rp, ref contentArea, ref clipToElement, out isScaled);

			if (clipToElement == null || contentArea == null)
				return double.NaN;

			// When a Viewbox scales the content, translated coordinates are not in clip-element
			// units, so the offset is treated as zero.
			Point point = isScaled == false
				? contentArea.TranslatePoint(new Point(), clipToElement)
				: new Point();

			if (isAutoFitWidth)
				return Math.Max(1, clipToElement.ActualWidth - point.X);

			return Math.Max(1, clipToElement.ActualHeight - point.Y);
		}
		#endregion //CalculateCellAreaAutoFitExtent

		#endregion //Internal

		#region Private

		#region GetCellAreaAndRestrictToElement

		/// <summary>
		/// This finds the element that bounds auto-fitting, usually the nearest
		/// ScrollContentPresenter, and the cell area to measure against it.
		/// </summary>
		private static void GetCellAreaAndRestrictToElement(RecordPresenter rp, ref FrameworkElement contentArea, ref FrameworkElement clipToElement, out bool isScaled)
		{
			ViewBase view = rp.DataPresenter == null ? null : rp.DataPresenter.CurrentViewInternal;
			Type clipToType;
			// Views that fit to the record stop the upward search at their own container type.
			// Other views stop at the RecordListControl.
			if (view != null && view.AutoFitToRecord)
				clipToType = view.RecordPresenterContainerType;
			else
				clipToType = typeof(RecordListControl);

			if (clipToType != null)
				clipToElement = DataRecordPresenter.GetAutoFitScrollPresenter(rp, clipToType, out isScaled) as System.Windows.Controls.ScrollContentPresenter;
			else
				isScaled = false;

			// When no scroll presenter is found and the search does not stop at RecordListControl,
			// the record presenter itself bounds the space.
			if (clipToElement == null && clipToType != typeof(RecordListControl))
				clipToElement = rp;

			if (clipToElement == null)
			{
				contentArea = null;
				return;
			}

			if (rp is SummaryRecordPresenter)
				contentArea = Utilities.GetDescendantFromType(rp, typeof(SummaryRecordCellArea), true) as SummaryRecordCellArea;
			else
				contentArea = Utilities.GetDescendantFromType(rp, typeof(DataRecordCellArea), true) as DataRecordCellArea;
			

			// With no cell area, as in header-only presenters, the label area is measured instead.
			// Nested clipping is not applied in that case.
			if (contentArea == null)
			{
				contentArea = Utilities.GetDescendantFromType(rp, typeof(HeaderLabelArea), true) as HeaderLabelArea;
				return;
			}

			if (view != null && view.IsNestedPanelsSupported == false)
				return;

			// check for nested DRP elements
			RecordPresenter lastRP = rp;
			// For child records, the search climbs through each enclosing DataRecordPresenter to
			// the outer scroll presenter, so nested records fit to the outermost viewport. The
			// loop ends once a top-level record is reached or no ancestor is found.
			while (clipToElement != null && rp.Record != null && rp.Record.ParentDataRecord != null)
			{
				lastRP = Utilities.GetAncestorFromType(clipToElement, typeof(DataRecordPresenter), true, rp.DataPresenter) as DataRecordPresenter;
				if (lastRP != null)
				{
					clipToElement = Utilities.GetAncestorFromType(
						lastRP, 
						typeof(System.Windows.Controls.ScrollContentPresenter),
						true,
							null,
							clipToType
							) as System.Windows.Controls.ScrollContentPresenter;
				}
				else
					break;
			}
		}
		#endregion //GetCellAreaAndRestrictToElement

		#region GetAutoFitScrollPresenter

		/// <summary>
		/// This walks up the visual tree to the first ScrollContentPresenter, or stops at an
		/// ancestor of stopAtType. It sets isScaled when it passes through a stretching Viewbox. It
		/// returns null if the root is reached first.
		/// </summary>
		private static DependencyObject GetAutoFitScrollPresenter(FrameworkElement descendant, Type stopAtType, out bool isScaled)
		{
			isScaled = false;
			DependencyObject parent = descendant;

			do
			{
				parent = VisualTreeHelper.GetParent(parent);

				Viewbox viewbox = parent as Viewbox;

				if (viewbox != null && viewbox.Stretch != Stretch.None )
				{
					isScaled = true;
					// A Viewbox is never the result, even if it is of stopAtType. The walk
					// continues past it.
					continue;
				}

				ScrollContentPresenter presenter = parent as ScrollContentPresenter;
				if (null != presenter)
					return presenter;
			}
			while (parent != null && stopAtType.IsAssignableFrom(parent.GetType()) == false);


			return parent;
		}
		#endregion //GetAutoFitScrollPresenter	

		#region GetChildCellValuePresenterList
		private List<CellValuePresenter> GetChildCellValuePresenterList()
		{
			FieldLayout fl = this.FieldLayout;

			if (fl == null)
				return new List<CellValuePresenter>( );

			List<CellValuePresenter> list = new List<CellValuePresenter>( fl.Fields.Count );

            // Only the direct cell area is searched, so cells from nested child records are not
            // collected.
            DataRecordCellArea dataRecordCellArea = Utilities.GetDescendantFromType(this, typeof(DataRecordCellArea), false) as DataRecordCellArea;
            DependencyObject container = dataRecordCellArea != null 
				? dataRecordCellArea.Content as DependencyObject
				: null;

			// Only a Grid or a virtualizing cell panel is searched. Any other content yields an
			// empty list.
			if ( container is System.Windows.Controls.Grid == false &&
				container is VirtualizingDataRecordCellPanel == false )
			{
				return list;
			}

			int cnt = System.Windows.Media.VisualTreeHelper.GetChildrenCount(container);
			for (int i = 0; i < cnt; ++i)
			{
				DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(container, i);

				// check to see if the CellValuePresenter is embedded directly
				if (child is CellValuePresenter)
				{
					list.Add(child as CellValuePresenter);
					continue;
				}

				// otherwise look for it as a descendant
				CellValuePresenter cvp = Utilities.GetDescendantFromType(child, typeof(CellValuePresenter), true) as CellValuePresenter;
				if ( null != cvp)
					list.Add( cvp );
			}

			return list;
		}
		#endregion //GetChildCellValuePresenterList	
    
		#region GetChildCellPresenterList
		/// <summary>
		/// Unlike the value-presenter list, this only collects CellPresenters that are direct
		/// children of the panel.
		/// </summary>
		private List<CellPresenter> GetChildCellPresenterList()
		{
			FieldLayout fl = this.FieldLayout;

			if (fl == null)
				return new List<CellPresenter>();

			List<CellPresenter> list = new List<CellPresenter>(fl.Fields.Count);

			DataRecordCellArea dataRecordCellArea = Utilities.GetDescendantFromType(this, typeof(DataRecordCellArea), false) as DataRecordCellArea;
			DependencyObject container = dataRecordCellArea != null
				? dataRecordCellArea.Content as DependencyObject
				: null;

			if (container is System.Windows.Controls.Grid == false &&
				container is VirtualizingDataRecordCellPanel == false)
			{
				return list;
			}

			int cnt = System.Windows.Media.VisualTreeHelper.GetChildrenCount(container);
			for (int i = 0; i < cnt; ++i)
			{
				DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(container, i);

				// check to see if the CellPresenter is embedded directly
				if (child is CellPresenter)
				{
					list.Add(child as CellPresenter);
				}
			}

			return list;
		}
		#endregion //GetChildCellPresenterList	

		#region UpdateAutoFitProperties

		internal override void UpdateAutoFitProperties()
		{
			// A presenter that is not arranged in view drops its auto-fit sizes, so they fall back
			// to NaN, the unset value.
			if (IsArrangedInView == false)
			{
				DataRecordPresenter.ClearAutoFitCellAreaProperties(this);
				return;
			}

			// The base update runs before this class computes its own cell-area extents.
			base.UpdateAutoFitProperties();

			DataRecordPresenter.UpdateAutoFitPropertiesHelper(this);
		}

		// Helper method to allow other RecordPresenter classes to call it
		internal static void ClearAutoFitCellAreaProperties(RecordPresenter rp)
		{
			rp.ClearValue(AutoFitCellAreaWidthPropertyKey);
			rp.ClearValue(AutoFitCellAreaHeightPropertyKey);
		}

		// Helper method to allow other RecordPresenter classes to call it
		internal static void UpdateAutoFitPropertiesHelper(RecordPresenter rp)
		{
			// Ignore header records without header content and records that don't display their content
			if ( rp.IsHeaderRecord )
			{
				if ( rp.HasHeaderContent == false)
					return;
			}
			else
				if ( rp.ShouldDisplayRecordContent == false )
					return;

			// Collapsed presenters keep whatever values they had before.
			if (rp.Visibility == Visibility.Collapsed)
				return;

			DataPresenterBase dp = rp.DataPresenter;

			if (dp == null)
				return;

			// Should cause the readonly dp to re-callculate it's effective Width
			if (dp.IsAutoFitWidth)
				rp.SetValue(AutoFitCellAreaWidthPropertyKey, CalculateCellAreaAutoFitExtent(rp, true));
			else
				rp.ClearValue(AutoFitCellAreaWidthPropertyKey);

			if (dp.IsAutoFitHeight)
				rp.SetValue(AutoFitCellAreaHeightPropertyKey, CalculateCellAreaAutoFitExtent(rp, false));
			else
				rp.ClearValue(AutoFitCellAreaHeightPropertyKey);
		}
		#endregion //UpdateAutoFitProperties	
    
		#endregion //Private

		#endregion //Methods
        
		#region Static Fields and Constructor
		#region Private Members

		// Used caches to store the default templates for each type
		private static bool s_DefaultTemplatesCached = false;
		private static ControlTemplate s_DefaultTemplate = null;
		private static ControlTemplate s_DefaultTemplateTabluar = null;
		private static ControlTemplate s_DefaultTemplateCardView = null;

		#endregion //Private Members	
  		#endregion //Static Fields and Constructor 

		#region Property IDs

		#region AutoFitCellAreaHeight

		/// <summary>
		/// NaN means no auto-fit extent applies. It is the default and the value after clearing.
		/// </summary>
		private static readonly DependencyPropertyKey AutoFitCellAreaHeightPropertyKey =
			DependencyProperty.RegisterReadOnly( "AutoFitCellAreaHeight",
													typeof( double ),
													typeof( DataRecordPresenter ),
													new FrameworkPropertyMetadata( double.NaN ));

		internal static readonly DependencyProperty AutoFitCellAreaHeightProperty =
			DataRecordPresenter.AutoFitCellAreaHeightPropertyKey.DependencyProperty;

		#endregion //AutoFitCellAreaHeight

		#region AutoFitCellAreaWidth

		private static readonly DependencyPropertyKey AutoFitCellAreaWidthPropertyKey =
			DependencyProperty.RegisterReadOnly( "AutoFitCellAreaWidth",
													typeof( double ),
													typeof( DataRecordPresenter ),	
													new FrameworkPropertyMetadata( double.NaN ));

		internal static readonly DependencyProperty AutoFitCellAreaWidthProperty =
			DataRecordPresenter.AutoFitCellAreaWidthPropertyKey.DependencyProperty;

		#endregion //AutoFitCellAreaWidth	
    
		#region DataRecord

		private static readonly DependencyPropertyKey DataRecordPropertyKey =
			DependencyProperty.RegisterReadOnly("DataRecord",
			typeof(DataRecord), typeof(DataRecordPresenter), new FrameworkPropertyMetadata());

		/// <summary>
		/// Identifies the <see cref="DataRecord"/> dependency property
		/// </summary>
		/// <seealso cref="DataRecord"/>
		/// <seealso cref="RecordPresenter.Record"/>
		/// <seealso cref="RecordPresenter.RecordProperty"/>
		public static readonly DependencyProperty DataRecordProperty =
			DataRecordPresenter.DataRecordPropertyKey.DependencyProperty;

		#endregion //DataRecord

		#region IsAddRecord

		private static readonly DependencyPropertyKey IsAddRecordPropertyKey =
			DependencyProperty.RegisterReadOnly("IsAddRecord",
			typeof(bool), typeof(DataRecordPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

		/// <summary>
		/// Identifies the <see cref="IsAddRecord"/> dependency property
		/// </summary>
		/// <seealso cref="IsAddRecord"/>
		public static readonly DependencyProperty IsAddRecordProperty =
			DataRecordPresenter.IsAddRecordPropertyKey.DependencyProperty;
		#endregion //IsAddRecord

		#region IsDataChanged

		private static readonly DependencyPropertyKey IsDataChangedPropertyKey =
			DependencyProperty.RegisterReadOnly("IsDataChanged",
			typeof(bool), typeof(DataRecordPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

		/// <summary>
		/// Identifies the <see cref="IsDataChanged"/> dependency property
		/// </summary>
		/// <seealso cref="IsDataChanged"/>
		public static readonly DependencyProperty IsDataChangedProperty =
			DataRecordPresenter.IsDataChangedPropertyKey.DependencyProperty;
		#endregion //IsDataChanged

		#endregion // Property IDs
	}

	#endregion //DataRecordPresenter Class
}
