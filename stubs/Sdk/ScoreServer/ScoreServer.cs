// Stand-in for the China build's score server, on 127.0.0.1 (free ports, one server per process).
// TCP speaks the game's session frames ([length with the 12-byte header][protocol id][session id]
// [protobuf body], big-endian): MessageUploadScoreReq (4355) is answered by MessageUploadScoreNoti
// (4356) in the same session. HTTP takes the web upload, demo.cgi?mac=..&score=.., and answers the
// same in JSON. It ranks every score it has received: the rank is one more than the scores above
// it, the percent is the share of the other scores below it.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using pelvavio.game;
using ProtoBuf;
using UnityEngine;

public class ScoreServer
{
	static ScoreServer running;

	readonly List<int> scores = new List<int>();
	readonly TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
	readonly HttpListener http = new HttpListener();

	public int port;
	public string url;

	ScoreServer()
	{
		tcp.Start();
		port = ((IPEndPoint)tcp.LocalEndpoint).Port;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		http.Prefixes.Add(url);
		http.Start();
		new Thread(Accept) { IsBackground = true }.Start();
		new Thread(ServeWeb) { IsBackground = true }.Start();
	}

	public static ScoreServer Start()
	{
		if (running == null)
			running = new ScoreServer();
		return running;
	}

	MessageUploadScoreNoti Record(string mac, int score, string via)
	{
		MessageUploadScoreNoti noti = new MessageUploadScoreNoti();
		lock (scores)
		{
			scores.Add(score);
			noti.rank = 1 + scores.Count(s => s > score);
			noti.percent = scores.Count > 1 ? scores.Count(s => s < score) * 100 / (scores.Count - 1) : 100;
		}
		Debug.Log("Score server (" + via + "): mac " + mac + ", score " + score + " -> rank " + noti.rank + ", percent " + noti.percent);
		return noti;
	}

	void Accept()
	{
		while (true)
		{
			TcpClient client = tcp.AcceptTcpClient();
			new Thread(() => Session(client)) { IsBackground = true }.Start();
		}
	}

	void Session(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			byte[] header = new byte[12];
			while (Read(stream, header))
			{
				int protocolID = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(4));
				int sessionID = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(8));
				byte[] body = new byte[BinaryPrimitives.ReadInt32BigEndian(header) - 12];
				if (body.Length < 0 || !Read(stream, body))
					return;
				if (protocolID != (int)kAccount.kMessageAccount_UploadScore_C)
				{
					Debug.Log("Score server: unknown protocol " + protocolID);
					continue;
				}
				MessageUploadScoreReq req = Serializer.Deserialize<MessageUploadScoreReq>(new MemoryStream(body));
				MemoryStream reply = new MemoryStream();
				Serializer.Serialize(reply, Record(req.mac, req.newscore, "TCP"));
				byte[] frame = new byte[12 + reply.Length];
				BinaryPrimitives.WriteInt32BigEndian(frame, frame.Length);
				BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), (int)kAccount.kMessageAccount_UploadScoreNoti_S);
				BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(8), sessionID);
				reply.ToArray().CopyTo(frame, 12);
				stream.Write(frame, 0, frame.Length);
			}
		}
	}

	static bool Read(NetworkStream stream, byte[] buffer)
	{
		try
		{
			stream.ReadExactly(buffer, 0, buffer.Length);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	void ServeWeb()
	{
		while (http.IsListening)
		{
			HttpListenerContext context = http.GetContext();
			string mac = context.Request.QueryString["mac"];
			int score;
			string body;
			if (context.Request.Url.AbsolutePath != "/demo.cgi" || string.IsNullOrEmpty(mac) || !int.TryParse(context.Request.QueryString["score"], out score))
			{
				context.Response.StatusCode = 400;
				body = "mac and score required";
			}
			else
			{
				MessageUploadScoreNoti noti = Record(mac, score, "web");
				body = "{\"rank\":" + noti.rank + ",\"percent\":" + noti.percent + "}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
