namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.FieldLayoutInitialized"/> event.</summary>
	public class FieldLayoutInitializedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private FieldLayout _layout;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="layout">The field layout that was initialized</param>
		public FieldLayoutInitializedEventArgs( FieldLayout layout )
		{
			_layout = layout;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the field layout that was initialized
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return _layout; }
		}

		#endregion //Properties
	}
}
