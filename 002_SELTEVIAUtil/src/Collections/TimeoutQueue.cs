namespace SELTEVIA.Util.Collections
{
	using System;
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// A queue that supports dequeueing with a timeout, and also terminating a waiting dequeue.
	/// </summary>
	/// <typeparam name="T">The type of the items in the queue.</typeparam>
	public class TimeoutQueue<T>
	{
		private readonly object					m_syncObject;
		private readonly Queue<T>				m_queue;
		private readonly ManualResetEvent		m_event;

		/// <summary>
		/// Set by ClearAndTerminate and cleared again by the next Enqueue.
		/// </summary>
		private bool							m_terminated;

		/// <summary>
		/// Creates a new <see cref="TimeoutQueue&lt;T&gt;"/> that is empty.
		/// </summary>
		public TimeoutQueue()
		{
			m_syncObject		= new object();
			m_queue				= new Queue<T>();
			m_event				= new ManualResetEvent(false);
		}

		/// <summary>
		/// Creates a new <see cref="TimeoutQueue&lt;T&gt;"/> that is empty but has room for the specified number of items.
		/// </summary>
		/// <param name="capacity">The amount of items the queue can contain initially.</param>
		public TimeoutQueue(int capacity)
		{
			m_syncObject		= new object();
			m_queue				= new Queue<T>(capacity);
			m_event				= new ManualResetEvent(false);
		}

		/// <summary>
		/// Creates a new <see cref="TimeoutQueue&lt;T&gt;"/> that contains the elements of the specified collection
		/// in the same order.
		/// </summary>
		/// <param name="collection">The new queue's elements.</param>
		public TimeoutQueue(IEnumerable<T> collection)
		{
			m_syncObject		= new object();
			m_queue				= new Queue<T>(collection);
			m_event				= new ManualResetEvent(false);
		}

		/// <summary>
		/// Gets a value indicating whether the queue has been marked terminated.
		/// </summary>
		public bool Terminated
		{
			get
			{
				lock (m_syncObject)
				{
					return m_terminated;
				}
			}
		}

		/// <summary>
		/// Gets the amount of items currently in the queue.
		/// </summary>
		public int Count
		{
			get
			{
				lock (m_syncObject)
				{
					return m_queue.Count;
				}
			}
		}

		/// <summary>
		/// Enqueues the specified item and returns the count of items currently in the queue.
		/// </summary>
		/// <param name="item">The item to add to the queue.</param>
		/// <returns>The amount of items currently in the queue.</returns>
		/// <exception cref="ArgumentNullException"/>
		public int Enqueue(T item)
		{
			// Null is rejected because Dequeue returns default(T) to mean "nothing".
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			lock (m_syncObject)
			{
				m_terminated = false;

				m_queue.Enqueue(item);
				m_event.Set();

				return m_queue.Count;
			}
		}

		/// <summary>
		/// Dequeues an item from the queue and returns it. If the queue is empty, then this method blocks and waits
		/// for a timeout or until the queue contains items. If the method blocks, <see cref="ClearAndTerminate"/>
		/// may be used to interrupt the request.
		/// </summary>
		/// <param name="timeoutMs">The maximum amount of time to block, in milliseconds.</param>
		/// <returns>The item dequeued from the queue, or the default value for the type
		/// if the queue is empty and the method times out or has been interrupted.</returns>
		public T Dequeue(int timeoutMs)
		{
			// Timeout.Infinite (-1) is the only allowed negative value.
			if ((timeoutMs < 0) && (timeoutMs != Timeout.Infinite))
			{
				throw new ArgumentOutOfRangeException("timeoutMs", "Must be >= 0 or Timeout.Infinite");
			}

			T item;

			lock (m_syncObject)
			{
				//
				// return existing element
				//
				if (m_queue.Count > 0)
				{
					item = m_queue.Dequeue();
					return item;
				}

				//
				// stop waiting if the queue has been terminated
				//
				if (m_terminated)
				{
					item = default(T);
					return item;
				}

				//
				// we'll wait for an element, so remove any pending event queue events
				// 
				m_event.Reset();
			}

			//
			// wait for new event
			//
			m_event.WaitOne(timeoutMs, false);

			//
			// return any element that might have been added
			//
			lock (m_syncObject)
			{
				if (m_queue.Count > 0)
				{
					item = m_queue.Dequeue();
					return item;
				}
			}

			//
			// nothing added or timeout
			//
			item = default(T);
			return item;
		}

		/// <summary>
		/// Clears the queue, effectively dropping all elements contained in the queue.
		/// </summary>
		public void Clear()
		{
			lock (m_syncObject)
			{
				m_queue.Clear();
				// Wakes any waiters; with the queue empty they return default.
				m_event.Set();
			}
		}

		/// <summary>
		/// Clears the queue and marks any waiting <see cref="Dequeue"/> calls as terminated.
		/// </summary>
		public void ClearAndTerminate()
		{
			lock (m_syncObject)
			{
				m_queue.Clear();
				m_terminated = true;
				m_event.Set();
			}
		}
	}
}
