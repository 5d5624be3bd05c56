using Common;
using DDMP4000;
using SELTEVIA.Util.Logging;

namespace MP_4000Gui
{
    /// <summary>
    /// Device Driver Module Manager
    /// </summary>
    public class DeviceDriverModuleManager
    {
        #region Attributes
        /// <summary>
        /// Static instance
        /// </summary>
        private static DeviceDriverModuleManager m_instance;

        /// <summary>
        /// Log
        /// </summary>
        private readonly ILog m_log;

        /// <summary>
        /// Module
        /// </summary>
        private readonly DeviceDriverModule m_module;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        private DeviceDriverModuleManager()
        {
            // System initialise
            m_log = LogManager.GetLogger(GetType());
            // Create module
            m_module = new DDMP4000.Module();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Created on the first call, which also builds the logger and the single Module; every
        /// later call returns that same object. Nothing locks the first creation.
        /// </summary>
        public static DeviceDriverModuleManager GetInstance()
        {
            return m_instance ?? (m_instance = new DeviceDriverModuleManager());
        }
        #endregion

        #region Properties
        /// <summary>
        /// Module
        /// </summary>
        public DeviceDriverModule Module
        {
            // This is the one instance made in the constructor, shared by every caller of
            // GetInstance.
            get
            {
                return m_module;
            }
        }
        #endregion
    }
}
