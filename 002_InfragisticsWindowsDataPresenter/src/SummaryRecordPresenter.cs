/*
 * Displays a summary record and indents its content area under group-by levels. When a record is
 * assigned, the presenter stores it in the read-only SummaryRecord property and passes it to the
 * nested ContentAreaMarginsManager. That helper computes a ContentAreaMargins thickness of one
 * expansion-indicator extent per deeper group-by level. MeasureOverride measures a descendant
 * ExpansionIndicator and caches its size on both the helper and the DataPresenter, so presenters
 * that have not measured one can reuse it. A tracker on the field layout's InternalVersion reruns
 * the margin calculation, and default templates are read once from a resource style into static
 * fields shared by all instances.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls; // ControlTemplate
using System.Windows.Media;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Themes;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
    /// A control used to display a <see cref="SummaryRecord"/>.
	/// </summary>
    /// <seealso cref="SummaryRecordPresenter"/>
	/// <seealso cref="SummaryRecord"/>
	/// <seealso cref="DataRecordPresenter"/>
	/// <seealso cref="AddRecordPresenter"/>
	/// <seealso cref="SummaryManager.TopRecordsSummaryRows"/>
	/// <seealso cref="SummaryManager.BottomRecordsSummaryRows"/>
	/// <seealso cref="SummaryManager.RecordsSummaryRows"/>
	/// <seealso cref="XamDataGrid.RecordPresenterTemplateSelector"/>
	/// <seealso cref="SummaryDefinition.ShowSummariesForGroupBy"/>
    /// <seealso cref="GroupByRecordPresenter.InSummariesMode"/>
    /// <seealso cref="SummaryRecordAreaAvailability"/>
    public class SummaryRecordPresenter : RecordPresenter
    {
        #region Private Members

        /// <summary>
        /// Owned by this presenter and created with it as the element; it writes ContentAreaMargins
        /// back onto this presenter.
        /// </summary>
        private ContentAreaMarginsManager	_contentAreaMarginsManager;

        /// <summary>
        /// Tracker whose handler is the helper's InitContentAreaMargins, so a change in
        /// SummaryRecord.FieldLayout.InternalVersion recomputes the margins.
        /// </summary>
        private GridUtilities.PropertyValueTracker _internalVersionTracker;

        #endregion //Private Members			
	
		#region Constructor

        static SummaryRecordPresenter()
        {
            // Overriding the default style key makes the theme style keyed by this type apply
            // instead of the base RecordPresenter style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SummaryRecordPresenter), new FrameworkPropertyMetadata(typeof(SummaryRecordPresenter)));

			// Summary rows are not focusable by default; KnownBoxes.FalseBox supplies the boxed
			// false value.
			UIElement.FocusableProperty.OverrideMetadata(typeof(SummaryRecordPresenter), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
        }

		/// <summary>
		/// Initializes a new <see cref="SummaryRecordPresenter"/>
		/// </summary>
		public SummaryRecordPresenter()
		{
            // Must be created before the tracker, because the tracker's handler is a delegate
            // bound to this helper's instance method, and a delegate cannot be bound to a null
            // target.
            this._contentAreaMarginsManager = new ContentAreaMarginsManager(this);

            this._internalVersionTracker = new GridUtilities.PropertyValueTracker(
                this, "SummaryRecord.FieldLayout.InternalVersion", 
                new GridUtilities.PropertyValueTracker.PropertyValueChangedHandler(this._contentAreaMarginsManager.InitContentAreaMargins));
		}

		#endregion //Constructor	

		#region Base class overrides

		#region GetDefaultTemplateProperty

		/// <summary>
		/// Set once the default templates have been loaded; the three template fields below are
		/// static, so the load happens once per process for all instances.
		/// </summary>
		private static bool s_DefaultTemplatesCached = false;
        private static ControlTemplate s_DefaultTemplate = null;
        private static ControlTemplate s_DefaultTemplateTabluar = null;
        private static ControlTemplate s_DefaultTemplateCardView = null;

        /// <summary>
        /// Maps a template property to its cached default: Template, TemplateGridView and
        /// TemplateCardView each have one, and any other property yields null.
        /// </summary>
        internal override ControlTemplate GetDefaultTemplateProperty( DependencyProperty templateProperty )
        {
            // The unlocked check skips the lock on every call after the first load.
            if (s_DefaultTemplatesCached == false)
            {
                // Rechecking under the lock means only one thread reads the style when several
                // arrive before the flag is set.
                lock (typeof(SummaryRecordPresenter))
                {
                    if (s_DefaultTemplatesCached == false)
                    {
                        s_DefaultTemplatesCached = true;

                        // If the generic resource set has no style for this control, all three
                        // templates stay null and every lookup below returns null.
                        Style style = DataPresenterResourceSet<DataPresenterGeneric.Locator>.SummaryRecordPresenter;
                        if (style != null)
                        {
                            // Pulls the value that the style's setters assign to each template
                            // property, rather than applying the style itself.
                            s_DefaultTemplate = Utilities.GetPropertyValueFromStyle(style, TemplateProperty, true, false) as ControlTemplate;
                            s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle(style, SummaryRecordPresenter.TemplateGridViewProperty, true, false) as ControlTemplate;
                            s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle(style, SummaryRecordPresenter.TemplateCardViewProperty, true, false) as ControlTemplate;
                        }
                    }
                }
            }

            // Comparisons are by identity of the DependencyProperty instance passed in.
            if (templateProperty == TemplateProperty)
                return s_DefaultTemplate;

            if (templateProperty == RecordPresenter.TemplateGridViewProperty)
                return s_DefaultTemplateTabluar;

            if (templateProperty == RecordPresenter.TemplateCardViewProperty)
                return s_DefaultTemplateCardView;

            return null;
        }

		#endregion //GetDefaultTemplateProperty

		#endregion Base class overrides	
    
		#region Base class overrides
        /// <summary>
        /// Summary rows use the generator's summary-specific content area template instead of the
        /// one for data records.
        /// </summary>
        internal override DataTemplate GetRecordContentAreaTemplate(FieldLayoutTemplateGenerator generator)
        {
            return generator.GeneratedSummaryRecordContentAreaTemplate;
        }
		#endregion //Base class overrides	

        #region OnRecordChanged
		/// <summary>
		/// Invoked when a new <see cref="Infragistics.Windows.DataPresenter.RecordBase"/> object becomes associated with the <see cref="RecordPresenter"/>.
		/// </summary>
		/// <param name="oldRecord">The previous record object associated with the control</param>
		/// <param name="newRecord">The current record object associated with the control</param>
		protected override void OnRecordChanged(Record oldRecord, Record newRecord)
		{
			// The base runs first; the record is then published through the private key, because
			// SummaryRecord is read-only to outside callers.
			base.OnRecordChanged(oldRecord, newRecord);

			this.SetValue(SummaryRecordPresenter.SummaryRecordPropertyKey, newRecord);

			// The helper recomputes margins only when this record differs from the one it already
			// holds.
			this._contentAreaMarginsManager.InitRecord(newRecord);
		}
		#endregion //OnRecordChanged	

        #region UpdateAutoFitProperties

        internal override void UpdateAutoFitProperties()
        {
            // A presenter that is not arranged in view drops its auto-fit cell area values and
            // skips the base update entirely.
            if (!this.IsArrangedInView)
            {
                DataRecordPresenter.ClearAutoFitCellAreaProperties(this);
                return;
            }

            base.UpdateAutoFitProperties();

            // Reuses the DataRecordPresenter helper so summary cells follow the same auto-fit
            // sizing as data cells.
            DataRecordPresenter.UpdateAutoFitPropertiesHelper(this);
        }

        #endregion //UpdateAutoFitProperties

        #region MeasureOverride

        /// <summary>
        /// Called to re-measure a control.
        /// </summary>
        /// <param name="availableSize">The maximum size that the method can return.</param>
        /// <returns>The desired size of the control.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // The base measure runs first so that any ExpansionIndicator in the template has a
            // current DesiredSize before it is read below.
            Size desiredSize = base.MeasureOverride(availableSize);

            // Finds the first ExpansionIndicator in this presenter's visual subtree; if the
            // template has none, nothing is cached and the margins are not recomputed here.
            ExpansionIndicator expansionIndicator = Utilities.GetDescendantFromType(this, typeof(ExpansionIndicator), true) as ExpansionIndicator;

            if (null != expansionIndicator)
            {
                // An Empty or zero size is not cached by the helper, but the margins are still
                // recomputed because true is passed.
                Size desiredSize1 = expansionIndicator.DesiredSize;
                
                // Call CacheExpansionIndicatorSize on the ContentAreaMarginsManager
                // object so that cached value gets stored in the DataPresenter.
                _contentAreaMarginsManager.CacheExpansionIndicatorSize(desiredSize1, true);
            }

            return desiredSize;
        }
        #endregion //MeasureOverride

        #region Private Methods

        #region ContentAreaMarginsManager 

        /// <summary>
        /// Helper class to manage the records ExpansionIndicator visibility.
        /// </summary>
        internal class ContentAreaMarginsManager
        {
            #region Private Members

            // Initialize the cache to Empty
            private Size _cacheedExpansionIndicatorSize = Size.Empty;
            /// <summary>
            /// The element whose ContentAreaMargins value is read and written; the shown code
            /// treats it as either a SummaryRecordPresenter or a GroupBySummariesPresenter.
            /// </summary>
            private FrameworkElement _element;
            /// <summary>
            /// Null until InitRecord supplies a record; while null, CalcContentAreaMargins yields a
            /// zero thickness.
            /// </summary>
            private Record _record;
            /// <summary>
            /// Forces the first InitContentAreaMargins call to write a value even when it equals
            /// the property's current value.
            /// </summary>
            private bool _firstTime = true;

            #endregion //Private Members	
    
            #region Constructor

            internal ContentAreaMarginsManager(FrameworkElement element)
            {
                this._element = element;
            }

            #endregion //Constructor	
        
            #region Internal Methods

            #region CacheExpansionIndicatorSize

            /// <summary>
            /// Finds an ExpansionIndicator without a size being supplied. A SummaryRecordPresenter
            /// searches its own subtree, and a GroupBySummariesPresenter searches from its nearest
            /// GroupByRecordPresenter ancestor. That ancestor search reads
            /// this._record.DataPresenter as its limit, so InitRecord must have supplied a record
            /// first, and for any other element type nothing is found.
            /// </summary>
            internal void CacheExpansionIndicatorSize()
            {
                DependencyObject parent = null;
                if ( this._element is SummaryRecordPresenter )
                    parent = this._element;
                else if ( this._element is GroupBySummariesPresenter )
                {
                    // Stop looking once we get to the DataPresenter
                    parent = Utilities.GetAncestorFromType(this._element, typeof(GroupByRecordPresenter), true, this._record.DataPresenter);
                }

                ExpansionIndicator expansionIndicator = null != parent ? Utilities.GetDescendantFromType(parent, typeof(ExpansionIndicator), true) as ExpansionIndicator : null;

                if (null != expansionIndicator)
                {
                    Size desiredSize1 = expansionIndicator.DesiredSize;
                    // The measured size is cached and the margins are recomputed, the same path
                    // MeasureOverride takes.
                    this.CacheExpansionIndicatorSize(desiredSize1, true);
                }
            }

            #endregion //CacheExpansionIndicatorSize	

            #region CacheExpansionIndicatorSize


            /// <summary>
            /// Only a non-empty, non-zero size replaces the cache, so a collapsed indicator
            /// measuring (0,0) leaves the earlier value in place. The size is also copied onto the
            /// DataPresenter, where GetExpansionIndicatorSize falls back to it for helpers that
            /// never measured an indicator themselves.
            /// </summary>
            internal void CacheExpansionIndicatorSize(Size size, bool initContentAreaMargins)
            {
                if (!size.IsEmpty && !GridUtilities.AreClose(size, new Size(0, 0)))
                {
                    this._cacheedExpansionIndicatorSize = size;

                    DataPresenterBase dp = null != this._record ? this._record.DataPresenter : null;

                    if (null != dp)
                    {
                        dp._cacheedExpansionIndicatorSize = size;
                    }
                }

                if (initContentAreaMargins)
                {
                    this.InitContentAreaMargins();
                }
            }

            #endregion //CacheExpansionIndicatorSize

            #region CalcContentAreaMargins

            /// <summary>
            /// Indents only records whose parent collection holds group-by records. The indent is
            /// the number of group-by fields minus this collection's field index minus one. For
            /// example, with three group-by fields, the field at index 0 gives an indent of 2. An
            /// indicator 20 high in row orientation then gives Top = 40, and in the other
            /// orientation the indicator width goes into Left.
            /// </summary>
            private Thickness CalcContentAreaMargins()
            {
                Thickness contentAreaMargins = new Thickness();
                
                // Each link of the record, collection, layout and presenter chain is null-checked;
                // if any is missing, a zero thickness is returned.
                RecordCollectionBase rca = null != this._record ? this._record.ParentCollection : null;
                FieldLayout fl = null != rca ? rca.FieldLayout : null;
                DataPresenterBase dp = null != fl ? fl.DataPresenter : null;

				if (null != dp)
				{
					if (RecordType.GroupByField == rca.RecordsType)
					{
						ViewBase viewBase = dp.CurrentViewInternal;
						// No view, or a view without a logical orientation, is treated as row
						// orientation, like an explicit Horizontal orientation.
						bool isInRowOrientaion = null == viewBase || !viewBase.HasLogicalOrientation || Orientation.Horizontal == viewBase.LogicalOrientation;

						// A GroupBySummariesPresenter is indented only when it displays summaries
						// as cells; every other element always takes this branch.
						if (!(this._element is GroupBySummariesPresenter) || (this._element as GroupBySummariesPresenter).DisplaySummariesAsCells)
						{
							FieldSortDescriptionCollection sds = fl.SortedFields;

							int groupByFieldCount = sds.CountOfGroupByFields;

							Field field = rca.GroupByField;

							// A field missing from the sorted fields gives -1, and an index at or
							// beyond the group-by count means the field is not a group-by field,
							// so neither case adds an indent.
							int index = null != field ? sds.IndexOf(field) : -1;
			                    
							if (index >= 0 && index < groupByFieldCount)
							{
								int indent = groupByFieldCount - index - 1;

								// Uses this helper's own measured size if it has one, otherwise
								// the value shared on the DataPresenter.
								Size expSize = this.GetExpansionIndicatorSize();

								double offset = indent * (isInRowOrientaion ? expSize.Height : expSize.Width);

								if (this._element is GroupBySummariesPresenter)
								{
									if (!isInRowOrientaion)
									{
										// In column orientation a GroupBySummariesPresenter is
										// also shifted past the record selectors, but only when
										// they are shown and placed left of the cell area.
										double recordSelectorExtent = null != viewBase && viewBase.ShouldDisplayRecordSelectors && RecordSelectorLocation.LeftOfCellArea == fl.RecordSelectorLocationResolved
											? fl.RecordSelectorExtentResolved : 0;

										offset += recordSelectorExtent;
									}
								}


								// Row orientation pushes the content down, and column orientation
								// pushes it right.
								if (isInRowOrientaion)
									contentAreaMargins.Top = offset;
								else
									contentAreaMargins.Left = offset;
							}
						}
					}
				}
                return contentAreaMargins;
            }

            #endregion //CalcContentAreaMargins


            #region GetExpansionIndicatorSize
            // Helper method to get the ExpansionIndicatorSize.
            private Size GetExpansionIndicatorSize()
            {
                // The helper's own measurement takes priority over the DataPresenter's shared
                // value, and Empty is returned when neither is available.
                if (!this._cacheedExpansionIndicatorSize.IsEmpty)
                    return this._cacheedExpansionIndicatorSize;

                DataPresenterBase dp = null != this._record ? this._record.DataPresenter : null;

                if (null != dp)
                    return dp._cacheedExpansionIndicatorSize;

                return Size.Empty;
            }

            #endregion //GetExpansionIndicatorSize	
    
            #region InitContentAreaMargins

            // Note: cannot make this private becasue we wire it up to a handler
            internal void InitContentAreaMargins()
            {
                if (null != this._record)
                {
                    Visibility iv = this._record.ExpansionIndicatorVisibility;
                }

                if (null == this._element)
                    return;

                // The SummaryRecordPresenter property identifier is used for any element,
                // including a GroupBySummariesPresenter.
                DependencyProperty contentAreaMarginsProperty = SummaryRecordPresenter.ContentAreaMarginsProperty;

                Thickness oldMargins = (Thickness)this._element.GetValue(contentAreaMarginsProperty);

                Thickness newMargins = this.CalcContentAreaMargins();

                // The value is written only when it differs within AreClose tolerance, which
                // avoids needless property-change and layout work, or on the very first call.
                if (!GridUtilities.AreClose(oldMargins, newMargins) || this._firstTime)
                {
                    this._firstTime = false;
                    this._element.SetValue(contentAreaMarginsProperty, newMargins);
                }
            }

            #endregion //InitContentAreaMargins	

            #region InitRecord

            /// <summary>
            /// Assigning the same record again does nothing; any different record, including null,
            /// replaces it and recomputes the margins.
            /// </summary>
            internal void InitRecord(Record newRecord)
            {
                if (this._record != newRecord)
                {
                    this._record = newRecord;
                    this.InitContentAreaMargins();
                }
            }
            #endregion //InitRecord	
    
            #endregion //Internal Methods	

        }
        #endregion //ContentAreaMarginsManager

        #endregion //Private Methods	

		#region Properties

		#region Public Properties

		#region ContentAreaMargins

		/// <summary>
        /// Identifies the <see cref="ContentAreaMargins"/> dependency property.
		/// </summary>
		/// <seealso cref="ContentAreaMargins"/>
        public static readonly DependencyProperty ContentAreaMarginsProperty = DependencyProperty.Register("ContentAreaMargins",
                                                                typeof(Thickness),
                                                                typeof(SummaryRecordPresenter),
                                                                new FrameworkPropertyMetadata(new Thickness()));

        /// <summary>
        /// Returns or sets the value of the <see cref="ContentAreaMargins"/> dependency property.
        /// </summary>
        /// <seealso cref="ContentAreaMarginsProperty"/>
        [Bindable(true)]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public Thickness ContentAreaMargins
        {
            get { return (Thickness)this.GetValue(ContentAreaMarginsProperty); }
            set { this.SetValue(ContentAreaMarginsProperty, value); }
        }

		#endregion // ContentAreaMargins

		#region Summary Record Panels background Properties
		
		#region HeaderAreaBackground

		/// <summary>
		/// Identifies the <see cref="HeaderAreaBackground"/> dependency property
		/// </summary>
		public static readonly DependencyProperty HeaderAreaBackgroundProperty = DataRecordPresenter.HeaderAreaBackgroundProperty.AddOwner(typeof(SummaryRecordPresenter));
        
		/// <summary>
		/// Passed through value to the <see cref="DataRecordPresenter.HeaderAreaBackground"/> property
		/// </summary>
		/// <seealso cref="HeaderAreaBackgroundProperty"/>
		public Brush HeaderAreaBackground
		{
			get
			{
				// AddOwner returns the same DependencyProperty instance, so using
				// DataRecordPresenter's identifier here is the same as using
				// HeaderAreaBackgroundProperty.
				return (Brush)this.GetValue(DataRecordPresenter.HeaderAreaBackgroundProperty);
			}
			set
			{
				this.SetValue(DataRecordPresenter.HeaderAreaBackgroundProperty, value);
			}
		}
		#endregion //HeaderAreaBackground
        

		#endregion //Summary Record Panels background Properties
		#endregion //Public Properties

		#region Internal Properties
		#region SummaryRecord

        /// <summary>
        /// The key stays private, so only this class can set the value, which it does in
        /// OnRecordChanged.
        /// </summary>
        private static readonly DependencyPropertyKey SummaryRecordPropertyKey =
            DependencyProperty.RegisterReadOnly("SummaryRecord",
            typeof(SummaryRecord), typeof(SummaryRecordPresenter), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Identifies the <see cref="SummaryRecord"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SummaryRecordProperty = SummaryRecordPresenter.SummaryRecordPropertyKey.DependencyProperty;


		/// <summary>
		/// (Read only) Returns the <see cref="SummaryRecord" /> for which this object is a presentation (read-only)
        /// </summary>
		/// <seealso cref="SummaryRecord"/>
        [Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		[ReadOnly(true)]
		[Browsable(false)]
        public SummaryRecord SummaryRecord
        {
            // Holds whatever OnRecordChanged last stored, and is null before any record is
            // assigned.
            get { return (SummaryRecord)this.GetValue(SummaryRecordProperty); }
        }

		#endregion //SummaryRecord
		#endregion //Internal Properties

		#endregion Properties	
	
	}
}
