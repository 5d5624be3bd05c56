/*
 * Wraps a driver object, forwarding connect and disconnect calls to it and re-raising its
 * connection status changes as ConnectResult events that carry the status and the message.
 */
using System;

namespace Common
{
    public abstract class DeviceDriverModule
    {
        private readonly DDCore.DeviceDriver m_driver;

        public abstract string ControllerNames { get; }

        public event EventHandler<DeviceDriverModuleEventArgs> ConnectResult;

        protected DeviceDriverModule(DDCore.DeviceDriver driver)
        {
            m_driver = driver;
            m_driver.ConnectionStatusChanged += m_driver_ConnectionStatusChanged;
        }

        private void m_driver_ConnectionStatusChanged(object sender, DDCore.ConnectionStatusEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed to ConnectResult.
            if (ConnectResult != null)
            {
                ConnectResult.Invoke(this,
                    new DeviceDriverModuleEventArgs(e.Status, e.Message));
            }
        }

        public bool IsGensetController
        {
            get { return m_driver.IsGensetController; }
        }

        public bool Connect(CommCore.CommChannel commChannel)
        {
            // Returns whatever the driver's Start reports for the given channel.
            return m_driver.Start(commChannel);
        }

        public void Disconnect()
        {
            m_driver.Stop();
        }
    }
}
