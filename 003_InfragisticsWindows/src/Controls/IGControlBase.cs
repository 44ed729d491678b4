using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Resizing;

namespace Infragistics.Windows.Controls
{
	/// <summary>
	/// Base of the controls that have a set of commands: the commands are bound to the control
	/// and run from its keyboard input through its <see cref="ICommandHost"/>. A control that is an
	/// <see cref="IResizeHost"/> gets its resize controller when it is initialized, and the
	/// visuals it adds besides its template (such as the resizer bar) are shown.
	/// </summary>
	public abstract class IGControlBase : Control
	{
		private List<Visual> _addedVisuals;

		protected IGControlBase()
		{
			CommandsBase commands = this.Commands;
			ICommandHost host = this as ICommandHost;

			if (commands != null && host != null)
				commands.AddCommandBindings(this, host);
		}

		/// <summary>Returns the commands of the control.</summary>
		protected abstract CommandsBase Commands { get; }

		protected override void OnInitialized(System.EventArgs e)
		{
			base.OnInitialized(e);

			// the host makes its controller on first use; from then on it follows the mouse
			IResizeHost resizeHost = this as IResizeHost;

			if (resizeHost != null)
			{
				ResizeController controller = resizeHost.Controller;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			CommandsBase commands = this.Commands;
			ICommandHost host = this as ICommandHost;

			if (!e.Handled && commands != null && host != null && commands.ProcessKeyboardInput(e, host))
				e.Handled = true;
		}

		protected override int VisualChildrenCount
		{
			get { return base.VisualChildrenCount + (this._addedVisuals != null ? this._addedVisuals.Count : 0); }
		}

		protected override Visual GetVisualChild(int index)
		{
			int count = base.VisualChildrenCount;

			if (index < count)
				return base.GetVisualChild(index);

			return this._addedVisuals[index - count];
		}

		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			// any visual but the template's root was added by the control itself
			Visual added = visualAdded as Visual;

			if (added != null && (base.VisualChildrenCount == 0 || base.GetVisualChild(0) != added))
			{
				if (this._addedVisuals == null)
					this._addedVisuals = new List<Visual>();

				this._addedVisuals.Add(added);
			}

			if (visualRemoved != null && this._addedVisuals != null)
				this._addedVisuals.Remove(visualRemoved as Visual);

			base.OnVisualChildrenChanged(visualAdded, visualRemoved);
		}
	}
}
