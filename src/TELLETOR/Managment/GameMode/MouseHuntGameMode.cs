/*
 * Runs the mouse-hunt round on top of HuntGameMode's prey pool. The owl cycles Free, Attack,
 * Leaving and Cooldown: it waits, flies its claw point along the attack path, holds still for a
 * while, then flies the return path backward to its start. The player steers the otter freely with
 * the Horizontal and Vertical axes, and a Running mouse counts as caught only in a frame where the
 * otter is within its effect radius of it and the owl's claw has just reached an attack path
 * point. Loop runs owl, otter, then prey; currentTime advances inside the otter step, and mice
 * squeak on their own timers.
 */
using TELLETOR.Audio;
using TELLETOR.States;
using TELLETOR.Utils;
using UnityEngine;

namespace TELLETOR.Managment.GameMode
{
    public sealed class MouseHuntGameMode : HuntGameMode
    {
        /// <summary>
        /// ProcessOwlMechanic moves Free, then Attack, Leaving, Cooldown and back to Free.
        /// </summary>
        public enum OwlStatus
        {
            Free,
            Entering,
            Attack,
            Leaving,
            Cooldown
        }

        private MouseHunt_GameplaySettings mouseGameplaySettings;
        private MouseHunt_SceneSettings mouseSceneSettings;

        private OwlStatus owlStatus;
        /// <summary>
        /// True only on a frame when the claw point is within 0.1 of the current attack target;
        /// every catch requires it.
        /// </summary>
        private bool claw;
        /// <summary>
        /// Derived from owlDimension in InitializeOtterMechanic.
        /// </summary>
        private Rect screenPlayground;

        /// <summary>
        /// SmoothDamp velocity shared by the attack and return flights, so momentum carries across
        /// path points and phases.
        /// </summary>
        private Vector3 owlVelocity;
        /// <summary>
        /// Index into the attack path during Attack and into the return path during Cooldown.
        /// </summary>
        private int owlAttackTargetPathIterator;

        private float currentOtterSpeed;

        /// <summary>
        /// Cooldown and return timers are set as currentTime plus their durations and compared
        /// with currentTime.
        /// </summary>
        private float nextCooldownTimer;
        private float nextReturnTimer;
        /// <summary>
        /// Absolute time at which a Free owl starts attacking.
        /// </summary>
        private float nextAttackTimer;

        public MouseHuntGameMode(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings, GameStatistics gameStatistics)
            : base(sceneSettings, gameplaySettings)
        {
            // Direct casts throw InvalidCastException if this mode is handed the fish-hunt
            // settings types.
            this.mouseSceneSettings = (MouseHunt_SceneSettings)sceneSettings;
            this.mouseGameplaySettings = (MouseHunt_GameplaySettings)gameplaySettings;
            this.gameStatistics = gameStatistics;
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeOwlMechanic();
            InitializeOtterMechanic();
        }

        public override void Loop(float dt)
        {
            base.Loop(dt);

            // The otter step advances currentTime, so owl timers compare against the previous
            // frame's time and prey timers against the new one.
            ProcessOwlMechanic(Time.deltaTime);
            ProcessOtterMechanic(Time.deltaTime);
            ProcessPreyMechanic(Time.deltaTime);
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
        }

        public override void DrawGizmos(BaseSceneSettings sceneSettings, BaseGameplaySettings gameplaySettings)
        {
            var mouse_sceneSettings = (MouseHunt_SceneSettings)sceneSettings;
            var mouse_gameplaySettings = (MouseHunt_GameplaySettings)gameplaySettings;

            Gizmos.DrawWireSphere(mouse_sceneSettings.otterTransform.position, mouse_gameplaySettings.otterEffectRadius);
            Gizmos.DrawWireCube(mouse_sceneSettings.owlTransform.position, mouse_gameplaySettings.owlDimension.size);
            // Second box is the owl box shifted to the claw point.
            Gizmos.DrawWireCube(mouse_sceneSettings.owlTransform.position + mouse_gameplaySettings.owlClawOffset, mouse_gameplaySettings.owlDimension.size);

            // Each path is drawn as a polyline; a path with fewer than two points draws nothing.
            for (int i = 1; i < mouse_sceneSettings.owlAttackPath.Length; i++)
                Gizmos.DrawLine(mouse_sceneSettings.owlAttackPath[i - 1].position, mouse_sceneSettings.owlAttackPath[i].position);

            for (int i = 1; i < mouse_sceneSettings.owlReturnPath.Length; i++)
                Gizmos.DrawLine(mouse_sceneSettings.owlReturnPath[i - 1].position, mouse_sceneSettings.owlReturnPath[i].position);

            // Solid box at the prey prefab asset's own position, sized preyDimension.
            Gizmos.DrawCube(gameplaySettings.preyPrefab.transform.position, gameplaySettings.preyDimension);
        }

