using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card-game loader scene: Connection with the gateway, Translator and image loader, the loading screen, and
/// MenuManager's screens (the menu, with the shop behind its button, and the loading screen) under the top bar.
/// </summary>
public static class LoaderScene {
	public static void Build(GameServer server) {
		EngineHost.WebServer = server.BaseUrl;
		// GatewayHTTP reads its host from here when made; a local host is reached over http.
		Global.urlroot = "127.0.0.1:" + server.HttpPort + "/";
		EngineHost.Build(() => {
			GameObject loader = new GameObject("Loader");
			loader.AddComponent<GatewayHTTP>();
			loader.AddComponent<FGGateway>();
			loader.AddComponent<Translator>();
			loader.AddComponent<Datas_Card>();
			loader.AddComponent<Datas_Text>();
			ImageLoader images = loader.AddComponent<ImageLoader>();
			images.loadingImage = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.one * 0.5f);
			loader.AddComponent<Connection>();

			MenuManager menus = SceneKit.Make<MenuManager>("Canvas");
			Transform canvas = menus.transform;
			Datas_Player top = SceneKit.Make<Datas_Player>("TopBar", canvas);
			Label("CardsLabel", top.transform, "_TITRE_CARTES");

			Transform menu = SceneKit.Make<RectTransform>("Menu", canvas);
			Button shopButton = SceneKit.Make<Button>("ShopButton", menu);
			Label("Label", shopButton.transform, "_BTN_BOUTIQUE");
			GameObject shop = SceneKit.Make<GenerateShopCycle>("Shop", menu).gameObject;
			Transform rows = SceneKit.Make<RectTransform>("Content", SceneKit.Make<RectTransform>("Viewport", SceneKit.Make<ScrollRect>("Scroll", shop.transform).transform));
			SceneKit.Make<Image>("Icon", SceneKit.Make<RectTransform>("Row", rows));
			shop.SetActive(false);
			shopButton.onClick.AddListener(() => shop.SetActive(true));
			menu.gameObject.SetActive(false);

			LoadingScreen loading = SceneKit.Make<LoadingScreen>("Loading", canvas);
			LoadingAnimation dots = loading.gameObject.AddComponent<LoadingAnimation>();
			dots.Elements = new LoadingAnimation.LoadingAnimationElement[3];
			for (int i = 0; i < 3; i++)
				dots.Elements[i] = new LoadingAnimation.LoadingAnimationElement { rectTransform = SceneKit.Make<RectTransform>("Dot" + i, loading.transform), offset = i / 3f };
			menus.menus = new Transform[] { menu, loading.transform };
		});
	}

	static void Label(string name, Transform parent, string key) {
		SceneKit.Make<Text>(name, parent).gameObject.AddComponent<TextApplyTranslationKeyOnEnable>().key = key;
	}
}
