using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Selection;

namespace Infragistics.Windows.DataPresenter
{
	#region CarouselViewPanel Class

	/// <summary>
	/// The items panel of a <see cref="CarouselView"/>: the records are shown as cards placed along an
	/// ellipse, <see cref="CarouselViewSettings.ItemsPerPage"/> of them at a time, the first in front.
	/// The mouse wheel, the arrow keys and the record page commands move the records along the path,
	/// round from the last record to the first.
	/// A double click on a record with child records opens them in the carousel; a
	/// <see cref="CarouselBreadcrumb"/> above the cards for each level above leads back to it.
	/// </summary>
	public class CarouselViewPanel : Panel, IViewPanel
	{
		#region Member Variables

		private int _firstItem;
		private List<Record> _openedRecords = new List<Record>();
		private StackPanel _breadcrumbs = new StackPanel();

		#endregion //Member Variables

		#region Constructor

		static CarouselViewPanel()
		{
			UIElement.FocusableProperty.OverrideMetadata(typeof(CarouselViewPanel), new FrameworkPropertyMetadata(true));
		}

		/// <summary>
		/// Initializes a new <see cref="CarouselViewPanel"/>.
		/// </summary>
		public CarouselViewPanel()
		{
			this.ClipToBounds = true;
			this._breadcrumbs.Orientation = Orientation.Horizontal;
			this.AddVisualChild(this._breadcrumbs);

			this.AddHandler(CarouselBreadcrumb.CarouselBreadcrumbClickEvent, new EventHandler<CarouselBreadcrumbClickEventArgs>(this.OnBreadcrumbClick));
			this.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnAnyMouseLeftButtonDown), true);
		}

		#endregion //Constructor

		#region ItemsPerPage

		// Bound to the ItemsPerPage of the current view's settings.
		private static readonly DependencyProperty ItemsPerPageProperty = DependencyProperty.Register("ItemsPerPage",
			typeof(int), typeof(CarouselViewPanel), new FrameworkPropertyMetadata(5, FrameworkPropertyMetadataOptions.AffectsArrange));

		private int ItemsPerPage
		{
			get { return (int)this.GetValue(ItemsPerPageProperty); }
		}

		#endregion //ItemsPerPage

		#region Methods

		// The records of the list this panel hosts, in the order of its children.
		private ItemCollection Records
		{
			get
			{
				ItemsControl owner = ItemsControl.GetItemsOwner(this);
				return owner != null ? owner.Items : null;
			}
		}

		// Brings the record at the index (counted round the records) to the front of the path.
		private void MoveTo(int index)
		{
			int count = this.InternalChildren.Count;

			if (count > 0)
			{
				this._firstItem = (index % count + count) % count;
				this.InvalidateArrange();
			}
		}

		// The place of the record at the index along the path: 0 in front; in view below ItemsInView.
		private int GetSlot(int index)
		{
			int count = this.InternalChildren.Count;
			return (index - this._firstItem + count) % count;
		}

		private int ItemsInView
		{
			get { return Math.Min(this.ItemsPerPage, this.InternalChildren.Count); }
		}

		// Shows the records of the level: the root records at 0, else the child records of the
		// record opened from the level above. A breadcrumb shows each record opened, and leads back
		// to the level that shows it.
		private void ShowLevel(int level)
		{
			RecordListControl list = ItemsControl.GetItemsOwner(this) as RecordListControl;
			if (list == null)
				return;

			this._openedRecords.RemoveRange(level, this._openedRecords.Count - level);

			if (level > 0)
				list.SetCurrentValue(ItemsControl.ItemsSourceProperty, this._openedRecords[level - 1].ViewableChildRecords);
			else
			{
				// the root records: the data presenter's binding gives them again
				BindingExpressionBase binding = BindingOperations.GetBindingExpressionBase(list, ItemsControl.ItemsSourceProperty);
				if (binding != null)
					binding.UpdateTarget();
			}

			this._breadcrumbs.Children.Clear();

			foreach (Record opened in this._openedRecords)
			{
				CarouselBreadcrumb breadcrumb = new CarouselBreadcrumb();
				DataRecord dataRecord = opened as DataRecord;
				breadcrumb.Content = dataRecord != null && dataRecord.Cells.Count > 0 ? dataRecord.Cells[0].Value : opened.Description;
				this._breadcrumbs.Children.Add(breadcrumb);
			}

			this._firstItem = 0;
			this.InvalidateMeasure();
		}

		private void OnBreadcrumbClick(object sender, CarouselBreadcrumbClickEventArgs e)
		{
			int level = this._breadcrumbs.Children.IndexOf(e.Breadcrumb);

			if (level >= 0)
			{
				this.ShowLevel(level);
				e.Handled = true;
			}
		}

		private void OnAnyMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// the panel takes the focus, so that the arrow keys move the records
			if (!this.IsKeyboardFocusWithin)
				this.Focus();

			if (e.ClickCount != 2)
				return;

			RecordPresenter rp = e.OriginalSource as RecordPresenter ??
				Utilities.GetAncestorFromType(e.OriginalSource as DependencyObject, typeof(RecordPresenter), true, this) as RecordPresenter;
			Record record = rp != null ? rp.Record : null;

			if (record != null && record.HasChildren && record.ViewableChildRecords != null)
			{
				this._openedRecords.Add(record);
				this.ShowLevel(this._openedRecords.Count);
				e.Handled = true;
			}
		}

		#endregion //Methods

		#region Base class overrides

		/// <summary>
		/// Measures each card with a third of the width and half of the height below the breadcrumbs.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			Size size = new Size(double.IsInfinity(availableSize.Width) ? SystemParameters.PrimaryScreenWidth / 2 : availableSize.Width,
				double.IsInfinity(availableSize.Height) ? SystemParameters.PrimaryScreenHeight / 2 : availableSize.Height);

			this._breadcrumbs.Measure(size);

			Size cardSize = new Size(size.Width / 3, Math.Max(0, size.Height - this._breadcrumbs.DesiredSize.Height) / 2);

			foreach (UIElement child in this.InternalChildren)
				child.Measure(cardSize);

			return size;
		}

		/// <summary>
		/// Places the records in view along an ellipse, the first in front and at full size, the
		/// others smaller behind it; the records out of view are placed outside the panel's clip.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			double top = this._breadcrumbs.DesiredSize.Height;
			this._breadcrumbs.Arrange(new Rect(0, 0, finalSize.Width, top));

			UIElementCollection children = this.InternalChildren;
			int inView = this.ItemsInView;
			double pathHeight = Math.Max(0, finalSize.Height - top);
			Point center = new Point(finalSize.Width / 2, top + pathHeight / 2);

			for (int i = 0; i < children.Count; i++)
			{
				UIElement child = children[i];
				Size size = child.DesiredSize;
				int slot = this.GetSlot(i);

				if (slot >= inView)
				{
					child.Arrange(new Rect(new Point(finalSize.Width, finalSize.Height), size));
					continue;
				}

				// slot 0 at the bottom of the ellipse (in front), the next ones around it
				double angle = Math.PI / 2 + 2 * Math.PI * slot / inView;
				double scale = 0.6 + 0.2 * (1 + Math.Sin(angle));

				child.RenderTransform = new ScaleTransform(scale, scale, size.Width / 2, size.Height / 2);
				Panel.SetZIndex(child, (int)(scale * 100));

				Point position = new Point(center.X + (finalSize.Width - size.Width) / 2 * Math.Cos(angle),
					center.Y + (pathHeight - size.Height) / 2 * Math.Sin(angle));
				child.Arrange(new Rect(new Point(position.X - size.Width / 2, position.Y - size.Height / 2), size));
			}

			return finalSize;
		}

		/// <summary>
		/// Binds the number of records in view to the settings of the new view.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == DataPresenterBase.CurrentViewProperty)
				this.SetBinding(ItemsPerPageProperty, Utilities.CreateBindingObject("ViewSettings.ItemsPerPage", BindingMode.OneWay, e.NewValue));
		}

		/// <summary>
		/// Moves the records along the path by one record.
		/// </summary>
		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			base.OnMouseWheel(e);

			if (!e.Handled)
			{
				this.MoveTo(this._firstItem + (e.Delta < 0 ? 1 : -1));
				e.Handled = true;
			}
		}

		/// <summary>
		/// The arrow keys move the records along the path by one record.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (e.Handled)
				return;

			if (e.Key == Key.Right || e.Key == Key.Down)
				this.MoveTo(this._firstItem + 1);
			else if (e.Key == Key.Left || e.Key == Key.Up)
				this.MoveTo(this._firstItem - 1);
			else
				return;

			e.Handled = true;
		}

		/// <summary>
		/// Keeps the record in front within the records when they change.
		/// </summary>
		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			base.OnVisualChildrenChanged(visualAdded, visualRemoved);

			if (this._firstItem >= this.InternalChildren.Count)
				this._firstItem = 0;
		}

		/// <summary>
		/// The children hosted for the records, then the breadcrumbs.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return base.VisualChildrenCount + 1; }
		}

		/// <summary>
		/// Returns the child at the index: a record's card, or last the breadcrumbs.
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			if (index == base.VisualChildrenCount)
				return this._breadcrumbs;

			return base.GetVisualChild(index);
		}

		#endregion //Base class overrides

		#region IViewPanel Members

		Record IViewPanel.GetNavigationTargetRecord(Record currentRecord, PanelNavigationDirection navigationDirection, ISelectionHost selectionHost, bool shiftKeyDown, bool ctlKeyDown, PanelSiblingNavigationStyle siblingNavigationStyle, Type restrictToRecordType)
		{
			ItemCollection records = this.Records;
			if (records == null || currentRecord == null)
				return null;

			bool forward = navigationDirection == PanelNavigationDirection.Next ||
				navigationDirection == PanelNavigationDirection.Right ||
				navigationDirection == PanelNavigationDirection.Below;
			int index = records.IndexOf(currentRecord) + (forward ? 1 : -1);

			return index >= 0 && index < records.Count ? records[index] as Record : null;
		}

		bool IViewPanel.EnsureRecordIsVisible(Record record)
		{
			ItemCollection records = this.Records;
			int index = records != null ? records.IndexOf(record) : -1;

			if (index < 0)
				return false;

			if (this.GetSlot(index) >= this.ItemsInView)
				this.MoveTo(index);

			return true;
		}

		bool IViewPanel.EnsureCellIsVisible(Cell cell)
		{
			return cell != null && ((IViewPanel)this).EnsureRecordIsVisible(cell.Record);
		}

		void IViewPanel.Scroll(PanelNavigationScrollType scrollType)
		{
			bool back = scrollType == PanelNavigationScrollType.PageAbove || scrollType == PanelNavigationScrollType.PageLeft;

			this.MoveTo(this._firstItem + (back ? -this.ItemsPerPage : this.ItemsPerPage));
		}

		void IViewPanel.OnActiveRecordChanged(Record record)
		{
		}

		void IViewPanel.OnSelectedItemsChanged()
		{
		}

		Record IViewPanel.GetFirstDisplayedRecord(Type recordType)
		{
			return this.FindRecord(recordType, this._firstItem, this.ItemsInView, true);
		}

		Record IViewPanel.GetLastDisplayedRecord(Type recordType)
		{
			return this.FindRecord(recordType, this._firstItem, this.ItemsInView, false);
		}

		Record IViewPanel.GetFirstOverallRecord(Type recordType)
		{
			return this.FindRecord(recordType, 0, this.InternalChildren.Count, true);
		}

		Record IViewPanel.GetLastOverallRecord(Type recordType)
		{
			return this.FindRecord(recordType, 0, this.InternalChildren.Count, false);
		}

		PanelLayoutStyle IViewPanel.LayoutStyle
		{
			get { return PanelLayoutStyle.Custom; }
		}

		// The first (or last) record of the type among the count records from start, round the records.
		private Record FindRecord(Type recordType, int start, int count, bool first)
		{
			ItemCollection records = this.Records;
			Record found = null;

			for (int i = 0; records != null && i < Math.Min(count, records.Count); i++)
			{
				Record record = records[(start + i) % records.Count] as Record;

				if (record != null && (recordType == null || recordType.IsInstanceOfType(record)))
				{
					found = record;

					if (first)
						break;
				}
			}

			return found;
		}

		#endregion //IViewPanel Members
	}

	#endregion //CarouselViewPanel Class
}
