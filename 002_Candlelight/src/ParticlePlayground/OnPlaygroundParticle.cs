namespace ParticlePlayground
{
	/// <summary>
	/// An event with PlaygroundEventParticle as its parameter. Used for events from Particle System.
	/// </summary>
	public delegate void OnPlaygroundParticle( PlaygroundEventParticle particle );
}
