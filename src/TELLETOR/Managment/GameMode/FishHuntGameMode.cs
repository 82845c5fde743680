/*
 * Runs the fish-hunt round on top of HuntGameMode's prey pool. A roaming owl sight circle glides
 * to random points inside the playground and spawns a fish at each prey location it covers once
 * that location's spawn time has passed. The player steers the otter inside the same rectangle
 * with the Horizontal and Vertical axes and catches any Running fish within its effect radius.
 * Each fish gets a despawn time on spawn; when it passes, a Despawn animation starts and the slot
 * is freed from that animation's completion callback. Loop runs owl, otter, then prey, and
 * currentTime advances only inside the otter step.
 */
using TELLETOR.Audio;
using TELLETOR.States;
using TELLETOR.Utils;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TELLETOR.Managment.GameMode
{
    public sealed class FishHuntGameMode : HuntGameMode
    {
        public enum OwlStatus
        {
            Free,
            Attack,
            Cooldown
        }

        /// <summary>
        /// Typed views of the constructor's settings, so fish-only fields are read without casting
        /// every frame.
        /// </summary>
        private FishHunt_SceneSettings fishSceneSettings;
        private FishHunt_GameplaySettings fishGameplaySettings;

        /// <summary>
        /// World-space rectangle centred on the scene settings object; bounds both the sight
        /// targets and the otter's movement.
        /// </summary>
        private Rect playgroundRect;
        /// <summary>
        /// Seconds of steering accumulated toward the next inputPressed increment; grows only while
        /// the stick is past the dead zone and is not cleared on release.
        /// </summary>
        private float inputInteraction;

        /// <summary>
        /// Current destination of the owl sight, replaced once the sight is within 0.1 of it.
        /// </summary>
        private Vector2 owlSightTarget;
        /// <summary>
        /// SmoothDamp velocity for the sight, kept between frames so its motion stays continuous.
        /// </summary>
        private Vector3 owlVelocity;
        /// <summary>
        /// Speed along the otter's right axis; set to zero whenever there is no input.
        /// </summary>
        private float currentOtterSpeed;

        /// <summary>
        /// Sized preyPoolSize like the pool; the prey loop walks this length.
        /// </summary>
        private float[] preyPoolDespawnTime = new float[preyPoolSize];
        /// <summary>
        /// True from the frame a fish's Despawn trigger is set until its completion callback runs.
        /// </summary>
        private bool[] preyPoolDespawnActive = new bool[preyPoolSize];

        public FishHuntGameMode(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings, GameStatistics gameStatistics)
            : base(sceneSettings, gameplaySettings)
        {
            // Direct casts throw InvalidCastException if this mode is handed the mouse-hunt
            // settings types.
            this.fishSceneSettings = (FishHunt_SceneSettings)sceneSettings;
            this.fishGameplaySettings = (FishHunt_GameplaySettings)gameplaySettings;
            this.gameStatistics = gameStatistics;
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeOwlMechanic();
            InitializeOtterMechanic();
            // Restarts the steering timer each round; the inputPressed count itself lives in
            // GameStatistics.
            inputInteraction = 0.0f;
        }

        public override void Loop(float dt)
        {
            base.Loop(dt);

            // Order matters: the otter step advances currentTime, so owl spawning compares against
            // the previous frame's time and the prey step against the new one.
            ProcessOwlMechanic(Time.deltaTime);
            ProcessOtterMechanic(Time.deltaTime);
            ProcessPreyMechanic(Time.deltaTime);
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            // Hides the sight circle that InitializeOwlMechanic showed.
            DeinitializeOwlMechanic();
        }

        public override void DrawGizmos(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings)
        {
            var fish_sceneSettings = (FishHunt_SceneSettings)sceneSettings;
            var fish_gameplaySettings = (FishHunt_GameplaySettings)gameplaySettings;

            Gizmos.DrawWireSphere(fish_sceneSettings.otterTransform.position, fish_gameplaySettings.otterEffectRadius);
            Gizmos.DrawWireSphere(fish_sceneSettings.owlSightTransform.position, fish_gameplaySettings.owlSightRadius);
            // Twice playgroundArea, the same extent as playgroundRect.
            Gizmos.DrawWireCube(sceneSettings.transform.position, fish_gameplaySettings.playgroundArea * 2.0f);

            for (int i = 0; i < preyPool.Length; i++)
            {
                // Unity's implicit bool check skips null or destroyed slots.
                if (preyPool[i])
                    Gizmos.DrawWireCube(preyPool[i].transform.position, gameplaySettings.preyDimension);
            }
        }

        private void InitializeOwlMechanic()
        {
            // Example: scene object at (2,0) with playgroundArea (1,1) gives a rect at (1,-1) of
            // size (2,2), covering x 1 to 3 and y -1 to 1.
            playgroundRect = new Rect(sceneSettings.transform.position - (Vector3)fishGameplaySettings.playgroundArea, fishGameplaySettings.playgroundArea * 2.0f);

            // Scales the sight object to the circle's diameter in x and y, matching
            // owlSightRadius.
            fishSceneSettings.owlSightTransform.localScale = new Vector3(
                fishGameplaySettings.owlSightRadius * 2.0f,
                fishGameplaySettings.owlSightRadius * 2.0f,
                1.0f);

            owlSightTarget = GetRandomSightDestination();
            fishSceneSettings.owlSightTransform.gameObject.SetActive(true);
        }

        private void DeinitializeOwlMechanic()
        {
            fishSceneSettings.owlSightTransform.gameObject.SetActive(false);
        }

        private void ProcessOwlMechanic(float dt)
        {
            // Spawns at every prey location inside the sight circle whose per-location next-spawn
            // time has passed.
            for (int i = 0; i < fishSceneSettings.preyLocations.Length; i++)
            {
                if (Vector3.Distance(fishSceneSettings.preyLocations[i].position, fishSceneSettings.owlSightTransform.position) < fishGameplaySettings.owlSightRadius
                    && currentTime > preyNextSpawnTime[i])
                {
                    SpawnNextPrey(i);
                }
            }

            // Within 0.1 counts as arrived and a new point is picked; otherwise the sight glides
            // on with owlSpeedDamping as smooth time.
            if (Vector3.Distance(fishSceneSettings.owlSightTransform.position, owlSightTarget) < 0.1f)
                owlSightTarget = GetRandomSightDestination();
            else
                fishSceneSettings.owlSightTransform.position = Vector3.SmoothDamp(fishSceneSettings.owlSightTransform.position, owlSightTarget, ref owlVelocity, fishGameplaySettings.owlSpeedDamping);

            // Turns the pivot so its right axis points at the sight circle.
            fishSceneSettings.owlSightLookatTransform.right = (fishSceneSettings.owlSightTransform.position - fishSceneSettings.owlSightLookatTransform.position).normalized;
        }

        private Vector2 GetRandomSightDestination()
        {
            // Picks a uniform point inside playgroundRect.
            return new Vector2(
                UnityEngine.Random.Range(playgroundRect.x, playgroundRect.xMax),
                UnityEngine.Random.Range(playgroundRect.y, playgroundRect.yMax));
        }

        public void InitializeOtterMechanic()
        {
            // One next-spawn time per prey location, all zero, so any location can spawn once
            // currentTime is above zero.
            preyNextSpawnTime = new float[fishSceneSettings.preyLocations.Length];
            // Zero lets the first swim sound play as soon as time starts.
            otterFootstepNextTime = 0.0f;
        }

        private void ProcessOtterMechanic(float dt)
        {
            // Catch prey
            for (int i = 0; i < preyPool.Length; i++)
            {
                // Only Running slots are caught, and positions are from before this frame's otter
                // move.
                if (Vector3.Distance(preyPool[i].transform.position, fishSceneSettings.otterTransform.position) < fishGameplaySettings.otterEffectRadius && preyPoolStatus[i] == PreyStatus.Running)
                    DoOtterCatch(i);
            }

            // Time advances after the catch check and before every timer comparison below.
            currentTime += dt;
            var joystickInput = new Vector2(UnityEngine.Input.GetAxis("Horizontal"), UnityEngine.Input.GetAxis("Vertical"));
            // Dead zone: a squared length above 0.1 means a stick deflection above about 0.32.
            if (joystickInput.sqrMagnitude > 0.1f)
            {
                // Adding and then subtracting the position leaves the joystick vector itself as
                // the wanted heading.
                var targetRotaion = (fishSceneSettings.otterTransform.position + (Vector3)joystickInput) - fishSceneSettings.otterTransform.position;
                // Dot of the current right axis with the wanted heading: 1 when already facing it,
                // 0 or less when sideways or behind.
                var normalDirection = Vector3.Dot(fishSceneSettings.otterTransform.right, targetRotaion.normalized);
                var damp = 0.0f;

                // Lerp clamps its factor, so facing away gives otterSpeed.min; with range 0.1 to
                // 0.2 and a dot of 0.5 the target is 0.15.
                currentOtterSpeed = Mathf.SmoothDamp(
                    currentOtterSpeed,
                    Mathf.Lerp(fishGameplaySettings.otterSpeed.min, fishGameplaySettings.otterSpeed.max, normalDirection),
                    ref damp,
                    fishGameplaySettings.otterSpeedDamping);

                // A step that would leave playgroundRect is dropped rather than clamped, so the
                // otter halts at the edge; Rect.Contains checks only x and y.
                var targetPosition = fishSceneSettings.otterTransform.position + (currentOtterSpeed * dt * fishSceneSettings.otterTransform.right);
                if (playgroundRect.Contains(targetPosition))
                    fishSceneSettings.otterTransform.position = targetPosition;

                var velocity = Vector3.zero;
                // Turns the right axis toward the heading over otterRotationDamping.
                fishSceneSettings.otterTransform.right = Vector3.SmoothDamp(fishSceneSettings.otterTransform.right, targetRotaion, ref velocity, fishGameplaySettings.otterRotationDamping);

                // Every 2 seconds of accumulated steering adds one to inputPressed; UIManager
                // hides its input hint after three such increments, so after more than about 6
                // seconds of steering.
                if (inputInteraction > 2.0f)
                {
                    gameStatistics.inputPressed++;
                    inputInteraction = 0.0f;
                }
                else
                {
                    inputInteraction += dt;
                }

                // The otter animates only while steered.
                fishSceneSettings.otterAnimator.speed = 1.0f;
            }
            else
            {
                fishSceneSettings.otterAnimator.speed = 0.0f;
                currentOtterSpeed = 0.0f;
            }

            // The swim sounds fire on their interval whether or not the otter moves; between
            // firings, a speed below 0.1 clears them, so a stopped otter falls silent until the
            // next firing.
            if (currentTime > otterFootstepNextTime)
            {
                fishSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterSwim, false);
                fishSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterQuick, false);
                otterFootstepNextTime = currentTime + fishGameplaySettings.otterSFXSwimInterval;
            }
            else
            {
                if (currentOtterSpeed < 0.1f)
                    fishSceneSettings.otterSFXObject.ClearSFX();
            }
        }

        /// <summary>
        /// Scores one catch: marks the slot Catched before DespawnPrey, clears the otter's current
        /// sounds, plays the catch pair and the fish's despawn sound.
        /// </summary>
        private void DoOtterCatch(int fishPoolIndex)
        {
            Debug.Log("GameController: Catched Fish!");
            gameStatistics.score++;
            preyPoolStatus[fishPoolIndex] = PreyStatus.Catched;
            DespawnPrey(fishPoolIndex);

            fishSceneSettings.otterSFXObject.ClearSFX();
            fishSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterCatch, false);
            fishSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterCatchQuick, false);
            preyPoolSFXObjects[fishPoolIndex].PlaySFX(SFXCommand.fishDespawn, false);
        }

        /// <summary>
        /// Per-slot setup on spawn: clears the Despawn trigger, sets the lifetime and schedules the
        /// first swim sound; a fish spawned at currentTime 10 with preyDuration 2 starts despawning
        /// after 12 unless caught.
        /// </summary>
        protected override void SpawnPreyExecutionHook(int preyPoolIterator)
        {
            preyPoolAnimator[preyPoolIterator].ResetTrigger("Despawn");
            preyPoolDespawnTime[preyPoolIterator] = currentTime + fishGameplaySettings.preyDuration;
            preyPoolDespawnActive[preyPoolIterator] = false;

            fishSceneSettings.owlSFXObject.PlaySFX(SFXCommand.owlQuick, false);
            preyPoolSFXObjects[preyPoolIterator].PlaySFX(SFXCommand.fishSpawn, false);

            preySFXNextFootstepTime[preyPoolIterator] = currentTime + fishGameplaySettings.fishSFXSwimInterval;
        }

        protected override void ProcessPreyMechanic(float dt)
        {
            // Walks every pool slot; a Running fish past its despawn time starts despawning,
            // otherwise it plays an idle sound every fishSFXSwimInterval.
            for (int i = 0; i < preyPoolDespawnTime.Length; i++)
            {
                if (preyPoolStatus[i] == PreyStatus.Running)
                {
                    // check if fish should gone
                    if (currentTime > preyPoolDespawnTime[i])
                    {
                        // The flag starts the despawn once; the slot's status stays Running while
                        // the animation plays.
                        if (!preyPoolDespawnActive[i])
                        {
                            OnPreyDurationFinished(i);
                        }
                    }
                    else if(preyPoolStatus[i] == PreyStatus.Running && currentTime > preySFXNextFootstepTime[i])
                    {
                        preyPoolSFXObjects[i].PlaySFX(SFXCommand.fishIdle, false);
                        preySFXNextFootstepTime[i] = currentTime + fishGameplaySettings.fishSFXSwimInterval;
                    }
                }
            }
        }

        private void OnPreyDurationFinished(int preyPoolIterator)
        {
            preyPoolDespawnActive[preyPoolIterator] = true;
            // The lambda captures this call's own parameter, so the completion callback frees the
            // same slot even if other fish despawn meanwhile.
            preyPoolAnimator[preyPoolIterator].SetTrigger("Despawn", () => OnPreyDespawnComplete(preyPoolIterator));
            preyPoolSFXObjects[preyPoolIterator].PlaySFX(SFXCommand.fishDespawn, false);
        }

        private void OnPreyDespawnComplete(int preyPoolIterator)
        {
            // Frees the slot, then clears the flag set in OnPreyDurationFinished.
            DespawnPrey(preyPoolIterator);
            preyPoolDespawnActive[preyPoolIterator] = false;
        }
    }
}
