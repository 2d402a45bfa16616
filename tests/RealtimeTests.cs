using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RealtimeTests : AppTest {
	readonly ITestOutputHelper output;
	public RealtimeTests(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Explore() {
		PlayerRec me, mate;
		TeamRec team;
		lock (server.Store) {
			me = server.Store.CreatePlayer("dev-me"); me.Nickname = "Alice";
			mate = server.Store.CreatePlayer("dev-mate"); mate.Nickname = "Bob";
			team = new TeamRec { Id = server.Store.NextId(), Name = "Wolves", Type = "invitation" };
			server.Store.Teams[team.Id] = team;
			server.Store.Join(me, team, server.Store.RoleId("leader"));
			server.Store.Join(mate, team, server.Store.RoleId("member"));
		}
		File.WriteAllText(AppScene.TokenFile, me.Token);
		EngineHost.InstalledPackages.Add(AppLauncher.package);
		Messenger.AddListener(ConnectManager.ON_SERVER_CONNECT_ERROR, () => output.WriteLine("connect error at " + Time.time));
		Messenger.AddListener<int>(ConnectManager.ON_SERVER_CONNECT_SUCCESS, i => output.WriteLine("connect ok " + i));
		AppScene.Build(server);
		EngineHost.RunFor(2);
		object got = "none";
		FGateway.ExecuteWithCallback("AccountGateway_LogIn", new System.Collections.Hashtable { { "lang", "English" } }, d => got = d);
		EngineHost.RunFor(2);
		output.WriteLine("got " + (got == null ? "null" : got.GetType() + " " + SimpleJSON.JSON.Parse(LitJson.JsonMapper.ToJson(got))));
		output.WriteLine("dev " + FGateway.GetDeviceID() + " gm " + GameManager.instance.IsConnected());
		bool ok = EngineHost.RunUntil(() => SocialBehaviour.instance.IsConnected(), 60);
		output.WriteLine("connected " + ok + " clock " + Time.time);
		foreach (string e in EngineHost.Errors) output.WriteLine("ERR " + e);
	}
}
