using System.Collections;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using Infragistics.Windows.DataPresenter.Internal;
using Infragistics.Windows.Virtualization;

namespace Infragistics.Windows.DataPresenter
{
	#region RecordListControl Class

	/// <summary>
	/// The ItemsControl that a <see cref="DataPresenterBase"/> hosts its records in. Its items are the
	/// records of a <see cref="ViewableRecordCollection"/>, each shown by the <see cref="RecordPresenter"/>
	/// that the record creates, in the panel of the current view.
	/// </summary>
	public class RecordListControl : ItemsControl
	{
		#region Member Variables

		private DataPresenterBase _dataPresenter;
		private Panel _itemsHost;

		// The record last asked about by IsItemItsOwnContainerOverride, which the generator calls
		// just before it asks for that record's container.
		private Record _recordForNextContainer;

		#endregion //Member Variables

		#region Constructor

		static RecordListControl()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordListControl), new FrameworkPropertyMetadata(typeof(RecordListControl)));
		}

		internal RecordListControl(DataPresenterBase dataPresenter)
		{
			this._dataPresenter = dataPresenter;
		}

		#endregion //Constructor

		#region Dependency properties

		/// <summary>
		/// Identifies the horizontal scroll bar visibility of the ScrollViewer in the template.
		/// </summary>
		public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty = ScrollViewer.HorizontalScrollBarVisibilityProperty.AddOwner(typeof(RecordListControl));

		/// <summary>
		/// Identifies the vertical scroll bar visibility of the ScrollViewer in the template.
		/// </summary>
		public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = ScrollViewer.VerticalScrollBarVisibilityProperty.AddOwner(typeof(RecordListControl));

		#endregion //Dependency properties

		#region Properties

		internal DataPresenterBase DataPresenter
		{
			get { return this._dataPresenter; }
		}

		/// <summary>
		/// The panel that hosts the items, i.e. the child of the ItemsPresenter in the template (null before the template is applied).
		/// </summary>
		internal Panel Panel
		{
			get
			{
				// The panel found last is kept while it still hosts this control's items.
				if (this._itemsHost != null && ItemsControl.GetItemsOwner(this._itemsHost) == this)
					return this._itemsHost;

				ItemsPresenter presenter = Utilities.GetDescendantFromType(this, typeof(ItemsPresenter), true) as ItemsPresenter;

				this._itemsHost = presenter != null && VisualTreeHelper.GetChildrenCount(presenter) > 0
					? VisualTreeHelper.GetChild(presenter, 0) as Panel
					: null;

				return this._itemsHost;
			}
		}

		internal IScrollInfo ScrollInfo
		{
			get { return this.Panel as IScrollInfo; }
		}

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Returns the <see cref="RecordPresenter"/> of an item container: the container itself, the
		/// presenter of an <see cref="IRecordPresenterContainer"/>, or the first presenter inside it.
		/// </summary>
		internal static RecordPresenter GetRecordPresenterFromContainer(DependencyObject container)
		{
			if (container == null)
				return null;

			RecordPresenter rp = container as RecordPresenter;

			if (rp != null)
				return rp;

			IRecordPresenterContainer rpc = container as IRecordPresenterContainer;

			if (rpc != null)
				return rpc.RecordPresenter;

			return Utilities.GetDescendantFromType(container, typeof(RecordPresenter), true) as RecordPresenter;
		}

		#endregion //Methods

		#region Base class overrides

		/// <summary>
		/// The data presenter's commands handle the navigation keys, so the ScrollViewer of the
		/// template leaves them alone.
		/// </summary>
		protected override bool HandlesScrolling
		{
			get { return true; }
		}

		/// <summary>
		/// Returns true for an item that is its own container.
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			this._recordForNextContainer = item as Record;

			return item is RecordPresenter || item is RecordListItemContainer;
		}

		/// <summary>
		/// Returns the presenter of the record being generated (a recycled one of a record of the
		/// same kind, else a new one), or a container to host it.
		/// </summary>
		protected override DependencyObject GetContainerForItemOverride()
		{
			Record record = this._recordForNextContainer;
			this._recordForNextContainer = null;

			if (record != null)
			{
				RecyclingItemsPanel panel = this.Panel as RecyclingItemsPanel;
				UIElement recycled = panel != null ? panel.GetRecycledContainer(delegate(UIElement container)
				{
					RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(container);

					return rp != null && rp.Record != null && rp.Record.GetType() == record.GetType();
				}) : null;

				return recycled ?? record.CreateRecordPresenter();
			}

			return new RecordListItemContainer();
		}

		/// <summary>
		/// Prepares the record presenter of the container for its record.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			Record record = item as Record;
			if (record == null)
				return;

			RecordListItemContainer container = element as RecordListItemContainer;

			// A hosting container gets the presenter that the record creates.
			if (container != null && container.RecordPresenter == null)
				container.InitializeWithItem(record.CreateRecordPresenter());

			RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(element);

			if (rp != null)
				rp.PrepareContainerForItem(record);
		}

		/// <summary>
		/// Remembers this control on the records it shows (see <see cref="Record.ParentRecordList"/>).
		/// </summary>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			base.OnItemsSourceChanged(oldValue, newValue);

			ViewableRecordCollection records = newValue as ViewableRecordCollection;

			if (records != null)
			{
				records.LastRecordList = this;

				if (records.RecordCollection != null)
					records.RecordCollection.LastRecordList = this;
			}
		}

		/// <summary>
		/// Returns a <see cref="RecordListControlAutomationPeer"/>.
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new RecordListControlAutomationPeer(this);
		}

		#endregion //Base class overrides
	}

	#endregion //RecordListControl Class
}
