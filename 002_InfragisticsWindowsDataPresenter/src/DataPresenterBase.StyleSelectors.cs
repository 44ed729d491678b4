/*
 * Style selectors that choose WPF styles for the presenter's record-related elements by finding
 * the FieldLayout that governs the element and handing it, with the item and container, to an
 * inherited SelectStyle overload. Each lookup first uses the item when it is a Record, then the
 * container when it is the element type in question, and finally the nearest ancestor's attached
 * FieldLayout property. The record presenter selector first routes group-by, expandable-field and
 * summary records to their own selection paths and applies the field-layout lookup only to other
 * items. A few private delegate signatures are declared at the end.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Base class virtual for deriviations drawing data
    /// </summary>
    public abstract partial class DataPresenterBase : Infragistics.Windows.Controls.IGControlBase, Infragistics.Windows.Resizing.IResizeHost, Infragistics.Windows.Selection.ISelectionHost, Infragistics.Windows.Commands.ICommandHost, Infragistics.Windows.Scrolling.IDeferredScrollHost, IViewPanelInfo, Infragistics.Windows.Reporting.IEmbeddedVisualPaginatorFactory
    {
        /// <summary>
        /// Chooses the style for DataRecordCellArea elements, based on the cell area style and
        /// style selector settings of the resolved FieldLayout.
        /// </summary>
        internal class DPRecordCellAreaStyleSelector : FieldLayoutSettingsStyleSelector
        {
            internal DPRecordCellAreaStyleSelector(DataPresenterBase presenter)
                : base(presenter, FieldLayoutSettings.DataRecordCellAreaStyleProperty, FieldLayoutSettings.DataRecordCellAreaStyleSelectorProperty, typeof(DataRecordCellArea))
            {
            }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                Record record = item as Record;

                // An item that is not a Record, such as a raw data item or null, yields no layout
                // here, so the container is used instead.
                FieldLayout fieldLayout = record != null ? record.FieldLayout : null;

                // Try to get it from the container
                if (fieldLayout == null && container != null)
                {
                    // When the container is itself a cell area, its own FieldLayout is the most
                    // direct source.
                    if (container is DataRecordCellArea)
                        fieldLayout = ((DataRecordCellArea)container).FieldLayout;

                    // This also runs when the container is a cell area whose FieldLayout is still
                    // null. The walk goes up the visual tree from the container, with the
                    // presenter passed to the helper.
                    if (fieldLayout == null && container is Visual)
                        fieldLayout = Utilities.GetAncestorPropertyValue((Visual)container, DataRecordCellArea.FieldLayoutProperty, _presenter) as FieldLayout;
                }

                // fieldLayout can still be null at this point, for example when both item and
                // container are null. The overload is called in that case too.
                return this.SelectStyle(fieldLayout, item, container);
            }
        }

        internal partial class DPHeaderLabelAreaStyleSelector : FieldLayoutSettingsStyleSelector
        {
            /// <summary>
            /// Same three-step lookup as the cell area selector, applied to HeaderLabelArea
            /// elements and their FieldLayout property.
            /// </summary>
            public override Style SelectStyle(object item, DependencyObject container)
            {
                Record record = item as Record;

                FieldLayout fieldLayout = record != null ? record.FieldLayout : null;

                // Try to get it from the container
                if (fieldLayout == null && container != null)
                {
                    if (container is HeaderLabelArea)
                        fieldLayout = ((HeaderLabelArea)container).FieldLayout;

                    if (fieldLayout == null && container is Visual)
                        fieldLayout = Utilities.GetAncestorPropertyValue((Visual)container, HeaderLabelArea.FieldLayoutProperty, _presenter) as FieldLayout;
                }

                return this.SelectStyle(fieldLayout, item, container);
            }
        }

        internal class DPHeaderPrefixAreaStyleSelector : FieldLayoutSettingsStyleSelector
        {
            /// <summary>
            /// Passes null in place of a style selector property, so only the header prefix area
            /// style setting is supplied to the base class.
            /// </summary>
            internal DPHeaderPrefixAreaStyleSelector(DataPresenterBase presenter)
                : base(presenter, FieldLayoutSettings.HeaderPrefixAreaStyleProperty, null, typeof(HeaderPrefixArea))
            {
            }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                Record record = item as Record;

                FieldLayout fieldLayout = record != null ? record.FieldLayout : null;

                // Try to get it from the container
                if (fieldLayout == null && container != null)
                {
                    if (container is HeaderPrefixArea)
                        fieldLayout = ((HeaderPrefixArea)container).FieldLayout;

                    if (fieldLayout == null && container is Visual)
                        fieldLayout = Utilities.GetAncestorPropertyValue((Visual)container, RecordPrefixArea.FieldLayoutProperty, _presenter) as FieldLayout;
                }

                return this.SelectStyle(fieldLayout, item, container);
            }
        }

        /// <summary>
        /// Resolves the layout for RecordSelector elements, checking the container directly before
        /// searching its ancestors.
        /// </summary>
        internal class DPRecordSelectorStyleSelector : FieldLayoutSettingsStyleSelector
        {
            internal DPRecordSelectorStyleSelector(DataPresenterBase presenter)
                : base(presenter, FieldLayoutSettings.RecordSelectorStyleProperty, FieldLayoutSettings.RecordSelectorStyleSelectorProperty, typeof(RecordSelector))
            {
            }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                Record record = item as Record;

                FieldLayout fieldLayout = record != null ? record.FieldLayout : null;

                // Try to get it from the container
                if (fieldLayout == null && container != null)
                {
                    if (container is RecordSelector)
                        fieldLayout = ((RecordSelector)container).FieldLayout;

                    if (fieldLayout == null && container is Visual)
                        fieldLayout = Utilities.GetAncestorPropertyValue((Visual)container, RecordSelector.FieldLayoutProperty, _presenter) as FieldLayout;
                }

                return this.SelectStyle(fieldLayout, item, container);
            }
        }

        /// <summary>
        /// Selector for record presenters that dispatches on the record's runtime type before
        /// falling back to the data record presenter settings of its FieldLayout.
        /// </summary>
        internal class DPRecordPresenterStyleSelector : FieldLayoutSettingsStyleSelector
        {
            /// <summary>
            /// Helper selectors created once in the constructor and reused for every matching
            /// record.
            /// </summary>
            GroupByRecordStyleSelector groupBySelector;
            ExpandableFieldRecordStyleSelector expandableSelector;

            internal DPRecordPresenterStyleSelector(DataPresenterBase presenter)
                : base(presenter, FieldLayoutSettings.DataRecordPresenterStyleProperty, FieldLayoutSettings.DataRecordPresenterStyleSelectorProperty, typeof(DataRecordPresenter))
            {
                this.groupBySelector = new GroupByRecordStyleSelector(presenter);
                this.expandableSelector = new ExpandableFieldRecordStyleSelector(presenter);
            }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                // Runs for every item before any type test, including items that are not records
                // and items that are handled by the helper selectors.
                _presenter.VerifyCurrentPanel(item, container);

                Record record = item as Record;

                if (record != null)
                {
                    // Group-by, expandable-field and summary records return from here and skip the
                    // field-layout lookup below. Only other records and non-record items continue
                    // past this block.
                    if (record is GroupByRecord)
                        return this.groupBySelector.SelectStyle(record, container);
                    else if (record is ExpandableFieldRecord)
                        return this.expandableSelector.SelectStyle(record, container);
                    else if (record is SummaryRecord)
                        return this.SelectSummaryPresenterStyle(record, container);
                }

                // Only plain records and non-record items get here. Their layout comes from the
                // record itself or, failing that, from the container or its ancestors.
                FieldLayout fieldLayout = record != null ? record.FieldLayout : null;

                // Try to get it from the container
                if (fieldLayout == null && container != null)
                {
                    if (container is RecordPresenter)
                        fieldLayout = ((RecordPresenter)container).FieldLayout;

                    if (fieldLayout == null && container is Visual)
                        fieldLayout = Utilities.GetAncestorPropertyValue((Visual)container, RecordPresenter.FieldLayoutProperty, _presenter) as FieldLayout;
                }

                return this.SelectStyle(fieldLayout, item, container);
            }

            /// <summary>
            /// Returns the presenter's default style for SummaryRecordPresenter. No field settings
            /// or container are consulted on this path.
            /// </summary>
            private Style SelectSummaryPresenterStyle(Record record, DependencyObject container)
            {
                FieldLayout fl = record.FieldLayout;

                return _presenter.GetDefaultStyle(typeof(SummaryRecordPresenter));
            }

            /// <summary>
            /// Picks the group-by record presenter style from field-level settings, using the field
            /// that the group-by record is associated with.
            /// </summary>
            private class GroupByRecordStyleSelector : FieldSettingsStyleSelector
            {
                internal GroupByRecordStyleSelector(DataPresenterBase presenter)
                    : base(presenter,
                            FieldSettings.GroupByRecordPresenterStyleProperty,
                            FieldSettings.GroupByRecordPresenterStyleSelectorProperty,
                            typeof(GroupByRecordPresenter))
                {
                }

                public override Style SelectStyle(object item, DependencyObject container)
                {
                    // Reached only through the dispatch above with a GroupByRecord, so the cast
                    // succeeds on that path. A direct call with any other item type would leave
                    // recordRef null.
                    GroupByRecord recordRef = item as GroupByRecord;
                    Field field = recordRef.AssociatedField;

                    // Passes the field and the record's own layout, so per-field settings can take
                    // part in the choice, not just layout-wide ones.
                    return this.SelectStyle(field, recordRef.FieldLayout, item, container);
                }
            }

            /// <summary>
            /// Counterpart to the group-by selector for expandable-field records, keyed on the
            /// expandable field record presenter style settings.
            /// </summary>
            private class ExpandableFieldRecordStyleSelector : FieldSettingsStyleSelector
            {
                internal ExpandableFieldRecordStyleSelector(DataPresenterBase presenter)
                    : base(presenter,
                            FieldSettings.ExpandableFieldRecordPresenterStyleProperty,
                            FieldSettings.ExpandableFieldRecordPresenterStyleSelectorProperty,
                            typeof(ExpandableFieldRecordPresenter))
                {
                }

                public override Style SelectStyle(object item, DependencyObject container)
                {
                    // As with the group-by selector, the dispatch guarantees an
                    // ExpandableFieldRecord here.
                    ExpandableFieldRecord recordRef = item as ExpandableFieldRecord;
                    Field field = recordRef.AssociatedField;

                    return this.SelectStyle(field, recordRef.FieldLayout, item, container);
                }
            }	
        }

        #region Member Variables

        /// <summary>
        /// Signature whose parameters match a message box call (text, caption, buttons, icon), plus
        /// a flag named for asynchronous processing on exception.
        /// </summary>
        private delegate void DataErrorMessageDelegate(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool processAsyncOnException);
        private delegate void MethodDelegate();
        private delegate void MyDelegate();
        private delegate void ProcessSortCriteria(FieldLayout fieldLayout);

        #endregion //Member Variables
    }
}
