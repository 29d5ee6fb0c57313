// Stand-in for the China channel's server that Server_Miririo talks to: a small HTTP server on
// 127.0.0.1 that serves the remote settings from the files it holds (the URL path names the file
// under its folder), its clock as datetime.php, and the gift-code check (Excode/verify) against
// its codes file, where each code can be redeemed once (the codes redeemed are kept in
// giftcodes-redeemed.txt in the save folder, so they stay redeemed on the next start).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class ChannelServer
{
	static ChannelServer running;

	readonly string folder;
	readonly HttpListener listener = new HttpListener();

	public string url;

	ChannelServer(string folder)
	{
		this.folder = Path.GetFullPath(folder) + Path.DirectorySeparatorChar;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	// One server per process, serving the given folder.
	public static ChannelServer Start(string folder)
	{
		if (running == null)
			running = new ChannelServer(folder);
		return running;
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context = listener.GetContext();
			int status = 200;
			string body;
			string path = context.Request.Url.AbsolutePath.Replace("//", "/");
			if (path == "/datetime.php")
				body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			else if (path.EndsWith("/Api/Excode/verify"))
				body = Verify(new StreamReader(context.Request.InputStream).ReadToEnd());
			else
			{
				string file = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
				if (file.StartsWith(folder) && File.Exists(file))
					body = File.ReadAllText(file);
				else
				{
					status = 404;
					body = "not found";
				}
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	// The form's appid and accesstoken must be given; the code must be in the codes file and not
	// redeemed before.
	string Verify(string form)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in form.Split('&'))
		{
			string[] kv = pair.Split('=');
			if (kv.Length == 2)
				fields[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
		}
		string appid, token, code;
		if (!fields.TryGetValue("appid", out appid) || appid == "" || !fields.TryGetValue("accesstoken", out token) || token == "")
			return Error("2", "appid and accesstoken required");
		fields.TryGetValue("code", out code);
		JObject codes = JObject.Parse(File.ReadAllText(Path.Combine(folder, "giftcodes.json")));
		JToken reward = code == null ? null : codes[code];
		if (reward == null)
			return Error("1", "unknown code");
		string file = Path.Combine(UnityEngine.Application.persistentDataPath, "giftcodes-redeemed.txt");
		if (File.Exists(file) && Array.IndexOf(File.ReadAllLines(file), code) >= 0)
			return Error("3", "code already redeemed");
		File.AppendAllText(file, code + "\n");
		return new JObject { ["errorcode"] = "0", ["reward_type"] = reward["reward_type"], ["reward_num"] = reward["reward_num"] }.ToString();
	}

	static string Error(string errorcode, string message)
	{
		return new JObject { ["errorcode"] = errorcode, ["errmsg"] = message }.ToString();
	}
}
