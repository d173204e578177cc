using UnityEngine;
/// <summary>This component will destroy the gameobject it is attached to, once the attache particle system has stopped playing.</summary>
/// <seealso cref="UnityEngine.MonoBehaviour"/>
public class ParticleSystemAutoDestroy : MonoBehaviour 
{
	private ParticleSystem ps;
	/// <summary>Runs once at start.</summary>
	public void Start() 
	{
		// Reference the Particle System
		ps               = GetComponent<ParticleSystem>();
	}
	
	/// <summary>Runs every update step.</summary>
	public void Update() 
	{
		// The null check keeps objects without a ParticleSystem from being destroyed; the object
		// goes once the system and its particles have ended.
		if (ps && ps.IsAlive() == false)
		{
			Destroy(gameObject);
		}
	}
}
