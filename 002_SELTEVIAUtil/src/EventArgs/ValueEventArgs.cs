namespace SELTEVIA.Util.EventArgs
{
	/// <summary>
	/// <p>
	/// The <b>ValueEventArgs</b> class is used to propagate value objects throug events.
	/// </p>
	/// <p><b>
	/// Obsolete: use SELTEVIA.Util.EventArgs.EventArgs<TValue> instead.
	/// </b></p>
	/// </summary>
	[System.Obsolete("Use SELTEVIA.Util.EventArgs.EventArgs<TValue> instead.", false)]
	public class ValueEventArgs<TValue> : System.EventArgs
	{
		/// <summary>
		/// Set once in the constructor; the event argument is immutable afterwards.
		/// </summary>
		private readonly TValue	m_value;

		/// <summary>
		/// <p>
		/// The <b>EventArgs constructor</b> initializes the value owned by the event.
		/// </p>
		/// </summary>
		/// <param name="value">Value object.</param>
		public ValueEventArgs(TValue value)
		{
			m_value = value;
		}

		/// <summary>
		/// <p>
		/// The <b>Value</b> property returns the value object owned by the event.
		/// </p>
		/// </summary>
		public TValue Value
		{
			// Returns the value exactly as passed in, including null or default(TValue).
			get	{ return m_value; }
		}
	}
}
