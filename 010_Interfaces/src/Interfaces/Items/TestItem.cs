/*
 * Holds one test entry as an id, a description and a performed flag, all settable; it is the
 * element type of the list carried by DeviceTestItemsEventArgs.
 */
using System;

namespace Interfaces.Items {
	public class TestItem {
		#region Members

		Int32 m_id;
		String m_description;
		Boolean m_testPerformed;

		#endregion

		/// <summary>
		/// Leaves Id at 0, Description null and TestPerformed false.
		/// </summary>
		public TestItem() {
		}

		/// <summary>
		/// Starts the item as not yet performed.
		/// </summary>
		public TestItem(Int32 id, String description) {
			m_id = id;
			m_description = description;
			m_testPerformed = false;
		}

		#region Properties

		public Int32 Id {
			get { return m_id; }
			set { m_id = value; }
		}

		public String Description {
			get { return m_description; }
			set { m_description = value; }
		}

		public Boolean TestPerformed {
			get { return m_testPerformed; }
			set { m_testPerformed = value; }
		}

		#endregion
	}
}
