using UnityEngine;
using Xunit;

public class SoundTests : AppTest {
	static SoundManager Launch(AudioClip click, AudioClip notif, AudioClip click2) {
		SoundManager sm = null;
		EngineHost.Build(() => {
			sm = SceneKit.Make<SoundManager>("SoundManager");
			sm.Sounds = new[] {
				new SoundManager.SoundInfo { name = "click", clip = click },
				new SoundManager.SoundInfo { name = "notif", clip = notif },
				new SoundManager.SoundInfo { name = "click", clip = click2 } };
		});
		EngineHost.Frame();
		return sm;
	}

	// J37: sounds play by name (every entry of that name) or by index (out of range ignored), also through a
	// SoundPrefab; the volume set is kept in PlayerPrefs and, at the next launch, restored with its on/off button.
	[Fact]
	public void SoundsPlayByNameAndVolumeIsKept() {
		AudioListener.volume = 1f;
		AudioClip click = new AudioClip(), notif = new AudioClip(), click2 = new AudioClip();
		SoundManager sm = Launch(click, notif, click2);
		SoundPrefab button = null;
		EngineHost.Build(() => button = SceneKit.Make<SoundPrefab>("Button"));
		SoundManager.Play("click");
		SoundManager.Play(7);
		button.PlaySound("notif");
		Assert.Equal(new[] { click, click2, notif }, sm.Source.oneShots);
		Assert.True(sm.buttonON.activeSelf && sm.buttonOFF.activeSelf);

		sm.SetVolume(0f);
		Assert.Equal(0f, AudioListener.volume);
		Object.Destroy(sm.gameObject);
		EngineHost.Frame();
		AudioListener.volume = 1f;
		sm = Launch(click, notif, click2);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, sm.CurrentVolume);
		Assert.False(sm.buttonON.activeSelf);
		Assert.True(sm.buttonOFF.activeSelf);
		AudioListener.volume = 1f;
	}

	// J37: FGSoundManager plays the sources under "Sounds": at most two overlapping one-shots of a source, the slot
	// coming back when the clip ends; a new music fades the current one out over the time given.
	[Fact]
	public void OneShotLimitAndMusicCrossfade() {
		FGSoundManager fg = null;
		AudioSource hit = null, theme = null, battle = null;
		EngineHost.Build(() => {
			fg = SceneKit.Make<FGSoundManager>("FGSoundManager");
			Transform sounds = new GameObject("Sounds").transform;
			hit = SceneKit.Make<AudioSource>("hit", sounds);
			theme = SceneKit.Make<AudioSource>("theme", sounds);
			battle = SceneKit.Make<AudioSource>("battle", sounds);
			hit.clip = new AudioClip { length = 0.5f };
			theme.clip = new AudioClip { length = 60f };
			battle.clip = new AudioClip { length = 60f };
			battle.volume = 0.8f;
		});
		EngineHost.Frame();
		fg.PlayOneShot("hit");
		fg.PlayOneShot("hit");
		fg.PlayOneShot("hit");
		Assert.Equal(2, hit.oneShots.Count);
		EngineHost.RunFor(0.6f);
		fg.PlayOneShot("hit");
		Assert.Equal(3, hit.oneShots.Count);
		// A Reset while it plays frees every slot, and sounds missing from the scene take none.
		fg.Reset();
		EngineHost.RunFor(0.6f);
		Assert.Empty(EngineHost.Errors);
		for (int i = 0; i < 10; i++) fg.Play("none" + i);
		fg.PlayOneShot("none");
		fg.PlayOneShot("hit");
		Assert.Equal(4, hit.oneShots.Count);

		fg.PlayMusic("theme");
		Assert.True(theme.isPlaying);
		bool faded = false;
		fg.PlayMusic("battle", 1f, () => faded = true);
		EngineHost.RunFor(0.5f);
		Assert.True(battle.isPlaying && theme.isPlaying);
		Assert.InRange(theme.volume, 0.3f, 0.7f);
		RunUntil(() => faded, 2f);
		Assert.False(theme.isPlaying);
		Assert.Equal(0.8f, battle.volume);
		// The current music asked again plays on; the first one comes back at its own volume.
		fg.PlayMusic("battle");
		Assert.True(battle.isPlaying);
		faded = false;
		fg.PlayMusic("theme", 1f, () => faded = true);
		RunUntil(() => faded, 2f);
		Assert.True(theme.isPlaying);
		Assert.Equal(1f, theme.volume);
	}
}
