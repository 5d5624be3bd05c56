using System;
using System.IO;
using System.Threading;
using SELTEVIA.Util.Collections;
using SELTEVIA.Util.Configuration;
using SELTEVIA.Util.Logging;
using Xunit;

namespace MP4000Tester.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void LoggerWritesLevelLocationAndMessageToTheDaysFile()
        {
            string file = Path.Combine(LogSettings.Instance.LogFilesPath, string.Format("{0}_{1}.txt", LogSettings.Instance.LogFileName, DateTime.Now.ToString("yyyy-MM-dd")));

            ILog log = LogManager.GetLogger("LoggingTests");
            log.LocWarning("LoggingTests.Run", "the pump stopped");

            // Read so that the log thread can go on appending: under Mono a read that shares the file
            // for reading only makes that append fail, and the entry is dropped.
            string text = TestHelpers.WaitFor(() =>
            {
                if (!File.Exists(file))
                {
                    return null;
                }
                using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    string all = reader.ReadToEnd();
                    return all.Contains("the pump stopped") ? all : null;
                }
            });

            Assert.Contains("LoggingTests.Run [LoggingTests]", text);
            Assert.Contains("WARNING: the pump stopped", text);
        }

        [Fact]
        public void ChangedSwitchIsWrittenToTheSettingsFile()
        {
            string file = Path.Combine(ApplicationPaths.GetPath(Environment.SpecialFolder.LocalApplicationData, ""), "LogSettings.settings");
            bool before = LogSettings.Instance.LogInfo;
            try
            {
                LogSettings.Instance.LogInfo = !before;
                Assert.Contains("LogInfo=" + (!before), File.ReadAllText(file));
                Assert.Equal(!before, LogSettings.Instance.LogInfo);
            }
            finally
            {
                LogSettings.Instance.LogInfo = before;
            }
        }

        [Fact]
        public void LogFileNameRejectsNullEmptyAndInvalidNames()
        {
            Assert.Throws<ArgumentNullException>(() => LogSettings.Instance.LogFileName = null);
            Assert.Throws<ArgumentException>(() => LogSettings.Instance.LogFileName = "");
            Assert.Throws<ArgumentException>(() => LogSettings.Instance.LogFileName = "a/b");
            Assert.Throws<ArgumentException>(() => LogSettings.Instance.LogFilesPath = "");
        }
    }

    public class TimeoutQueueTests
    {
        [Fact]
        public void ItemsComeOutInOrderThenTheDefaultAfterTheTimeout()
        {
            TimeoutQueue<string> queue = new TimeoutQueue<string>();
            queue.Enqueue("a");
            queue.Enqueue("b");

            Assert.Equal("a", queue.Dequeue(0));
            Assert.Equal("b", queue.Dequeue(0));

            DateTime start = DateTime.Now;
            Assert.Null(queue.Dequeue(200));
            Assert.True(DateTime.Now - start >= TimeSpan.FromMilliseconds(150));
        }

        [Fact]
        public void ClearAndTerminateEndsAWaitingDequeue()
        {
            TimeoutQueue<string> queue = new TimeoutQueue<string>();
            string result = "not returned";
            Thread waiter = new Thread(() => result = queue.Dequeue(Timeout.Infinite));
            waiter.Start();
            Thread.Sleep(200);

            queue.ClearAndTerminate();

            Assert.True(waiter.Join(2000));
            Assert.Null(result);
            Assert.True(queue.Terminated);
        }

        [Fact]
        public void NullItemsAndNegativeTimeoutsAreRejected()
        {
            TimeoutQueue<string> queue = new TimeoutQueue<string>();
            Assert.Throws<ArgumentNullException>(() => queue.Enqueue(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => queue.Dequeue(-2));
        }
    }
}
