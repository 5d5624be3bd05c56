namespace SELTEVIA.Util.Logging
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Timers;
	using System.Reflection;
	using System.Threading;

	/// <summary>
	/// <p>
	/// Der <b>LogManager</b> verwaltet alle Logs einer Anwendung.
	/// </p>
	/// </summary>
	public static class LogManager
	{
		/// <summary>
		/// Defines the method that will handle the <see cref="LogManager.LogEntriesAvailable"/> event.
		/// </summary>
		/// <param name="entries">The log <see cref="LogEntry">entries</see> that are available.</param>
		public delegate void LogEntryEventHandler(LogEntry[] entries);

		//
		// log file settings
		//
		private const string LOG_FILE_EXTENSION = "txt";

		//
		// logger objects
		//
		private static readonly Dictionary<string, ILog>	m_loggers;
		/// <summary>
		/// Internal logger used to report cleanup results; its messages go through the same queue.
		/// </summary>
		private static readonly ILog						m_log;

		//
		// log system objects
		//
		private static readonly Queue<LogEntry>				m_logQueue;
		/// <summary>
		/// Recent entries kept for LogEntriesAvailable subscribers; trimmed to MaxLogEntries after
		/// each delivery attempt.
		/// </summary>
		private static readonly Queue<LogEntry>				m_cachedLogQueue;
		private static readonly ManualResetEvent			m_logEvent;
		private static readonly Thread						m_logThread;

		//
		// log file cleanup objects
		//
		private static int									m_logFileCleanUpCounter;
		private static int									m_lastCleanUpTick;
		private static int									m_cleanupThreshold;

		//
		// manager properties
		//
		static LogManager()
		{
			// Must be created before GetLogger is called a few lines below, because GetLogger
			// locks it.
			m_loggers = new Dictionary<string, ILog>();

			LogToConsole = false;

			//
			// create the internal log
			//
			m_log = GetLogger(typeof(LogManager));

			//
			// create and start a new thread for logging
			//
			m_logQueue = new Queue<LogEntry>();
			m_cachedLogQueue = new Queue<LogEntry>();

			m_logFileCleanUpCounter = 0;
			m_lastCleanUpTick = Environment.TickCount;
			
			// 25 MB
			m_cleanupThreshold = 25;

			m_logEvent = new ManualResetEvent(false);
			m_logThread = new Thread(new ThreadStart(LogThreadProc));
			// Background thread so that logging never keeps the process alive; entries still
			// queued when the process exits are lost.
			m_logThread.IsBackground = true;
			m_logThread.Name = typeof(LogManager).FullName;
			m_logThread.Start();
		}

		/// <summary>
		/// Occurs when new log LogEntry[] are available.
		/// </summary>
		public static event LogEntryEventHandler LogEntriesAvailable
		{
			// Existing cached entries are delivered right away, so a new subscriber also receives
			// recent history.
			add
			{
				lock (m_cachedLogQueue)
				{
					LogEntriesAvailableImpl += value;
				}
				HandleCache();
			}
			remove
			{
				lock (m_cachedLogQueue)
				{
					LogEntriesAvailableImpl -= value;
				}
			}
		}

		private static event LogEntryEventHandler LogEntriesAvailableImpl;

		/// <summary>
		/// <p>
		/// Redirects all log messages to the console window.
		/// </p>
		/// </summary>
		/// <value>Default: false.</value>
		public static bool LogToConsole { get; set; }

		/// <summary>
		/// <p>
		/// Specifies how many log messages are cached.
		/// </p>
		/// </summary>
		/// <value>Default: 500.</value>
		public static int MaxLogEntries
		{
			get { return 500; }
		}

		/// <summary>
		/// <p>
		/// Gets or sets the threshold defining when old log files are deleted (when folder exceeds this size in MB).
		/// Must be at least 1. Default: 25 MB.
		/// </p>
		/// </summary>
		public static int CleanupThreshold
		{
			get
			{
				return m_cleanupThreshold;
			}
			set
			{
				m_cleanupThreshold = Math.Max(1, value);	// min 1 MB foldersize before cleanup
			}
		}

		/// <summary>
		/// <p>Gets an <see cref="ILog"/> for the given type.</p>
		/// </summary>
		/// <param name="type">The type to create the log for.</param>
		/// <returns>An <see cref="ILog"/> for the specified type.</returns>
		public static ILog GetLogger(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// Loggers are keyed by the type's module name, so all types in one assembly share one
			// logger.
			return GetLogger(type.Assembly.ManifestModule.Name);
		}

		/// <summary>
		/// <p>Gets an <see cref="ILog"/> for the given object type.</p>
		/// </summary>
		/// <param name="object">The object to create a log for.</param>
		/// <returns>An <see cref="ILog"/> for the specified object.</returns>
		public static ILog GetLogger(object @object)
		{
			if (@object == null)
			{
				throw new ArgumentNullException("object");
			}

			return GetLogger(@object.GetType());
		}

		/// <summary>
		/// <p>Gets an <see cref="ILog"/> for a given name.</p>
		/// </summary>
		/// <param name="name">The name of the log.</param>
		/// <returns>An <see cref="ILog"/> with the given name.</returns>
		public static ILog GetLogger(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			// The lookup ignores case, but the first caller's spelling becomes the logger's Name.
			string key = name.ToLower();

			lock (m_loggers)
			{
				if (!m_loggers.ContainsKey(key))
				{
					m_loggers.Add(key, new LogImpl(name));
				}

				return m_loggers[key];
			}
		}

		internal static void AddLogEntry(LogEntry logEntry)
		{
			lock (m_logQueue)
			{
				m_logQueue.Enqueue(logEntry);
			}

			// Set outside the lock; the writer thread resets the event only while holding the
			// queue lock and seeing it empty, so a new entry cannot be missed.
			m_logEvent.Set();
		}
		
		/// <summary>
		/// Single consumer: drains the queue until empty, then notifies subscribers. Never returns.
		/// </summary>
		private static void LogThreadProc()
		{
			//
			// ensure that the logging folder exists
			//
			try
			{
				if (!Directory.Exists(LogSettings.Instance.LogFilesPath))
				{
					Directory.CreateDirectory(LogSettings.Instance.LogFilesPath);
				}
			}
			catch (Exception)
			{
				//
				// what can we do if this doesn't work?
				//
			}

			while (true)
			{
				LogEntry le = null;

				//
				// wait for event
				//
				m_logEvent.WaitOne();
				
				//
				// dequeue every single log entry
				//
				do
				{
					lock (m_logQueue)
					{
						if (m_logQueue.Count == 0)
						{
							le = null;

							//
							// there aren't any outstanding log entries, so wait and then forget the next notification
							//
							m_logEvent.Reset();
						}
						else
						{
							le = m_logQueue.Dequeue();
						}
					}

					if (le != null)
					{
						HandleLogEntry(le);

						//
						// give other threads a chance to do something, too
						//
						Thread.Sleep(1);
					}
				}
				while (le != null);

				//
				// handle the cached log entries
				// 
				HandleCache();
			}
		}
		
		private static void HandleCache()
		{
			//
			// handle log entries
			//
			try
			{
				// Without subscribers the cache is kept, trimmed to 500 entries, and delivered
				// when a subscriber attaches.
				// Read once, so a subscriber leaving after the check cannot lose the batch.
				LogEntryEventHandler handler = LogEntriesAvailableImpl;
				if (handler != null)
				{
					LogEntry[] les;

					lock (m_cachedLogQueue)
					{
						les = m_cachedLogQueue.ToArray();
						m_cachedLogQueue.Clear();
					}

					// Subscribers are called outside the cache lock on the logging thread;
					// anything they throw is swallowed below.
					handler(les);
				}
			}
			catch (Exception)
			{
				//
				// ignore exceptions
				//
			}
			
			//
			// control cache size
			//
			lock (m_cachedLogQueue)
			{
				while (m_cachedLogQueue.Count > MaxLogEntries)
				{
					m_cachedLogQueue.Dequeue();
				}
			}
		}

		private static void HandleLogEntry(LogEntry entry)
		{
			try
			{
				lock (m_cachedLogQueue)
				{
					m_cachedLogQueue.Enqueue(entry);
				}
				// Delivers in batches once more than 5 entries are cached, outside the cache lock
				// so that subscribers never run under it; the rest goes out after the queue is
				// drained.
				if (m_cachedLogQueue.Count > 5)
				{
					HandleCache();
				}

				if (LogToConsole || LogSettings.Instance.LogToFile)
				{
					// One file per day, e.g. "App.exe_2015-03-07.txt"; the date is taken when the
					// entry is written, not from its timestamp.
					string tmp = Path.Combine(LogSettings.Instance.LogFilesPath, String.Format("{0}_{1}.{2}", LogSettings.Instance.LogFileName,
										DateTime.Now.ToString("yyyy-MM-dd"), LOG_FILE_EXTENSION));

					//
					// create output text
					//
					StringBuilder line = new StringBuilder(512);

					// time
					line.Append(entry.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff %K", CultureInfo.InvariantCulture));
					line.AppendFormat(" {0} [{1}]\r\n", entry.Location, entry.Logger.Name);

					// log level
					line.Append(entry.Level.ToString().ToUpperInvariant().PadRight(7, '.'));
					line.Append(": ");

					// message
					line.Append(entry.Message);
					
					if (entry.Details != null)
					{
						// indicate detail type, currently only Exception
						if (entry.Details is Exception)
						{
							line.Append("\r\nDETAILS: ");
						}

						// details (ToString() of details object should be used)
						line.Append(entry.Details.ToString());
					}
					line.Append("\r\n-----------------------------------------------------------------------------------------------------------------------\r\n");

					//
					// write log output
					//
					try
					{
						if (LogToConsole)
						{
							Console.Out.WriteLine(line.ToString());
						}
					}
					catch (Exception)
					{
					}

					if (LogSettings.Instance.LogToFile)
					{
						try
						{
							File.AppendAllText(tmp, line.ToString());
						}
						catch (DirectoryNotFoundException)
						{
							// this is a weird situation, but it has been reported...
							Directory.CreateDirectory(LogSettings.Instance.LogFilesPath);
							File.AppendAllText(tmp, line.ToString());
						}
					}

					// Cleanup runs for the first written entry, then every 5000 entries, or after
					// 30 minutes (1,800,000 ms) have passed. The tick difference stays correct
					// when TickCount wraps.
					if ((m_logFileCleanUpCounter++ % 5000 == 0) || ((Environment.TickCount - m_lastCleanUpTick) > (1000*60*30)))
					{
						CleanUp(m_cleanupThreshold);
						m_lastCleanUpTick = Environment.TickCount;
					}
				}
			}
			catch (Exception)
			{
				// any error writing the log...we can't handle the error or log it
			}
		}
		
		#region Cleanup

		/// <summary>
		/// Deletes the oldest .txt files in the log folder until the total drops below the limit;
		/// it does not look at file-name prefixes.
		/// </summary>
		private static void CleanUp(double maxMegaBytes)
		{
			try
			{
				string[] files = Directory.GetFiles(LogSettings.Instance.LogFilesPath, String.Format("*.{0}", LOG_FILE_EXTENSION));

				long currentBytes;
				long bytes = 0;

				List<FileInfo> fis = new List<FileInfo>();

				// For example 25 × 1.024e6 = 25,600,000 bytes.
				currentBytes = Convert.ToInt64(maxMegaBytes * 1.024e+6);	// MB to bytes

				foreach (string file in files)
				{
					FileInfo fi = new FileInfo(file);

					bytes += fi.Length;

					fis.Add(fi);
				}

				if (bytes > currentBytes)
				{
					fis.Sort(new FileCreationTimeComparer());

					foreach (FileInfo fi in fis)
					{
						bytes -= fi.Length;

						File.Delete(fi.FullName);

						// This queues a new entry while the logging thread is still busy, so it is
						// written in a later pass.
						m_log.Info(String.Format("Log file {0} deleted.", fi.FullName));

						// delete files until we're below the threshold
						if (bytes < currentBytes)
						{
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_log.Warning("Error deleting old log files", ex);
			}
		}

		/// <summary>
		/// Sorts by creation time, oldest first.
		/// </summary>
		internal class FileCreationTimeComparer : IComparer<FileInfo>
		{
			public int Compare(FileInfo fi1, FileInfo fi2)
			{
				if (fi1.CreationTime == fi2.CreationTime)
				{
					return 0;
				}
				else if (fi1.CreationTime > fi2.CreationTime)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
		}

		#endregion
	}
}
