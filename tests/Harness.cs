using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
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
		// Each test makes its own accounts: those that data.json seeds for the README's start are taken out.
		server.Store.Players.Clear(); server.Store.Teams.Clear(); server.Store.Members.Clear(); server.Store.Messages.Clear();
		EngineHost.WebServer = server.BaseUrl;
	}

	public void Dispose() {
		EngineHost.Reset();
		server.Stop();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	static List<KeyValuePair<FieldInfo, object>> firstStatics;

	/// <summary>The app's and the libraries' static state starts as in a new process, as between two launches:
	/// each static field gets back the value it had when its class was first loaded (collections as fresh copies).</summary>
	static void ResetStatics() {
		if (firstStatics == null) {
			firstStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Assembly asm in new[] { typeof(App).Assembly, typeof(SignInStandIn).Assembly })
				foreach (Type t in asm.GetTypes()) {
					if (t.IsGenericTypeDefinition) continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) firstStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
				}
		}
		foreach (KeyValuePair<FieldInfo, object> e in firstStatics) e.Key.SetValue(null, Copy(e.Value));
	}

	static object Copy(object v) {
		if (v is Array || !(v is IList || v is IDictionary)) return v;
		object c = Activator.CreateInstance(v.GetType());
		if (v is IList) foreach (object o in (IList)v) ((IList)c).Add(o);
		else foreach (DictionaryEntry d in (IDictionary)v) ((IDictionary)c)[d.Key] = d.Value;
		return c;
	}

	/// <summary>Runs frames until the condition holds; fails the test if it never does.</summary>
	protected static void RunUntil(Func<bool> done, float seconds = 30f) {
		Assert.True(EngineHost.RunUntil(done, seconds), "condition not reached in " + seconds + " s of game time");
	}
}
