using UnityEngine;

/// <summary>
/// The one sparkle effect of the objective screen, moved to the entry that shows a gold reward.
/// </summary>
public class SparkleParticle : MonoBehaviour
{
	private static SparkleParticle singleton;

	private ParticleEmitter emitter;

	public static void Enable()
	{
		singleton.emitter.emit = true;
	}

	/// <summary>
	/// Stops emitting and clears the sparkles already shown.
	/// </summary>
	public static void Disable()
	{
		singleton.emitter.emit = false;
		singleton.emitter.ClearParticles();
	}

	public static void SetPosition(Vector3 position)
	{
		singleton.transform.position = position;
	}

	private void Awake()
	{
		singleton = this;
		emitter = GetComponent<ParticleEmitter>();
		emitter.emit = false;
	}
}
