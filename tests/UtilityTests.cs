using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UtilityTests : AppTest {
	static Hashtable Define(string type, object value) { return new Hashtable { { "type", type }, { "value", value } }; }

	// J41: JSON zipped and unzipped gives the same text; bad or missing input gives null.
	[Fact]
	public void CompressionRoundTrip() {
		JSONNode json = JSON.Parse("{\"deck\":[101,201],\"name\":\"Sun Knight\"}");
		byte[] zipped = Compression.ZipJSON(json);
		Assert.Equal(json.ToString(), Compression.UnZip(zipped));
		Assert.Null(Compression.UnZip(new byte[] { 1, 2, 3, 4 }));
		Assert.Null(Compression.UnZip(null));
	}

	// J41: the defines of DataLoader_getAllData as typed values; a conversion the type does not allow, or a
	// missing key, throws; #GD_..#, #PERCENTAGE_..# and #RAISE_CONVERT_..# in texts are replaced.
	[Fact]
	public void GDDefinesTypedValues() {
		GDDefines.instance.LoadExternal(new Hashtable {
			{ "TEAM_MAX_MEMBERS", Define("number", 30) }, { "RATIO", Define("float", 1.5) }, { "OPEN", Define("bool", "true") },
			{ "HOST", Define("string", "127.0.0.1") }, { "STEPS", Define("array", new ArrayList { 5, 10, 20 }) },
			{ "LIMITS", Define("object", new Hashtable { { "max", 3 } }) } });
		Assert.Equal(30, GDDefines.GetInt("TEAM_MAX_MEMBERS"));
		Assert.Equal(30f, GDDefines.GetFloat("TEAM_MAX_MEMBERS"));
		Assert.Equal(1.5f, GDDefines.GetFloat("RATIO"));
		Assert.True(GDDefines.GetBool("OPEN"));
		Assert.Equal("127.0.0.1", GDDefines.GetString("HOST"));
		Assert.Equal(3, GDDefines.GetArray("STEPS").Count);
		Assert.Equal(3, GDDefines.GetJSON("LIMITS")["max"].AsInt);
		Assert.Contains("Unsupported conversion", Assert.Throws<Exception>(() => GDDefines.GetInt("RATIO")).Message);
		Assert.Throws<Exception>(() => GDDefines.GetString("TEAM_MAX_MEMBERS"));
		Assert.Throws<Exception>(() => GDDefines.GetInt("MISSING"));
		Assert.Equal("30 max, step 10, 25, 40, 75, #GD_MISSING#",
			GDDefines.replaceText("#GD_TEAM_MAX_MEMBERS# max, step #GD_STEPS[1]#, #PERCENTAGE_0.25#, #PERCENTAGE_40#, #RAISE_CONVERT_3_4#, #GD_MISSING#"));
	}

	// J41: server values read from a Hashtable (a missing key gives the type's default, text is parsed);
	// DatasFromServer keys list rows by position and refuses anything else; a GatewayMessage survives
	// Serialize/Unserialize, and a top-level error or a foreign object is told apart.
	[Fact]
	public void ServerDataReaders() {
		Hashtable row = new Hashtable { { "id", "12" }, { "ratio", "0.5" }, { "on", "True" }, { "none", null } };
		Assert.Equal(12, row.getInt("id"));
		Assert.Equal(0.5f, row.getFloat("ratio"));
		Assert.True(row.getBool("on"));
		Assert.Equal(0, row.getInt("missing"));
		Assert.Null(row.getString("missing"));
		Assert.False(row.isSet("none"));
		Assert.Throws<NullReferenceException>(() => row.getInt("none"));

		DatasFromServer datas = new DatasFromServer();
		datas.LoadExternal(new ArrayList { "a", "b" });
		Assert.Equal(DatasFromServerState.Loaded, datas.GetState());
		Assert.Equal("b", datas.GetAllDatas()["1"]);
		datas.LoadExternal("not a list");
		Assert.Equal(DatasFromServerState.Unloaded, datas.GetState());
		Assert.Empty(datas.GetAllDatas());

		GatewayMessage reply = GatewayMessage.UnserializeNewInstance(new Hashtable { { "className", "GatewayMessage" },
			{ "GatewayMessage", new Hashtable { { "data", new Hashtable { { "team", 4 } } }, { "errors", new ArrayList { "late" } } } } });
		GatewayMessage copy = GatewayMessage.UnserializeNewInstance(reply.Serialize());
		Assert.Equal(4, copy.GetData("team"));
		Assert.Equal("late", copy.GetErrorsInString());
		GatewayMessage failed = GatewayMessage.UnserializeNewInstance(new Hashtable { { "error", "bad" }, { "className", "GatewayMessage" } });
		Assert.True(failed.HaveErrors());
		Assert.Null(failed.GetData("team"));
		Assert.Throws<ArgumentException>(() => GatewayMessage.UnserializeNewInstance(new Hashtable { { "team", 4 } }));
	}

	// J41: a unix time stamp in seconds; a device UID in the 8-4-4-4-12 form, the same on every call; on Android
	// another product's folder is the app's package folder with its last part swapped.
	[Fact]
	public void TimeStampAndDeviceUid() {
		Assert.InRange(TimeUtils.GetTimeStamp(), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 2, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2);
		string uid = null, again = null;
		UIDUtils.createUID(u => uid = u);
		UIDUtils.createUID(u => again = u);
		Assert.Equal(36, uid.Length);
		Assert.Equal("----", "" + uid[8] + uid[13] + uid[18] + uid[23]);
		Assert.Equal(uid, again);
		EngineHost.PersistentDataPath = dataPath + "/Android/data/a.b.c/files";
		Assert.Equal(dataPath + "/Android/data/a.b.d", FileUtils.GetExternalProductPath("d"));
	}

	class FrameTask : FGAsyncTask {
		public bool release;
		public int runs;
		public FrameTask(MonoBehaviour executor) : base(executor) { }
		protected override void AsyncThread() { }
		protected override IEnumerator OnMainThread() { runs++; while (!release) yield return null; }
		protected override void OnAbort() { }
	}

	[DllImport("libc")] static extern int mkfifo(string path, uint mode);

	// A task whose worker ends first runs until its main-thread part ends too, and a start meanwhile is ignored.
	// A file read or written in the background is busy, then done, on each use; a folder read gives no data.
	[Fact]
	public void AsyncTaskAndFile() {
		FrameTask task = null;
		EngineHost.Build(() => task = new FrameTask(SceneKit.Make<GrayScaleIgnore>("Executor")));
		task.start();
		Assert.True(SpinWait.SpinUntil(() => task.GetAsyncThread() == null, 5000));
		Thread.Sleep(20);
		task.start();
		Assert.Equal(FGAsyncTask.AsyncTaskState.RUNNING, task.GetState());
		Assert.Equal(1, task.runs);
		task.release = true;
		RunUntil(() => task.GetState() == FGAsyncTask.AsyncTaskState.READY);

		string path = Path.Combine(dataPath, "saves", "deck.bin"), pipe = Path.Combine(dataPath, "pipe");
		FGAsyncFile file = new FGAsyncFile();
		file.WriteBytes(path, new byte[] { 1, 2 });
		Assert.True(SpinWait.SpinUntil(file.IsDone, 5000));
		Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(path));
		Assert.Equal(0, mkfifo(pipe, 438));
		file.ReadBytes(pipe);
		Assert.True(file.IsBusy());
		Assert.False(file.IsDone());
		File.WriteAllBytes(pipe, new byte[] { 3 });
		Assert.True(SpinWait.SpinUntil(file.IsDone, 5000));
		Assert.Equal(new byte[] { 3 }, file.GetData());
		file.ReadBytes(dataPath);
		Assert.True(SpinWait.SpinUntil(file.IsDone, 5000));
		Assert.False(file.ContainData());
	}

	// J41: tab buttons of a CustomToggleGroup: a press shows its tab only and plays the pressed pose on it, the
	// released pose on the others, also once the group is shown again; a button marked on starts pressed. UTwinManager
	// shows a twin at its second.
	[Fact]
	public void TabsToggleGroupAndTwins() {
		CustomButton first = null, second = null;
		TabsManager tabs = null;
		UTwinManager twins = null;
		EngineHost.Build(() => {
			CustomToggleGroup group = SceneKit.Make<CustomToggleGroup>("Tabs");
			first = SceneKit.Make<CustomButton>("Team", group.transform);
			second = SceneKit.Make<CustomButton>("Top", group.transform);
			foreach (CustomButton b in new[] { first, second }) {
				b.gameObject.AddComponent<Animator>();
				b.Anim_Pressed = "Pressed";
				b.Anim_Released = "Released";
			}
			first.isOn = true;
			tabs = SceneKit.Make<TabsManager>("TabsManager");
			tabs.buttons = new[] { first, second };
			tabs.tabs = new[] { SceneKit.Make<RectTransform>("TeamTab"), SceneKit.Make<RectTransform>("TopTab") };
			twins = SceneKit.Make<UTwinManager>("Twins");
			twins.twins = new[] { "two", "three" };
			twins.twinKeys = new[] { 2f, 3f };
		});
		Assert.Equal("Pressed", first.GetComponent<Animator>().playedState);
		second.OnPointerDown(new PointerEventData(null));
		Assert.False(tabs.tabs[0].gameObject.activeSelf);
		Assert.True(tabs.tabs[1].gameObject.activeSelf);
		Assert.Equal("Released", first.GetComponent<Animator>().playedState);
		Assert.Equal("Pressed", second.GetComponent<Animator>().playedState);
		GameObject group = first.transform.parent.gameObject;
		group.SetActive(false);
		group.SetActive(true);
		second.OnPointerDown(new PointerEventData(null));
		Assert.Equal("Pressed", second.GetComponent<Animator>().playedState);

		EngineHost.RunFor(2.5f);
		Assert.Equal("two", twins.target.text);
	}
}