        private void InitializeOwlMechanic()
        {
            // Free, so the owl attacks once nextAttackTimer has passed.
            owlStatus = OwlStatus.Free;
            // Set as an absolute time, not as now plus a delay like later attacks.
            nextAttackTimer = mouseGameplaySettings.owlAttackDuration;
            // The owl starts on the first attack point.
            mouseSceneSettings.owlTransform.position = mouseSceneSettings.owlAttackPath[0].position;
        }

        private void ProcessOwlMechanic(float dt)
        {
            switch (owlStatus)
            {
                case OwlStatus.Free:
                    if (currentTime > nextAttackTimer)
                        owlStatus = OwlStatus.Attack;
                    break;

                case OwlStatus.Attack:
                    {
                        var target = mouseSceneSettings.owlAttackPath[owlAttackTargetPathIterator];

                        // The body flies so that its claw point, not the body, meets the path point.
                        mouseSceneSettings.owlTransform.position = Vector3.SmoothDamp(mouseSceneSettings.owlTransform.position, target.position - mouseGameplaySettings.owlClawOffset, ref owlVelocity, mouseGameplaySettings.owlAttackDuration);
                        // Uses the same point as target.position.
                        claw = Vector3.Distance(mouseSceneSettings.owlTransform.position + mouseGameplaySettings.owlClawOffset, target.transform.position) < 0.1f;
                        if (claw)
                        {
                            // Advances when the claw reaches the point.
                            owlAttackTargetPathIterator++;
                            // Past the last point: three points advance 0, 1, 2, then 3 ends the
                            // attack.
                            if (owlAttackTargetPathIterator >= mouseSceneSettings.owlAttackPath.Length)
                            {
                                owlStatus = OwlStatus.Leaving;
                                // The owl holds its position for owlOffScreenCooldown seconds.
                                nextCooldownTimer = currentTime + mouseGameplaySettings.owlOffScreenCooldown;
                                mouseSceneSettings.owlSFXObject.PlaySFX(SFXCommand.owlQuick, false);
                            }
                        }
                    }
                    break;

                case OwlStatus.Leaving:
                    {
                        // No catches while the owl waits.
                        claw = false;
                        if (currentTime > nextCooldownTimer)
                        {
                            owlStatus = OwlStatus.Cooldown;
                            nextReturnTimer = currentTime + mouseGameplaySettings.owlReturnDuration;
                            // The return flight starts at the return path's last point.
                            owlAttackTargetPathIterator = mouseSceneSettings.owlReturnPath.Length - 1;
                        }
                    }
                    break;

                case OwlStatus.Cooldown:
                    {
                        // The index starts at the return path's last index, so the return path is
                        // walked from its end down.
                        var target = mouseSceneSettings.owlReturnPath[owlAttackTargetPathIterator];
                        claw = false;

                        // Same smooth time as the attack, but arrival here is measured from the
                        // body, not the claw.
                        mouseSceneSettings.owlTransform.position = Vector3.SmoothDamp(mouseSceneSettings.owlTransform.position, target.position, ref owlVelocity, mouseGameplaySettings.owlAttackDuration);
                        if (Vector3.Distance(mouseSceneSettings.owlTransform.position, target.position) < 0.1f)
                        {
                            owlAttackTargetPathIterator--;

                            if (owlAttackTargetPathIterator < 0)
                            {
                                owlStatus = OwlStatus.Free;
                                // The next attack reuses the prey spawn interval range: with (1,3)
                                // at currentTime 20 it starts between 21 and 23.
                                nextAttackTimer = currentTime + Random.Range(gameplaySettings.preySpawnInterval.min, gameplaySettings.preySpawnInterval.max);
                                mouseSceneSettings.owlSFXObject.PlaySFX(SFXCommand.owlQuick, false);

                                // Reset so the next attack begins at the first attack point.
                                owlAttackTargetPathIterator = 0;
                            }
                        }
                    }
                    break;
            }
        }

        public void InitializeOtterMechanic()
        {
            // Copies owlDimension, halves its size and places it at the original corner plus the
            // halved size; (0,0,4,2) becomes position (2,1) with size (2,1).
            screenPlayground = mouseGameplaySettings.owlDimension;
            screenPlayground.size /= 2.0f;
            screenPlayground.position = mouseGameplaySettings.owlDimension.size / 2.0f;
            screenPlayground.position = new Vector2(mouseGameplaySettings.owlDimension.x + screenPlayground.size.x, mouseGameplaySettings.owlDimension.y + screenPlayground.size.y);
        }

