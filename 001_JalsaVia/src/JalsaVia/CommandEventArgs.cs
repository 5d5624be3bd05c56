#region System

using System;

#endregion

namespace JalsaVia
{
	/// <summary>
	/// Defines the specific data used in connection with events that represent the end of a command.
	/// </summary>
	public class CommandEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandEventArgs"/> class.
		/// </summary>
		public CommandEventArgs()
		{
			// A new instance reports failure until the result is set explicitly, so a command that
			// never records an outcome is not mistaken for success or cancellation.
			m_result = CommandResults.Failed;
			// A null message and an empty one are both treated as having no error message by
			// HasErrorMessage.
			m_errorMessage = null;
		}

		#endregion

		#region Members

		/// <summary>
		/// Success, Failed and Cancelled are derived from this single value, so at most one of them
		/// is true at a time.
		/// </summary>
		CommandResults m_result;
		String m_errorMessage;

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the result of the command.
		/// </summary>
		/// <value>The result of the command.</value>
		public CommandResults Result { get { return m_result; } set { m_result = value; } }
		/// <summary>
		/// Gets a value indicating whether the command <see cref="Success">succeeded</see>.
		/// </summary>
		/// <value><c>true</c> if the command <see cref="Success">succeeded</see>; otherwise, <c>false</c>.</value>
        public Boolean Success { get { return (m_result == CommandResults.Success); } }
		/// <summary>
		/// Gets a value indicating whether the command <see cref="Failed">failed</see>.
		/// </summary>
		/// <value><c>true</c> if the command <see cref="Failed">failed</see>; otherwise, <c>false</c>.</value>
        public Boolean Failed { get { return (m_result == CommandResults.Failed); } }
		/// <summary>
		/// Gets a value indicating whether the command <see cref="Cancelled">was cancelled</see>.
		/// </summary>
		/// <value><c>true</c> if the command <see cref="Cancelled">was cancelled</see>; otherwise, <c>false</c>.</value>
        public Boolean Cancelled { get { return (m_result == CommandResults.Cancelled); } }
		/// <summary>
		/// Gets a value indicating whether the command <see cref="HasErrorMessage">has an associated error message</see>.
		/// </summary>
		/// <value><c>true</c> if the command <see cref="HasErrorMessage">has an associated error message</see>; otherwise, <c>false</c>.</value>
        public Boolean HasErrorMessage { get { return (m_errorMessage != null && m_errorMessage.Length > 0); } }
		/// <summary>
		/// Gets or sets the associated error message.
		/// </summary>
		/// <value>The associated error message.</value>
		public String ErrorMessage { get { return m_errorMessage; } set { m_errorMessage = value; } }

		#endregion
	}
}
