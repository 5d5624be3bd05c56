namespace Util
{
	using System;

	/// <summary>
	/// The answers a message box can give; None when nobody showed it.
	/// </summary>
	public enum MsgBoxResult
	{
		None,
		OK,
		Yes,
		No
	}

	/// <summary>
	/// What a message box shows: its kind and its text.
	/// </summary>
	public class MsgBoxEventArgs : EventArgs
	{
		/// <summary>
		/// Info and Error are answered with OK, YesNo with Yes or No.
		/// </summary>
		public enum MsgBoxType
		{
			Info,
			Error,
			YesNo
		}

		private readonly MsgBoxType	m_type;
		private readonly string		m_text;

		public MsgBoxEventArgs(MsgBoxType type, string text)
		{
			m_type = type;
			m_text = text;
		}

		public MsgBoxType Type
		{
			get { return m_type; }
		}

		public string Text
		{
			get { return m_text; }
		}
	}

	/// <summary>
	/// Message boxes for code that has no form of its own: each call raises ShowMsgBox and returns
	/// the handler's answer. The program's main form is the handler.
	/// </summary>
	public sealed class MsgBox
	{
		public delegate MsgBoxResult ShowMsgBoxEventHandler(MsgBoxEventArgs e);

		private static readonly MsgBox m_instance = new MsgBox();

		public event ShowMsgBoxEventHandler ShowMsgBox;

		private MsgBox()
		{
		}

		public static MsgBox GetInstance()
		{
			return m_instance;
		}

		public static void Info(string text)
		{
			m_instance.Show(MsgBoxEventArgs.MsgBoxType.Info, text);
		}

		public static void Error(string text)
		{
			m_instance.Show(MsgBoxEventArgs.MsgBoxType.Error, text);
		}

		/// <returns>true when the answer is Yes.</returns>
		public static bool YesNo(string text)
		{
			return m_instance.Show(MsgBoxEventArgs.MsgBoxType.YesNo, text) == MsgBoxResult.Yes;
		}

		private MsgBoxResult Show(MsgBoxEventArgs.MsgBoxType type, string text)
		{
			// With no handler nobody can answer.
			ShowMsgBoxEventHandler handler = ShowMsgBox;
			if (handler == null)
			{
				return MsgBoxResult.None;
			}

			return handler(new MsgBoxEventArgs(type, text));
		}
	}
}
