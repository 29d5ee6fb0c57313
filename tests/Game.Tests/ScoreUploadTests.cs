using System.IO;
using System.Net;
using System.Net.Sockets;
using Project.Net;
using Xunit;

namespace Game.Tests
{
	public class ScoreUploadTests
	{
		static readonly string[] Start = { "click Editor", "type SaveName giu1_001", "click TestLevel", "wait 3", "click Play" };

		[Fact]
		public void WonRunsScoreOf100GoesOverTcpAndTheRankComesBack()
		{
			HostRun.Boot(china: true);
			Server_Miririo.Rank = -1;
			string run = HostRun.Run("click 1", "click Play", "tap", "wait 1.95", "tap", "wait 1.95", "tap", "wait 1.95", "tap", "wait 3");
			// The rank comes back from the server's thread in real time.
			for (int i = 0; i < 50 && Server_Miririo.Rank < 1; i++)
			{
				System.Threading.Thread.Sleep(100);
				run += HostRun.Run("frames 1");
			}
			Assert.Matches(@"Score server \(TCP\): mac \w*, score 100 ", run);
			Assert.Contains("[UploadSorceToServer:Success] rank " + Server_Miririo.Rank, run);
			Assert.True(Server_Miririo.Rank >= 1);
		}

		[Fact]
		public void WithTheSessionDownTheScoreGoesOverTheWeb()
		{
			HostRun.Boot(china: true);
			Server_Miririo.Rank = -1;
			HostRun.Run(Start);
			string run = HostRun.Run("network off", "wait 20");
			Assert.Contains("Score server (web): mac", run);
			Assert.DoesNotContain("Score server (TCP)", run);
			Assert.Equal(-1, Server_Miririo.Rank);
		}

		// A frame of a protocol the session does not know is skipped; the next one is read.
		[Fact]
		public void SessionSkipsAnUnregisteredProtocolAndReadsTheNext()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			ProtocolConfig.Init();
			TCPConnectionAsync tcp = new TCPConnectionAsync();
			object received = null;
			tcp.MessageReceived += (inst, session, connection) => received = inst;
			tcp.BeginConnect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
			using (TcpClient client = listener.AcceptTcpClient())
			{
				MemoryStream body = new MemoryStream();
				ProtoBuf.Serializer.Serialize(body, new pelvavio.game.MessageUploadScoreNoti { rank = 3 });
				ME.Net.StreamWriter writer = new ME.Net.StreamWriter();
				foreach (int id in new[] { 4353, 4356 })
				{
					writer.WriteInt32((int)body.Length + 12);
					writer.WriteInt32(id);
					writer.WriteInt32(0);
					writer.WriteBytes(body.ToArray());
				}
				client.GetStream().Write(writer.Flush());
				for (int i = 0; i < 200 && received == null; i++)
				{
					System.Threading.Thread.Sleep(10);
					tcp.Update();
				}
			}
			listener.Stop();
			tcp.Close();
			Assert.Equal(3, Assert.IsType<pelvavio.game.MessageUploadScoreNoti>(received).rank);
		}

		// What was sent before the session connected goes out on connecting; a close that cuts a
		// send off leaves the next connection able to send.
		[Fact]
		public void SessionSendsWhatWaitedForTheConnectionAndSendsAgainAfterAReconnect()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			TCPConnectionAsync tcp = new TCPConnectionAsync();
			tcp.SendBytes(new byte[] { 1 });
			tcp.BeginConnect("127.0.0.1", port);
			using (TcpClient client = listener.AcceptTcpClient())
			{
				client.ReceiveTimeout = 2000;
				Assert.Equal(1, client.GetStream().ReadByte());
				// More than the socket buffers hold while nothing reads: the send is still going on.
				tcp.SendBytes(new byte[64 << 20]);
				tcp.Close();
			}
			// The cut-off send's callback comes in before the next connection.
			System.Threading.Thread.Sleep(200);
			tcp.BeginConnect("127.0.0.1", port);
			using (TcpClient client = listener.AcceptTcpClient())
			{
				client.ReceiveTimeout = 2000;
				tcp.SendBytes(new byte[] { 2 });
				Assert.Equal(2, client.GetStream().ReadByte());
			}
			listener.Stop();
			tcp.Close();
		}
	}
}
