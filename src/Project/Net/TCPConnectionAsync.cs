/*
 * Runs one TCP connection whose connect, send and receive callbacks run off the main thread, while
 * Update, called from the main thread, acts on the state they leave. Received bytes go into a
 * ProtocolPacketizer. Update pops whole packets, reads the 12-byte header of length, protocol id
 * and session id, deserializes the body with protobuf as the type ProtocolConfig names, and raises
 * MessageReceived. SentProtocol frames a message with the same header and hands it to SendBytes,
 * which keeps at most one BeginSend in flight by guarding _isSending and the send queue under one
 * lock. Callbacks never close the socket; they set Closing, and the next Update calls Close, which
 * raises Closed.
 */
using ME.Net;
using ME.Net.Compression;
using ME.Net.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Project.Net;
using StreamWriter = ME.Net.StreamWriter;
using StreamReader = ME.Net.StreamReader;

//1.打包解包
namespace Project.Net
{
    public class TCPConnectionAsync
    {
		const int DefaultSessionId = -1;
		int _id;
        byte[] _RECV_BUFFER ;
        Socket _sock;
        
        BlowFish _blow;
        bool _isSending;
        ProtocolPacketizer _packetizer;
		public IAsyncResult connectResult;

		/// <summary>
		/// Without a socket the connection stays Closed until BeginConnect.
		/// </summary>
		public TCPConnectionAsync() : this(0, null, true, true) { }
        public TCPConnectionAsync(bool compress, bool encrypt) : this(0, null, compress, encrypt) { }
        public TCPConnectionAsync(int id, Socket sock, bool compress, bool encrypt)
        {
            _id = id;
            _sock = sock;
            _packetizer = new ProtocolPacketizer();
            _blow = new BlowFish("default.key");
            _blow.SetRandomIV();
            // A socket passed in is treated as connected and starts receiving at once.
            if (_sock != null)
            {
                _state = SocketState.Connected;
                _RECV_BUFFER = new byte[sock.ReceiveBufferSize];               
				sock.BeginReceive(_RECV_BUFFER, 0, _RECV_BUFFER.Length, SocketFlags.None, _OnBeginReceive, sock);
            }
        }

        DataBlockQueue _sendQueue = new DataBlockQueue();
		StreamWriter _streamW = new StreamWriter();
		StreamReader _streamR = new StreamReader();
		Queue<object> _receivedMessages = new Queue<object>();

        public event PacketObjectHandler MessageReceived;
		public event PacketObjectHandler ErrorOccured;

		public event EventHandler Closed;

		public int id { get { return _id; } }
        public StreamWriter writer { get { return _streamW; } }
        public SocketState state { get { return _state; } }
        SocketState _state = SocketState.Closed;
        public Socket socket { get { return _sock; } }

        /// <summary>
        /// 返回blowFish的iv参数
        /// </summary>
        /// <returns></returns>
        public byte[] GetIV()
        {
            return _blow.IV;
        }

        /// <summary>
        /// 通过传来的iv参数修改blowFish的iv参数
        /// </summary>
        /// <param name="iv"></param>
        public void SetupKey(byte[] iv)
        {
            _blow.IV = iv;
        }

        public void BeginConnect(string address, int port)
        {
            try
            {
                // Close leaves the state Closed whatever it was before, so the Closed case below
                // runs and a fresh IPv4 socket is made.
                Close();

                switch (_state)
                {
                    case SocketState.Closed:
                        _state = SocketState.Connecting;
                        _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        connectResult = _sock.BeginConnect(address, port, _OnBeginConnect, _sock);
                        break;
                }
            }
            catch (Exception ex)
            {
                PrintError(ex);
                // Closing lets the next Update close the connection and raise Closed.
                _state = SocketState.Closing;
            }
        }

        void PrintError(System.Object msg)
        {
            // The error object is passed as the sender, with the default session id.
            if (ErrorOccured != null)
				ErrorOccured(msg, DefaultSessionId, this);
        }

