namespace SELTEVIA.Util.Logging
{
	using System;
	using System.Timers;

	/// <summary>
	/// <p>
	/// Diese Klasse repräsentiert einen Log-Eintrag.
	/// </p>
	/// </summary>
	public sealed class LogEntry
	{
		private readonly ILog		m_log;
		private readonly DateTime	m_timeStamp;
		private readonly LogLevels	m_level;
		private readonly string		m_location;
		private readonly string		m_message;
		private readonly object		m_details;

		/// <summary>
		/// Null location or message is stored as an empty string, so writers never need a null
		/// check; details may stay null.
		/// </summary>
		internal LogEntry(ILog log, LogLevels level, string location, string message, object details)
		{
			m_log = log;
			// Taken when the entry is created on the caller's thread, not when the background
			// thread writes it out.
			m_timeStamp = DateTime.Now;
			m_level = level;

			// check parameters
			if (location == null)
			{
				// this is not a major problem, so we're gonna ignore this
				m_location = String.Empty;
			}
			else
			{
				m_location = location;
			}

			if (message == null)
			{
				// this is not a major problem, so we're gonna ignore this
				m_message = String.Empty;
			}
			else
			{
				m_message = message;
			}

			m_details = details;
		}

		internal LogEntry(ILog log, LogLevels level, string location, string message)
			: this(log, level, location, message, null)
		{
		}

		#region Public properties

		/// <summary>
		/// <p>
		/// Ruft den Logger des Log-Eintrags ab.
		/// </p>
		/// </summary>
		public ILog Logger
		{
			get { return m_log; }
		}
		
		/// <summary>
		/// <p>
		/// Ruft den Zeitpunkt des Log-Eintrags ab.
		/// </p>
		/// </summary>
		public DateTime TimeStamp
		{
			get	{ return m_timeStamp; }
		}

		/// <summary>
		/// <p>
		/// Ruft das Log-Level des Log-Eintrags ab.
		/// </p>
		/// </summary>
		public LogLevels Level
		{
			get	{ return m_level; }
		}
		
		/// <summary>
		/// <p>
		/// Ruft die Position der Log-Quelle des Log-Eintrags ab.
		/// </p>
		/// </summary>
		public string Location
		{
			get	{ return m_location; }
		}

		/// <summary>
		/// <p>
		/// Ruft die Nachricht des Log-Eintrags ab.
		/// </p>
		/// </summary>
		public string Message
		{
			get { return m_message; }
		}
		
		/// <summary>
		/// <p>
		/// Ruft die Details (z.B. Exception) des Log-Eintrags ab.
		/// </p>
		/// </summary>
		public object Details
		{
			get	{ return m_details; }
		}

		#endregion
	}
}