        private void ProcessOtterMechanic(float dt)
        {
            // Catch prey
            for (int i = 0; i < preyPool.Length; i++)
            {
                // A catch needs all three: otter within otterEffectRadius of the mouse, mouse
                // Running, and this frame's claw flag.
                if (Vector3.Distance(preyPool[i].transform.position, mouseSceneSettings.otterTransform.position) < mouseGameplaySettings.otterEffectRadius
                    && preyPoolStatus[i] == PreyStatus.Running
                    && claw)
                {
                    DoOtterCatch(i);
                }
            }

            // Time advances after the catch check and before the timer comparisons below.
            currentTime += dt;
            var joystickInput = new Vector2(UnityEngine.Input.GetAxis("Horizontal"), UnityEngine.Input.GetAxis("Vertical"));
            // Dead zone: a squared length above 0.1 means a deflection above about 0.32.
            if (joystickInput.sqrMagnitude > 0.1f)
            {
                var targetRotaion = (mouseSceneSettings.otterTransform.position + (Vector3)joystickInput) - mouseSceneSettings.otterTransform.position;
                var normalDirection = Vector3.Dot(mouseSceneSettings.otterTransform.right, targetRotaion.normalized);
                var damp = 0.0f;

                // Lerp clamps its factor, so facing away from the wanted heading gives
                // otterSpeed.min and facing it gives max.
                currentOtterSpeed = Mathf.SmoothDamp(
                    currentOtterSpeed,
                    Mathf.Lerp(mouseGameplaySettings.otterSpeed.min, mouseGameplaySettings.otterSpeed.max, normalDirection),
                    ref damp,
                    mouseGameplaySettings.otterSpeedDamping);

                // Step of speed times dt along the otter's right axis.
                mouseSceneSettings.otterTransform.position += currentOtterSpeed * dt * mouseSceneSettings.otterTransform.right;

                var velocity = Vector3.zero;
                mouseSceneSettings.otterTransform.right = Vector3.SmoothDamp(mouseSceneSettings.otterTransform.right, targetRotaion, ref velocity, mouseGameplaySettings.otterRotationDamping);
                mouseSceneSettings.otterAnimator.speed = 1.0f;
            }
            else
            {
                mouseSceneSettings.otterAnimator.speed = 0.0f;
                currentOtterSpeed = 0.0f;
            }

            // The walk sound fires on its interval whether or not the otter moves; between
            // firings, a speed below 0.1 clears it.
            if (currentTime > otterFootstepNextTime)
            {
                mouseSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterWalk, false);
                otterFootstepNextTime = currentTime + mouseGameplaySettings.otterSFXFootstepInterval;
            }
            else
            {
                if(currentOtterSpeed < 0.1f)
                    mouseSceneSettings.otterSFXObject.ClearSFX();
            }
        }

        /// <summary>
        /// Scores one catch: marks the slot Catched before DespawnPrey, clears the otter's sounds,
        /// plays the catch pair and the mouse's despawn sound.
        /// </summary>
        private void DoOtterCatch(int mousePoolIndex)
        {
            Debug.Log("GameController: Catched Mouse!");
            gameStatistics.score++;
            preyPoolStatus[mousePoolIndex] = PreyStatus.Catched;
            DespawnPrey(mousePoolIndex);

            mouseSceneSettings.otterSFXObject.ClearSFX();
            mouseSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterCatch, false);
            mouseSceneSettings.otterSFXObject.PlaySFX(SFXCommand.otterCatchQuick, false);
            preyPoolSFXObjects[mousePoolIndex].PlaySFX(SFXCommand.mouseDespawn, false);
        }

        protected override void SpawnPreyExecutionHook(int preyPoolIterator)
        {
            // Clears the Despawn trigger for the reused slot.
            preyPoolAnimator[preyPoolIterator].ResetTrigger("Despawn");

            preyPoolSFXObjects[preyPoolIterator].PlaySFX(SFXCommand.mouseSpawn, false);
            // The first footstep is staggered by 0..interval from now, so mice do not squeak
            // together.
            preySFXNextFootstepTime[preyPoolIterator] = currentTime + Random.Range(0.0f, mouseGameplaySettings.mouseSFXFootstepInterval);
        }

        /// <summary>
        /// Both Running and Catched slots squeak every mouseSFXFootstepInterval once their
        /// staggered first time passes.
        /// </summary>
        protected override void ProcessPreyMechanic(float dt)
        {
            for (int i = 0; i < preyPoolStatus.Length; i++)
            {
                if (preyPoolStatus[i] == PreyStatus.Catched || preyPoolStatus[i] == PreyStatus.Running)
                {
                    if (currentTime > preySFXNextFootstepTime[i])
                    {
                        preyPoolSFXObjects[i].PlaySFX(SFXCommand.mouseIdle, false);
                        preySFXNextFootstepTime[i] = currentTime + mouseGameplaySettings.mouseSFXFootstepInterval;
                    }
                }
            }
        }
    }
}