		//由主进程调用，连接、关闭、读取消息
		public void Update()
		{
			switch (_state)
			{
                case SocketState.Closing:
					Close();
                    break;
                case SocketState.Closed:
                    break;
				// Network packets are delivered before messages queued through PushMessage.
				case SocketState.Connected:
					_PullNetMessage();
					_PullLocalMessage();
					break;
			}
		}
		void _PullLocalMessage()
		{
			while (_receivedMessages.Count > 0)
			{
				object msg = _receivedMessages.Dequeue();
				if (msg != null)
				{
					if(MessageReceived != null)
						MessageReceived(msg, DefaultSessionId, this);
				}
			}
		}
		public void PushMessage(object msg)
		{
			// Unlike the send queue, this queue has no lock; Update drains it.
			_receivedMessages.Enqueue(msg);
		}

		void _PullNetMessage()
		{
			byte[] data = _packetizer.Pop();
			while (data != null && data.Length > 0)
			{
				using (MemoryStream stream = new MemoryStream())
				{
					_streamR.Bind(data);
					// Total length minus the 12 header bytes: a total of 20 leaves an 8-byte body
					// starting at offset 12.
					var len = _streamR.ReadInt32() - 12;
					var protocolID = _streamR.ReadInt32();
					var sessionID = _streamR.ReadInt32();
					if (len < 0 || len > _streamR.remain)
						throw new InvalidDataException(String.Format("invalid packet length {0}", len + 12));
					stream.Write(data,12 , len );
					stream.Position = 0;
					// A packet whose protocol id is not registered is dropped without notice.
					if(MessageReceived != null && ProtocolConfig.GetProtocolType(protocolID) != null)
						MessageReceived(ProtoBuf.Serializer.NonGeneric.Deserialize(
                            ProtocolConfig.GetProtocolType(protocolID), stream), sessionID, this);
				}
				data = _packetizer.Pop();
			}
		}
		

        public void SendBytes(byte[] data)
        {
			var block = new DataBlock(data);
			lock (_sendQueue)
			{
				if (!_isSending)
	            {
	                if (_sock != null && _state == SocketState.Connected)
	                {
	                    // Setting _isSending under the lock makes a concurrent SendBytes or
	                    // _OnBeginSend queue its block instead of starting a second send.
	                    _isSending = true;
						// blocks queued before the connection go out first
						_sendQueue.PushBack (block);
						block = _sendQueue.Pop();
						_sock.BeginSend(block.data, block.offset, block.size, SocketFlags.None, _OnBeginSend, block);
	                }
	                else
	                {
	                    // Not connected or already sending: the block waits, and _OnBeginConnect
	                    // or _OnBeginSend sends it later.
	                    lock (_sendQueue)
	                    {
							_sendQueue.PushBack (block);
	                    }
	                }
	            }
	            else
	            {
	                lock (_sendQueue)
	                {
						_sendQueue.PushBack (block);
	                }
	            }
			}
        }

        public void SentProtocol(int sessionID, ProtoBuf.IExtensible protocol)
        {
            using (MemoryStream ms = new MemoryStream())
            {
				ProtoBuf.Serializer.NonGeneric.Serialize(ms, protocol);
                byte[] data = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(data, 0, data.Length);
				// The length counts the header, so an 8-byte body is stamped 20; an unregistered
				// type gets protocol id 0.
				_streamW.WriteInt32 (data.Length + 12);
                _streamW.WriteInt32(ProtocolConfig.GetProtocolID(protocol.GetType()));
				_streamW.WriteInt32 (sessionID);
                _streamW.WriteBytes (data);
                // Flush returns the frame and empties the shared writer for the next call.
                SendBytes(_streamW.Flush());
            }
        }

