/*
 * Shows one UI particle at a time and hides it after a DelayCall built with 1. Init makes every
 * system loop and play on awake, and disables each renderer. Play restarts the chosen particle
 * from empty, enables it and starts the hide timer.
 */
using Helper.CooperativeThreading;
using UnityEngine;

public class UIParticleModule
{
	private MonoBehaviour mono;
	private readonly DelayCall Kill = new DelayCall(1);
	private Coroutine KillRoutine;
	private SpriteParticleEmitter.UIParticleRenderer shownParticle;

	public void Init(MonoBehaviour mono, params SpriteParticleEmitter.UIParticleRenderer[] uiParticleRenderers)
	{
		this.mono = mono;
		for (int i = 0; i < uiParticleRenderers.Length; i++)
		{
			ParticleSystem.MainModule main = uiParticleRenderers[i].ParticleSystem.main;
			main.playOnAwake = true;
			main.loop = true;

			uiParticleRenderers[i].enabled = false;
		}
	}

	public void Play(SpriteParticleEmitter.UIParticleRenderer uiParticle)
	{
		// A Play that arrives while a hide timer is pending cancels that timer. A different
		// particle that was showing is hidden, while the same particle simply restarts with a
		// fresh timer.
		if(KillRoutine != null)
		{
			mono.StopCoroutine(KillRoutine);
			KillRoutine = null;
			if (shownParticle != uiParticle)
				shownParticle.enabled = false;
		}

		ParticleSystem particle = uiParticle.ParticleSystem;
		particle.Stop();
		particle.Clear();
		particle.Play();

		uiParticle.enabled = true;
		shownParticle = uiParticle;
		if (KillRoutine == null)
		{
			KillRoutine = Kill.Start(() =>
			{
				uiParticle.enabled = false;
			}, mono);
		}
	}
}
