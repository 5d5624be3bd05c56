using System;

namespace Common
{
    public sealed class SystemSettings : SELTEVIA.Util.Configuration.PersistentSettings
    {
        public enum TemperatureUnits
        {
            Celsius = 0,
            Fahrenheit = 1
        }

        #region --- Fields and Constructors -------------------------

        private static SystemSettings m_instance;
        private static TemperatureUnits m_temperatureUnit = TemperatureUnits.Celsius;

        /// <summary>
        /// The unit is read from the store once here; later reads use the cached field.
        /// </summary>
        static SystemSettings()
        {
            m_instance = new SystemSettings();

            // Convert the stored string to an enum (a stored integer enum index is not readable).
            try
            {
                // Parsing ignores case; an unknown or corrupted stored name falls back to Celsius
                // instead of failing type initialization.
                m_temperatureUnit = (TemperatureUnits) Enum.Parse(typeof (TemperatureUnits),
                    m_instance.Get("TemperatureUnit", TemperatureUnits.Celsius.ToString()),
                    true);
            }
            catch (Exception)
            {
                m_temperatureUnit = TemperatureUnits.Celsius;
            }
        }

        private SystemSettings()
        {
        }

        #endregion

        public static string DateTimeFormat
        {
            get { return m_instance.Get("DateTimeFormat", "yyyy-MM-dd HH:mm"); }
            set { m_instance.Set("DateTimeFormat", value); }
        }

        public static string DateFormat
        {
            // Takes the text before the first space, so the default yyyy-MM-dd HH:mm yields
            // yyyy-MM-dd; a format with no space is returned whole.
            get { return DateTimeFormat.Split(" ".ToCharArray())[0]; }
        }

        public static TemperatureUnits TemperatureUnit
        {
            // Store property in a field, so other property and methods
            // can use it without get the settings from file all the time.
            get { return m_temperatureUnit; }
            set
            {
                // Skips the write when the unit is unchanged, so setting the same value does not
                // touch the store.
                if (value == m_temperatureUnit) return;
                m_temperatureUnit = value;
                m_instance.Set("TemperatureUnit", m_temperatureUnit.ToString()); // Store as text.
            }
        }

        public static int COMPort
        {
            // Defaults to port 1 when nothing is stored.
            get { return m_instance.Get("COMPort", 1); }
            set { m_instance.Set("COMPort", value); }
        }
    }
}
