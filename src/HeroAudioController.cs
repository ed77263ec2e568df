/*
 * Plays faction-specific FMOD hero sounds. SetType must run first: it picks the HeroSounds group
 * whose faction matches and stores it in currentHeroSounds, which each play method then uses. Most
 * play methods return early when the inherited playSoundFX flag is off.
 */
using System;
using FMODUnity;
using UnityEngine;

public class HeroAudioController : AudioController
{
	#region Serializable Classes

	[Serializable]
	private class HeroSounds
	{
		public Faction Faction { get { return faction; } }
		public StudioEventEmitter Die { get { return die; } }
		public StudioEventEmitter StartShooting { get { return startShooting; } }
		public StudioEventEmitter Shoot { get { return shoot; } }
		public StudioEventEmitter StopShooting { get { return stopShooting; } }
		public StudioEventEmitter Walk { get { return walk; } }
		public StudioEventEmitter Spawn { get { return spawn; } }
		public StudioEventEmitter GetHit { get { return getHit; } }

		[SerializeField] private Faction faction;
		[SerializeField] private StudioEventEmitter die;
		[SerializeField] private StudioEventEmitter startShooting;
		[SerializeField] private StudioEventEmitter shoot;
		[SerializeField] private StudioEventEmitter stopShooting;
		[SerializeField] private StudioEventEmitter walk;
		[SerializeField] private StudioEventEmitter spawn;
		[SerializeField] private StudioEventEmitter getHit;
	}

	#endregion

	public void SetType(Faction faction)
	{
		// The loop has no break, so if several groups share the faction, the last match is kept.
		foreach (HeroAudioController.HeroSounds soundFactionGroup in unitSounds)
		{
			if (soundFactionGroup.Faction == faction)
			{
				this.currentHeroSounds = soundFactionGroup;
			}
		}

		if (this.currentHeroSounds == null)
		{
			Debug.LogError("No sounds for hero " + faction + " using diffrent hero sounds");
			// Falls back to the first group, and an empty array makes this index throw.
			this.currentHeroSounds = unitSounds[0];
		}


	}

	private void Update()
	{
		// Pressing the down arrow triggers the start-shooting sound directly.
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			HeroStartShooting();
		}
	}

	public void HeroDie()
	{
		if (!playSoundFX)
			return;

		currentHeroSounds.Die.Play();
	}

	public void HeroStartShooting()
	{
		if (!playSoundFX)
			return;

		currentHeroSounds.StartShooting.Play();
	}

	public void HeroShoot()
	{
		if (!playSoundFX)
			return;

		currentHeroSounds.Shoot.Play();
	}

	public void HeroStopShooting()
	{
		currentHeroSounds.StopShooting.Play();
		// Stopping the shoot emitter ends a shot sound that is still playing as the stop sound
		// begins.
		currentHeroSounds.Shoot.Stop();
	}

	public void Step()
	{
		if (!playSoundFX)
			return;

		currentHeroSounds.Walk.Play();
	}

	public void HeroGetHit()
	{
		if (!playSoundFX)
			return;

		currentHeroSounds.GetHit.Play();
	}

	public void Spawn()
	{
		if (!playSoundFX)
			return;

		currentHeroSounds.Spawn.Play();
	}
	#region C# Props && Vars

	private HeroSounds currentHeroSounds;

	/// <summary>
	/// Filled in the inspector with one entry per faction, and entry zero is the fallback SetType
	/// uses.
	/// </summary>
	[SerializeField] private HeroSounds[] unitSounds;

	#endregion
}
