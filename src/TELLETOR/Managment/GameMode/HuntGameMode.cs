/*
 * Base for hunt modes. It runs a fixed pool of ten prey objects, reused round-robin, with parallel
 * per-slot arrays for status, SFX, spawn location, footstep timing and animator. Per-location
 * timers pace spawning. The lifecycle is Initialize, then Loop each frame, then Deinitialize.
 * gameStatistics must be assigned by the subclass before Initialize, which resets it. Subclasses
 * advance currentTime and fill in the prey processing and spawn hooks.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TELLETOR.States;
using TELLETOR.Audio;

namespace TELLETOR.Managment.GameMode
{
	public abstract class HuntGameMode : BaseGameMode
	{
		public enum PreyStatus
		{
			Unused,
			Running,
			Catched,
		}

		protected const string inputActionString = "Fire1";
		/// <summary>
		/// Caps how many prey can exist at once. Every pool array uses this length.
		/// </summary>
		protected const int preyPoolSize = 10;

		protected BaseSceneSettings sceneSettings;
		protected BaseGameplaySettings gameplaySettings;
		protected GameStatistics gameStatistics;

		/// <summary>
		/// These arrays are indexed by pool slot and must stay the same length.
		/// </summary>
		protected GameObject[] preyPool = new GameObject[preyPoolSize];
		protected PreyStatus[] preyPoolStatus = new PreyStatus[preyPoolSize];
		protected SFXObject[] preyPoolSFXObjects = new SFXObject[preyPoolSize];
		/// <summary>
		/// The next slot SpawnPrey fills. It wraps to 0 after the last slot.
		/// </summary>
		protected int preyPoolIterator;

		protected int preyCatchCount;
		/// <summary>
		/// Holds the slots caught in the current attack. preyCatchCount gives how many entries are
		/// valid.
		/// </summary>
		protected int[] preyCatchList = new int[preyPoolSize];

		/// <summary>
		/// The spawn location index each slot occupies, or -1 when the slot is free.
		/// </summary>
		private int[] preyPoolSpawnLocation;

		/// <summary>
		/// Time at which each spawn location may next try to spawn, indexed by location rather than
		/// by slot.
		/// </summary>
		protected float[] preyNextSpawnTime = new float[0];

		protected float currentTime;
		
		protected float otterFootstepNextTime;

		protected float[] preySFXNextFootstepTime = new float[preyPoolSize];
		
		protected AnimatorParameter[] preyPoolAnimator = new AnimatorParameter[preyPoolSize];

		public HuntGameMode(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings)
		{
			this.sceneSettings = sceneSettings;
			this.gameplaySettings = gameplaySettings;
		}

		public virtual void Initialize()
		{
			gameStatistics.Reset();
			InitializePreyMechanic();
		}

		public virtual void Loop(float dt)
		{
			this.UpdateTimeStates();
		}
		
		public virtual void Deinitialize()
		{
			currentTime = 0.0f;
			DeinitializePreyMechanic();
		}
		
		public virtual void DrawGizmos(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings)
		{
			
		}

		protected void InitializePreyMechanic()
		{
			// Timers start at zero, so every location may try to spawn as soon as time passes
			// zero.
			preyNextSpawnTime = new float[sceneSettings.preyLocations.Length];

			for (int i = 0; i < preyPool.Length; i++)
			{
				// Each slot is created once under the pool transform and left inactive until
				// spawned.
				preyPool[i] = GameObject.Instantiate(gameplaySettings.preyPrefab, sceneSettings.preyPoolTransform);
				preyPoolSFXObjects[i] = preyPool[i].GetComponent<SFXObject>();
				preyPoolStatus[i] = PreyStatus.Unused;
				preySFXNextFootstepTime[i] = 0.0f;
				preyPoolAnimator[i] = preyPool[i].GetComponent<AnimatorParameter>();
				preyPool[i].SetActive(false);
			}

			preyPoolIterator = 0;
			// Every slot starts free (-1), as DespawnPrey leaves it.
			preyPoolSpawnLocation = new int[preyPool.Length];
			Array.Fill(preyPoolSpawnLocation, -1);
		}
		
		protected void DeinitializePreyMechanic()
		{
			// Timers are reset here too, so a later Initialize starts without leftover waits.
			preyNextSpawnTime = new float[sceneSettings.preyLocations.Length];
			
			for (int i = 0; i < preyPool.Length; i++)
			{
				// Stops tweens targeting the object before it is destroyed.
				DOTween.Kill(preyPool[i]);
				GameObject.Destroy(preyPool[i]);
				preyPool[i] = null;
			}

			preyPoolIterator = 0;
		}
		
		protected virtual void ProcessPreyMechanic(float dt)
		{
			
		}

		protected bool SpawnNextPrey(int locationIndex)
		{
			// The roll succeeds when it is at or below preyChanceOfSpawn, so a chance of 0.3
			// spawns on roughly 30% of tries. Success or failure, the location's next try is
			// rescheduled by a random interval.
			if (UnityEngine.Random.Range(0.0f, 1.0f) <= gameplaySettings.preyChanceOfSpawn && IsSpawnLocationFree(locationIndex))
			{
				this.SpawnPrey(locationIndex);
				preyNextSpawnTime[locationIndex] = this.currentTime + gameplaySettings.preySpawnInterval.Random();
				return true;
			}
			else
			{
				preyNextSpawnTime[locationIndex] = this.currentTime + gameplaySettings.preySpawnInterval.Random();
				return false;
			}
		}

		protected void SpawnPrey(int locationIndex)
		{
			// Slots are reused in order whatever their status. The 11th spawn lands in slot 0
			// again, even if that prey is still running.
			if (preyPoolIterator >= preyPoolSize)
				preyPoolIterator = 0;

			preyPool[preyPoolIterator].transform.position = sceneSettings.preyLocations[locationIndex].position;
			preyPool[preyPoolIterator].SetActive(true);
			
			// The hook runs before the status becomes Running.
			SpawnPreyExecutionHook(preyPoolIterator);

			preyPoolStatus[preyPoolIterator] = PreyStatus.Running;
			preyPoolSpawnLocation[preyPoolIterator] = locationIndex;

			preyPoolIterator++;
		}

		protected virtual void SpawnPreyExecutionHook(int preyPoolIterator)
		{
			
		}

		protected void DespawnPrey(int iterator)
		{
			DOTween.Kill(preyPool[iterator]);
			preyPool[iterator].SetActive(false);
			// Moves the object back under the pool, since a caught prey may have been parented
			// elsewhere.
			preyPool[iterator].transform.parent = sceneSettings.preyPoolTransform;
			preyPoolStatus[iterator] = PreyStatus.Unused;
			// Freeing the location lets IsSpawnLocationFree accept it again.
			preyPoolSpawnLocation[iterator] = -1;
		}

		protected bool IsSpawnLocationFree(int location)
		{
			// With the setting off, locations may stack prey.
			if (!gameplaySettings.spawnOnlyWhenLocationFree)
				return true;

			for (int i = 0; i < preyPoolSpawnLocation.Length; i++)
			{
				if (preyPoolSpawnLocation[i] == location)
					return false;
			}

			return true;
		}
		
		protected void UpdateTimeStates()
		{
			// Copies the clock and the round length into the statistics every loop.
			gameStatistics.currentTime = currentTime;
			gameStatistics.duration = gameplaySettings.gameDuration;
		}
		
		public bool IsFinished()
		{
			// The round ends only once time is strictly past gameDuration.
			return this.currentTime > gameplaySettings.gameDuration;
		}
	}
}
