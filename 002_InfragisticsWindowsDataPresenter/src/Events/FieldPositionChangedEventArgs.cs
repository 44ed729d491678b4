namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.FieldPositionChanged"/> event. </summary>
	public class FieldPositionChangedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Field _field;

		#endregion //Private Members

		#region Constructor

		internal FieldPositionChangedEventArgs( Field field )
		{
			// Raised after the move, so the field already has its new position.
			_field = field;
		}

		#endregion //Constructor

		#region Properties

			#region Field

		/// <summary>
		/// Returns the field being repositionned
		/// </summary>
		public Field Field
		{
			get { return _field; }
		}

			#endregion //Field

		#endregion //Properties
	}
}
