using System.Collections;
using System.Collections.Generic;
using System.Linq;
using inferno;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// J38-J40: drag and drop, curved panels, scrolling, web page embedding.
public class InteractionTests : AppTest {
	// A listener on the manager, the element or a receiver, as a scene's scripts would be; it refuses drops when told.
	public class Ear : MonoBehaviour, IDragAndDropBeginDragListener, IDragAndDropDragListener, IDragAndDropDropListener,
		IDragAndDropCancelListener, IDragAndDropReceiverCanReceive {
		public List<string> log;
		public bool refuse;
		static string N(DragAndDropReceiver[] r) { return "[" + string.Join(",", r.Select(x => x.name)) + "]"; }
		public void OnBeginDrag(DragAndDropManager m, DragAndDropElement e, DragAndDropReceiver[] enter, PointerEventData d) { log.Add(name + " begin " + e.name + N(enter)); }
		public void OnDrag(DragAndDropManager m, DragAndDropElement e, DragAndDropReceiver[] enter, DragAndDropReceiver[] over, DragAndDropReceiver[] exit, PointerEventData d) {
			log.Add(name + " drag +" + N(enter) + " =" + N(over) + " -" + N(exit));
		}
		public void OnDrop(DragAndDropManager m, DragAndDropElement e, DragAndDropReceiver to, DragAndDropReceiver[] over, PointerEventData d) { log.Add(name + " drop on " + to.name + N(over)); }
		public void OnCancelDrag(DragAndDropManager m, DragAndDropElement e, DragAndDropReceiver[] over, PointerEventData d) { log.Add(name + " cancel" + N(over)); }
		public bool CanReceiveElement(DragAndDropManager m, DragAndDropElement e, DragAndDropReceiver r) { return !refuse; }
	}

