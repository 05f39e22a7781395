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
	public int Port { get; }
	public string Address { get; }

	public StorageServer(string folder, int port = 0) {
		root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Address = "http://127.0.0.1:" + Port + "/";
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

	void Handle(TcpClient client) {
		try {
			using (client) {
				NetworkStream stream = client.GetStream();
				string head = ReadHead(stream);
				if (head == null) return;
				string[] parts = head.Split("\r\n")[0].Split(' ');
				if (parts.Length < 3) { Send(stream, 400, "text/plain", Encoding.ASCII.GetBytes("bad request"), false); return; }
				bool isHead = parts[0] == "HEAD";
				if (parts[0] != "GET" && !isHead) { Send(stream, 405, "text/plain", Encoding.ASCII.GetBytes("method not allowed"), false); return; }
				string target = parts[1];
				if (target.StartsWith("http://") || target.StartsWith("https://")) target = new Uri(target).AbsolutePath;
				int cut = target.IndexOfAny(new[] { '?', '#' });
				if (cut >= 0) target = target.Substring(0, cut);
				string path = Uri.UnescapeDataString(target).TrimStart('/');
				if (path == "") { Send(stream, 200, "text/plain", Encoding.ASCII.GetBytes("ok"), isHead); return; }
				string full = Path.GetFullPath(Path.Combine(root, path));
				if (Array.IndexOf(path.Split('/', '\\'), "..") >= 0 || !full.StartsWith(root, StringComparison.Ordinal) || !File.Exists(full)) {
					Send(stream, 404, "text/plain", Encoding.ASCII.GetBytes("not found"), isHead);
					return;
				}
				Send(stream, 200, "application/octet-stream", File.ReadAllBytes(full), isHead);
			}
		} catch (Exception) { }
	}

	static string ReadHead(NetworkStream stream) {
		var buffer = new MemoryStream();
		int last = 0;
		while (buffer.Length < 65536) {
			int b = stream.ReadByte();
			if (b < 0) return null;
			buffer.WriteByte((byte)b);
			last = last << 8 | b;
			if (last == 0x0D0A0D0A || (last & 0xFFFF) == 0x0A0A) return Encoding.UTF8.GetString(buffer.ToArray());
		}
		return null;
	}

	static void Send(NetworkStream stream, int code, string type, byte[] body, bool headOnly) {
		string reason = code == 200 ? "OK" : code == 404 ? "Not Found" : code == 405 ? "Method Not Allowed" : "Bad Request";
		string head = "HTTP/1.1 " + code + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
		stream.Write(Encoding.ASCII.GetBytes(head));
		if (!headOnly) stream.Write(body);
		stream.Flush();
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
