/*
 * On each Execute from the FrameEvent base, every listed emitter emits once.
 */
using UnityEngine;

public class MoneyParticle : FrameEvent {
	
	public ParticleEmitter[] ps;
	
	protected override void Execute ()
	{
		for (int i = 0; i < ps.Length; i++) {
			ps[i].Emit();
		}
	}
	
}
