using UnityEngine;



namespace ParticlePlayground
{
	/// <summary>
	/// The method used to broadcast custom particle events to listeners. 
	/// 
	/// Target: The brodcast will only sent the custom events to the target of the particle events.
	/// EventListeners: The broadcast will only sent the custom event to all listeners.
	/// Both: The brodcast will sent the custom events to both the target of the particle events as well as its listeners.
	/// </summary>
	public enum EVENTBROADCASTC {Target, EventListeners, Both} 

	/// <summary>
	/// The inheritance method to use for birth/death/collision/time events.
	/// 
	/// User: The event will be any user-defined object and will need to be set at birth/collision/time.
	/// Particle: The event will inherit from the particle transform.
	/// Source: The event will inherit from the particle source transform.
	/// </summary>
	public enum EVENTINHERITANCEC {User, Particle, Source} 

	/// <summary>
	/// The particle events possible to use.
	/// 
	/// Birth: Triggered when a particle is born.
	/// Death: Triggered when a particle dies.
	/// Collision: Triggered when a particle enters or exits a trigger/collider.
	/// Time: Triggered when a particle has spent as much time alive as initialized.
	/// </summary>
	public enum EVENTTYPEC {Birth, Death, Collision, Time}
}
