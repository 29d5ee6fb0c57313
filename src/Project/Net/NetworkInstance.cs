/*
 * Unity component that owns one TCP connection and ties it to its own enabled flag. Enabling
 * connects, disabling closes, and a closed or failed connection disables the component. Awake
 * fills the protocol table and wires the connection's events. Update pumps the connection every
 * frame, so decoded messages reach receiveHandler on Unity's main thread.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using Project.Net;
using ME.Net;

namespace Project.Net
{
    public class NetworkInstance : MonoBehaviour
    {
		const int DefaultSessionId = -1;
		public static int SessionId ;
        public static NetworkInstance instance { get; private set; }
        private void Awake()
        {
            // Awake runs before OnEnable, so _tcp exists by the time OnEnable first connects.
            instance = this;
            ProtocolConfig.Init();
            _tcp = new TCPConnectionAsync();
            _tcp.MessageReceived += _tcp_MessageReceived;
            _tcp.Closed += _tcp_Closed;
        }

        void _tcp_Closed(object sender, System.EventArgs e)
        {
            // Turning enabled off runs OnDisable, whose Close call then returns at once because
            // the state is already Closed.
            enabled = false;
        }

        private void OnEnable()
        {
            Connect();
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            if (_tcp != null)
            {
                _tcp.Close();
            }
        }

        private void OnDestroy()
        {
            instance = null;
        }

        private void Update()
        {
            _tcp.Update();
        }


		public const string Closed = "Closed";
        public const string Connected = "Connected";
        public bool connected { get { return _tcp != null && _tcp.state == ME.Net.SocketState.Connected; } }
        public string address;
        public int port;
        public System.EventHandler receiveHandler;
        private TCPConnectionAsync _tcp;

		public bool SendProtocol( int sessionID, ProtoBuf.IExtensible value )
		{
			if (connected)
			{
				_tcp.SentProtocol(sessionID, value);
				return true;
			}
			return false;
		}
		
		protected void Connect()
		{
			// An open connection is kept; enabling again does not reconnect.
			if (connected)
			{
				return;
			}
			StopAllCoroutines();
			if (_tcp != null)
			{
				_tcp.BeginConnect(address, port);
				StartCoroutine("_VConnect");
			}
			else
			{
				enabled = false;
			}
		}
		
		IEnumerator _VConnect()
		{
			// The first yield lets the frame finish before the connect state is checked.
			yield return 1;
			while (_tcp.state == ME.Net.SocketState.Connecting)
			{
				yield return 1;
			}

			if (connected)
			{
				yield break;
			}
			else
			{
				// This Update turns a Closing connection into Closed, raising Closed, before the
				// component turns itself off.
				_tcp.Update();
			}
			enabled = false;
		}
		
        void _tcp_MessageReceived(object inst, int sessionID, TCPConnectionAsync tcp)
        {
			if (inst == null)
				return;
			if (receiveHandler != null)
				receiveHandler(inst, null);
        }
		
		public string GetIPAddress()
		{
			// Takes the first address the DNS lookup of this host's name returns, which may be
			// IPv6, or an empty string when the list is empty.
			IPAddress[] addr = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			if (addr.Length > 0)
			{
				return addr[0].ToString();
			}
			
			return string.Empty;
		}
	}

}
