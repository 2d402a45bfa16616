using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine world, a fresh persistent-data folder and its own stand-in server on 127.0.0.1.
/// </summary>
public abstract class AppTest : IDisposable {
	protected readonly GameServer server;
	protected readonly string dataPath;

	protected AppTest() {
		EngineHost.Reset();
		ResetStatics();
		dataPath = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = dataPath;
		server = new GameServer();
		server.Start();
		EngineHost.WebServer = server.BaseUrl;
	}

	public void Dispose() {
		EngineHost.Reset();
		server.Stop();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	/// <summary>The app's static state that outlives a scene (as it would between two launches).</summary>
	static void ResetStatics() {
		Messenger.Cleanup();
		SignInStandIn.AllowGameServices(null);
		SignInStandIn.AllowFacebook(null);
		typeof(FGateway).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		TokenLoader.tokenExists = false;
		TokenLoader.token = string.Empty;
	}

	/// <summary>Runs frames until the condition holds; fails the test if it never does.</summary>
	protected static void RunUntil(Func<bool> done, float seconds = 30f) {
		Assert.True(EngineHost.RunUntil(done, seconds), "condition not reached in " + seconds + " s of game time");
	}
}
