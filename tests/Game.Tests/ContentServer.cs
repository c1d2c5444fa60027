using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

// The maker's content server, played on 127.0.0.1: serves the files a test puts in it, counts requests, fails one path.
public sealed class ContentServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	readonly Dictionary<string, int> requests = new Dictionary<string, int>();
	public readonly string Url;
	public string FailingPath;

	public ContentServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(Listen);
	}

	public void Put(string path, string text) => Put(path, Encoding.UTF8.GetBytes(text));

	public void Put(string path, byte[] data)
	{
		lock (files)
			files[path] = data;
	}

	public int Requests(string path)
	{
		lock (files)
			return requests.TryGetValue(path, out int count) ? count : 0;
	}

	async Task Listen()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
			byte[] data;
			lock (files)
			{
				requests[path] = Requests(path) + 1;
				if (path == FailingPath || !files.TryGetValue(path, out data))
					data = null;
			}
			context.Response.StatusCode = data == null ? 404 : 200;
			if (data != null)
				context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}
	}

	// a PNG header of that size: all the engine reads from an image
	public static byte[] Png(int width, int height)
	{
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 2, 0, 0, 0, 0, 0, 0, 0 };
		return png;
	}

	public void Dispose()
	{
		listener.Close();
	}
}
