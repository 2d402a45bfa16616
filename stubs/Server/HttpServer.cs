// Stand-in for the game's web servers: a small HTTP/1.1 server on 127.0.0.1 (one request per connection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace StandInServer;

public class HttpRequest {
	public string Method, Path, Query = "";
	public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	public byte[] Body = new byte[0];
	public Hashtable Fields = new Hashtable();

	public string Field(string name) {
		return Fields[name] as string;
	}

	public string Cookie(string name) {
		string all;
		if (!Headers.TryGetValue("Cookie", out all)) return null;
		foreach (string pair in all.Split(';')) {
			int eq = pair.IndexOf('=');
			if (eq > 0 && pair.Substring(0, eq).Trim() == name) return pair.Substring(eq + 1).Trim();
		}
		return null;
	}
}

public class HttpResponse {
	public int Status = 200;
	public string ContentType = "application/json; charset=utf-8";
	public byte[] Body = new byte[0];
	public string SetCookie;

	public static HttpResponse Text(string text, string type, int status = 200) {
		return new HttpResponse { Body = Encoding.UTF8.GetBytes(text), ContentType = type, Status = status };
	}
}

public class HttpServer {
	TcpListener listener;
	Func<HttpRequest, HttpResponse> handler;
	public int Port { get; private set; }

	public HttpServer(int port, Func<HttpRequest, HttpResponse> handler) {
		Port = port;
		this.handler = handler;
	}

	public void Start() {
		listener = new TcpListener(IPAddress.Loopback, Port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(AcceptLoop) { IsBackground = true, Name = "http-" + Port }.Start();
	}

	public void Stop() {
		TcpListener l = listener;
		listener = null;
		if (l != null) l.Stop();
	}

	void AcceptLoop() {
		while (listener != null) {
			TcpClient client;
			try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	void Serve(TcpClient client) {
		using (client) {
			try {
				NetworkStream stream = client.GetStream();
				HttpRequest req = Read(new BufferedStream(stream));
				if (req == null) return;
				HttpResponse res;
				try { res = handler(req); } catch (Exception e) {
					Console.Error.WriteLine("[server] " + req.Method + " " + req.Path + " failed: " + e);
					res = HttpResponse.Text("{\"success\":false,\"error\":\"server error\"}", "application/json", 500);
				}
				StringBuilder head = new StringBuilder();
				// Every status other than 200 gets the reason phrase Error here, not the standard
				// phrase (Not Found, Internal Server Error, and so on); under HTTP/1.1 the meaning
				// lies in the status code.
				head.Append("HTTP/1.1 ").Append(res.Status).Append(res.Status == 200 ? " OK" : " Error").Append("\r\n");
				head.Append("Content-Type: ").Append(res.ContentType).Append("\r\n");
				head.Append("Content-Length: ").Append(res.Body.Length).Append("\r\n");
				if (res.SetCookie != null) head.Append("Set-Cookie: ").Append(res.SetCookie).Append("\r\n");
				head.Append("Connection: close\r\n\r\n");
				byte[] h = Encoding.ASCII.GetBytes(head.ToString());
				stream.Write(h, 0, h.Length);
				stream.Write(res.Body, 0, res.Body.Length);
				stream.Flush();
			} catch (IOException) {
			} catch (SocketException) {
			}
		}
	}

	static HttpRequest Read(Stream stream) {
		MemoryStream buf = new MemoryStream();
		int b;
		while ((b = stream.ReadByte()) >= 0) {
			buf.WriteByte((byte)b);
			byte[] g = buf.GetBuffer();
			long n = buf.Length;
			if (b == '\n' && n >= 4 && g[n - 4] == '\r' && g[n - 3] == '\n' && g[n - 2] == '\r') break;
		}
		if (buf.Length == 0) return null;
		string[] lines = Encoding.ASCII.GetString(buf.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
		string[] first = lines[0].Split(' ');
		if (first.Length < 2) return null;
		HttpRequest req = new HttpRequest { Method = first[0] };
		string target = first[1];
		if (target.StartsWith("http://")) target = target.Substring(target.IndexOf('/', 7) < 0 ? target.Length : target.IndexOf('/', 7));
		int q = target.IndexOf('?');
		req.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
		if (q >= 0) req.Query = target.Substring(q + 1);
		for (int i = 1; i < lines.Length; i++) {
			int c = lines[i].IndexOf(':');
			if (c > 0) req.Headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
		}
		string len;
		// Only a body sized by Content-Length is read. A request sent with chunked transfer coding
		// is left with an empty body in this stub, unlike an HTTP/1.1 server, which must decode
		// chunked bodies.
		if (req.Headers.TryGetValue("Content-Length", out len)) {
			req.Body = new byte[int.Parse(len)];
			int read = 0, r;
			while (read < req.Body.Length && (r = stream.Read(req.Body, read, req.Body.Length - read)) > 0) read += r;
		}
		ParseUrlEncoded(req.Query, req.Fields);
		string type;
		req.Headers.TryGetValue("Content-Type", out type);
		if (type != null && type.StartsWith("multipart/form-data")) ParseMultipart(req.Body, type, req.Fields);
		else if (req.Body.Length > 0) ParseUrlEncoded(Encoding.UTF8.GetString(req.Body), req.Fields);
		return req;
	}

	static void ParseUrlEncoded(string text, Hashtable into) {
		foreach (string pair in text.Split('&')) {
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
			into[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
		}
	}

	static void ParseMultipart(byte[] body, string type, Hashtable into) {
		int bi = type.IndexOf("boundary=");
		if (bi < 0) return;
		string boundary = "--" + type.Substring(bi + 9).Trim('"');
		string text = Encoding.UTF8.GetString(body);
		foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None)) {
			int split = part.IndexOf("\r\n\r\n");
			if (split < 0) continue;
			string head = part.Substring(0, split);
			Match name = Regex.Match(head, "[; ]name=\"?([^\";\r\n]*)");
			if (!name.Success) continue;
			string value = part.Substring(split + 4);
			if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
			into[name.Groups[1].Value] = value;
		}
	}
}
