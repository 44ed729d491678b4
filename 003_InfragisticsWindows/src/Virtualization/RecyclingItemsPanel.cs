using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.Virtualization
{
	/// <summary>
	/// A virtualizing items panel whose derived class generates the containers it needs between
	/// <see cref="BeginGeneration"/> and <see cref="EndGeneration"/>; the containers it did not
	/// need are then recycled for later items (or discarded in Virtualize mode).
	/// </summary>
	/// <remarks>
	/// <see cref="ChildElements"/> holds the active containers in the generator's order. Recycled
	/// containers stay in the visual tree, out of view, until the owner takes one for an item it
	/// fits (<see cref="GetRecycledContainer"/>).
	/// </remarks>
	public abstract class RecyclingItemsPanel : VirtualizingPanel
	{
		#region Member Variables

		private List<UIElement> _childElements = new List<UIElement>();
		private List<UIElement> _deactivatedElements = new List<UIElement>();
		private HashSet<UIElement> _generatedElements = new HashSet<UIElement>();
		private ScrollDirection _generationDirection;
		private bool _isZOrderInvalid;
		private ContainerGenerator _generator;

		#endregion //Member Variables

		#region ItemContainerGenerationMode

		/// <summary>
		/// Whether the containers are recycled or discarded; inherited, so the owner of the panel
		/// can set it.
		/// </summary>
		public static readonly DependencyProperty ItemContainerGenerationModeProperty = DependencyProperty.RegisterAttached("ItemContainerGenerationMode",
			typeof(ItemContainerGenerationMode), typeof(RecyclingItemsPanel),
			new FrameworkPropertyMetadata(ItemContainerGenerationMode.Recycle, FrameworkPropertyMetadataOptions.Inherits));

		protected ItemContainerGenerationMode ItemContainerGenerationModeResolved
		{
			get { return (ItemContainerGenerationMode)this.GetValue(ItemContainerGenerationModeProperty); }
		}

		#endregion //ItemContainerGenerationMode

		#region Properties

		/// <summary>
		/// The generator to generate containers with: the items host's generator, through which a
		/// reused container is reported as newly realized, since it has to be inserted again.
		/// </summary>
		protected IItemContainerGenerator ActiveItemContainerGenerator
		{
			get
			{
				// the items host's generator is created when the children are first asked for
				UIElementCollection children = this.InternalChildren;
				IItemContainerGenerator generator = this.ItemContainerGenerator;

				if (generator == null)
					return null;

				if (this._generator == null || this._generator._inner != generator)
					this._generator = new ContainerGenerator(this, generator);

				return this._generator;
			}
		}

		/// <summary>The active containers, in the order of their items.</summary>
		internal IList ChildElements
		{
			get { return this._childElements; }
		}

		/// <summary>
		/// How many containers the last generation showed; containers beyond that many that were
		/// not generated are cleaned up.
		/// </summary>
		protected abstract int TotalVisibleGeneratedItems { get; }

		#endregion //Properties

		#region Methods

		/// <summary>Returns whether the container of the item may be recycled or discarded.</summary>
		protected abstract bool GetCanCleanupItem(int itemIndex);

		/// <summary>
		/// Starts a generation pass; the direction of the scroll tells which side's containers went
		/// out of view.
		/// </summary>
		protected void BeginGeneration(ScrollDirection scrollDirection)
		{
			this._generationDirection = scrollDirection;
			this._generatedElements.Clear();
		}

		/// <summary>
		/// Ends a generation pass: containers that were not generated in it are recycled (or
		/// discarded), starting on the side that scrolled out of view, until no more than
		/// <see cref="TotalVisibleGeneratedItems"/> remain or none can be cleaned up.
		/// </summary>
		protected void EndGeneration()
		{
			IItemContainerGenerator generator = this.ItemContainerGenerator;
			int excess = this._childElements.Count - this.TotalVisibleGeneratedItems;
			bool fromStart = this._generationDirection == ScrollDirection.Increment;
			int i = fromStart ? 0 : this._childElements.Count - 1;

			while (generator != null && excess > 0 && i >= 0 && i < this._childElements.Count)
			{
				if (!this._generatedElements.Contains(this._childElements[i]) &&
					this.GetCanCleanupItem(generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0))))
				{
					this.DeactivateContainer(generator, i);
					excess--;

					if (!fromStart)
						i--;
				}
				else
					i += fromStart ? 1 : -1;
			}

			this._generatedElements.Clear();
		}

		// Unlinks the container at the index from its item: recycled, it waits out of view until
		// the owner takes it for an item it fits (see GetRecycledContainer); otherwise it is
		// discarded. The generator's own recycling is not used, since its one queue hands out
		// any container for any item.
		private void DeactivateContainer(IItemContainerGenerator generator, int index)
		{
			UIElement child = this._childElements[index];

			generator.Remove(new GeneratorPosition(index, 0), 1);

			if (this.ItemContainerGenerationModeResolved != ItemContainerGenerationMode.Recycle)
			{
				this.RemoveInternalChildRange(index, 1);
				return;
			}

			this._childElements.RemoveAt(index);
			this._deactivatedElements.Add(child);
		}

		/// <summary>
		/// Returns a recycled container that fits the item about to be generated, or null; the
		/// owner's GetContainerForItemOverride hands it out, and it becomes active again when it
		/// is inserted.
		/// </summary>
		internal UIElement GetRecycledContainer(Predicate<UIElement> fitsItem)
		{
			return this._deactivatedElements.Find(fitsItem);
		}

		/// <summary>
		/// Unlinks all active containers; recycled ones stay in the visual tree, out of view.
		/// </summary>
		internal void DeactivateAllContainers()
		{
			IItemContainerGenerator generator = this.ItemContainerGenerator;

			if (generator == null)
				return;

			for (int i = this._childElements.Count - 1; i >= 0; i--)
				this.DeactivateContainer(generator, i);

			this.InvalidateMeasure();
		}

		/// <summary>Removes the inactive containers from the visual tree.</summary>
		internal void RemoveAllDeactivatedContainers()
		{
			UIElementCollection children = this.InternalChildren;

			foreach (UIElement element in this._deactivatedElements)
				base.RemoveInternalChildRange(children.IndexOf(element), 1);

			this._deactivatedElements.Clear();
		}

		/// <summary>
		/// Puts the active containers above each other in the order of their items at the next
		/// arrange (later items on top).
		/// </summary>
		protected void InvalidateZOrder()
		{
			this._isZOrderInvalid = true;
			this.InvalidateArrange();
		}

		/// <summary>Adds a generated container after the active ones.</summary>
		protected new void AddInternalChild(UIElement child)
		{
			this.InsertInternalChild(this._childElements.Count, child);
		}

		/// <summary>
		/// Inserts a generated container among the active ones; a reused container that is still
		/// in the visual tree only becomes active again.
		/// </summary>
		protected new void InsertInternalChild(int index, UIElement child)
		{
			this._childElements.Insert(index, child);

			if (!this._deactivatedElements.Remove(child))
				base.AddInternalChild(child);
		}

		/// <summary>Removes active containers from the panel.</summary>
		protected new void RemoveInternalChildRange(int index, int range)
		{
			UIElementCollection children = this.InternalChildren;

			for (int i = index + range - 1; i >= index; i--)
			{
				UIElement child = this._childElements[i];

				this._childElements.RemoveAt(i);
				base.RemoveInternalChildRange(children.IndexOf(child), 1);
			}
		}

		#endregion //Methods

		#region Base class overrides

		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (UIElement element in this._deactivatedElements)
				element.Arrange(new Rect(new Point(-100000, -100000), element.DesiredSize));

			if (this._isZOrderInvalid)
			{
				this._isZOrderInvalid = false;

				for (int i = 0; i < this._childElements.Count; i++)
					Panel.SetZIndex(this._childElements[i], i);
			}

			return finalSize;
		}

		protected override void OnClearChildren()
		{
			base.OnClearChildren();

			this._childElements.Clear();
			this._deactivatedElements.Clear();
			this._generatedElements.Clear();
		}

		/// <summary>
		/// In Virtualize mode the containers of removed, replaced or moved items are dropped here;
		/// in Recycle mode the derived panel drops them.
		/// </summary>
		protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
		{
			base.OnItemsChanged(sender, args);

			if (this.ItemContainerGenerationModeResolved == ItemContainerGenerationMode.Virtualize)
			{
				int index = -1;

				switch (args.Action)
				{
					case NotifyCollectionChangedAction.Remove:
					case NotifyCollectionChangedAction.Replace:
						index = args.Position.Index;
						break;
					case NotifyCollectionChangedAction.Move:
						index = args.OldPosition.Index;
						break;
				}

				if (index >= 0 && index < this._childElements.Count && args.ItemUICount > 0)
					this.RemoveInternalChildRange(index, Math.Min(args.ItemUICount, this._childElements.Count - index));
			}

			this.InvalidateMeasure();
		}

		#endregion //Base class overrides

		#region ContainerGenerator

		// The items host's generator; it notes each container handed out in a generation pass and
		// reports a reused container (not among the active ones) as newly realized.
		private sealed class ContainerGenerator : IItemContainerGenerator
		{
			private RecyclingItemsPanel _panel;
			internal IItemContainerGenerator _inner;

			internal ContainerGenerator(RecyclingItemsPanel panel, IItemContainerGenerator inner)
			{
				this._panel = panel;
				this._inner = inner;
			}

			public DependencyObject GenerateNext()
			{
				bool isNewlyRealized;
				return this.GenerateNext(out isNewlyRealized);
			}

			public DependencyObject GenerateNext(out bool isNewlyRealized)
			{
				DependencyObject container = this._inner.GenerateNext(out isNewlyRealized);
				UIElement element = container as UIElement;

				if (element != null)
				{
					this._panel._generatedElements.Add(element);

					if (!isNewlyRealized && !this._panel._childElements.Contains(element))
						isNewlyRealized = true;
				}

				return container;
			}

			public GeneratorPosition GeneratorPositionFromIndex(int itemIndex)
			{
				return this._inner.GeneratorPositionFromIndex(itemIndex);
			}

			public ItemContainerGenerator GetItemContainerGeneratorForPanel(Panel panel)
			{
				return this._inner.GetItemContainerGeneratorForPanel(panel);
			}

			public int IndexFromGeneratorPosition(GeneratorPosition position)
			{
				return this._inner.IndexFromGeneratorPosition(position);
			}

			public void PrepareItemContainer(DependencyObject container)
			{
				this._inner.PrepareItemContainer(container);
			}

			public void Remove(GeneratorPosition position, int count)
			{
				this._inner.Remove(position, count);
			}

			public void RemoveAll()
			{
				this._inner.RemoveAll();
			}

			public IDisposable StartAt(GeneratorPosition position, GeneratorDirection direction)
			{
				return this._inner.StartAt(position, direction);
			}

			public IDisposable StartAt(GeneratorPosition position, GeneratorDirection direction, bool allowStartAtRealizedItem)
			{
				return this._inner.StartAt(position, direction, allowStartAtRealizedItem);
			}
		}

		#endregion //ContainerGenerator
	}
}
