using System;






namespace Infragistics.Silverlight.Timeline

{
	/// <summary>

	/// Event args for the time changed event.

	/// </summary>

	public class NumericTimeChangedEventArgs : EventArgs

	{

		#region Members



		private double _newTime;



		#endregion



		#region Constructors



		/// <summary>

		/// Constructs the event args object.

		/// </summary>

		/// <param name="newTime">The new numeric time.</param>

		public NumericTimeChangedEventArgs( double newTime )

		{

			// Goes through the public setter, so a subclass reading NewTime sees the same value
			// the constructor received.
			NewTime = newTime;

		}



		#endregion



		#region Properties 



		/// <summary>

		/// The new numeric time.

		/// </summary>

		public double NewTime

		{

			get

			{

				return _newTime;

			}

			set

			{

				_newTime = value;

			}

		}



		#endregion

	}

}
