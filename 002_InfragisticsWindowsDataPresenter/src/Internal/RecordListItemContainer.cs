using System.Windows.Controls;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter.Internal
{
	/// <summary>
	/// Element used to host a <see cref="RecordPresenter"/> in a <see cref="RecordListControl"/>
	/// </summary>
	/// <remarks>
	/// <para class="body">This element is used by a <see cref="RecordListControl"/> in instances when the <see cref="RecordPresenter"/> is not within a <see cref="RecordListItem"/>. 
	/// For example when field movement is in effect within a <see cref="CardView"/>.</para>
	/// </remarks>
	/// <seealso cref="DataPresenterBase.ItemContainerGenerator"/>
	/// <seealso cref="IRecordPresenterContainer"/>
	/// <seealso cref="RecordListControl"/>		
	public class RecordListItemContainer : Decorator, IRecordPresenterContainer
	{
		#region Constructor
		internal RecordListItemContainer()
		{
		}
		#endregion //Constructor

		#region Base Class Overrides

			#region Child

		/// <summary>
		/// Gets or sets a single child object.
		/// </summary>
		public override UIElement Child
		{
			get
			{
				return base.Child;
			}
			// Assigning the current child again does nothing. Otherwise the new child becomes the
			// binding source for this container's alignment.
			set
			{
				// We need to sync up the presenter with this container.
				//
				UIElement oldValue = this.Child;

				// Let the default implementation do the basic logic.
				//
				if (oldValue != value)
				{
					base.Child = value;

					// Create bindings for the horiz and vertical alignments so we
					// can move between containers.
					//
					// The bindings are twoway rather than just one way. The caller
					// can always just manually reset the alignment each time it does
					// a container move...
					//
					if (null != value)
					{
						// The bindings are TwoWay, so the container takes the child's alignment,
						// and any alignment set on the container is written back to the child.
						// SetBinding replaces the bindings made for an earlier child, so that
						// child is no longer tracked.
						Binding b1 = Utilities.CreateBindingObject(FrameworkElement.HorizontalAlignmentProperty, BindingMode.TwoWay, value);
						Binding b2 = Utilities.CreateBindingObject(FrameworkElement.VerticalAlignmentProperty, BindingMode.TwoWay, value);

						BindingOperations.SetBinding(this, FrameworkElement.HorizontalAlignmentProperty, b1);
						BindingOperations.SetBinding(this, FrameworkElement.VerticalAlignmentProperty, b2);
					}
				}
			}
		}

			#endregion //Child

		#endregion //Base Class Overrides

		#region Methods

		/// <summary>
		/// Goes through the Child setter so the alignment bindings are created.
		/// </summary>
		internal void InitializeWithItem(RecordPresenter recordPresenter)
		{
			this.Child = recordPresenter;
		}

		#endregion //Methods

		#region Properties

			#region Public Properties

				#region RecordPresenter

		/// <summary>
		/// Returns the <see cref="RecordPresenter"/> that is currently contained by this element.
		/// </summary>
		public RecordPresenter RecordPresenter
		{
			get
			{
				// The RecordPresenter can contain other content in some cases such as group-by or an expansion indicator cell.
				//
				RecordPresenter rp = RecordListControl.GetRecordPresenterFromContainer(this.Child);

				return rp;
			}
		}

				#endregion //RecordPresenter	
    
			#endregion //Public Properties

		#endregion //Properties
	}
}
