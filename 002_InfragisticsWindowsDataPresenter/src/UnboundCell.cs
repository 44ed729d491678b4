using System;
using System.Text;
using Infragistics.Shared;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A class that represents a cell that holds an unbound value in an <see cref="UnboundField"/>.
	/// </summary>
	public class UnboundCell : Cell
	{
		#region Member Variables

		private object _unboundData;
		private ValueHolder _valueHolder;
		#endregion //Member Variables

		#region Constructor

		/// <summary>
        /// Initializes a new <see cref="UnboundCell"/>
		/// </summary>
		/// <param name="record">The <see cref="DataRecord"/> that owns the cell</param>
		/// <param name="field">The <see cref="Field"/> to which the cell belongs</param>
		internal UnboundCell(DataRecord record, Field field) : base(record, field)
		{
		}
		#endregion //Constructor	
    
		#region Base Class Overrides

			#region CloneAssociatedCellSettings
		/// <summary>
		/// Only the stored value is copied; a bound value is read again from the data item through
		/// a new binding.
		/// </summary>
		internal override void CloneAssociatedCellSettings(Cell associatedCell)
		{
			base.CloneAssociatedCellSettings(associatedCell);
			UnboundCell uc = associatedCell as UnboundCell;
			
			if (null != uc)
				_unboundData = uc._unboundData;
		}
			#endregion //CloneAssociatedCellSettings

			#region HasCloneableSettings
		internal override bool HasCloneableSettings
		{
			get
			{
				// A stored value alone is enough to require cloning, even when the base class has
				// nothing to clone.
				return _unboundData != null || base.HasCloneableSettings;
			}
		}
			#endregion //HasCloneableSettings

			#region IsUnbound
		/// <summary>
		/// Indicates whether the associated <see cref="Field"/> is unbound.
		/// </summary>
		public override bool IsUnbound
        {
            get 
            {
                return true;
            }
        }
			#endregion //IsUnbound

			#region OnHasListenersChanged
        /// <summary>
        /// Overridden. Invoked when the cell's listener status has changed.
        /// </summary>
        protected override void OnHasListenersChanged()
        {
            base.OnHasListenersChanged();

            // only maintain the bindings when we have ui elements listening
            if (this.MaintainBindings)
                this.VerifyBindingStatus();
            else
                this.ClearValueHolder();
        }
			#endregion //OnHasListenersChanged

		#endregion //Base Class Overrides

		#region Properties

			#region MaintainBindings
			internal bool MaintainBindings
			{
                // the bindings are kept while the cell has listeners
                // or is displayed by a cell value presenter
                get { return this.HasListeners || 
                    this.AssociatedCellValuePresenterInternal != null; }
			}
			#endregion //MaintainBindings

			#region Value
		/// <summary>
		/// Returns or sets the value for the cell.
		/// </summary>
		/// <value>The current unbound value for the cell. If there is an unbound binding for the cell, getting the value will return the current value of the target of that binding while setting it pushes the value to that binding.</value>
		public override object Value
		{
			get
			{
				// A binding can be created here even when none is maintained, so a read with no
				// listeners binds once, reads the value and then releases it.
				this.VerifyBindingStatus();

				// if we have a value holder, get its value and then release
				// the binding again when the bindings are not being maintained
				if (null != _valueHolder)
				{
					object val = _valueHolder.Value;
					
					if (!this.MaintainBindings)
						ClearValueHolder();

					return val;
				}
                
                // With no binding path, no UnboundField or no record, the value stored in the cell
                // is used.
                return _unboundData;
			}
			set
			{
                // The old value is read before the binding is verified; this read may itself
                // create and release a temporary holder.
                object oldValue = this.Value;

                this.VerifyBindingStatus();
                
                if (null != _valueHolder)
                {
                    // No explicit change call is made here, because writing to the holder raises
                    // OnValueChanged, which calls InternalOnValueChanged.
                    _valueHolder.Value = value;

                    if (!this.MaintainBindings)
                        ClearValueHolder();
                }
				else
				{
                    _unboundData = value;
                    
                    InternalOnValueChanged(oldValue, value);
				}
            }
        }
			#endregion //Value
		#endregion //Properties

		#region Methods

			#region InternalOnValueChanged
		/// <summary>
		/// Order matters: automation and property notifications go first, then the record is
		/// refreshed and the presenter receives the converted value.
		/// </summary>
		internal void InternalOnValueChanged(object oldValue, object newValue)
		{
            RaiseAutomationValueChanged(oldValue, newValue);

            RaiseValueChangedNotifications();

            if (this.IsUnbound)
                this.Record.RefreshCellValueHelper(this.Field, newValue);

            CellValuePresenter cvp = this.AssociatedCellValuePresenter;

            if (null != cvp)
                cvp.Value = this.ConvertedValue;
		}
			#endregion //InternalOnValueChanged

			#region ClearValueHolder
		internal void ClearValueHolder()
		{
            if (_valueHolder != null)
            {
                _valueHolder.ClearBinding();
                _valueHolder = null;
            }
		}
			#endregion //ClearValueHolder

			#region VerifyBindingStatus


        private void VerifyBindingStatus()
        {
            UnboundField field = this.Field as UnboundField;
            
            if (null == field)
                return;

            System.Windows.PropertyPath bindingPath = field.BindingPath;

            // Without a path any old binding is dropped and the cell falls back to its own stored
            // value.
            if (bindingPath == null)
            {
                ClearValueHolder();
                return;
            }

            BindingMode bindingMode = field.BindingMode;
            DataRecord dataRecord = this.Record;

            // if we already have a valueholder make sure it's what is expected now. it 
            // may not be if the path or mode or datasource has changed
            if (_valueHolder != null)
            {
                if (_valueHolder.IsSameBinding(this, dataRecord, bindingPath, bindingMode))
                    return;

                // if we got here a new binding will be applied so clear the old one
                ClearValueHolder();
            }

            // only set up the binding if the cell has a record
            if (dataRecord != null)
                _valueHolder = new ValueHolder(this, dataRecord, bindingPath,  bindingMode);
        }
			#endregion //VerifyBindingStatus
		#endregion //Methods

		#region ValueHolder class

		/// <summary>
		/// A DependencyObject is needed so a WPF binding can target its ValueProperty; the cell
		/// reads and writes its value through it while a binding path is set.
		/// </summary>
		private class ValueHolder : DependencyObject
		{
			internal static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(UnboundCell.ValueHolder),
				new FrameworkPropertyMetadata(null, OnValueChanged));

			private UnboundCell _cell;
			private bool _bypassNotifications;

            // the binding that was applied to the value property
            private Binding _binding;

			internal ValueHolder(UnboundCell cell, DataRecord dr, System.Windows.PropertyPath bindingPath, BindingMode mode)
			{
				_cell = cell;

                Binding b = new Binding();
                b.Path = bindingPath;
                b.Mode = mode;
                b.Source = dr.DataItem;

				// Notifications are suppressed while the binding is applied so the initial
				// transfer from the data item is not reported as a change of the cell value.
				_bypassNotifications = true;
				
				try
				{
					BindingOperations.SetBinding(this, ValueProperty, b);

                    _binding = b;
				}
				catch (Exception ex)
				{
                    // Any failure while applying the binding is rethrown as an
                    // InvalidOperationException naming the field, with the original exception kept
                    // as the inner one.
                    throw new InvalidOperationException(SR.GetString("LE_InvalidOperationException_6", cell.Field.Name), ex);
				}
				finally
				{
					_bypassNotifications = false;
				}
			}

			private static void OnValueChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
			{
				ValueHolder valueHolder = target as ValueHolder;

				if (null != valueHolder && valueHolder._bypassNotifications == false && null != valueHolder._cell)
				{
                    // We need to call a helper method to raise the property changed events
                    valueHolder._cell.InternalOnValueChanged(e.OldValue, e.NewValue);
				}
			}

			internal object Value
			{
				get { return this.GetValue(ValueProperty); }
				set { this.SetValue(ValueProperty, value); }
			}

			internal bool IsSameBinding(UnboundCell cell, DataRecord dr, System.Windows.PropertyPath bindingPath, BindingMode mode)
			{
				if (this._cell != cell || null == dr)
					return false;

				var binding = _binding;

                if (null == binding)
                    return false;

				// A change of path, mode or data item on the record means a new binding is needed.
				return binding.Path == bindingPath &&
					binding.Mode == mode &&
					binding.Source == dr.DataItem;
			}

			internal void ClearBinding()
			{
				// The flag is never reset, so removing the binding cannot raise a change for the
				// cell; the holder is dropped right after this call.
				_bypassNotifications = true;
				BindingOperations.ClearAllBindings(this);
			}
		}
		#endregion //ValueHolder class
	}
}
