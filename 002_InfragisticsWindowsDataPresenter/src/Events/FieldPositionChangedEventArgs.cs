namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.FieldPositionChanged"/> event. </summary>
	public class FieldPositionChangedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Field _field;
		private FieldPositionChangeReason _changeReason;

		#endregion //Private Members

		#region Constructor

		internal FieldPositionChangedEventArgs( Field field )
		{
			// Raised after the move, so the field already has its new position.
			_field = field;
		}

		internal FieldPositionChangedEventArgs( Field field, FieldPositionChangeReason changeReason )
			: this( field )
		{
			_changeReason = changeReason;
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

			#region ChangeReason

		/// <summary>
		/// Returns why the field's position changes
		/// </summary>
		public FieldPositionChangeReason ChangeReason
		{
			get { return _changeReason; }
		}

			#endregion //ChangeReason

		#endregion //Properties
	}
}
