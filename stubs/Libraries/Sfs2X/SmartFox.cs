// Stand-in for SmartFoxServer 2X client API (Sfs2X.SmartFox): a TCP client for the stand-in server on 127.0.0.1.
// Wire: one JSON object per line. Client->server {"t":"login","zone","user","pass","p"} and
// {"t":"ext","cmd","p","room"}; server->client {"t":"login","ok":true,"id","name","zone","p"} /
// {"t":"login","ok":false,"error","code"} and {"t":"ext","cmd","p"}. "p" is an SFSObject (see Data.cs).
// Events are queued by the network thread and, in ThreadSafeMode, dispatched by ProcessEvents on the caller's thread.
// While connecting, or for up to 0.5 s of real time after a request until the server's next line, the client tells
// the engine stand-in it waits for a reply (EngineHost.InFlight), so that reply timeouts counted on the game clock
// (SfsBase2X's ping) do not run out while the server answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

namespace Sfs2X {
	public class SmartFox {
		class Conn {
			public TcpClient client;
			public Stream stream;
			public string lostReason = "unknown";
			public volatile bool closed;
		}

		static readonly List<SmartFox> open = new List<SmartFox>();

		static bool AnyAwaiting() {
			lock (open) return open.Exists(s => s.Awaiting());
		}

		readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
		readonly object sendLock = new object();
		ConfigData config;
		Conn conn;
		volatile bool connected, connecting;
		long awaitingSince;

		public bool ThreadSafeMode { get; set; }
		public bool IsConnected { get { return connected; } }
		public bool IsConnecting { get { return connecting; } }
		public User MySelf { get; private set; }
		public Room LastJoinedRoom { get; private set; }

		/// <summary>
		/// The debug flag is ignored and nothing is logged, whereas SmartFoxServer's client turns
		/// on debug logging with it.
		/// </summary>
		public SmartFox(bool debug) {
			ThreadSafeMode = true;
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener) {
			lock (listeners) {
				List<EventListenerDelegate> list;
				if (!listeners.TryGetValue(eventType, out list)) listeners[eventType] = list = new List<EventListenerDelegate>();
				if (!list.Contains(listener)) list.Add(listener);
			}
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener) {
			lock (listeners) {
				List<EventListenerDelegate> list;
				if (listeners.TryGetValue(eventType, out list)) list.Remove(listener);
			}
		}

		/// <summary>
		/// Only a TCP socket is tried: UseBlueBox, HttpPort and BlueBoxPollingRate in cfg are never
		/// read. A failed socket ends in a CONNECTION event with success false, whereas
		/// SmartFoxServer's client can fall back to its BlueBox HTTP tunnel.
		/// </summary>
		public void Connect(ConfigData cfg) {
			if (connected || connecting) return;
			config = cfg;
			connecting = true;
			Conn c = conn = new Conn();
			lock (open) open.Add(this);
			Func<bool> busy = AnyAwaiting;
			if (!EngineHost.InFlight.Contains(busy)) EngineHost.InFlight.Add(busy);
			Thread t = new Thread(() => Run(c, cfg.Host, cfg.Port));
			t.IsBackground = true;
			t.Start();
		}

		public void Disconnect() {
			Close("manual");
		}

		public void KillConnection() {
			Close("unknown");
		}

		void Close(string reason) {
			Conn c = conn;
			if (c == null || c.closed) return;
			c.closed = true;
			c.lostReason = reason;
			if (c.client == null) return;
			connected = false;
			c.client.Close();
		}

		bool Awaiting() {
			long t = Interlocked.Read(ref awaitingSince);
			return connecting || t != 0 && Stopwatch.GetTimestamp() - t < Stopwatch.Frequency / 2;
		}

		void Ended() {
			Interlocked.Exchange(ref awaitingSince, 0);
			lock (open) open.Remove(this);
		}

		// Dispatches the events queued so far; those queued meanwhile wait for the next call.
		public void ProcessEvents() {
			if (!ThreadSafeMode) return;
			BaseEvent[] events;
			lock (queue) {
				events = queue.ToArray();
				queue.Clear();
			}
			foreach (BaseEvent e in events) Dispatch(e);
		}

		/// <summary>
		/// Only LastJoinedRoom can match, and nothing in this stub sets it, so the result is always
		/// null. SmartFoxServer's client instead finds any room in its room list by id.
		/// </summary>
		public Room GetRoomById(int id) {
			return LastJoinedRoom != null && LastJoinedRoom.Id == id ? LastJoinedRoom : null;
		}

