// The mailbox window; showing it hides the team and top windows and reloads the inbox.
using UnityEngine;

public class MessageWindow : SocialWindow {

	public InboxPanel inboxPanel;

	private static MessageWindow _instance;

	public static MessageWindow instance {
		get { return _instance; }
	}

	void Awake() {
		_instance = this;
	}

	public override void Show() {
		if (TeamWindow.instance != null) TeamWindow.instance.Hide();
		if (TopWindow.instance != null) TopWindow.instance.Hide();
		base.Show();
		inboxPanel.Refresh();
	}
}
