/*
 * Builds outgoing bytes in a MemoryStream in the layout StreamReader expects. Integers go
 * big-endian through IPAddress.HostToNetworkOrder, while floats, doubles and booleans go in host
 * layout. Strings are written as a 16-bit big-endian byte count followed by the encoded bytes.
 * Flush hands back everything written and empties the stream, so one writer is reused message
 * after message.
 */
using System;
using System.IO;
using System.Text;
using System.Net;

namespace ME.Net
{
	public class StreamWriter
	{
		private MemoryStream _ms;
		private Encoding _encode;
		public StreamWriter() : this(Encoding.UTF8){}
		public StreamWriter(Encoding encode)
		{
			_encode = encode;
			_ms = new MemoryStream();
		}

		public void WriteByte(byte data)
		{
			_ms.WriteByte (data);
		}

		public void WriteSByte(sbyte data)
		{
			_ms.WriteByte ((byte)data);
		}

		public void WriteBytes(byte[] data)
		{
			_ms.Write (data,0,data.Length);
		}

		public void WriteBoolean(bool value)
		{
			// BitConverter gives a single byte, 1 for true and 0 for false.
			var data = BitConverter.GetBytes (value);
			_ms.Write(data, 0, data.Length);
		}

		public void WriteInt16(Int16 value)
		{
			byte[] data = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
			_ms.Write(data, 0, data.Length);
		}

		public void WriteUInt16(UInt16 value)
		{
			// The cast to Int16 keeps the bits, so 65534 goes out as FF FE.
			byte[] data = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int16)value));
			_ms.Write(data, 0, data.Length);
		}

		public void WriteInt32(Int32 value)
		{
			byte[] data = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
			_ms.Write(data, 0, data.Length);
		}

		public void WriteUInt32(UInt32 value)
		{
			byte[] data = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int32)value));
			_ms.Write(data, 0, data.Length);
		}

		public void WriteInt64(Int64 value)
		{
			var data1 = (UInt64)IPAddress.HostToNetworkOrder (value);
			// The 32-bit halves are swapped after the byte-order conversion; ReadInt64 swaps them
			// back.
			byte[] data = BitConverter.GetBytes (((data1 >> 32) & 0x00000000FFFFFFFFUL) | ((data1 << 32) & (0xFFFFFFFF00000000UL)));
			_ms.Write(data, 0, data.Length);
		}

		public void WriteUInt64(UInt64 value)
		{
			var data1 = (UInt64)IPAddress.HostToNetworkOrder ((Int64)value);
			byte[] data = BitConverter.GetBytes (((data1 >> 32) & 0x00000000FFFFFFFFUL) | ((data1 << 32) & (0xFFFFFFFF00000000UL)));
			_ms.Write(data, 0, data.Length);
		}

		public void WriteSingle(float value)
		{
			byte[] data = BitConverter.GetBytes(value);
			_ms.Write(data, 0, data.Length);
		}

		public void WriteDouble(double value)
		{
			byte[] data = BitConverter.GetBytes(value);
			_ms.Write(data, 0, data.Length);
		}

		public void WriteString(string value)
		{
			byte[] data = _encode.GetBytes(value);
			// The prefix counts encoded bytes, so a multi-byte UTF-8 character adds more than one.
			byte[] sizeData = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)data.Length));
			_ms.Write(sizeData,0,sizeData.Length);
			_ms.Write(data, 0, data.Length);
		}

		public void Clear()
		{
			_ms.Seek (0, SeekOrigin.Begin);
			_ms.SetLength (0);
		}

		/// <summary>
		/// Overwrites the first four bytes with the total stream length, those four included, then
		/// returns to the end so later writes append. The caller must write four placeholder bytes
		/// first, or the start of its data is overwritten.
		/// </summary>
		public void WriteLength()
		{
			_ms.Seek (0, SeekOrigin.Begin);
			WriteUInt32 ((UInt32)_ms.Length);
			_ms.Seek (0, SeekOrigin.End);
		}
		
		public byte[] Flush()
		{
			// Position is the write cursor, so nothing written since the last Clear or Flush gives
			// null.
			if ( _ms.Position == 0 )
				return null;

			_ms.Flush ();
			byte[]data = _ms.ToArray();
			// Resetting after ToArray leaves the returned array intact and starts the next message
			// empty.
			_ms.Seek (0, SeekOrigin.Begin);
			_ms.SetLength (0);
			return data;
		}

	}
}
