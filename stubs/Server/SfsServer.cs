// Stand-in for the game's SmartFox server (socket part): accepts clients on 127.0.0.1, logs them into a zone with
// their token (a player of the Store), answers ping with pong and runs the Social extension (SfsSocial.cs).
// Wire (shared with the Sfs2X client stand-in): one JSON object per line. Client->server
// {"t":"login","zone","user","pass","p"} and {"t":"ext","cmd","p","room"}; server->client
// {"t":"login","ok":true,"id","name","zone","p"} / {"t":"login","ok":false,"error","code"} and {"t":"ext","cmd","p"}.
// "p" is an SFS object (SfsData.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace StandInServer;

public partial class SfsServer {
	public static readonly string[] Zones = { "EredanArena_Social", "EredanArena_Lobby" };

	// One connected client; Player is set once logged in.
	public class Session {
		public int UserId;
		public string Zone;
		public PlayerRec Player;
		internal TcpClient Client;
		internal Stream Stream;
	}

	TcpListener listener;
	readonly List<Session> sessions = new List<Session>();
	int nextUserId = 1;
	public GameServer Game { get; private set; }
	public Store Store { get { return Game.Store; } }
	public int Port { get; private set; }

	public SfsServer(GameServer server, int port) {
		Game = server;
		Port = port;
	}

	public void Start() {
		listener = new TcpListener(IPAddress.Loopback, Port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Thread t = new Thread(AcceptLoop);
		t.IsBackground = true;
		t.Start();
	}

	public void Stop() {
		if (listener != null) listener.Stop();
		listener = null;
		lock (sessions) foreach (Session s in sessions.ToArray()) s.Client.Close();
	}

	void AcceptLoop() {
		TcpListener l = listener;
		while (true) {
			TcpClient client;
			try {
				client = l.AcceptTcpClient();
			} catch (Exception) {
				return;
			}
			client.NoDelay = true;
			Session s = new Session { Client = client, Stream = client.GetStream() };
			lock (sessions) sessions.Add(s);
			Thread t = new Thread(() => Serve(s));
			t.IsBackground = true;
			t.Start();
		}
	}

	void Serve(Session s) {
		try {
			StreamReader reader = new StreamReader(s.Stream, new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null) {
				if (line.Length == 0) continue;
				using (JsonDocument doc = JsonDocument.Parse(line)) {
					JsonElement m = doc.RootElement;
					string type = m.GetProperty("t").GetString();
					SfsObj p = SfsObj.Read(m.GetProperty("p"));
					lock (Store) {
						if (type == "login") Login(s, m.GetProperty("zone").GetString(), p);
						else if (type == "ext" && s.Player != null) Extension(s, m.GetProperty("cmd").GetString(), p);
					}
				}
			}
		} catch (Exception e) {
			if (!(e is IOException || e is ObjectDisposedException)) Console.WriteLine("[sfs] session error: " + e);
		}
		s.Client.Close();
		lock (sessions) sessions.Remove(s);
		lock (Store) {
			if (s.Player != null) SessionEnded(s);
		}
	}

	void Login(Session s, string zone, SfsObj p) {
		PlayerRec player = Store.FindPlayer(p.Str("token"));
		// The app without the companion game has no account (player -1): it joins as a guest with no team.
		if (player == null && p.Str("token") == Commands.Anonymous) player = new PlayerRec { Id = -1, Token = Commands.Anonymous };
		string error = null;
		if (Array.IndexOf(Zones, zone) < 0) error = "Zone " + zone + " does not exist";
		else if (s.Player != null) error = "Already logged in";
		else if (player == null) error = "Unknown token";
		if (error != null) {
			Write(s, w => { w.WriteString("t", "login"); w.WriteBoolean("ok", false); w.WriteString("error", error); w.WriteNumber("code", player == null ? 3 : 2); });
			return;
		}
		s.Player = player;
		s.Zone = zone;
		s.UserId = nextUserId++;
		MemberRec member = Store.MemberOf(player.Id);
		SfsObj data = new SfsObj().Put("player_id", player.Id).Put("team_id", member == null ? 0 : member.TeamId).Put("nickname", player.Nickname);
		string name = string.IsNullOrEmpty(player.Nickname) ? "Player" + player.Id : player.Nickname;
		Write(s, w => { w.WriteString("t", "login"); w.WriteBoolean("ok", true); w.WriteNumber("id", s.UserId); w.WriteString("name", name); w.WriteString("zone", zone); w.WritePropertyName("p"); data.Write(w); });
		LoggedIn(s);
	}

	void Extension(Session s, string cmd, SfsObj p) {
		if (cmd == "ping") Send(s, "pong", new SfsObj());
		else if (cmd != "pong") Social(s, cmd, p);
	}

	// Logged-in sessions of the social zone, optionally only those whose player is in the team.
	public List<Session> SocialSessions(int teamId = -1) {
		List<Session> list = new List<Session>();
		lock (sessions) {
			foreach (Session s in sessions) {
				if (s.Player == null || s.Zone != Zones[0]) continue;
				if (teamId >= 0) {
					MemberRec m = Store.MemberOf(s.Player.Id);
					if ((m == null ? 0 : m.TeamId) != teamId) continue;
				}
				list.Add(s);
			}
		}
		return list;
	}

	public void Send(Session s, string cmd, SfsObj p) {
		Write(s, w => { w.WriteString("t", "ext"); w.WriteString("cmd", cmd); w.WritePropertyName("p"); p.Write(w); });
	}

	public void SendToTeam(int teamId, string cmd, SfsObj p) {
		foreach (Session s in SocialSessions(teamId)) Send(s, cmd, p);
	}

	void Write(Session s, Action<Utf8JsonWriter> body) {
		using (MemoryStream ms = new MemoryStream()) {
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms)) {
				w.WriteStartObject();
				body(w);
				w.WriteEndObject();
			}
			ms.WriteByte((byte)'\n');
			byte[] line = ms.ToArray();
			try {
				lock (s) s.Stream.Write(line, 0, line.Length);
			} catch (Exception) {
				s.Client.Close();
			}
		}
	}
}