	// Something under the drag panel that scrolls by drags of its own, or is tapped.
	public class Pad : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
		public List<string> log;
		public void OnBeginDrag(PointerEventData d) { log.Add("Pad begin"); }
		public void OnEndDrag(PointerEventData d) { log.Add("Pad end"); }
		public void OnPointerDown(PointerEventData d) { }
		public void OnPointerUp(PointerEventData d) { }
		public void OnPointerClick(PointerEventData d) { log.Add(name + " click"); }
	}

	static T Box<T>(string name, Transform parent, float x, float y, float w, float h) where T : Component {
		T c = SceneKit.Make<T>(name, parent);
		if (c.GetComponent<Graphic>() == null) c.gameObject.AddComponent<Image>();
		RectTransform rt = (RectTransform)c.transform;
		rt.sizeDelta = new Vector2(w, h);
		rt.anchoredPosition = new Vector2(x, y);
		return c;
	}

	static PointerEventData Pointer(int id, float x, float y) {
		Vector2 p = new Vector2(x, y);
		return new PointerEventData(EventSystem.current) { pointerId = id, position = p, pressPosition = p };
	}

	// J39: the EventSystem hands the panel's drags to DragAndDropManager. A card dragged over an accepting slot and a
	// refusing lock stacked over it is dropped on the slot (the lock on top is only told); moved off the slot onto
	// the lock alone and dropped there, the drag is cancelled; a card being dragged starts no second drag; a drag
	// off any card goes to what lies beneath, and so does a tap through a plain image on the panel.
	[Fact]
	public void DragOntoReceivers() {
		List<string> log = new List<string>();
		DragAndDropManager panel = null;
		EngineHost.Build(() => {
			SceneKit.Make<EventSystem>("EventSystem");
			Box<Pad>("Key", null, 300, 400, 100, 100).log = log;
			panel = Box<DragAndDropManager>("Panel", null, 0, 0, 1000, 1000);
			Box<Image>("Glow", panel.transform, 300, 400, 100, 100);
			Box<Pad>("Pad", panel.transform, -300, 300, 100, 100).log = log;
			Box<DragAndDropReceiver>("Slot", panel.transform, 300, 100, 100, 100);
			Box<DragAndDropReceiver>("Lock", panel.transform, 300, 20, 100, 100);
			Box<DragAndDropElement>("Card", panel.transform, -300, 0, 100, 100);
			foreach (string n in new[] { "Panel", "Panel/Slot", "Panel/Lock", "Panel/Card" })
				GameObject.Find(n).AddComponent<Ear>().log = log;
		});
		Ear lockEar = GameObject.Find("Panel/Lock").GetComponent<Ear>();
		lockEar.refuse = true;
		lockEar.GetComponent<DragAndDropReceiver>().SetReceiveDeterminator(lockEar);
		EngineHost.Frame();
		string[] Heard() { string[] h = log.ToArray(); log.Clear(); return h; }

		PointerEventData finger = Pointer(1, -300, 0);
		panel.OnBeginDrag(finger);
		Assert.Equal(new[] { "Panel begin Card[]", "Card begin Card[]" }, Heard());
		panel.OnBeginDrag(Pointer(2, -300, 0));
		Assert.Empty(Heard());
		finger.position = new Vector2(300, 120);
		panel.OnDrag(finger);
		Assert.Equal(new[] { "Panel drag +[Slot] =[] -[]", "Card drag +[Slot] =[] -[]", "Slot drag +[Slot] =[] -[]" }, Heard());
		finger.position = new Vector2(300, 60);
		panel.OnDrag(finger);
		Assert.Equal(new[] { "Panel drag +[Lock] =[Slot] -[]", "Card drag +[Lock] =[Slot] -[]", "Lock drag +[Lock] =[Slot] -[]", "Slot drag +[Lock] =[Slot] -[]" }, Heard());
		panel.OnEndDrag(finger);
		Assert.Equal(new[] { "Panel drop on Slot[Lock]", "Card drop on Slot[Lock]", "Slot drop on Slot[Lock]", "Lock drop on Slot[Lock]" }, Heard());

		finger = Pointer(1, -300, 0);
		panel.OnBeginDrag(finger);
		finger.position = new Vector2(300, 120);
		panel.OnDrag(finger);
		Heard();
		finger.position = new Vector2(300, -10);
		panel.OnDrag(finger);
		Assert.Equal(new[] { "Panel drag +[Lock] =[] -[Slot]", "Card drag +[Lock] =[] -[Slot]", "Lock drag +[Lock] =[] -[Slot]", "Slot drag +[Lock] =[] -[Slot]" }, Heard());
		panel.OnEndDrag(finger);
		Assert.Equal(new[] { "Panel cancel[Lock]", "Card cancel[Lock]", "Lock cancel[Lock]" }, Heard());

		PointerEventData other = Pointer(3, -300, 300);
		panel.OnBeginDrag(other);
		other.position = new Vector2(300, 120);
		panel.OnDrag(other);
		panel.OnEndDrag(other);
		Assert.Equal(new[] { "Pad begin", "Pad end" }, Heard());
		PointerEventData tap = Pointer(4, 300, 400);
		panel.OnPointerDown(tap);
		panel.OnPointerUp(tap);
		Assert.Equal(new[] { "Key click" }, Heard());
		Assert.Empty(EngineHost.Errors);
	}

	// J40: four keys and four items on a closed curve; a drag rolls the items (500 px a turn), the release eases item 0
	// onto the nearest key, forward or back, across the seam too, and the other items onto the keys that follow.
	[Fact]
	public void CurvePanelSnapsToNearestKey() {
		FGCurvePanelScroller scroller = null;
		int rolls = 0, snaps = 0;
		EngineHost.Build(() => {
			scroller = SceneKit.Make<FGCurvePanelScroller>("Carousel");
			FGCurvePanel panel = scroller.curvePanel;
			FGCurveInstance curve = panel.curve;
			curve.degre = 2;
			curve.controls = new[] { new Vector3(100, 0, 0), new Vector3(0, 100, 0), new Vector3(-100, 0, 0), new Vector3(0, -100, 0) }
				.Select((v, i) => { Transform t = SceneKit.Make<RectTransform>("Control" + i, curve.transform); t.position = v; return t; }).ToArray();
			FGCurveInstanceKey Key(string n, float at) {
				FGCurveInstanceKey k = SceneKit.Make<FGCurveInstanceKey>(n, panel.transform);
				k.curve = curve;
				k.percentPosition = at;
				return k;
			}
			panel.curveKeys = Enumerable.Range(0, 4).Select(i => Key("Key" + i, i / 4f)).ToArray();
			panel.items = Enumerable.Range(0, 4).Select(i => Key("Item" + i, i / 4f)).ToArray();
			scroller.onRoll.AddListener(() => rolls++);
			scroller.onSnap.AddListener(() => snaps++);
		});
		FGCurvePanel p = scroller.curvePanel;
		float[] At() { return p.items.Select(k => k.percentPosition).ToArray(); }
		EngineHost.Frame();
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, At());

		PointerEventData finger = Pointer(-1, 500, 300);
		scroller.OnBeginDrag(finger);
		finger.position = new Vector2(580, 300);
		scroller.OnDrag(finger);
		EngineHost.Frame();
		Assert.Equal(new[] { 0.16f, 0.41f, 0.66f, 0.91f }, At(), new Near());
		scroller.OnEndDrag(finger);
		EngineHost.RunFor(0.5f);
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 0f }, At(), new Near());
		Assert.Same(p.items[0], scroller.GetItemAt(1));
		Assert.Same(p.items[3], scroller.GetItemAt(0));
		Assert.True((p.items[0].transform.position - p.curveKeys[1].transform.position).magnitude < 0.01f);
		Assert.True((p.items[0].transform.position - p.items[1].transform.position).magnitude > 10f);

		scroller.OnBeginDrag(finger);
		finger.position = new Vector2(410, 300);
		scroller.OnDrag(finger);
		EngineHost.Frame();
		Assert.Equal(0.91f, At()[0], new Near());
		scroller.OnEndDrag(finger);
		EngineHost.RunFor(0.5f);
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, At(), new Near());
		Assert.Same(p.items[0], scroller.GetItemAt(0));
		Assert.Equal((2, 2), (rolls, snaps));
	}

	// Equal on the loop of length 1, to float precision.
	class Near : IEqualityComparer<float> {
		public bool Equals(float a, float b) { float d = Mathf.Repeat(a - b, 1f); return Mathf.Min(d, 1f - d) < 1e-4f; }
		public int GetHashCode(float a) { return 0; }
	}

	// J40: FGScrollList stacks a row per item by the row's height and hears a row's click; with the outline
	// optimisation a fast vertical scroll turns the rows' outlines off and a slow one on again, also for rows
	// loaded or shown again while it is fast.
	[Fact]
	public void ScrollListRowsAndOutlines() {
		FGScrollList list = null;
		EngineHost.Build(() => {
			list = SceneKit.Make<FGScrollList>("Teams");
			list.outlineOptimization = true;
			EnhancedUI.EnhancedScroller s = list.listScroller;
			TeamBar row = SceneKit.Prefab<TeamBar>("TeamBar");
			((RectTransform)row.transform).sizeDelta = new Vector2(300, 80);
			SceneKit.Make<Outline>("Frame", row.transform);
			s.listItemPrefab = row.gameObject;
			s.scrollRect.horizontal = false;
			((RectTransform)s.scrollRect.transform).sizeDelta = new Vector2(300, 200);
			s.listItemContainer.AddComponent<FGScrollListContent>().scrollList = list;
		});
		ArrayList Teams(params string[] names) {
			return new ArrayList(names.Select(n => { Team t = new Team(); t.SetName(n); t.SetLocation("FR"); return new Hashtable { { "team", t } }; }).ToArray());
		}
		TeamBar[] Rows() { return list.listScroller.listItemContainer.GetComponentsInChildren<TeamBar>(); }
		bool[] Outlines() { return Rows().Select(r => r.GetComponentInChildren<Outline>().enabled).ToArray(); }
		EngineHost.Frame();
		list.LoadData(Teams("Owls", "Bats", "Foxes"));
		EngineHost.Frame();
		Assert.Equal(new[] { "Owls", "Bats", "Foxes" }, Rows().Select(r => r.teamNameText.text));
		Assert.Equal(new[] { 0f, -80f, -160f }, Rows().Select(r => ((RectTransform)r.transform).anchoredPosition.y));
		Rows()[1].OnClick();

		ScrollRect rect = list.listScroller.scrollRect;
		rect.velocity = new Vector2(0, 25);
		EngineHost.Frame();
		Assert.Equal(new[] { false, false, false }, Outlines());
		rect.velocity = new Vector2(40, 5);
		EngineHost.Frame();
		Assert.Equal(new[] { true, true, true }, Outlines());
		rect.velocity = new Vector2(0, -25);
		EngineHost.Frame();
		list.LoadData(Teams("Moles", "Crows"));
		EngineHost.RunFor(0.1f);
		Assert.Equal(new[] { "Moles", "Crows" }, Rows().Select(r => r.teamNameText.text));
		Assert.Equal(new[] { false, false }, Outlines());
		GameObject moles = Rows()[0].gameObject;
		moles.SetActive(false);
		moles.SetActive(true);
		rect.velocity = new Vector2(0, 5);
		EngineHost.Frame();
		Assert.Equal(new[] { true, true }, Outlines());
		Assert.Empty(EngineHost.Errors);
	}

	// J40: FGScrollView shows the top hint once scrolled down and the bottom hint until the bottom, only while the
	// content is taller than the view, and stops the scroll otherwise; FGScrolling slides its strip one step every
	// 2 s and turns back at each end.
	[Fact]
	public void ScrollHintsAndStrip() {
		FGScrollView view = null;
		FGScrolling strip = null;
		RectTransform content = null;
		EngineHost.Build(() => {
			view = SceneKit.Make<FGScrollView>("Members");
			ScrollRect rect = view.gameObject.AddComponent<ScrollRect>();
			rect.horizontal = false;
			((RectTransform)view.transform).sizeDelta = new Vector2(300, 200);
			rect.content = content = SceneKit.Make<RectTransform>("Content", view.transform);
			content.sizeDelta = new Vector2(300, 500);
			strip = SceneKit.Make<FGScrolling>("News");
			strip.gameObject.AddComponent<HorizontalLayoutGroup>();
			((RectTransform)strip.transform).sizeDelta = new Vector2(300, 100);
			strip.offset = 100;
		});
		(bool, bool) Hints() { return (view.topImgToShow.gameObject.activeSelf, view.bottomImgToShow.gameObject.activeSelf); }
		EngineHost.RunFor(0.2f);
		Assert.Equal((false, true), Hints());
		view.OnVerticalScrollValueChange(new Vector2(0, 0.5f));
		EngineHost.RunFor(0.1f);
		Assert.Equal((true, true), Hints());
		view.OnVerticalScrollValueChange(new Vector2(0, 0.01f));
		EngineHost.RunFor(0.1f);
		Assert.Equal((true, false), Hints());
		Assert.True(view.GetComponent<ScrollRect>().enabled);
		content.sizeDelta = new Vector2(300, 150);
		view.updateIsContentScrollable(1f);
		EngineHost.RunFor(0.2f);
		Assert.Equal((false, false), Hints());
		Assert.False(view.GetComponent<ScrollRect>().enabled);

		float[] xs = new float[5];
		for (int i = 0; i < 5; i++) {
			EngineHost.RunFor(2.6f);
			xs[i] = strip.transform.localPosition.x;
		}
		Assert.Equal(new[] { -100f, -200f, -100f, 0f, -100f }, xs);
	}

	// J38: the web page calls DisplayWebGlContent on the loader kept across scenes: "true"/"1" loads the main scene (0)
	// and keeps running in the background, "false"/"0" goes back to the preload scene (1); a repeat or any other value
	// loads nothing, and the page hears "appSocialIsLoaded" once.
	[Fact]
	public void WebPageSwitchesScenes() {
		int mains = 0, preloads = 0;
		void Preload() { preloads++; new GameObject("WebGL").AddComponent<AppLoaderWebGL>(); }
		EngineHost.RegisterScene(0, "Main", () => { mains++; SceneKit.Make<TestWebGL>("WebGLTest"); });
		EngineHost.RegisterScene(1, "Preload", Preload);
		EngineHost.Build(Preload);
		EngineHost.Frame();
		AppLoaderWebGL loader = AppLoaderWebGL.instance;
		Assert.Equal(new[] { "appSocialIsLoaded" }, EngineHost.ExternalCalls);
		void Page(string display) {
			GameObject.Find("WebGL").SendMessage("DisplayWebGlContent", display, SendMessageOptions.RequireReceiver);
			EngineHost.Frame();
		}

		Page("false");
		Page("yes");
		Assert.Equal((0, 1), (mains, preloads));
		Page("true");
		Assert.Equal((1, 1), (mains, preloads));
		Assert.True(Application.runInBackground);
		Assert.Same(loader, AppLoaderWebGL.instance);
		Page("1");
		Assert.Equal(1, mains);

		Object.FindObjectOfType<TestWebGL>().TestHide();
		EngineHost.Frame();
		Assert.Equal((1, 2), (mains, preloads));
		Assert.False(Application.runInBackground);
		Assert.Same(loader, AppLoaderWebGL.instance);
		Assert.Single(Object.FindObjectsOfType<AppLoaderWebGL>());
		Assert.Null(Object.FindObjectOfType<TestWebGL>());
		Page("0");
		Page("1");
		Assert.Equal((2, 2), (mains, preloads));
		Assert.Equal(new[] { "appSocialIsLoaded" }, EngineHost.ExternalCalls);
		Assert.Empty(EngineHost.Errors);
	}
}
