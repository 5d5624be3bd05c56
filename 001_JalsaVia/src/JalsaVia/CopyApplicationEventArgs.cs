#region System

using System;
using SELTEVIA.Util.Logging;

#endregion

namespace JalsaVia
{
	/// <summary>
	/// Defines the specific data used in connection with an 
	/// <see cref="PSIONLink.CopyApplicationCompleted">CopyApplicationCompleted</see>,
	/// <see cref="PSIONLink.CopyApplicationCancelled">CopyApplicationCancelled</see>,
	/// <see cref="PSIONLink.CopyApplicationFailed">CopyApplicationFailed</see> event.
	/// </summary>
	public class CopyApplicationEventArgs : CommandEventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CopyApplicationEventArgs"/> class.
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		public CopyApplicationEventArgs(String sourcePath)
		{
			// The path is stored as given, with no check for null or emptiness, so handlers may
			// receive whatever the link passed in.
			m_sourcePath = sourcePath;
		}

		#endregion

		#region Members

		/// <summary>
		/// The path is readonly, so it stays as given for every completed, cancelled or failed
		/// event built from this instance.
		/// </summary>
		private readonly String m_sourcePath;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the source path of the application to be copied.
		/// </summary>
		/// <value>The source path.</value>
		public String SourcePath { get { return m_sourcePath; } }

		#endregion
	}
}
