/*
 * Tests the logging library, the persistence of its settings and TimeoutQueue. Log entries are
 * handled on a logging thread, so the logging tests poll with TestHelpers.WaitFor and WaitUntil
 * rather than asserting straight away. They change shared static switches and restore them in
 * finally blocks, so later tests start from the same state.
 */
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
            // Today's file is LogFilesPath joined with LogFileName, an underscore, the date as
            // yyyy-MM-dd and ".txt".
            string file = Path.Combine(LogSettings.Instance.LogFilesPath, string.Format("{0}_{1}.txt", LogSettings.Instance.LogFileName, DateTime.Now.ToString("yyyy-MM-dd")));

            ILog log = LogManager.GetLogger("LoggingTests");
            log.LocWarning("LoggingTests.Run", "the pump stopped");

            // Read so that the log thread can go on appending: under Mono a read that shares the file
            // for reading only makes that append fail, and the entry is dropped.
            string text = TestHelpers.WaitFor(() =>
            {
                if (!File.Exists(file))
                {
                    // Returning null keeps WaitFor polling until the logging thread has created
                    // the file.
                    return null;
                }
                using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    string all = reader.ReadToEnd();
                    // The text is handed back only once it holds this entry, so the asserts below
                    // see it.
                    return all.Contains("the pump stopped") ? all : null;
                }
            });

            // The expected layout is the location, then the logger name in brackets, then the
            // level and the message.
            Assert.Contains("LoggingTests.Run [LoggingTests]", text);
            Assert.Contains("WARNING: the pump stopped", text);

            // With file logging off, an entry shown on the console stays out of the file.
            TextWriter console = Console.Out;
            StringWriter shown = new StringWriter();
            // Console output comes from the logging thread while the probe reads shown; the probe
            // locks synchronizedShown to exclude those writes.
            TextWriter synchronizedShown = TextWriter.Synchronized(shown);
            Console.SetOut(synchronizedShown);
            // Marked, as the day's file outlives a run.
            string stopped = "the fan stopped " + Guid.NewGuid();
            // Console on and file off, so the entry can be seen to have been handled without it
            // reaching the file.
            LogManager.LogToConsole = true;
            LogSettings.Instance.LogToFile = false;
            try
            {
                log.LocWarning("LoggingTests.Run", stopped);
                // Waiting for the console copy proves the entry was processed before file logging
                // is switched back on; without it, the restore could come first and the entry
                // might land in the file.
                TestHelpers.WaitUntil(() => { lock (synchronizedShown) return shown.ToString().Contains(stopped); });
            }
            finally
            {
                // Restored even when the wait times out, so other tests keep file logging and the
                // real console.
                LogSettings.Instance.LogToFile = true;
                LogManager.LogToConsole = false;
                Console.SetOut(console);
            }
            // A second marked entry, written with file logging back on, shows that the file has
            // caught up with entries logged after the first.
            string runs = "the fan runs " + Guid.NewGuid();
            log.LocWarning("LoggingTests.Run", runs);
            text = TestHelpers.WaitFor(() =>
            {
                using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    string all = reader.ReadToEnd();
                    return all.Contains(runs) ? all : null;
                }
            });
            Assert.DoesNotContain(stopped, text);
        }

        [Fact]
        public void ASubscriberMayWaitForAThreadThatSubscribes()
        {
            ILog log = LogManager.GetLogger("LoggingTests");
            // Null means the handler has not run on the logging thread yet; afterwards it holds
            // the result of Join.
            bool? joined = null;
            LogManager.LogEntryEventHandler other = entries => { };
            LogManager.LogEntryEventHandler waiting = entries =>
            {
                // Once, on the logging thread: wait for a thread that subscribes and leaves again.
                if (joined != null || Thread.CurrentThread.Name != typeof(LogManager).FullName) return;
                // The thread subscribes and unsubscribes while delivery is in progress. If
                // delivery held the subscription lock, it would block, and Join would time out.
                Thread thread = new Thread(() => { LogManager.LogEntriesAvailable += other; LogManager.LogEntriesAvailable -= other; });
                thread.Start();
                // Join returns false if the thread has not ended within 5 seconds.
                joined = thread.Join(5000);
            };
            LogManager.LogEntriesAvailable += waiting;
            try
            {
                // More than five at once, so that they are delivered in a batch.
                for (int i = 0; i < 10; i++) log.LocInfo("LoggingTests.Subscribers", "entry " + i);
                // The outer wait is longer than the 5-second Join, so a false result is seen
                // rather than a timeout.
                TestHelpers.WaitUntil(() => joined != null, 20000);
                Assert.True(joined);
            }
            finally
            {
                LogManager.LogEntriesAvailable -= waiting;
            }
        }

        [Fact]
        public void ChangedSwitchIsWrittenToTheSettingsFile()
        {
            // The settings file lives in the folder that ApplicationPaths gives for local
            // application data.
            string file = Path.Combine(ApplicationPaths.GetPath(Environment.SpecialFolder.LocalApplicationData, ""), "LogSettings.settings");
            bool before = LogSettings.Instance.LogInfo;
            try
            {
                LogSettings.Instance.LogInfo = !before;
                // The file is read at once, with no wait, so the setter must write it before
                // returning; bool formats as "True" or "False".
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
            // Assert.Throws needs the exact type, so null must give ArgumentNullException and not
            // just an ArgumentException.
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
            // 150 ms rather than 200 allows for coarse clock resolution.
            Assert.True(DateTime.Now - start >= TimeSpan.FromMilliseconds(150));
        }

        [Fact]
        public void ClearAndTerminateEndsAWaitingDequeue()
        {
            TimeoutQueue<string> queue = new TimeoutQueue<string>();
            string result = "not returned";
            // Timeout.Infinite, which is -1, is accepted, while -2 is rejected below.
            Thread waiter = new Thread(() => result = queue.Dequeue(Timeout.Infinite));
            waiter.Start();
            // This gives the waiter time to block inside Dequeue.
            Thread.Sleep(200);

            queue.ClearAndTerminate();

            // The ended wait returns null instead of an item, and the queue reports itself
            // terminated.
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
