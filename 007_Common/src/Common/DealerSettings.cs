/*
 * Exposes dealer name, operator name and tester mode as static properties backed by one private
 * singleton of the persistent settings store, so each read and each write goes through its Get or
 * Set by key.
 */
namespace Common
{
    public sealed class DealerSettings : SELTEVIA.Util.Configuration.PersistentSettings
    {
        private static DealerSettings m_instance;

        static DealerSettings()
        {
            m_instance = new DealerSettings();
        }

        private DealerSettings()
        {
        }

        public static string DealerName
        {
            get { return m_instance.Get("DealerName", ""); }
            set { m_instance.Set("DealerName", value); }
        }

        public static string OperatorName
        {
            get { return m_instance.Get("OperatorName", ""); }
            set { m_instance.Set("OperatorName", value); }
        }

        public static byte TesterMode
        {
            // Tester mode is stored as an int and narrowed to byte on read; a missing key yields
            // 0.
            get { return (byte)m_instance.Get("TesterMode", (int)0); }
            set { m_instance.Set("TesterMode", (int)value); }
        }
    }
}
