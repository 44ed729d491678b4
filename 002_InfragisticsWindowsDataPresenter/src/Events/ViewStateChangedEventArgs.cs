using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter.Events
{
	#region ViewStateChangedEventArgs

	/// <summary>
	/// <see cref="ViewBase"/> event parameters.
	/// </summary>
	/// <seealso cref="ViewBase"/>
    /// <seealso cref="ViewBase.ViewStateChanged"/>
    /// <seealso cref="ViewBase.ViewStateChanging"/>
	public class ViewStateChangedEventArgs : RoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public ViewStateChangedEventArgs(  ViewStateChangedAction action )
			: base()
		{
			// Identifies which change to the view state raised the event.
			_action = action;
        }

        #endregion //Constructor

        #region Properties

        #region Action

        /// <summary>
        /// Returns the action which triggered this event.
        /// </summary>
        public ViewStateChangedAction Action { get { return _action; } }

        #endregion Action
        #endregion //Properties

        #region Private Members

        private ViewStateChangedAction _action;

        #endregion //Private Members
    }

    #endregion //ViewStateChangedEventArgs
}
