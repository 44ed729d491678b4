/*
 * Carries a field and the reason for a pending change to its position to handlers of a cancelable
 * routed event. Both values are set only by the internal constructors and are read-only
 * afterwards.
 */
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.FieldPositionChanging"/> event.</summary>
	public class FieldPositionChangingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private Field _field;
		/// <summary>
		/// Keeps the enum's default value when the one-argument constructor is used.
		/// </summary>
		private FieldPositionChangeReason _changeReason;

		#endregion //Private Members

		#region Constructor

		internal FieldPositionChangingEventArgs( Field field )
		{
			_field = field;
		}

		/// <summary>
		/// Chains to the one-argument constructor, so the field is stored first, and then records
		/// the reason.
		/// </summary>
		internal FieldPositionChangingEventArgs( Field field, FieldPositionChangeReason changeReason )
			: this( field )
		{
			_changeReason = changeReason;
		}

		#endregion //Constructor

		#region Properties

			#region Field

		/// <summary>
		/// Returns the field being repositioned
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
