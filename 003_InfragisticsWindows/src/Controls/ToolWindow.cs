using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.Controls
{
	/// <summary>
	/// Content that is shown in a top level window of its own, owned by the window of another
	/// element. The hosting window is made when the tool window is first shown.
	/// </summary>
	public class ToolWindow : ContentControl
	{
		#region Member Variables

		private Window _host;

		#endregion //Member Variables

		#region Constructor

		static ToolWindow()
		{
			// the hosting window is hidden and shown with the tool window
			UIElement.VisibilityProperty.OverrideMetadata(typeof(ToolWindow), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnVisibilityChanged)));
		}

		/// <summary>
		/// Initializes a new <see cref="ToolWindow"/>
		/// </summary>
		public ToolWindow()
		{
			// the elements inside find their tool window through the inherited value
			this.SetValue(ToolWindowPropertyKey, this);
		}

		#endregion //Constructor

		#region Properties

		#region ToolWindow (attached)

		private static readonly DependencyPropertyKey ToolWindowPropertyKey = DependencyProperty.RegisterAttachedReadOnly("ToolWindow",
			typeof(ToolWindow), typeof(ToolWindow), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Identifies the ToolWindow attached readonly dependency property
		/// </summary>
		/// <seealso cref="GetToolWindow"/>
		public static readonly DependencyProperty ToolWindowProperty = ToolWindowPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns the tool window that contains the specified element, or null.
		/// </summary>
		/// <param name="d">The element whose tool window is returned.</param>
		public static ToolWindow GetToolWindow(DependencyObject d)
		{
			return (ToolWindow)d.GetValue(ToolWindowProperty);
		}

		#endregion //ToolWindow (attached)

		#region Left

		/// <summary>
		/// Identifies the <see cref="Left"/> dependency property
		/// </summary>
		public static readonly DependencyProperty LeftProperty = DependencyProperty.Register("Left",
			typeof(double), typeof(ToolWindow), new FrameworkPropertyMetadata(double.NaN));

		/// <summary>
		/// The screen position of the window's left edge. NaN until the window is placed; a window
		/// without a position is centred over its owner when shown.
		/// </summary>
		public double Left
		{
			get { return (double)this.GetValue(ToolWindow.LeftProperty); }
			set { this.SetValue(ToolWindow.LeftProperty, value); }
		}

		#endregion //Left

		#region Top

		/// <summary>
		/// Identifies the <see cref="Top"/> dependency property
		/// </summary>
		public static readonly DependencyProperty TopProperty = DependencyProperty.Register("Top",
			typeof(double), typeof(ToolWindow), new FrameworkPropertyMetadata(double.NaN));

		/// <summary>
		/// The screen position of the window's top edge. NaN until the window is placed.
		/// </summary>
		public double Top
		{
			get { return (double)this.GetValue(ToolWindow.TopProperty); }
			set { this.SetValue(ToolWindow.TopProperty, value); }
		}

		#endregion //Top

		#region UseOSNonClientArea

		/// <summary>
		/// Identifies the <see cref="UseOSNonClientArea"/> dependency property
		/// </summary>
		public static readonly DependencyProperty UseOSNonClientAreaProperty = DependencyProperty.Register("UseOSNonClientArea",
			typeof(bool), typeof(ToolWindow), new FrameworkPropertyMetadata(KnownBoxes.TrueBox));

		/// <summary>
		/// True (the default) if the hosting window gets the frame and caption of the operating
		/// system; false if the tool window's own template draws them. Read when the window is first shown.
		/// </summary>
		public bool UseOSNonClientArea
		{
			get { return (bool)this.GetValue(ToolWindow.UseOSNonClientAreaProperty); }
			set { this.SetValue(ToolWindow.UseOSNonClientAreaProperty, value); }
		}

		#endregion //UseOSNonClientArea

		#region IsUsingOSNonClientArea

		/// <summary>
		/// Returns true if the window is shown with the frame of the operating system, so its size
		/// does not include the frame.
		/// </summary>
		public bool IsUsingOSNonClientArea
		{
			get { return this._host != null && this._host.WindowStyle != WindowStyle.None; }
		}

		#endregion //IsUsingOSNonClientArea

		#endregion //Properties

		#region Methods

		#region AddNonClientSize

		/// <summary>
		/// Returns the size of the whole tool window for content of the specified size: the size is
		/// grown by the frame and caption that the tool window's template draws around its content.
		/// </summary>
		/// <param name="size">The size of the content.</param>
		public Size AddNonClientSize(Size size)
		{
			UIElement content = this.Content as UIElement;

			if (content == null)
				return size;

			Size frame = new Size(
				Math.Max(0, this.RenderSize.Width - content.RenderSize.Width),
				Math.Max(0, this.RenderSize.Height - content.RenderSize.Height));

			return new Size(size.Width + frame.Width, size.Height + frame.Height);
		}

		#endregion //AddNonClientSize

		#region Close

		/// <summary>
		/// Closes the hosting window; a later <see cref="Show"/> makes a new one.
		/// </summary>
		public void Close()
		{
			if (this._host != null)
				this._host.Close();
		}

		#endregion //Close

		#region Show

		/// <summary>
		/// Shows the tool window in a window owned by the window that contains <paramref name="owner"/>.
		/// A collapsed tool window gets its window, which stays hidden until the tool window is visible.
		/// </summary>
		/// <param name="owner">An element in the owning window.</param>
		/// <param name="activate">True to activate the window.</param>
		public void Show(FrameworkElement owner, bool activate)
		{
			if (this._host == null)
			{
				Window host = new Window();
				host.WindowStyle = this.UseOSNonClientArea ? WindowStyle.ToolWindow : WindowStyle.None;
				host.ShowInTaskbar = false;
				host.SizeToContent = SizeToContent.WidthAndHeight;
				host.Owner = owner != null ? Window.GetWindow(owner) : null;

				if (double.IsNaN(this.Left) || double.IsNaN(this.Top))
				{
					host.WindowStartupLocation = host.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
				}
				else
				{
					host.WindowStartupLocation = WindowStartupLocation.Manual;
					host.Left = this.Left;
					host.Top = this.Top;
				}

				host.LocationChanged += new EventHandler(this.OnHostLocationChanged);
				host.ContentRendered += new EventHandler(this.OnHostContentRendered);
				host.Closed += new EventHandler(this.OnHostClosed);
				host.Content = this;

				this._host = host;
			}

			this._host.ShowActivated = activate;

			if (this.Visibility != Visibility.Visible)
				return;

			this._host.Show();

			if (activate)
				this._host.Activate();
		}

		#endregion //Show

		#region OnHostContentRendered

		private void OnHostContentRendered(object sender, EventArgs e)
		{
			Window host = (Window)sender;
			host.ContentRendered -= new EventHandler(this.OnHostContentRendered);

			// the window took the tool window's size when it was first shown; from now on the tool
			// window fills the window when the user resizes it
			host.SizeToContent = SizeToContent.Manual;
			this.ClearValue(FrameworkElement.WidthProperty);
			this.ClearValue(FrameworkElement.HeightProperty);
		}

		#endregion //OnHostContentRendered

		#region OnHostLocationChanged

		private void OnHostLocationChanged(object sender, EventArgs e)
		{
			Window host = (Window)sender;
			this.Left = host.Left;
			this.Top = host.Top;
		}

		#endregion //OnHostLocationChanged

		#region OnHostClosed

		private void OnHostClosed(object sender, EventArgs e)
		{
			Window host = (Window)sender;
			host.LocationChanged -= new EventHandler(this.OnHostLocationChanged);
			host.ContentRendered -= new EventHandler(this.OnHostContentRendered);
			host.Closed -= new EventHandler(this.OnHostClosed);

			// let go of the tool window so that it can be shown in a new window
			host.Content = null;

			if (this._host == host)
			{
				this._host = null;
				this.OnClosed();
			}
		}

		#endregion //OnHostClosed

		#region OnClosed

		/// <summary>
		/// Called when the hosting window was closed, also by the user, once the tool window has let
		/// go of it.
		/// </summary>
		protected virtual void OnClosed()
		{
		}

		#endregion //OnClosed

		#region OnVisibilityChanged

		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ToolWindow window = (ToolWindow)d;

			if (window._host != null)
				window._host.Visibility = (Visibility)e.NewValue;
		}

		#endregion //OnVisibilityChanged

		#endregion //Methods
	}
}
