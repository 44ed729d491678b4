/*
 * Weak event manager for IBindingList.ListChanged. Callers register an IWeakEventListener for each
 * list through the static AddListener and RemoveListener. The manager subscribes its own handler
 * to the list and forwards each change to the listeners, so the list holds no strong reference to
 * them. The WeakEventManager base calls StartListening when a source gets its first listener and
 * StopListening when that source stops being watched.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Infragistics;
namespace Infragistics.Windows.Helpers
{
	public sealed class BindingListChangedEventManager : WeakEventManager
	{
		private BindingListChangedEventManager()
		{
		}
		private static BindingListChangedEventManager Instance
		{
			get
			{
				Type typeFromHandle = typeof(BindingListChangedEventManager);
				// GetCurrentManager returns the manager already registered for this type, if any;
				// the first caller creates and registers one, and later calls reuse it.
				BindingListChangedEventManager bindingListChangedEventManager = (BindingListChangedEventManager)WeakEventManager.GetCurrentManager(typeFromHandle);
				if (bindingListChangedEventManager == null)
				{
					bindingListChangedEventManager = new BindingListChangedEventManager();
					WeakEventManager.SetCurrentManager(typeFromHandle, bindingListChangedEventManager);
				}
				return bindingListChangedEventManager;
			}
		}
		public static void AddListener(IBindingList bindingList, IWeakEventListener listener)
		{
			BindingListChangedEventManager.Instance.ProtectedAddListener(bindingList, listener);
		}
		public static void RemoveListener(IBindingList bindingList, IWeakEventListener listener)
		{
			BindingListChangedEventManager.Instance.ProtectedRemoveListener(bindingList, listener);
		}
		protected override void StartListening(object source)
		{
			IBindingList bindingList = source as IBindingList;
			bindingList.ListChanged += new ListChangedEventHandler(this.OnListChanged);
		}
		protected override void StopListening(object source)
		{
			IBindingList bindingList = source as IBindingList;
			bindingList.ListChanged -= new ListChangedEventHandler(this.OnListChanged);
		}
		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			base.DeliverEvent(sender, e);
		}
	}
}
