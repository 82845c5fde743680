/*
 * Runs the mouse-hunt round. An otter wanders between prey locations, and mice spawn near it,
 * sink, and vanish unless caught. Pressing Fire1 sends the owl along its attack path. Every
 * running mouse whose rectangle overlaps the owl is caught and carried until the path ends, then
 * despawned. The owl cycles through Free, Attack and Cooldown. Its DOTween callbacks drive the
 * changes: OnOwlAttackComplete starts the cooldown, and SetOwlReady frees the owl again. The otter
 * step also advances currentTime, which drives spawn timers, footsteps and the round end.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TELLETOR.States;
using TELLETOR.Audio;

namespace TELLETOR.Managment.GameMode
{
	public sealed class MouseHuntGameMode : HuntGameMode
	{
		public enum OwlStatus
		{
			Free,
			Attack,
			Cooldown,
		}
		
		// Owl variables
		private MouseHunt_SceneSettings mouseSceneSettings;
		private MouseHunt_GameplaySettings mouseGameplaySettings;

		private OwlStatus owlStatus;
		
		/// <summary>
		/// Owl hit area, rebuilt every frame of an attack.
		/// </summary>
		private Rect owlRect;
		/// <summary>
		/// World positions copied from the path transforms at initialization, so later changes to
		/// those transforms are not seen.
		/// </summary>
		private Vector3[] flightPathPositions;
		private Vector3[] returnPathPositions;

		// Otter variables

		private int otterDestinationIndex = -1;
		/// <summary>
		/// Otter speed carried between frames so changes in speed are smoothed.
		/// </summary>
		private float currentOtterSpeed;
		
		/// <summary>
		/// The casts throw if the settings are not the mouse-hunt types. gameStatistics is set here
		/// because base Initialize resets it.
		/// </summary>
		public MouseHuntGameMode(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings, GameStatistics gameStatistics) : base(sceneSettings, gameplaySettings)
		{
			this.mouseSceneSettings = (MouseHunt_SceneSettings)sceneSettings;
			this.mouseGameplaySettings = (MouseHunt_GameplaySettings)gameplaySettings;

			this.gameStatistics = gameStatistics;
		}

		public override void Initialize()
		{
			base.Initialize();
			this.InitializeOwlMechanic();
			this.InitializeOtterMechanic();
		}

		public override void Loop(float dt)
		{
			// Each mechanic receives Time.deltaTime rather than dt. The otter step runs before the
			// prey step, so prey footstep checks use the clock it just advanced.
			base.Loop(dt);
			this.ProcessOwlMechanic(Time.deltaTime);
			this.ProcessOtterMechanic(Time.deltaTime);
			this.ProcessPreyMechanic(Time.deltaTime);
		}
		
		public override void Deinitialize()
		{
			base.Deinitialize();
			DeinitializeOwlMechanic();
		}
		/// <summary>
		/// Draws the attack path with lines offset by the owl height above and below it. The owl
		/// box appears in the editor or during an attack, along with the claw point, the otter's
		/// spawn radius and each live prey box.
		/// </summary>
		public override void DrawGizmos(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings)
		{
			var mouseSceneSettings = (MouseHunt_SceneSettings)sceneSettings;
			var mouseGameplaySettings = (MouseHunt_GameplaySettings)gameplaySettings;
			
			Gizmos.color = this.owlStatus == OwlStatus.Attack ? Color.yellow : Color.white;
			var offset = new Vector3(0.0f, mouseGameplaySettings.owlDimension.size.y, 0.0f);
			for (int i = 1; i < mouseSceneSettings.owlAttackPath.Length; i++)
			{
				var upperA = mouseSceneSettings.owlAttackPath[i - 1].position + (Vector3)mouseGameplaySettings.owlDimension.position + offset;
				var upperB = mouseSceneSettings.owlAttackPath[i].position + (Vector3)mouseGameplaySettings.owlDimension.position + offset;
				var lowerA = mouseSceneSettings.owlAttackPath[i - 1].position + (Vector3)mouseGameplaySettings.owlDimension.position -  offset;
				var lowerB = mouseSceneSettings.owlAttackPath[i].position + (Vector3)mouseGameplaySettings.owlDimension.position - offset;
				
				Gizmos.DrawLine(upperA, upperB);
				Gizmos.DrawLine(mouseSceneSettings.owlAttackPath[i - 1].position, mouseSceneSettings.owlAttackPath[i].position);
				Gizmos.DrawLine(lowerA, lowerB);
			}

			if (!Application.isPlaying || this.owlStatus == OwlStatus.Attack)
			{
				Gizmos.color = Application.isPlaying ? Color.red : Color.white;
				Gizmos.DrawWireCube(mouseSceneSettings.owlTransform.position + (Vector3)mouseGameplaySettings.owlDimension.position, mouseGameplaySettings.owlDimension.size * 2.0f);
			}

			Gizmos.color = Color.cyan;
			var owlRect = new Rect(mouseSceneSettings.owlTransform.position + (Vector3)mouseGameplaySettings.owlDimension.position, mouseGameplaySettings.owlDimension.size * 2.0f);
			Gizmos.DrawLine(mouseSceneSettings.owlTransform.position, owlRect.position);
			
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(mouseSceneSettings.owlTransform.position + mouseGameplaySettings.owlClawOffset, 0.2f);
			Gizmos.DrawWireSphere(mouseSceneSettings.otterTransform.position, mouseGameplaySettings.otterEffectRadius);
			
			
			for (int i = 0; i < preyPool.Length; i++)
			{
				if (preyPool[i] != null)
				{
					Gizmos.DrawWireCube(preyPool[i].transform.position, this.gameplaySettings.preyDimension);
				}
			}
		}

		#region Owl

		private void InitializeOwlMechanic()
		{
			this.flightPathPositions = new Vector3[mouseSceneSettings.owlAttackPath.Length];
			for (int i = 0; i < mouseSceneSettings.owlAttackPath.Length; i++)
			{
				this.flightPathPositions[i] = mouseSceneSettings.owlAttackPath[i].position;
			}

			this.returnPathPositions = new Vector3[mouseSceneSettings.owlReturnPath.Length];
			for (int i = 0; i < mouseSceneSettings.owlReturnPath.Length; i++)
			{
				this.returnPathPositions[i] = mouseSceneSettings.owlReturnPath[i].position;
			}

			// The owl starts at the second point of the return path, so that path needs at least
			// two points.
			mouseSceneSettings.owlTransform.position = this.returnPathPositions[1];
			this.owlStatus = OwlStatus.Free;
			// Runs the otter animation. Deinitialization sets this speed to 0 to pause it.
			mouseSceneSettings.otterAnimator.speed = 1.0f;
		}

		private void ProcessOwlMechanic(float dt)
		{
			if (this.owlStatus == OwlStatus.Attack)
			{
				// Rect takes its position as the lower corner, so the owl box spans from the
				// offset position up to position plus size in X and Y.
				this.owlRect = new Rect(mouseSceneSettings.owlTransform.position + (Vector3)mouseGameplaySettings.owlDimension.position, mouseGameplaySettings.owlDimension.size);
				for (int i = 0; i < preyPool.Length; i++)
				{
					var mouseRect = new Rect(preyPool[i].transform.position, mouseGameplaySettings.preyDimension);
					// Only running mice are tested. A caught mouse is marked Catched, so it is not
					// caught twice.
					if (this.preyPoolStatus[i] == PreyStatus.Running && this.owlRect.Overlaps(mouseRect))
					{
						DoOwlCatch(i);
					}
				}
			}
			
			// Presses during an attack or cooldown are ignored and not counted.
			if (this.owlStatus == OwlStatus.Free && Input.GetButtonDown(inputActionString))
			{
				DoOwlAttack();
				gameStatistics.inputPressed++;
			}
		}
		
		private void DeinitializeOwlMechanic()
		{
			mouseSceneSettings.otterAnimator.speed = 0.0f;
			// Stops an attack or return flight, so it does not complete in the next round.
			DOTween.Kill(mouseSceneSettings.owlTransform);
			// Drops catches recorded in an unfinished attack.
			this.preyCatchCount = 0;
		}

		private void DoOwlAttack()
		{
			this.owlStatus = OwlStatus.Attack;
			this.mouseSceneSettings.owlSFXObject.PlaySFX(SFXCommand.owlAttack);
			
			// The owl flies the attack path over owlAttackDuration. Catching happens each frame
			// until OnOwlAttackComplete.
			mouseSceneSettings.owlTransform.DOPath(flightPathPositions, mouseGameplaySettings.owlAttackDuration)
				.OnComplete(this.OnOwlAttackComplete);
		}

		private void DoOwlCatch(int mousePoolIndex)
		{
			Debug.Log("GameController: Catched Mouse!");
			gameStatistics.score++;
			
			preyPoolStatus[mousePoolIndex] = PreyStatus.Catched;
			// Killing the mouse's sinking tween stops its DespawnMouse callback. Parenting the
			// mouse to the owl makes it ride along.
			DOTween.Kill(preyPool[mousePoolIndex].transform);
			preyPool[mousePoolIndex].transform.parent = mouseSceneSettings.owlTransform;
			preyPool[mousePoolIndex].transform.position = mouseSceneSettings.owlTransform.position + mouseGameplaySettings.owlClawOffset;
			
			this.mouseSceneSettings.owlSFXObject.PlaySFX(SFXCommand.owlQuick);
			this.mouseSceneSettings.owlSFXObject.PlaySFX(SFXCommand.owlCatch);
			this.preyPoolSFXObjects[mousePoolIndex].PlaySFX(SFXCommand.mouseQuick);
			
			// A caught mouse leaves the Running state, so each slot is listed at most once and the
			// count cannot pass the pool size.
			preyCatchList[this.preyCatchCount] = mousePoolIndex;
			preyCatchCount++;
		}

		private void OnOwlAttackComplete()
		{
			// Despawn all catched preys
			for (int i = 0; i < preyCatchCount; i++)
			{
				// DespawnPrey also moves each mouse back from the owl to the pool.
				DespawnPrey(preyCatchList[i]);
			}
			preyCatchCount = 0;
			
			DoCooldown();
		}

		private void DoCooldown()
		{
			this.owlStatus = OwlStatus.Cooldown;
			// The owl jumps to the start of the return path, waits owlOffScreenCooldown, then
			// flies the path. For example, a wait of 2 and a return of 1.5 frees it 3.5 seconds
			// after the attack ends.
			this.mouseSceneSettings.owlTransform.position = this.returnPathPositions[0];
			
			mouseSceneSettings.owlTransform.DOPath(this.returnPathPositions, mouseGameplaySettings.owlReturnDuration)
				.SetDelay(mouseGameplaySettings.owlOffScreenCooldown)
				.OnComplete(this.SetOwlReady);
		}

		private void SetOwlReady()
		{
			this.mouseSceneSettings.owlSFXObject.PlaySFX(SFXCommand.owlQuick);
			this.owlStatus = OwlStatus.Free;
			this.preyCatchCount = 0;
		}

		#endregion



		//// Otter ////
		
		public void InitializeOtterMechanic()
		{
			// The first destination is random and may be any location.
			this.otterDestinationIndex = UnityEngine.Random.Range(0, sceneSettings.preyLocations.Length);
			this.otterFootstepNextTime = 0.0f;
		}

		private void ProcessOtterMechanic(float dt)
		{
			// Spawn prey near the otter
			for (int i = 0; i < sceneSettings.preyLocations.Length; i++)
			{
				var distance = Vector3.Distance(sceneSettings.preyLocations[i].position, mouseSceneSettings.otterTransform.position);
				if (distance < this.mouseGameplaySettings.otterEffectRadius)
				{
					// The timer is checked first, so SpawnNextPrey is only called once the wait is
					// over. The otter sound plays only when a mouse actually spawns.
					if (currentTime > preyNextSpawnTime[i] && SpawnNextPrey(i))
					{
						mouseSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterQuick);
					}
					

					if (i == otterDestinationIndex)
					{
						OnOtterReachedDestination();
					}
				}
			}

			// Update current time
			this.currentTime += dt;

			// Movement Logic
			var directionVector = sceneSettings.preyLocations[otterDestinationIndex].position - mouseSceneSettings.otterTransform.position;
			// turnDot is the cosine between the facing and the target direction. Lerp clamps it to
			// between 0 and 1, so facing away gives otterSpeed.min. With min 1, max 3 and a dot of
			// 0.5, the target speed is 2.
			var turnDot = Vector3.Dot(mouseSceneSettings.otterTransform.right, directionVector.normalized);
			// refVelocity starts at zero each frame, so no smoothing velocity carries over. This
			// SmoothDamp overload uses Time.deltaTime itself.
			float refVelocity = 0.0f;
			this.currentOtterSpeed = Mathf.SmoothDamp(this.currentOtterSpeed, 
				Mathf.Lerp(this.mouseGameplaySettings.otterSpeed.min, this.mouseGameplaySettings.otterSpeed.max, turnDot), 
				ref refVelocity, this.mouseGameplaySettings.otterSpeedDamping);
				
			// The otter always moves along its right axis, so turning that axis steers it.
			mouseSceneSettings.otterTransform.position += this.currentOtterSpeed * dt * mouseSceneSettings.otterTransform.right;

			var rightRef = Vector3.zero;
			// Setting transform.right rotates the otter to face the smoothed direction.
			mouseSceneSettings.otterTransform.right = Vector3.SmoothDamp(mouseSceneSettings.otterTransform.right, directionVector, ref rightRef, this.mouseGameplaySettings.otterRotationDamping);
			
			// Footsteps sound only while the speed is above 0.3, and at most once per
			// otterSFXFootstepInterval.
			if (this.currentOtterSpeed > 0.3f && this.currentTime > this.otterFootstepNextTime)
			{
				mouseSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterFootstep);
				this.otterFootstepNextTime = this.currentTime + this.mouseGameplaySettings.otterSFXFootstepInterval;
			}
			
			
			
			// When the otter points leftward, the sprite is flipped vertically so the rotated
			// image is not upside down.
			var flipSprite = Vector3.Dot(Vector3.right, mouseSceneSettings.otterTransform.right);
			mouseSceneSettings.otterSpriteRenderer.flipY = flipSprite < 0.0f ? true : false;
			
		}
		
		private void OnOtterReachedDestination()
		{
			var newDestination = UnityEngine.Random.Range(0, sceneSettings.preyLocations.Length);

			// Prevent direct loops
			if (sceneSettings.preyLocations.Length > 1)
			{
				while (otterDestinationIndex == newDestination)
				{
					newDestination = UnityEngine.Random.Range(0, sceneSettings.preyLocations.Length);
				}
			}
			otterDestinationIndex = newDestination;
		}

		protected override void ProcessPreyMechanic(float dt)
		{
			for (int i = 0; i < preyPool.Length; i++)
			{
				// Each running mouse keeps its own footstep timer, indexed by pool slot.
				if (this.preyPoolStatus[i] == PreyStatus.Running && this.currentTime > preySFXNextFootstepTime[i])
				{
					this.preyPoolSFXObjects[i].PlaySFX(SFXCommand.mouseFootstep);
					preySFXNextFootstepTime[i] = this.currentTime + this.mouseGameplaySettings.mouseSFXFootstepInterval;
				}
			}
		}

		/// <summary>
		/// The parameter is copied into the lambda, so the callback despawns the slot spawned now
		/// and not the later value of the field. The mouse sinks to y = -5 over 2 seconds with
		/// accelerating easing, then despawns unless a catch killed the tween.
		/// </summary>
		protected override void SpawnPreyExecutionHook(int preyPoolIterator)
		{
			this.preyPoolSFXObjects[preyPoolIterator].PlaySFX(SFXCommand.mouseSpawnQuick);
			this.preyPoolSFXObjects[preyPoolIterator].PlaySFX(SFXCommand.mouseQuick);
			preyPool[preyPoolIterator].transform.DOMoveY(-5f, 2.0f)
				.OnComplete(() => { this.DespawnMouse(preyPoolIterator); })
				.SetEase(Ease.InQuad);
		}

		private void DespawnMouse(int index)
		{
			// The sound must play before DespawnPrey deactivates the object, because PlaySFX does
			// nothing on an inactive object.
			this.preyPoolSFXObjects[index].PlaySFX(SFXCommand.mouseDespawnQuick);
			DespawnPrey(index);
		}
	}
}
