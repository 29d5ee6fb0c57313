/*
 * Cuts a TCP byte stream into whole packets, each starting with a 4-byte big-endian length that
 * counts the header itself. Unfinished bytes wait in _ms, and _len holds the body length once the
 * header is known, or -1 before. Finished packets go into a queue guarded by a lock, so the
 * receive thread can add while another thread pops. InputBytes handles one chunk, recurses when
 * the chunk holds more than one packet, and returns how many packets it completed.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Project.Net
{
    public class ProtocolPacketizer
    {
		int _len = -1;
		MemoryStream _ms = new MemoryStream();
		Queue<byte[]> _packet = new Queue<byte[]> (32);

        public void Clear()
        {
            _ms.Seek(0, SeekOrigin.Begin);
            _ms.SetLength(0);
            _len = -1;
            lock (_packet)
            {
                _packet.Clear();
            }
        }

        public int InputBytes(byte[] inData)
        {
            return InputBytes(inData, 0, inData.Length);
        }
        public int InputBytes(byte[] inData, int inDataOffset, int inDataLenAll)
        {
            // inDataLenAll is an end index, not a count; the recursive calls pass the same end
            // with a later offset.
            int inDataLen = inDataLenAll - inDataOffset;

            //包头大小是4个字节
            if (_len < 1)
            {
                var leng = (int)_ms.Position + inDataLen;
                if (leng < 4)
                {
                    _ms.Write(inData, inDataOffset, inDataLen);
                    return 0;
                }
                // Bytes still missing from the header, from 1 to 4.
                var len = 4 - (int)_ms.Position;
                if (len > 0)
                {
                    _ms.Write(inData, inDataOffset, len);
                }
                // Reversing the bytes reads the big-endian header on a little-endian host: 00 00
                // 00 14 gives 20, so _len becomes 16.
                _len = ReverseInt32(BitConverter.ToInt32(_ms.ToArray(), 0)) - 4;
                //包长至少包含长度、协议号、会话号共12个字节
                if (_len < 8)
                {
                    throw new InvalidDataException(String.Format("invalid packet length {0}", _len + 4));
                }
                // Bytes of this chunk left after the header.
                var remainToRead = inDataLen - len;
                if (remainToRead == 0)
                {
                    // The header is parsed and _len kept, so the next chunk takes the body branch
                    // below.
                    return 0;
                }

                if (remainToRead < _len)
                {
                    _ms.Write(inData, inDataOffset + len, remainToRead);
                    return 0;
                }

                if (remainToRead == _len)
                {
                    // Part of the header came from an earlier chunk, so the packet is built in
                    // _ms. Otherwise the whole packet lies contiguous in inData and is copied
                    // straight from there.
                    if (len < 4)
                    {
                        _ms.Write(inData, inDataOffset + len, remainToRead);
                        _NewPacket();
                    }
                    else
                    {
                        _NewPacket(inData, inDataOffset);
                    }
                    return 1;
                }
                _ms.Write(inData, inDataOffset + len, _len);
                var useLen = _len;
                _NewPacket();
                // A 30-byte chunk whose first packet totals 20 emits that packet and recurses with
                // offset 20 and end 30, leaving 10 bytes for the next header.
                return 1 + InputBytes(inData, inDataOffset + len + useLen, inDataLenAll);

            }
            // Buffered bytes, header included, plus this chunk, compared with the packet's total
            // size.
            var bodySize = _ms.Position + inDataLen;
            if (bodySize < _len + 4)
            {
                _ms.Write(inData, inDataOffset, inDataLen);
                return 0;
            }
            if (bodySize == _len + 4)
            {
                _ms.Write(inData, inDataOffset, inDataLen);
                _NewPacket();
                return 1;
            }

            // Takes only the bytes that complete this packet; the rest starts the next one.
            var writeLen = _len + 4 - (int)_ms.Position;
            _ms.Write(inData, inDataOffset, writeLen);
            _NewPacket();

            return 1 + InputBytes(inData, inDataOffset + writeLen, inDataLenAll);

        }

        int ReverseInt32(int data)
        {
            byte[] temp = BitConverter.GetBytes(data);            
            Array.Reverse(temp);
            return BitConverter.ToInt32(temp,0);           
        }

        void _NewPacket(byte[] data, int offset)
        {
            var msg = new byte[_len + 4];
            Array.Copy(data , offset , msg , 0 , _len + 4 );
            _Add(msg);
        }

        void _NewPacket()
        {
            _Add(_ms.ToArray());
        }

	    void _Add(byte[] data)
		{
			lock (_packet) 
			{
                _packet.Enqueue(data);
			}
            // Resetting _ms and _len after each packet keeps _ms holding at most one partial
            // packet, beginning at its header.
            _ms.Seek(0, SeekOrigin.Begin);
            _ms.SetLength(0);
			_len = -1;
        }

        public byte[] Pop()
        {
            // An empty queue gives null.
            if (_packet.Count == 0)
                return null;
            byte[] msg;
            lock (_packet)
            {
                msg = _packet.Dequeue();
            }
            return msg;
        }
    }
}
