/*
 * Holds the logging options as one process-wide instance created by the static constructor, which
 * LogManager and LogImpl read through Instance. The file name and folder get defaults from the
 * host process and are kept in memory only. The three flags are loaded from and saved to the
 * PersistentSettings base.
 */
namespace SELTEVIA.Util.Logging
{
	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Reflection;

	using SELTEVIA.Util.Configuration;

	public class LogSettings : PersistentSettings
	{
		private static readonly LogSettings m_instance;

		private string		m_logFileName;
		private string		m_logFilesPath;
		private bool		m_logToFile;
		private bool		m_logDebug;
		private bool		m_logInfo;
		
		static LogSettings()
		{
			m_instance = new LogSettings();
		}

		/// <summary>
		/// The base is given LocalApplicationData; the three flags below are read with Get using
		/// true as the default value.
		/// </summary>
		private LogSettings()
			: base(Environment.SpecialFolder.LocalApplicationData)
		{
			try
			{
				FileInfo fi;

				//
				// use the host application as default file name
				//
				Assembly a = Assembly.GetEntryAssembly();

				// When there is no entry assembly, the process's main module name is used instead.
				if (a != null)
				{
					fi = new FileInfo(Assembly.GetEntryAssembly().Location);
				}
				else
				{
					// this is for the designer mode
					fi = new FileInfo(Process.GetCurrentProcess().MainModule.ModuleName);
				}

				// The name keeps its extension: a host at C:\Apps\Tool.exe gives "Tool.exe", and
				// LogManager then writes Tool.exe_<yyyy-MM-dd>.txt.
				m_logFileName = fi.Name;
			}
			catch (Exception)
			{
				//
				// this wasn't possible for whatever reason
				//
				m_logFileName = "Default";
			}

			try
			{
				//
				// use the common application data folder as default file location
				//
				m_logFilesPath = ApplicationPaths.GetPath(Environment.SpecialFolder.CommonApplicationData, "Log Files");
			}
			catch (Exception)
			{
				//
				// this wasn't possible for whatever reason
				//
				m_logFilesPath = "C:\\";
			}

			m_logToFile = Get("LogToFile", true);
			m_logDebug = Get("LogDebug", true);
			m_logInfo = Get("LogInfo", true);
		}

		public static LogSettings Instance
		{
			get { return m_instance; }
		}
		
		/// <summary>
		/// Validated but not passed to Set, so a new name lasts only for this process; LogManager
		/// reads it for every entry, so the next written line uses it.
		/// </summary>
		public string LogFileName
		{
			get
			{
				return m_logFileName;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Must be a valid file name.");
				}

				if (value.Length == 0)
				{
					throw new ArgumentException("Must be a valid file name.", "value");
				}

				if (value.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				{
					throw new ArgumentException("Must be a valid file name.", "value");
				}

				m_logFileName = value;
			}
		}

		public string LogFilesPath
		{
			get
			{
				return m_logFilesPath;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Must be a valid path.");
				}

				if (value.Length == 0)
				{
					throw new ArgumentException("Must be a valid path.", "value");
				}

				if (value.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				{
					throw new ArgumentException("Must be a valid path.", "value");
				}

				m_logFilesPath = value;
			}
		}
		
		public bool LogToFile
		{
			get
			{
				return m_logToFile;
			}
			set
			{
				if (m_logToFile != value)
				{
					Set("LogToFile", value);
					// The field changes only when TrySave succeeds; setting the current value
					// again does nothing and saves nothing.
					if (TrySave())
					{
						m_logToFile = value;
					}
				}
			}
		}

		public bool LogDebug
		{
			get
			{
				return m_logDebug;
			}
			set
			{
				if (m_logDebug != value)
				{
					Set("LogDebug", value);
					if (TrySave())
					{
						m_logDebug = value;
					}
				}
			}
		}

		public bool LogInfo
		{
			get
			{
				return m_logInfo;
			}
			set
			{
				if (m_logInfo != value)
				{
					Set("LogInfo", value);
					if (TrySave())
					{
						m_logInfo = value;
					}
				}
			}
		}
	}
}
