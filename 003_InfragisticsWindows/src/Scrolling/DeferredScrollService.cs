using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Windows.Scrolling
{
	/// <summary>
	/// Tells the scroll panel of an <see cref="IDeferredScrollHost"/> when the thumb of one of its
	/// scroll bars starts and stops being dragged.
	/// </summary>
	public static class DeferredScrollService
	{
		// the panel that accepted the drag, kept on the host until the drag completes
		private static readonly DependencyProperty DraggingPanelProperty = DependencyProperty.RegisterAttached("DraggingPanel",
			typeof(IDeferredScrollPanel), typeof(DeferredScrollService), new PropertyMetadata(null));

		/// <summary>
		/// Listens to the thumb drags inside every element of the type (an <see cref="IDeferredScrollHost"/>).
		/// </summary>
		public static void RegisterDeferredScrollHost(Type hostType)
		{
			EventManager.RegisterClassHandler(hostType, Thumb.DragStartedEvent, new DragStartedEventHandler(OnThumbDragStarted));
			EventManager.RegisterClassHandler(hostType, Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnThumbDragCompleted));
		}

		private static void OnThumbDragStarted(object sender, DragStartedEventArgs e)
		{
			IDeferredScrollHost scrollHost = sender as IDeferredScrollHost;
			DependencyObject host = sender as DependencyObject;
			Thumb thumb = e.OriginalSource as Thumb;

			// only the thumb of a scroll bar that belongs to a scroll viewer
			ScrollBar scrollBar = thumb != null ? thumb.TemplatedParent as ScrollBar : null;
			ScrollViewer scrollViewer = scrollBar != null ? scrollBar.TemplatedParent as ScrollViewer : null;

			if (scrollHost == null || host == null || scrollViewer == null || host.GetValue(DraggingPanelProperty) != null)
				return;

			IDeferredScrollPanel panel = scrollHost.ScrollPanel;

			if (panel == null || !panel.SupportsDeferredScrolling(scrollBar.Orientation, scrollViewer))
				return;

			host.SetValue(DraggingPanelProperty, panel);
			panel.OnThumbDragStart(thumb, scrollBar.Orientation);
		}

		private static void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
		{
			DependencyObject host = sender as DependencyObject;
			IDeferredScrollPanel panel = host != null ? host.GetValue(DraggingPanelProperty) as IDeferredScrollPanel : null;

			if (panel == null)
				return;

			host.ClearValue(DraggingPanelProperty);
			panel.OnThumbDragComplete(e.Canceled);
		}
	}
}
