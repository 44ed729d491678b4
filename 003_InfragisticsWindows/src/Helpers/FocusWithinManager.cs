using System;
using System.Windows;
using System.Windows.Input;

namespace Infragistics.Windows.Helpers
{
	/// <summary>
	/// Keeps the IsFocusWithin property of the elements of registered types true while the keyboard
	/// focus is on the element or below it, in the visual or the logical tree (so content shown in
	/// a popup counts too).
	/// </summary>
	public static class FocusWithinManager
	{
		private static readonly DependencyPropertyKey IsFocusWithinPropertyKey = DependencyProperty.RegisterAttachedReadOnly("IsFocusWithin",
			typeof(bool), typeof(FocusWithinManager), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

		/// <summary>
		/// Identifies the read-only IsFocusWithin attached property.
		/// </summary>
		public static readonly DependencyProperty IsFocusWithinProperty = IsFocusWithinPropertyKey.DependencyProperty;

		/// <summary>
		/// Returns whether the keyboard focus is within <paramref name="element"/>.
		/// </summary>
		public static bool GetIsFocusWithin(DependencyObject element)
		{
			return (bool)element.GetValue(IsFocusWithinProperty);
		}

		/// <summary>
		/// Starts tracking IsFocusWithin for the elements of <paramref name="type"/> and its subclasses.
		/// </summary>
		public static void RegisterType(Type type)
		{
			KeyboardFocusChangedEventHandler handler = new KeyboardFocusChangedEventHandler(OnKeyboardFocusChanged);

			// handled events too, since focus moves whether or not an element marked the event handled
			EventManager.RegisterClassHandler(type, Keyboard.GotKeyboardFocusEvent, handler, true);
			EventManager.RegisterClassHandler(type, Keyboard.LostKeyboardFocusEvent, handler, true);
		}

		private static void OnKeyboardFocusChanged(object sender, KeyboardFocusChangedEventArgs e)
		{
			DependencyObject element = sender as DependencyObject;

			if (element == null)
				return;

			DependencyObject focused = e.NewFocus as DependencyObject;
			bool isFocusWithin = focused != null && Utilities.IsDescendantOf(element, focused);

			if (isFocusWithin != GetIsFocusWithin(element))
				element.SetValue(IsFocusWithinPropertyKey, KnownBoxes.FromValue(isFocusWithin));
		}
	}
}
