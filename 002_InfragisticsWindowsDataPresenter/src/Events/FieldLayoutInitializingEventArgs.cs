namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.FieldLayoutInitializing"/> event.</summary>
	public class FieldLayoutInitializingEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private FieldLayout _layout;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="layout">The field layout being initialized</param>
		public FieldLayoutInitializingEventArgs( FieldLayout layout )
		{
			// The layout is passed before the initialized event, so handlers may still adjust it.
			_layout = layout;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the field layout being initialized
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return _layout; }
		}

		#endregion //Properties
	}
}
