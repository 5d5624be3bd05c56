/*
 * Describes a test's current outcome as an item id, a state from TestResultState, an integer
 * progress and a free-text state description, all settable. The parameterless constructor leaves
 * State at Idle, the first enum value, with ItemId and Progress at 0 and StateText null.
 */
using System;


namespace Interfaces.Items {
	public enum TestResultState {
		Idle,
		Running,
		Done,
		Failed,
		WaitForUserKey,
		IdOfRange,
		Success,
		Cancelled,
		Stopped,
		InProgress,
		Error
	}

	public class TestResultItem {
		#region Members

		Int32 m_itemId;
		TestResultState m_state;
		Int32 m_progress;
		String m_stateText;

		#endregion

		public TestResultItem() {
		}

		public TestResultItem(Int32 itemId, TestResultState state, Int32 progress, String stateText) {
			m_itemId = itemId;
			m_state = state;
			m_progress = progress;
			m_stateText = stateText;
		}

		#region Properties

		public Int32 ItemId {
			get { return m_itemId; }
			set { m_itemId = value; }
		}

		public TestResultState State {
			get { return m_state; }
			set { m_state = value; }
		}

		/// <summary>
		/// Progress accepts any Int32, and nothing here limits it to a range.
		/// </summary>
		public Int32 Progress {
			get { return m_progress; }
			set { m_progress = value; }
		}

		public String StateText {
			get { return m_stateText; }
			set { m_stateText = value; }
		}

		#endregion
	}
}