        public void Close()
        {            
            if (_state == SocketState.Closed)
            {
                return;
            }
            // Set before the socket closes, so callbacks failing on that socket see a
            // non-Connected state and report nothing.
            _state = SocketState.Closed;
            if (_sock != null)
            {
                _sock.Close();
                _sock = null;
            }
            // a send cut off by the close never completes; the next connection sends again
            _isSending = false;

            // Discards any partial packet. The send queue is kept, so blocks still waiting go out
            // after the next connect.
            _packetizer.Clear();

            if (Closed != null)
            {
                Closed(this, System.EventArgs.Empty);
            }
        }

        void _OnBeginConnect(IAsyncResult ar)
        {
            try
            {
                Socket sock = (Socket)ar.AsyncState;
                // EndConnect throws on a failed connect, which the handler below turns into
                // Closing.
                sock.EndConnect(ar);
                if (sock.Connected)
                {
                    _RECV_BUFFER = new byte[sock.ReceiveBufferSize];
                    // Connected is set before receiving starts, so a receive failure is reported.
                    _state = SocketState.Connected;
                    sock.BeginReceive(_RECV_BUFFER, 0, _RECV_BUFFER.Length, SocketFlags.None,
                        _OnBeginReceive, sock);                        
                    // blocks queued while connecting go out now
                    lock (_sendQueue)
                    {
                        if (!_isSending && _sendQueue.count > 0)
                        {
                            _isSending = true;
                            DataBlock send = _sendQueue.Pop();
                            sock.BeginSend(send.data, send.offset, send.size, SocketFlags.None, _OnBeginSend, send);
                        }
                    }
                }
                else
                {
                    _state = SocketState.Closing;
                }
            }
            catch (Exception e)
            {
                PrintError(e);
                _state = SocketState.Closing;
            }
        }

		void _OnBeginSend(IAsyncResult ar)
		{
			try
			{
				var db = (DataBlock)ar.AsyncState;
				var sz = _sock.EndSend(ar);
				// Zero bytes sent is treated as a lost connection.
				if (sz == 0)
				{
					_state = SocketState.Closing;
					return;
				}
				// A partial send continues: a 100-byte block with 60 sent resumes at offset 60
				// with 40 left.
				db.offset += sz;
				db.size -= sz;
				if(db.size > 0)
				{
					_sock.BeginSend(db.data, db.offset, db.size, SocketFlags.None, _OnBeginSend, db);
				}
				else
				{
					DataBlock send;
					lock(_sendQueue)
					{
						send = _sendQueue.Pop();
						// cleared under the lock, so a block queued meanwhile starts a new send
						if ( send.IsEmpty() )
						{
							_isSending = false;
						}
					}
					if ( !send.IsEmpty() )
					{
						_sock.BeginSend(send.data, send.offset, send.size, SocketFlags.None, _OnBeginSend, send);
					}
				}
			}
			catch(Exception e)
			{
				// Once Close has set the state to Closed, errors from the dropped socket are
				// ignored.
				if (_state == SocketState.Connected)
				{
					PrintError(e);
        			_state = SocketState.Closing;
				}
			}
		}
        
        void _OnBeginReceive(IAsyncResult ar)
        {
            try
            {
                Socket sock = (Socket)ar.AsyncState;
                var readLen = sock.EndReceive(ar);

                if (readLen > 0)
                {
                    // readLen is passed as the end index, so only this read's bytes are used. A
                    // bad length header throws here and is handled below as Closing.
                    _packetizer.InputBytes(_RECV_BUFFER, 0, readLen);
                    
                    sock.BeginReceive(_RECV_BUFFER, 0, _RECV_BUFFER.Length, SocketFlags.None,
                            _OnBeginReceive, sock);
                }
                else
                {
                    // Reading zero bytes means the remote side closed the connection.
                    _state = SocketState.Closing;
                }
            }
            catch (Exception e)
            {
				if (_state == SocketState.Connected)
				{
					PrintError(e);
        			_state = SocketState.Closing;
				}
            }
        }
    }
}
