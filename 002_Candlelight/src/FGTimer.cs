// A countdown that shows the time left in a Text and the share of the duration left in a filled Image, in colour or
// grey.
using UnityEngine;
using UnityEngine.UI;

public class FGTimer : MonoBehaviour
{
	public Text text;
	public Image fill;

	float remaining;
	int duration;

	public void InitTimer(int remainingTime, int duration)
	{
		this.remaining = remainingTime;
		this.duration = duration;
		Refresh();
	}

	public void SetGreyMode(bool grey)
	{
		Color c = grey ? Color.gray : Color.white;
		if (text != null)
			text.color = c;
		if (fill != null)
			fill.color = c;
	}

	void Update()
	{
		if (remaining <= 0f)
			return;
		remaining = Mathf.Max(0f, remaining - Time.deltaTime);
		Refresh();
	}

	void Refresh()
	{
		if (text != null)
			text.text = TimeUI.GetCountdownText(Mathf.CeilToInt(remaining), true);
		if (fill != null)
			fill.fillAmount = duration > 0 ? Mathf.Clamp01(remaining / duration) : 0f;
	}
}
