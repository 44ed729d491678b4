using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Windows.Controls;
using Infragistics.Shared;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase
	/// <summary>
	/// The DataPresenterBase class is designed to provide fundamental tabular presentation of data.
	/// </summary>
    public abstract partial class DataPresenterBase : IGControlBase, 
	#region Base Class Overrides
        IResizeHost,
        Infragistics.Windows.Selection.ISelectionHost,
        ICommandHost,
        IDeferredScrollHost,
        IViewPanelInfo
	#endregion //Base Class Overrides
	{       
		#region Member Variables

		internal static readonly DependencyProperty ScrollCountRecalcVersionProperty = DependencyProperty.Register("ScrollCountRecalcVersion",
			typeof(int), typeof(DataPresenterBase),
			new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnScrollCountRecalcVersionChanged)));

		private int _cachedScrollCountRecalcVersion;
		private int _overallSortVersion;
		private RecordPresenter _pendingActiveRecordPresenter;

		#endregion //Member Variables

		#region Base class overrides

		#region Commands

        /// <summary>
        /// Called to execute a specific routed command.
        /// </summary>
        /// <param name="command">The routed command that should be executed in this context.</param>
        /// <param name="parameter">The parameter for this command, associated with the Command property.</param>
        /// <returns>True if command was canceled, false otherwise.</returns>
		public bool ExecuteCommand(RoutedCommand command, object parameter)
		{
			return this.ExecuteCommandImpl( command, parameter, true );
		}

		#endregion //Commands

		#endregion //Base class overrides

		#region Properties

		#region Internal Properties

		internal int OverallSortVersion
		{
			get { return this._overallSortVersion; }
		}

        #region PendingActiveRecordPresenter

        internal RecordPresenter PendingActiveRecordPresenter
        {
            get { return this._pendingActiveRecordPresenter; }
            set { this._pendingActiveRecordPresenter = value; }
        }

        #endregion //PendingActiveRecordPresenter	

		internal int ScrollCountRecalcVersion
		{
			get { return this._cachedScrollCountRecalcVersion; }
            // The setter writes only the dependency property; the cached field the getter reads is
            // updated by OnScrollCountRecalcVersionChanged, so the getter reflects a new value
            // only after that change callback has run.
            set { this.SetValue(ScrollCountRecalcVersionProperty, value); }
		}

        internal void BumpScrollCountRecalcVersion()
        {
            // Reads the cached field and writes the dependency property, so each call moves the
            // version one step past the last value the change callback recorded, for example from
            // 4 to 5.
            this.ScrollCountRecalcVersion++;
        }

        private static void OnScrollCountRecalcVersionChanged(DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            DataPresenterBase dp = (DataPresenterBase)dependencyObject;

            // PERFORMANCE - record in this._cachedScrollCountRecalcVersion to
            // avoid the overhead of dependency property changes
            dp._cachedScrollCountRecalcVersion = (int)e.NewValue;
        }

    
		#endregion Internal Properties	
    
		#endregion Properties    
		
}
	#endregion DataPresenterBase
}
