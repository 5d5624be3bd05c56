using System;
using System.Collections.Generic;
using System.Reflection;
using Util;

namespace MP4000Tester.Tests
{
    /// <summary>
    /// Takes MsgBox over for a test: the handlers there before are set aside (and come back at
    /// Dispose, without any a form added meanwhile); each box is recorded and answered by Answer.
    /// </summary>
    internal sealed class MsgBoxAnswers : IDisposable
    {
        private static readonly FieldInfo s_event = typeof(MsgBox).GetField("ShowMsgBox", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly object m_saved;
        public readonly List<string> Asked = new List<string>();
        public Func<MsgBoxEventArgs, MsgBoxResult> Answer;

        /// <param name="answer">null: the boxes are left to whatever handler a form adds.</param>
        public MsgBoxAnswers(Func<MsgBoxEventArgs, MsgBoxResult> answer)
        {
            m_saved = s_event.GetValue(MsgBox.GetInstance());
            s_event.SetValue(MsgBox.GetInstance(), null);
            Answer = answer;
            if (answer != null)
            {
                MsgBox.GetInstance().ShowMsgBox += e =>
                {
                    Asked.Add(e.Type + ": " + e.Text);
                    return Answer(e);
                };
            }
        }

        public void Dispose()
        {
            s_event.SetValue(MsgBox.GetInstance(), m_saved);
        }
    }
}
