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

	/// <summary>The app's and the libraries' static state starts as in a new process, as between two launches.</summary>
	static void ResetStatics() {
		foreach (Assembly asm in new[] { typeof(App).Assembly, typeof(SignInStandIn).Assembly })
			foreach (Type t in asm.GetTypes()) {
				if (t.IsGenericTypeDefinition) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
			}
	}

	/// <summary>Runs frames until the condition holds; fails the test if it never does.</summary>
	protected static void RunUntil(Func<bool> done, float seconds = 30f) {
		Assert.True(EngineHost.RunUntil(done, seconds), "condition not reached in " + seconds + " s of game time");
	}
}
