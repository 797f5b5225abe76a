using System;


namespace Daltetec.Framework.Client.Core.Infrastructure
{

	/// <summary>
	/// The event args for the <see cref="WorkerQueue.Completed"/> event.
	/// </summary>
	public class CompletedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CompletedEventArgs"/> class.
		/// </summary>
		/// <param name="userState">The user state.</param>
		public CompletedEventArgs(object userState)
		{
			this.UserState = userState;
		}

		
		/// <summary>
		/// Gets the user state.
		/// </summary>
		public object UserState { get; private set; }

	}
}
