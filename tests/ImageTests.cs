using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ImageTests : AppTest {
	// The scene's image cache and one image that shows a picture (a new launch: the cache reads versions.bin).
	static AsyncImage Launch() {
		AsyncImage image = null;
		EngineHost.Build(() => {
			SceneKit.Make<ImageManager>("ImageManager");
			image = SceneKit.Make<AsyncImage>("Portrait");
		});
		EngineHost.Frame();
		return image;
	}

	static Texture Shown(AsyncImage image) {
		RawImage raw = image.GetComponent<RawImage>();
		return raw.enabled ? raw.texture : null;
	}

	// J30: the first request downloads the picture from the server, keeps it on disk and records its version in
	// versions.bin; on the next launch it comes from the disk with the server gone, unless the server now has a
	// newer version (then the download fails here and nothing is shown). A picture asked for in place of another
	// still loading takes its place: the other's callback never fires.
	[Fact]
	public void ImageDownloadedOnceThenServedFromCache() {
		TestScene.GameManager();
		AsyncImage image = Launch(), other = null;
		EngineHost.Build(() => other = SceneKit.Make<AsyncImage>("Other"));
		int width = 0, stale = 0;
		image.SetImage("shibi", "102", 1, "png", (w, h) => stale++);
		image.SetImage("shibi", "101", 1, "png", (w, h) => width = w);
		other.SetImage("shibi", "103.png");
		RunUntil(() => Shown(image) != null && Shown(other) != null);
		EngineHost.Frame();
		Assert.Equal(1, width);
		Assert.Equal(0, stale);
		Assert.True(File.Exists(Path.Combine(dataPath, "pictures", "shibi", "101.png")));
		ImageVersionManager versions = new ImageVersionManager();
		RunUntil(() => { versions.ReadVersions(); return versions.GetImageVersion("shibi", "101.png") == 1 && versions.GetImageVersion("shibi", "103.png") == 1; });

		server.Stop();
		Object.Destroy(ImageManager.instance.gameObject);
		Object.Destroy(image.gameObject);
		Object.Destroy(other.gameObject);
		EngineHost.Frame();
		image = Launch();
		EngineHost.Build(() => other = SceneKit.Make<AsyncImage>("Other"));
		ImageManager.instance.LoadServerVersion(new ArrayList { new Hashtable { { "category", "shibi" }, { "name", "103.png" }, { "version", 2 } } });
		image.SetImage("shibi", "101");
		other.SetImage("shibi", "103");
		RunUntil(() => Shown(image) != null);
		EngineHost.RunFor(1f);
		Assert.Null(Shown(other));
		Assert.False(other.enabled);
	}

	// SetGrey greys the object's own graphic too, and Reset gives it back its material.
	[Fact]
	public void GreyThenResetRestoresMaterial() {
		Image own = null;
		GreyScalerObject grey = null;
		EngineHost.Build(() => {
			grey = SceneKit.Make<GreyScalerObject>("Card");
			own = grey.gameObject.AddComponent<Image>();
		});
		Material original = own.material;
		grey.SetGrey();
		Assert.NotSame(original, own.material);
		grey.Reset();
		Assert.Same(original, own.material);
	}
}
