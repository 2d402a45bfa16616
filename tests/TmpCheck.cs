using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
public class TmpCheck : AppTest {
	static string Keys() { return string.Join(",", Messenger.eventTable.Keys.OrderBy(k => k)); }
	[Fact]
	public void AppSceneReload() {
		AppScene.Build(server);
		RunUntil(() => App.instance.GetState() == AppState.Loaded);
		GameManager.instance.connectManager.InitGameServices();
		EngineHost.Frame();
		Console.WriteLine("BEFORE: " + Keys());
		SceneManager.LoadScene(0);
		EngineHost.Frame();
		Console.WriteLine("AFTER1: " + Keys());
		RunUntil(() => App.instance.GetState() == AppState.Loaded);
		Console.WriteLine("AFTER-LOADED: " + Keys());
		SceneManager.LoadScene(0);
		EngineHost.Frame();
		Console.WriteLine("AFTER2: " + Keys());
	}
}