		public void Send(IRequest request) {
			Conn c = conn;
			if (!connected || c == null) return;
			byte[] line;
			using (MemoryStream ms = new MemoryStream()) {
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms)) {
					w.WriteStartObject();
					LoginRequest login = request as LoginRequest;
					ExtensionRequest ext = request as ExtensionRequest;
					if (login != null) {
						w.WriteString("t", "login");
						w.WriteString("zone", string.IsNullOrEmpty(login.zone) ? config.Zone : login.zone);
						w.WriteString("user", login.user ?? "");
						w.WriteString("pass", login.pass ?? "");
						WriteParams(w, login.parameters);
					} else if (ext != null) {
						w.WriteString("t", "ext");
						w.WriteString("cmd", ext.cmd);
						WriteParams(w, ext.parameters);
						w.WriteNumber("room", ext.room != null ? ext.room.Id : -1);
					} else {
						throw new ArgumentException("Unsupported request " + request);
					}
					w.WriteEndObject();
				}
				ms.WriteByte((byte)'\n');
				line = ms.ToArray();
			}
			Interlocked.CompareExchange(ref awaitingSince, Stopwatch.GetTimestamp(), 0);
			try {
				lock (sendLock) c.stream.Write(line, 0, line.Length);
			} catch (Exception) {
				KillConnection();
			}
		}

		static void WriteParams(Utf8JsonWriter w, ISFSObject p) {
			w.WritePropertyName("p");
			((SFSObject)(p ?? new SFSObject())).Write(w);
		}

		void Run(Conn c, string host, int port) {
			try {
				IPAddress[] addresses = Dns.GetHostAddresses(host);
				IPAddress address = Array.Find(addresses, IPAddress.IsLoopback);
				// Only the local stand-in server is ever contacted.
				if (address == null) throw new IOException("Only 127.0.0.1 is allowed, not " + host);
				c.client = new TcpClient(address.AddressFamily);
				if (!c.client.ConnectAsync(address, port).Wait(5000)) throw new IOException("Connection timeout");
				c.client.NoDelay = true;
				c.stream = c.client.GetStream();
				// Closed while connecting: end quietly.
				if (c.closed) throw new ObjectDisposedException("connection");
			} catch (Exception ex) {
				Exception inner = ex is AggregateException ? ex.InnerException : ex;
				connecting = false;
				Ended();
				if (c.client != null) c.client.Close();
				if (c.closed) return;
				Hashtable fail = new Hashtable();
				fail["success"] = false;
				fail["error"] = inner.Message;
				Enqueue(new SFSEvent(SFSEvent.CONNECTION, fail));
				return;
			}
			connected = true;
			connecting = false;
			Hashtable ok = new Hashtable();
			ok["success"] = true;
			Enqueue(new SFSEvent(SFSEvent.CONNECTION, ok));
			try {
				StreamReader reader = new StreamReader(c.stream, new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null) {
					Interlocked.Exchange(ref awaitingSince, 0);
					if (line.Length > 0) Receive(line);
				}
			} catch (Exception) {
			}
			connected = false;
			c.client.Close();
			Ended();
			MySelf = null;
			Hashtable lost = new Hashtable();
			lost["reason"] = c.lostReason;
			Enqueue(new SFSEvent(SFSEvent.CONNECTION_LOST, lost));
		}

		void Receive(string line) {
			using (JsonDocument doc = JsonDocument.Parse(line)) {
				JsonElement m = doc.RootElement;
				string type = m.GetProperty("t").GetString();
				Hashtable args = new Hashtable();
				if (type == "login") {
					if (m.GetProperty("ok").GetBoolean()) {
						MySelf = new User(m.GetProperty("id").GetInt32(), m.GetProperty("name").GetString());
						args["user"] = MySelf;
						args["data"] = SFSObject.Read(m.GetProperty("p"));
						Enqueue(new SFSEvent(SFSEvent.LOGIN, args));
					} else {
						args["errorMessage"] = m.GetProperty("error").GetString();
						args["errorCode"] = (short)m.GetProperty("code").GetInt32();
						Enqueue(new SFSEvent(SFSEvent.LOGIN_ERROR, args));
					}
				} else if (type == "ext") {
					args["cmd"] = m.GetProperty("cmd").GetString();
					args["params"] = SFSObject.Read(m.GetProperty("p"));
					Enqueue(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, args));
				}
			}
		}

		void Enqueue(BaseEvent e) {
			if (!ThreadSafeMode) {
				Dispatch(e);
				return;
			}
			lock (queue) queue.Enqueue(e);
		}

		void Dispatch(BaseEvent e) {
			EventListenerDelegate[] list;
			lock (listeners) {
				List<EventListenerDelegate> l;
				if (!listeners.TryGetValue(e.Type, out l)) return;
				list = l.ToArray();
			}
			foreach (EventListenerDelegate d in list) d(e);
		}
	}
}
