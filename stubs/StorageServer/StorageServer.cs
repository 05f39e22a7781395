// Replacement for the game's storage server: serves a folder's files over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class StorageServer : IDisposable {
	readonly string root;
	readonly TcpListener listener;
	public string Address { get; }

	public StorageServer(string folder, int port = 0) {
		root = Path.GetFullPath(folder);
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
		new Thread(AcceptLoop) { IsBackground = true }.Start();
	}

	// Threads of their own, so that a busy thread pool does not hold a request up.
	void AcceptLoop() {
		try {
			while (true) {
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Handle(client)) { IsBackground = true }.Start();
			}
		} catch (Exception) { }
	}

	// A GET of "/" answers 200, so that as the HTTP proxy it stands for the internet; "/<path>" answers the file or 404.
	void Handle(TcpClient client) {
		try {
			using (client) {
				NetworkStream stream = client.GetStream();
				string target = ReadHead(stream).Split(' ')[1];
				if (target.StartsWith("http://")) target = new Uri(target).AbsolutePath;
				string path = Uri.UnescapeDataString(target).TrimStart('/');
				string file = Path.Combine(root, path);
				if (path == "") Send(stream, "200 OK", Encoding.ASCII.GetBytes("ok"));
				else if (File.Exists(file)) Send(stream, "200 OK", File.ReadAllBytes(file));
				else Send(stream, "404 Not Found", Encoding.ASCII.GetBytes("not found"));
			}
		} catch (Exception) { }
	}

	static string ReadHead(NetworkStream stream) {
		var head = new StringBuilder();
		while (!head.ToString().EndsWith("\r\n\r\n")) {
			int b = stream.ReadByte();
			if (b < 0) throw new EndOfStreamException();
			head.Append((char)b);
		}
		return head.ToString();
	}

	static void Send(NetworkStream stream, string status, byte[] body) {
		stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
		stream.Write(body);
	}

	public void Dispose() {
		listener.Stop();
	}

	static void Main(string[] args) {
		string folder = args.Length > 0 ? args[0] : ".";
		int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
		using var server = new StorageServer(folder, port);
		Console.WriteLine("Serving " + Path.GetFullPath(folder) + " at " + server.Address);
		var stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
		stop.WaitOne();
	}
}
