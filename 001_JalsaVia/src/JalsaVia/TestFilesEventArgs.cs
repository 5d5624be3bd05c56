#region System

using System;
using SELTEVIA.Util.Logging;

#endregion

namespace JalsaVia
{
	/// <summary>
	/// Defines the specific data used in connection with a 
	/// <see cref="PSIONLink.TestFilesCompleted">TestFilesCompleted</see>,
	/// <see cref="PSIONLink.CopyTestFilesCancelled">CopyTestFilesCancelled</see>,
	/// <see cref="PSIONLink.CopyTestFilesFailed">CopyTestFilesFailed</see> event.
	/// </summary>
	public class TestFilesEventArgs
		: CommandEventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TestFilesEventArgs"/> class.
		/// </summary>
		/// <param name="destinationPath">The destination path.</param>
		public TestFilesEventArgs(String destinationPath)
		{
			// The destination is fixed when the instance is created; only the file count and the
			// inherited result change afterwards.
			m_destinationPath = destinationPath;
			// The count starts at zero and remains zero unless whoever raises the event sets it,
			// so cancelled or failed copies may report zero files.
			m_fileCount = 0;
		}

		#endregion

		#region Members

		private readonly String m_destinationPath;
		private Int32 m_fileCount;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the destination path.
		/// </summary>
		/// <value>The destination path.</value>
		public String DestinationPath { get { return m_destinationPath; } }
		/// <summary>
		/// Gets or sets the number files coppied.
		/// </summary>
		/// <value>The file count.</value>
		public Int32 FileCount { get { return m_fileCount; } set { m_fileCount = value; } }

		#endregion
	}
}
