/*
 * Gives each named logger its ILog behaviour: every level method wraps the message in a LogEntry
 * and hands it to LogManager.AddLogEntry, which only queues it and signals LogManager's background
 * thread, so these calls return before anything is written. Debug and Info entries are dropped
 * unless LogSettings.Instance enables them. Warning, Error and Fatal entries are always queued.
 * The plain methods work out the source location by walking the caller's stack. The Loc variants
 * use a location string the caller supplies.
 */
namespace SELTEVIA.Util.Logging
{
	using System;
	using System.Text;
	using System.Diagnostics;
	using System.Reflection;

	internal sealed class LogImpl : ILog
	{
		/// <summary>
		/// Name as passed to LogManager.GetLogger, with its original casing even though the cache
		/// key is lowercased; shown in each written line via Logger.Name and in the fallback
		/// location.
		/// </summary>
		private readonly string m_name;

		internal LogImpl(string name)
		{
			m_name = name;
		}
		
		/// <summary>
		/// Builds "DeclaringType.Method(parameters)" from frame 0, e.g. a call from Run(Int32
		/// count) in Ns.Worker gives "Ns.Worker.Run(Int32 count)"; each parameter's ToString is
		/// joined with ", ".
		/// </summary>
		private string GetLocation(StackTrace st)
		{
			// A null trace or one with no frames falls through to "<name> - UNKNOWN METHOD".
			if ((st != null) && (st.FrameCount > 0))
			{
				// for some strange reason, the stack frame for GetStackTrace apparently doesn't point to the calling
				// method but rather the one after that...we missed the calling method and know nothing about the rest,
				// so let's just ignore this frame and start with the one that called this method
				StackFrame sf = st.GetFrame(0);
				MethodBase mb = sf.GetMethod();

				StringBuilder sb = new StringBuilder(100);

				// first the class name
				sb.Append(mb.DeclaringType.ToString());

				// now the method name
				if (mb.Name.StartsWith("."))
				{
					// Constructor names such as .ctor already start with a dot, so they are
					// appended as is, giving "Ns.Worker.ctor" instead of "Ns.Worker..ctor".
					sb.Append(mb.Name);
				}
				else
				{
					sb.Append(".");
					sb.Append(mb.Name);
				}

				// now the parameters
				sb.Append("(");
				ParameterInfo[] parameters = mb.GetParameters();
				for (int i = 0 ; i < parameters.Length ; i++)
				{
					if (i > 0)
					{
						sb.Append(", ");
					}
					sb.Append(parameters[i].ToString());
				}
				sb.Append(")");

				// finally the file and line number
				string fileName = sf.GetFileName();
				// The source position is added only when the frame reports a file name; otherwise
				// the location ends at the closing parenthesis.
				if (!String.IsNullOrEmpty(fileName))
				{
					sb.Append(String.Format(", line {0} in {1}", sf.GetFileLineNumber(), fileName));
				}

				return sb.ToString();
			}
			else
			{
				// stack frame is broken...do something smarter
				return String.Format("{0} - UNKNOWN METHOD", m_name);
			}
		}
		
		#region ILog members

		string ILog.Name
		{
			get { return m_name; }
		}

		void ILog.Debug(string message)
		{
			// The setting is checked before the StackTrace is created, so a disabled level costs
			// no stack walk.
			if (LogSettings.Instance.LogDebug)
			{
				// StackTrace(1) skips this method's own frame, so frame 0 seen by GetLocation is
				// the code that called ILog.Debug.
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Debug, GetLocation(new StackTrace(1)), message));
			}
		}

		void ILog.Debug(string message, object details)
		{
			if (LogSettings.Instance.LogDebug)
			{
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Debug, GetLocation(new StackTrace(1)), message, details));
			}
		}

		void ILog.Info(string message)
		{
			if (LogSettings.Instance.LogInfo)
			{
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Info, GetLocation(new StackTrace(1)), message));
			}
		}

		void ILog.Info(string message, object details)
		{
			if (LogSettings.Instance.LogInfo)
			{
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Info, GetLocation(new StackTrace(1)), message, details));
			}
		}

		/// <summary>
		/// Unlike Debug and Info, warnings, errors and fatal entries have no settings gate.
		/// </summary>
		void ILog.Warning(string message)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Warning, GetLocation(new StackTrace(1)), message));
		}

		void ILog.Warning(string message, object details)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Warning, GetLocation(new StackTrace(1)), message, details));
		}

		void ILog.Error(string message)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Error, GetLocation(new StackTrace(1)), message));
		}

		void ILog.Error(string message, object details)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Error, GetLocation(new StackTrace(1)), message, details));
		}

		void ILog.Fatal(string message)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Fatal, GetLocation(new StackTrace(1)), message));
		}

		void ILog.Fatal(string message, object details)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Fatal, GetLocation(new StackTrace(1)), message, details));
		}

		/// <summary>
		/// The location is used verbatim with no stack walk; a null location or message is stored
		/// as an empty string by LogEntry.
		/// </summary>
		void ILog.LocDebug(string location, string message)
		{
			if (LogSettings.Instance.LogDebug)
			{
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Debug, location, message));
			}
		}

		void ILog.LocDebug(string location, string message, object details)
		{
			if (LogSettings.Instance.LogDebug)
			{
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Debug, location, message, details));
			}
		}

		void ILog.LocInfo(string location, string message)
		{
			if (LogSettings.Instance.LogInfo)
			{
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Info, location, message));
			}
		}

		void ILog.LocInfo(string location, string message, object details)
		{
			if (LogSettings.Instance.LogInfo)
			{
				LogManager.AddLogEntry(new LogEntry(this, LogLevels.Info, location, message, details));
			}
		}

		void ILog.LocWarning(string location, string message)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Warning, location, message));
		}

		void ILog.LocWarning(string location, string message, object details)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Warning, location, message, details));
		}

		void ILog.LocError(string location, string message)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Error, location, message));
		}

		void ILog.LocError(string location, string message, object details)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Error, location, message, details));
		}

		void ILog.LocFatal(string location, string message)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Fatal, location, message));
		}

		void ILog.LocFatal(string location, string message, object details)
		{
			LogManager.AddLogEntry(new LogEntry(this, LogLevels.Fatal, location, message, details));
		}

		#endregion
	}
}
