using System;
using System.Threading;
using System.Windows.Forms;

namespace MP4000Tester.Tests
{
    internal static class TestHelpers
    {
        /// <summary>
        /// Pumps the message loop until the probe gives a value, or fails after the timeout.
        /// </summary>
        public static T WaitFor<T>(Func<T> probe, int timeoutMs = 10000) where T : class
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                T value = probe();
                if (value != null)
                {
                    return value;
                }
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The awaited condition did not come.");
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void WaitUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            WaitFor(() => condition() ? "" : null, timeoutMs);
        }
    }
}
