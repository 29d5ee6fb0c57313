/*
 * Reads values in order from a byte array through a cursor. Each Read method checks the request
 * against the bytes remaining, then advances the cursor by the size it consumed. Integers and
 * string length prefixes are read big-endian and converted with IPAddress.NetworkToHostOrder.
 * Floats, doubles and booleans are read as BitConverter lays them out on the host. A failed size
 * check throws IndexOutOfRangeException, and one reader can serve many buffers through Bind, which
 * swaps the array and rewinds the cursor.
 */
using System;
using System.Text;
using System.Net;
namespace ME.Net
{
	public class StreamReader
	{
		private int _pos;
		private byte[] _data;
		private Encoding _encode;
		/// <summary>
		/// With no array, remain, length and every Read throw until Bind supplies one.
		/// </summary>
		public StreamReader() : this(null, Encoding.UTF8) { }
		public StreamReader(byte[] data) : this(data,Encoding.UTF8) { }
		public StreamReader(byte[] data, Encoding encode)
		{
			_data = data;
			_pos = 0;
			_encode = encode;
		}

		//剩余数量
		public int remain{
			// Each Read compares this with the bytes it needs and throws before reading, so a
			// value is never taken partly.
			get{ return _data.Length - _pos; }
		}

		//偏移
		public int position{
			get{ return _pos; }
		}

		public int length{
			get{ return _data.Length; }
		}

		public void Bind(byte[] data)
		{
			_data = data;
			_pos = 0;
		}

		public byte ReadByte() 
		{
			if ( remain < 1 )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			var data =  _data[_pos];
			++_pos;
			return data;
		}

		public sbyte ReadSByte()
		{
			if ( remain < 1 )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			var data = _data[_pos];
			++_pos;
			return (sbyte)data;
		}

		public byte[] ReadBytes()
		{
			// Takes everything from the cursor to the end, giving an empty array when nothing
			// remains.
			return ReadBytes (remain);
		}

		public byte[] ReadBytes(int size)
		{			
			if ( remain < size )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			byte[] ret = new byte[size];
			// The result is a new array, so it stays as it is after the reader is bound to another
			// buffer.
			Array.Copy(_data,_pos,ret,0,size);
			_pos += size;
			return ret;
		}

		public bool ReadBoolean()
		{
			if ( remain < 1 )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			// Consumes one byte; any nonzero byte reads as true.
			var ret = BitConverter.ToBoolean(_data,_pos);
			++_pos;
			return ret;
		}

		public float ReadSingle()
		{
			if ( remain < 4 )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			// No byte-order conversion here, matching StreamWriter.WriteSingle, which writes host
			// order.
			var ret = BitConverter.ToSingle(_data,_pos);
			_pos += 4;
			return ret;
		}

		public double ReadDouble()
		{
			if ( remain < 8 )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			double d =  BitConverter.ToDouble(_data, _pos);
			_pos += 8;
			return d;
		}

		public string ReadString()
		{
			if ( remain < sizeof(short) )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			// The prefix is a byte count for the encoded text: 00 05 followed by five UTF-8 bytes
			// of ASCII gives a five-letter string and moves the cursor by 7.
			var size = IPAddress.NetworkToHostOrder (BitConverter.ToInt16(_data,_pos));
			_pos += sizeof(short);

			// If this check fails, the cursor has already moved past the two prefix bytes.
			if ( remain < size )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			string result = _encode.GetString (_data,_pos, size);
			_pos += size;
			return result;
			
		}

		public Int16 ReadInt16()
		{
			if ( remain < sizeof(short) )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			var d = IPAddress.NetworkToHostOrder (BitConverter.ToInt16(_data,_pos));
			_pos += sizeof(short);
			return d;
		}

		public UInt16 ReadUInt16()
		{
			if ( remain < sizeof(short) )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			// Read as a signed value and cast, so bytes FF FE give -2, returned as 65534.
			var d = IPAddress.NetworkToHostOrder (BitConverter.ToInt16(_data, _pos));
			_pos += sizeof(short);
			return (UInt16) d;
		}

		public int ReadInt32()
		{
			if ( remain < sizeof(int) )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			var d = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(_data,_pos));
			_pos += sizeof(int);
			return d;
		}

		public uint ReadUInt32()
		{
			if ( remain < sizeof(int) )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			var d = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(_data,_pos));
			_pos += sizeof(int);
			return (uint)d;
		}
		
		public Int64 ReadInt64()
		{
			if ( remain < sizeof(Int64) )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			// After network-to-host conversion the two 32-bit halves are swapped, mirroring
			// StreamWriter.WriteInt64 so a written value reads back unchanged.
			var d = (UInt64)IPAddress.NetworkToHostOrder (BitConverter.ToInt64(_data,_pos));
			_pos += sizeof(Int64);
			return (Int64)(((d >> 32) & 0x00000000FFFFFFFFUL) | ((d << 32) & (0xFFFFFFFF00000000UL)));
		}

		public UInt64 ReadUInt64()
		{
			if ( remain < sizeof(Int64) )
				throw new IndexOutOfRangeException(String.Format("size {0} pos {1}",_data.Length,_pos));
			var d = (UInt64)IPAddress.NetworkToHostOrder (BitConverter.ToInt64(_data, _pos));
			_pos += sizeof(Int64);
			return ((d >> 32) & 0x00000000FFFFFFFFUL) | ((d << 32) & (0xFFFFFFFF00000000UL));
		}

		public void Read( int offset )
		{
			// Moves the cursor by offset with no range check; a negative offset steps back.
			_pos += offset;
		}

	}
}
