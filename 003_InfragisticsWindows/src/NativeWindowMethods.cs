using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Infragistics.Windows
{
	/// <summary>
	/// Calls into the Windows API for what WPF's Window does not offer.
	/// </summary>
	internal static class NativeWindowMethods
	{
		#region Win32

		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOZORDER = 0x0004;
		private const uint SWP_NOACTIVATE = 0x0010;

		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		#endregion //Win32

		#region MoveWindow

		/// <summary>
		/// Moves a window so that its top left corner lies at <paramref name="location"/>, given in
		/// device independent screen units like <see cref="Window.Left"/> and <see cref="Window.Top"/>.
		/// </summary>
		/// <param name="window">The window to move.</param>
		/// <param name="location">The new screen position of the window.</param>
		internal static void MoveWindow(Window window, Point location)
		{
			IntPtr handle = new WindowInteropHelper(window).Handle;
			PresentationSource source = PresentationSource.FromVisual(window);

			// before the window has a handle WPF places it itself when it is shown
			if (handle == IntPtr.Zero || source == null || source.CompositionTarget == null)
			{
				window.Left = location.X;
				window.Top = location.Y;
				return;
			}

			// the native position is in pixels of the monitor's DPI
			Matrix toDevice = source.CompositionTarget.TransformToDevice;
			Point devicePoint = toDevice.Transform(location);

			SetWindowPos(handle, IntPtr.Zero, (int)Math.Round(devicePoint.X), (int)Math.Round(devicePoint.Y), 0, 0,
				SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE);
		}

		#endregion //MoveWindow
	}
}
