/*
 * Keeps byte buffers in a lock-guarded linked list, so callers on different threads can append,
 * put a block back at the head, peek and remove. An empty queue is reported by returning a block
 * whose size is -1 rather than null.
 */
using System.Collections.Generic;

namespace ME.Net
{
	public struct DataBlock
	{
		public static readonly DataBlock Empty = new DataBlock(null);

		public byte[] data;
		public int offset;
		public int size;

		public DataBlock(byte[] data)
		{
			this.data = data;
			if(data != null)
			{
				this.offset = 0;
				this.size = data.Length;
			}
			else
			{
				this.offset = 0;
				// A size of -1 marks the empty block, so a zero-length array still counts as data.
				this.size = -1;
			}
		}

		public bool IsEmpty()
		{
			return size == -1;
		}

	}

	public class DataBlockQueue
	{
		public int count {
			get {
				lock (_sendQ) {
					return _sendQ.Count;
				}
			}
		}

		private LinkedList<DataBlock> _sendQ = new LinkedList<DataBlock>();

		public DataBlock Peek()
		{
			lock (_sendQ) {
				if (_sendQ.Count != 0) {
					return _sendQ.First.Value;
				}
			}
			return DataBlock.Empty;
		}

		public DataBlock Pop()
		{
			DataBlock e = DataBlock.Empty;
			lock (_sendQ) {
				if (_sendQ.Count != 0) {
					e = _sendQ.First.Value;
					_sendQ.RemoveFirst ();
				}
			}
			return e;
		}

		/// <summary>
		/// The block goes ahead of all queued blocks, so it is the next Peek or Pop result.
		/// </summary>
		public void PushFront(DataBlock d)
		{
			lock (_sendQ) {
				_sendQ.AddFirst (d);
			}
		}

		public void PushBack(DataBlock d)
		{
			lock (_sendQ) {
				_sendQ.AddLast (d);
			}
		}
	}
}
