using System.Collections.Generic;

namespace ME.Net
{	
	public struct DataBlock
	{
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
		Queue<DataBlock> _queue;

		public DataBlockQueue()
		{
			_queue = new Queue<DataBlock>();
		}

		public void PushBack(DataBlock item)
		{
            _queue.Enqueue(item);  
		}
		
		public DataBlock Pop()
		{
			if( _queue.Count > 0 )
			{
				return _queue.Dequeue();
			}
			return new DataBlock(null);                   
		}
	}
}
