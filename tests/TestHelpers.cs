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

        /// <summary>
        /// The control of that name anywhere below root.
        /// </summary>
        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The folder that holds the solution, found upwards from the test assembly.
        /// </summary>
        public static string RepositoryRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "MP4000Tester.sln")))
                {
                    dir = System.IO.Path.GetDirectoryName(dir.TrimEnd('/'));
                }
                return dir;
            }
        }

        /// <summary>
        /// What a new start of the program does to a settings class: it is made again from its file.
        /// </summary>
        public static void Restart(Type settings)
        {
            settings.TypeInitializer.Invoke(null, null);
        }

        public static string NewTempFolder(string prefix)
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), prefix + "-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
