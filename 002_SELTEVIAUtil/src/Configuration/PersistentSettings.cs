namespace SELTEVIA.Util.Configuration
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Base of a settings class whose values survive a restart: one file of key=value lines per
	/// settings class, in the entry program's folder under a special folder. Every Set writes the
	/// file at once.
	/// </summary>
	public abstract class PersistentSettings
	{
		private const string SETTINGS_FILE_EXTENSION = "settings";

		private readonly object						m_syncObject;
		private readonly Dictionary<string, string>	m_values;
		private readonly string						m_fileName;

		/// <summary>
		/// Keeps the settings under the user's application data folder.
		/// </summary>
		protected PersistentSettings()
			: this(Environment.SpecialFolder.ApplicationData)
		{
		}

		/// <summary>
		/// Keeps the settings under the given special folder.
		/// </summary>
		/// <param name="specialFolder">The special folder that holds the settings file.</param>
		protected PersistentSettings(Environment.SpecialFolder specialFolder)
		{
			m_syncObject = new object();
			m_values = new Dictionary<string, string>();

			try
			{
				m_fileName = Path.Combine(ApplicationPaths.GetPath(specialFolder, String.Empty),
					String.Format("{0}.{1}", GetType().Name, SETTINGS_FILE_EXTENSION));

				if (File.Exists(m_fileName))
				{
					foreach (string line in File.ReadAllLines(m_fileName, Encoding.UTF8))
					{
						int separator = line.IndexOf('=');
						if (separator > 0)
						{
							m_values[line.Substring(0, separator)] = line.Substring(separator + 1);
						}
					}
				}
			}
			catch (Exception)
			{
				// Without a readable store every value reads as its default, and saving reports false.
			}
		}

		protected string Get(string key, string defaultValue)
		{
			lock (m_syncObject)
			{
				string value;
				return m_values.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		protected int Get(string key, int defaultValue)
		{
			int value;
			return Int32.TryParse(Get(key, (string)null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		protected bool Get(string key, bool defaultValue)
		{
			bool value;
			return Boolean.TryParse(Get(key, (string)null), out value) ? value : defaultValue;
		}

		protected void Set(string key, string value)
		{
			lock (m_syncObject)
			{
				m_values[key] = value ?? String.Empty;
			}

			TrySave();
		}

		protected void Set(string key, int value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		protected void Set(string key, bool value)
		{
			Set(key, value.ToString());
		}

		/// <summary>
		/// Writes all values to the settings file.
		/// </summary>
		/// <returns>false when the file could not be written.</returns>
		protected bool TrySave()
		{
			try
			{
				lock (m_syncObject)
				{
					StringBuilder text = new StringBuilder();
					foreach (KeyValuePair<string, string> pair in m_values)
					{
						text.AppendFormat("{0}={1}\r\n", pair.Key, pair.Value);
					}
					File.WriteAllText(m_fileName, text.ToString(), Encoding.UTF8);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
