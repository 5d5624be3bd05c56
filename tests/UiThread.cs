using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace MP4000Tester.Tests
{
    /// <summary>
    /// Runs test bodies that use forms on one long-lived thread, so that every form, control and
    /// BeginInvoke belongs to the same message queue.
    /// </summary>
    internal static class UiThread
    {
        private static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();

        static UiThread()
        {
            Thread thread = new Thread(() => { foreach (Action action in s_work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action body)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                s_work.Add(() =>
                {
                    try { body(); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) error.Throw();
        }
    }

    /// <summary>
    /// Answers the modal boxes that come up on the UI thread while it is pumped: records each
    /// message box as "caption: text" and closes it, and hands every other open form to OnForm.
    /// </summary>
    internal sealed class ModalWatcher : IDisposable
    {
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer { Interval = 50 };
        public readonly List<string> MessageBoxes = new List<string>();
        public Action<Form> OnForm;

        public ModalWatcher()
        {
            m_timer.Tick += (s, e) => Answer();
            m_timer.Start();
        }

        private void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                string type = form.GetType().FullName;
                if (type == "System.Windows.Forms.MessageBox+MessageBoxForm")
                {
                    // Mono's message box draws its text itself and keeps it in this field.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    MessageBoxes.Add(form.Text + ": " + text.GetValue(form));
                    form.Close();
                }
                else if (OnForm != null)
                {
                    OnForm(form);
                }
            }
        }

        private int m_read;

        /// <summary>
        /// The next message box not yet read, waiting for it when it has not come yet.
        /// </summary>
        public string NextMessageBox()
        {
            TestHelpers.WaitUntil(() => MessageBoxes.Count > m_read, 20000);
            return MessageBoxes[m_read++];
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }
    }
}
