/*
 * Base class for INotifyPropertyChanged that keeps its own handler delegate and lets subclasses
 * raise plain or nested change notifications. It calls OnHasListenersChanged whenever the handler
 * list goes from empty to non-empty or back. Subclasses can use that hook together with
 * HasListeners to do work only while something is subscribed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Infragistics.Windows.Helpers;
namespace Infragistics.Windows.Helpers
{
	public abstract class PropertyChangeNotifier : INotifyPropertyChanged
	{
		private PropertyChangedEventHandler _propertyChangedHandler;
		protected bool HasListeners
		{
			get
			{
				return this._propertyChangedHandler != null;
			}
		}
		protected virtual void OnHasListenersChanged()
		{
		}
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			if (this._propertyChangedHandler != null)
			{
				this._propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		protected void RaisePropertyChangedEvent(string propertyName, object nestedSender, PropertyChangedEventArgs nestedArgs)
		{
			if (this._propertyChangedHandler == null)
			{
				return;
			}
			// If either nested value is present, NestedPropertyChangedEventArgs is sent; when both
			// are null this behaves like the single-argument overload.
			if (nestedSender != null || nestedArgs != null)
			{
				this._propertyChangedHandler(this, new NestedPropertyChangedEventArgs(propertyName, nestedSender, nestedArgs));
				return;
			}
			this._propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
		}
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
			// combined delegate or miss a listener-state change.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				bool hasListeners = this.HasListeners;
				this._propertyChangedHandler = (PropertyChangedEventHandler)Delegate.Combine(this._propertyChangedHandler, value);
				// The hook fires only on that flip; adding a second handler, or removing one that
				// was never added, leaves HasListeners unchanged and skips the call.
				if (this.HasListeners != hasListeners)
				{
					this.OnHasListenersChanged();
				}
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				bool hasListeners = this.HasListeners;
				this._propertyChangedHandler = (PropertyChangedEventHandler)Delegate.Remove(this._propertyChangedHandler, value);
				if (this.HasListeners != hasListeners)
				{
					this.OnHasListenersChanged();
				}
			}
		}
	}
}
