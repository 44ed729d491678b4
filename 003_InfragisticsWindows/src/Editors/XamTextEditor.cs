using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Infragistics.Windows.Editors
{
	/// <summary>
	/// Shows the value as text and edits it in a TextBox (the template's PART_FocusSite); the text
	/// is converted to the <see cref="ValueEditor.ValueType"/> and back with the
	/// <see cref="ValueEditor.Culture"/>. Text that does not convert leaves the value as it was and
	/// makes the value invalid.
	/// </summary>
	[TemplatePart(Name = "PART_FocusSite", Type = typeof(TextBox))]
	public class XamTextEditor : ValueEditor
	{
		private TextBox _textBox;
		private bool _isValueValid = true;
		private bool _isSettingValue;

		static XamTextEditor()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XamTextEditor), new FrameworkPropertyMetadata(typeof(XamTextEditor)));
		}

		protected override bool IsValueValid
		{
			get { return this._isValueValid; }
		}

		// one line of text: its width follows the value, its height does not
		public override bool IsExtentBasedOnValue(Orientation orientation)
		{
			return orientation == Orientation.Horizontal;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (null != this._textBox)
			{
				this._textBox.TextChanged -= this.OnTextChanged;
				this._textBox.Loaded -= this.OnTextBoxLoaded;
			}

			this._textBox = this.GetTemplateChild("PART_FocusSite") as TextBox;

			if (null != this._textBox)
			{
				this._textBox.TextChanged += this.OnTextChanged;
				this._textBox.Loaded += this.OnTextBoxLoaded;
			}
		}

		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);

			// the text box takes the keys
			if (e.NewFocus == this && null != this._textBox)
				this._textBox.Focus();
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == ValueProperty && !this._isSettingValue)
				this.SyncText();
		}

		// a cell puts its editor in place each time edit mode starts: the text shows the value,
		// selected to be typed over
		private void OnTextBoxLoaded(object sender, RoutedEventArgs e)
		{
			this.SyncText();

			if (this.IsInEditMode)
			{
				this._textBox.Focus();
				this._textBox.SelectAll();
			}
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			if (this._isSettingValue)
				return;

			string text = this._textBox.Text;
			Type type = this.ValueType ?? typeof(string);
			object value = Utilities.ConvertDataValue(text, type, this.Culture, null);

			// empty text is no value, where the type allows none
			this._isValueValid = null != value || (0 == text.Length && (!type.IsValueType || null != Nullable.GetUnderlyingType(type)));

			if (!this._isValueValid)
				return;

			this._isSettingValue = true;

			try
			{
				this.Value = value;
			}
			finally
			{
				this._isSettingValue = false;
			}
		}

		private void SyncText()
		{
			if (null == this._textBox)
				return;

			this._isSettingValue = true;

			try
			{
				this._textBox.Text = Utilities.ConvertDataValue(this.Value, typeof(string), this.Culture, null) as string ?? string.Empty;
				this._isValueValid = true;
			}
			finally
			{
				this._isSettingValue = false;
			}
		}
	}
}
