using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The objects the app's scene holds, built as the scene would (shared by the J2, J30, J34, J35 tests).
static class TestScene {
	public static EredanGameManager GameManager() {
		EredanGameManager gm = null;
		EngineHost.Build(() => {
			gm = SceneKit.Make<EredanGameManager>("GameManager");
			gm.appVersion = "1.0";
			gm.config = new ConfigSite { gateway_host = "gateway.example", gateway_folder = "ulib", gateway_file = "gateway.php", gateway_app_name = "social",
				url_root = "http://www.example/", url_root_image = "http://img.example/images", url_root_forum = "http://forum.example/" };
		});
		return gm;
	}

	// PopupManager keeps its stack in statics: a new launch starts with none.
	public static PopupManager Popups() {
		BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
		((List<Popup>)typeof(PopupManager).GetField("popupStack", statics).GetValue(null)).Clear();
		typeof(PopupManager).GetField("_current", statics).SetValue(null, null);
		PopupManager pm = null;
		EngineHost.Build(() => {
			Canvas canvas = SceneKit.Make<Canvas>("Canvas");
			pm = SceneKit.Make<PopupManager>("PopupManager");
			pm.popupParent = (RectTransform)canvas.transform;
			AppScene.PopupTemplates();
		});
		return pm;
	}
}

public class LoginTests : AppTest {
	// J2: the device's id goes to AccountGateway_LogIn; the token the server returns becomes the device id.
	[Fact]
	public void LoginReplacesDeviceIdWithToken() {
		EredanGameManager gm = TestScene.GameManager();
		int pid = 0;
		bool failed = false;
		Messenger.AddListener<int>(ConnectManager.ON_SERVER_CONNECT_SUCCESS, id => pid = id);
		Messenger.AddListener(ConnectManager.ON_SERVER_CONNECT_ERROR, () => failed = true);
		FGateway.SetDeviceID("device-j2");
		gm.StartCoroutineConnect(new Hashtable());
		RunUntil(() => !gm.IsConnecting());

		Assert.True(gm.IsConnected());
		Assert.False(failed);
		PlayerRec player = server.Store.FindPlayer("device-j2");
		Assert.Equal(player.Id, pid);
		Assert.Equal(pid, gm.GetPlayerID());
		Assert.Equal(player.Token, FGateway.GetDeviceID());
	}

	// J2 error path: no device id stored, the server refuses; the error broadcast reaches its listener.
	[Fact]
	public void RefusedLoginBroadcastsError() {
		EredanGameManager gm = TestScene.GameManager();
		bool succeeded = false, failed = false;
		Messenger.AddListener<int>(ConnectManager.ON_SERVER_CONNECT_SUCCESS, id => succeeded = true);
		Messenger.AddListener(ConnectManager.ON_SERVER_CONNECT_ERROR, () => failed = true);
		gm.StartCoroutineConnect(new Hashtable());
		RunUntil(() => !gm.IsConnecting());

		Assert.True(failed);
		Assert.False(succeeded);
		Assert.False(gm.IsConnected());
		Assert.Equal(-1, gm.GetPlayerID());
	}

	// The JSON gateway (GatewayHTTP): a stored session cookie whose value holds '=' is kept whole; a reply is a success.
	[Fact]
	public void GatewayKeepsCookieAndReadsSuccess() {
		Global.urlroot = "127.0.0.1:" + server.HttpPort + "/";
		PlayerPrefs.SetString("HTTP_COOKIES", "PHPSESSID=YWJj==");
		GatewayHTTP http = null;
		EngineHost.Build(() => http = new GameObject("Gateway").AddComponent<GatewayHTTP>());
		Assert.Equal("PHPSESSID=YWJj==", http.GetCookies());
		GatewayRequest request = http.Request("Load", "log_page");
		RunUntil(() => !request.keepWaiting);
		Assert.False(request.GetResponse().HaveErrors());
	}
}
