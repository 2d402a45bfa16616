// Stand-ins for small outside types the callers only name: UnionAssets' CEvent (CEvents.cs handler signature)
// and Particle Playground's PlaygroundEventParticle (OnPlaygroundParticle.cs delegate parameter).
namespace UnionAssets.FLE {
	public class CEvent {
	}
}

namespace ParticlePlayground {
	public class PlaygroundEventParticle {
	}
}
