/*
 * Exercises the game's menu, mouse and fish spawning, round timing, owl and otter movement,
 * summary text, input hint and sound pooling through a scripted harness. Each case opens a scene
 * with Game.Open, feeds a script of inputs with Game.Run, and asserts on shared state such as
 * Game.Prey, Game.Selected and Scenes.statistics. Settings are edited right after opening and
 * before running, so the changed values apply to the frames that follow.
 */
using System;
using System.Linq;
using TELLETOR.Audio;
using TELLETOR.Managment;
using TELLETOR.Managment.GameMode;
using TELLETOR.Utils;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Opens scene 1 and casts its gameplay settings to the mouse-hunt type. The cast throws
    /// InvalidCastException if that scene holds another settings type. Callers edit the returned
    /// object before any frame runs.
    /// </summary>
    private static MouseHunt_GameplaySettings OpenMouseHunt()
    {
        Game.Open(1);
        return (MouseHunt_GameplaySettings)Game.Find<GameController>().gameplaySettings;
    }

    [Fact]
    public void MenuSelectsAtRandomFollowsHoverAndRestoresAClearedSelection()
    {
        // Eight seeds give eight samples of the random first selection. The asserts below need
        // both buttons to appear among them, so a menu that always picked the same button fails.
        var first = new string[8];
        var restored = new string[8];
        for (int seed = 1; seed <= 8; seed++)
        {
            Game.Open(0, seed: seed);
            Game.Run("1");
            first[seed - 1] = Game.Selected;

            // Moving the pointer off the owl must keep it selected. The bare click clears the
            // selection, and restored records which button is picked again afterwards.
            Game.Run("hover OwlButton", "1", "hover", "1");
            Assert.Equal("OwlButton", Game.Selected);
            Game.Run("click", "2");
            restored[seed - 1] = Game.Selected;
        }

        // Equal compares whole sequences, so both names must appear and no third name may.
        Assert.Equal(new[] { "OtterButton", "OwlButton" }, first.Distinct().OrderBy(n => n));
        Assert.Equal(new[] { "OtterButton", "OwlButton" }, restored.Distinct().OrderBy(n => n));
    }

    [Fact]
    public void MenuIgnoresASecondPressWhileLoadingAndQuitsOnCancel()
    {
        Game.Open(0);
        var menu = Game.Find<LandingPageAnimator>();
        // Both buttons are pressed before a single frame runs, and the load must still end in
        // scene 1. The otter press is therefore ignored while the first load is pending.
        menu.owlButton.onClick.Invoke();
        menu.otterButton.onClick.Invoke();
        Game.Run("1");
        Assert.Equal(1, Scenes.current);

        Game.Open(0);
        Game.Run("Cancel", "1");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void BurrowSpawnsOnChanceAfterItsIntervalAndOneMouseAtATime()
    {
        var settings = OpenMouseHunt();
        // A fixed 0.1 s interval removes randomness. With spawnOnlyWhenLocationFree still on,
        // exactly one mouse exists and it sits at x = -4.
        settings.preySpawnInterval = new MinMaxValue(0.1f, 0.1f);
        Game.Run("20");
        Assert.Equal(-4.0f, Assert.Single(Game.Prey).transform.position.x);

        // Lifting only the free-location rule still yields one mouse, and so does the fixed
        // interval alone. Only both changes together give more than one.
        settings = OpenMouseHunt();
        settings.spawnOnlyWhenLocationFree = false;
        Game.Run("20");
        Assert.Single(Game.Prey);

        settings = OpenMouseHunt();
        settings.spawnOnlyWhenLocationFree = false;
        settings.preySpawnInterval = new MinMaxValue(0.1f, 0.1f);
        Game.Run("20");
        Assert.True(Game.Prey.Length > 1);

        settings = OpenMouseHunt();
        // A spawn chance of 0 must yield no mouse even though the 0.1 s interval keeps elapsing.
        settings.preyChanceOfSpawn = 0.0f;
        settings.preySpawnInterval = new MinMaxValue(0.1f, 0.1f);
        Game.Run("20");
        Assert.Empty(Game.Prey);
    }

    [Fact]
    public void FullPoolIsReusedRoundRobin()
    {
        var settings = OpenMouseHunt();
        settings.spawnOnlyWhenLocationFree = false;
        // A 0.01 s interval without the location rule asks for more mice than the pool holds. The
        // count stays at 10, and reusing pool members must not throw, which is checked in the
        // captured output.
        settings.preySpawnInterval = new MinMaxValue(0.01f, 0.01f);
        var output = Game.Output("15");
        Assert.Equal(10, Game.Prey.Length);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void RoundRunsWhileItsTimeEqualsTheDuration()
    {
        Game.Open(2);
        Game.Find<GameController>().gameplaySettings.gameDuration = 1.0f;
        // The first frame initialises the round; four of 0.25 s then reach exactly 1 s.
        for (int i = 0; i < 5; i++)
            Engine.Frame(0.25f);
        // A round time equal to gameDuration still counts as Game. The sixth frame brings it to
        // 1.25 s and ends the round.
        Assert.Equal(GameState.Game, Scenes.statistics.gameState);
        Engine.Frame(0.25f);
        Assert.Equal(GameState.End, Scenes.statistics.gameState);
    }

    [Fact]
    public void OwlCatchesNothingOutsideItsBoxAndIgnoresPressesUntilReady()
    {
        var settings = OpenMouseHunt();
        // Placing the catch box at (20, 20), 2 by 2, keeps it away from every mouse, so an attack
        // scores 0.
        settings.owlDimension = new Rect(20.0f, 20.0f, 2.0f, 2.0f);
        Game.Run("45", "Fire1", "20");
        Assert.Equal(0, Scenes.statistics.score);

        // After three Fire1 presses in this test, inputPressed is 1. Presses that arrive before
        // the owl is ready again are not counted.
        Game.Run("Fire1", "40", "Fire1", "60");
        Assert.Equal(1, Scenes.statistics.inputPressed);
    }

    [Fact]
    public void RoundEndedMidAttackLeavesTheOwlOnItsPerchInTheNextRound()
    {
        Game.Open(1);
        var owl = ((MouseHunt_SceneSettings)Game.Find<GameController>().sceneSettings).owlTransform;
        Game.Run("45", "Fire1", "20", "Cancel", "14", "Submit", "43");
        // The round is cancelled during an attack and restarted with Submit. The owl must then be
        // back at (-9, 4, 0), not where the attack left it.
        Assert.Equal(new Vector3(-9.0f, 4.0f, 0.0f), owl.position);
        Assert.True(Assert.Single(Game.Prey).transform.position.y > -5.0f);
    }

    [Fact]
    public void RestartedRoundScoresNoMouseLeftRunningInTheRoundBefore()
    {
        var settings = OpenMouseHunt();
        var scene = (MouseHunt_SceneSettings)Game.Find<GameController>().sceneSettings;
        Game.Run("45", "Cancel", "20");
        // After the restart, the spawn chance is 0 and the pool is moved to (9, 5), so no fresh
        // mouse can be caught. A score above 0 would come from a mouse left over from the
        // cancelled round.
        settings.preyChanceOfSpawn = 0.0f;
        scene.preyPoolTransform.position = new Vector3(9.0f, 5.0f, 0.0f);
        Game.Run("Submit", "2", "Fire1", "80");
        Assert.Equal(0, Scenes.statistics.score);
    }

    [Fact]
    public void OwlSightWandersInsideAPondAwayFromTheOrigin()
    {
        Game.Open(2);
        var scene = (FishHunt_SceneSettings)Game.Find<GameController>().sceneSettings;
        // Moving the scene to x = 20 shifts the pond. Its 12 by 8 rect spans x 14 to 26 and y -4
        // to 4, and the sight must stay in it on every one of 1000 runs, so its wandering is
        // relative to the scene and not to the world origin.
        scene.transform.position = new Vector3(20.0f, 0.0f, 0.0f);
        scene.owlSightTransform.position = scene.transform.position;
        for (int frame = 0; frame < 1000; frame++)
        {
            Game.Run("1");
            Assert.True(new Rect(14.0f, -4.0f, 12.0f, 8.0f).Contains(scene.owlSightTransform.position));
        }
    }

    [Fact]
    public void OtterStaysInsideThePond()
    {
        Game.Open(2);
        var otter = ((FishHunt_SceneSettings)Game.Find<GameController>().sceneSettings).otterTransform;
        Game.Run("Horizontal -1", "Vertical -1", "300");
        // Holding down-left, the otter must stay within x -5 to 5 and y -3 to 3. A y below -2.9
        // shows it reached the bottom edge instead of stopping early.
        Assert.True(new Rect(-5.0f, -3.0f, 10.0f, 6.0f).Contains(otter.position));
        Assert.True(otter.position.y < -2.9f);
    }

    [Fact]
    public void UncaughtFishFreesItsSlotOnlyWhenItsDespawnAnimationEnds()
    {
        Game.Open(2);
        // The loop has no cap, so it never ends if no fish ever spawns.
        while (Game.Prey.Length == 0)
            Game.Run("1");
        var fish = Game.Prey[0];
        // The fish is still active while its Despawn state plays. It only goes inactive after the
        // further run, so its slot is held until the animation ends.
        Game.Run("155");
        Assert.True(fish.activeSelf);
        Assert.True(fish.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Despawn"));
        Game.Run("50");
        Assert.False(fish.activeSelf);
    }

    [Fact]
    public void OtterSwimSoundPlaysFromTheStartOfARestartedRound()
    {
        Game.Open(2);
        var otter = ((FishHunt_SceneSettings)Game.Find<GameController>().sceneSettings).otterSFXObject;
        // After swimming, cancelling and restarting, the swim clip must already be playing a
        // moment into the new round.
        Game.Run("Horizontal 1", "300", "Cancel", "20", "Submit", "3");
        Assert.Equal(GameState.Game, Scenes.statistics.gameState);
        Assert.Contains(Game.Playing(otter), c => c.StartsWith("otterSwim"));
    }

    [Fact]
    public void SummaryCallsThePredatorFullFromOneDaysFood()
    {
        Game.Open(1);
        Game.Run("5", "Cancel", "2");
        var ui = Game.Find<UIManager>();
        // The expected texts imply 0.025 kg per mouse. Three mice give 0.075, shown as 0.08 and
        // still hungry. Four give 0.10, which is one day's food and reads as full for 1.00x Owl.
        // The texts use \r\n, so the line breaks must match exactly.
        Scenes.statistics.score = 3;
        Game.Run("1");
        Assert.Equal("Owl is still hungry, try again!\r\nYou hunted 0.08kg.\r\n(One Owl eats ~0.1kg / ~4x Mouse per day)", ui.summaryFoodInfoText.text);
        Scenes.statistics.score = 4;
        Game.Run("1");
        Assert.Equal("Owl is full with 0.10kg.\r\nThat is enough for 1.00x Owl!\r\n(One Owl eats ~0.1kg / 4x Mouse per day)", ui.summaryFoodInfoText.text);
    }

    [Fact]
    public void SummaryFocusesItsFirstButtonAfterAMomentUnlessThePointerIsOverUI()
    {
        Game.Open(1);
        Game.Run("5", "Cancel", "5");
        // The summary first has no focus, then focuses RestartButton. Hovering QuitButton removes
        // that focus.
        Assert.Null(Game.Selected);
        Game.Run("10");
        Assert.Equal("RestartButton", Game.Selected);
        Game.Run("hover QuitButton", "2");
        Assert.Null(Game.Selected);
    }

    [Fact]
    public void InputHintFadesOutAfterMoreThanTwoPresses()
    {
        Game.Open(1);
        var ui = Game.Find<UIManager>();
        Game.Run("5", "Fire1", "180", "Fire1", "180");
        // After two presses the hint is still fully opaque. The third press fades it to 0.
        Assert.Equal(1.0f, ui.inputInfo.alpha);
        Game.Run("Fire1", "40");
        Assert.Equal(0.0f, ui.inputInfo.alpha);
    }

    [Fact]
    public void SingleSourceReplacesItsSoundAndCommandsPlayByIndex()
    {
        Game.Open(0);
        Game.Run("1");
        var cues = Game.Find<SFXObject>();
        // Index 0 plays owlQuick and index 1 plays otterQuick. Single ensures the second clip
        // replaces the first on the one source.
        cues.PlaySFX(0);
        Assert.StartsWith("owlQuick", Assert.Single(Game.Playing(cues)));
        cues.PlaySFX(1);
        Assert.StartsWith("otterQuick", Assert.Single(Game.Playing(cues)));
    }

    [Fact]
    public void SourcePoolDropsWhenBusyTakesPriorityFreesEndedClipsAndClears()
    {
        Game.Open(1);
        Game.Run("3");
        var owl = ((MouseHunt_SceneSettings)Game.Find<GameController>().sceneSettings).owlSFXObject;
        // The owl pool holds two sources, so a third request without priority is dropped. With
        // priority, it takes the first slot, replacing owlAttack and leaving owlCatch.
        owl.PlaySFX(SFXCommand.owlAttack);
        owl.PlaySFX(SFXCommand.owlCatch);
        owl.PlaySFX(SFXCommand.owlQuick);
        Assert.Equal(new[] { "owlAttack", "owlCatch" }, Game.Playing(owl).Select(c => c.Split('_')[0]));
        owl.PlaySFX(SFXCommand.owlQuick, true);
        Assert.Equal(new[] { "owlQuick", "owlCatch" }, Game.Playing(owl).Select(c => c.Split('_')[0]));

        // After the run the ended clips free their sources. Two new plays fill them again, and
        // ClearSFX empties both.
        Game.Run("30");
        Assert.Empty(Game.Playing(owl));
        owl.PlaySFX(SFXCommand.owlAttack);
        owl.PlaySFX(SFXCommand.owlCatch);
        Assert.Equal(2, Game.Playing(owl).Length);
        owl.ClearSFX();
        Assert.Empty(Game.Playing(owl));

        // Once the mouse has despawned and is inactive, clearing and then playing leaves its
        // source with no clip.
        var mouse = Game.Prey.Single().GetComponent<SFXObject>();
        Game.Run("110");
        Assert.False(mouse.gameObject.activeSelf);
        mouse.ClearSFX();
        mouse.PlaySFX(SFXCommand.mouseQuick);
        Assert.Null(mouse.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void UnknownMusicLabelIsLoggedAsAnError()
    {
        Game.Open(0);
        Game.Find<AudioController>().adaptiveAudioTrack = "Missing";
        // The unknown label only logs an error; the Wind and Water tracks still play. GetTrack
        // returns false, yet its out value is not null.
        Assert.Contains("Error: [AudioController].Load: Adaptive track with label 'Missing' could not be found!", Game.Output("1"));
        Assert.Equal(new[] { "Wind", "Water" }, Game.Playing(Game.Find<AudioController>()));
        Assert.False(Scenes.audioDatabase.GetTrack("Missing", out var track));
        Assert.NotNull(track);
    }

    [Fact]
    public void EverySoundCommandMapsToItsTrack()
    {
        Scenes.Register();
        var database = Scenes.audioDatabase.sfxDatabase;
        // Each command's first clip is named after the command plus "_". The one exception is
        // otterFootstep, whose clips use the prefix otterFoodstep_ as spelled.
        Assert.All(Enum.GetValues<SFXCommand>(), command =>
            Assert.StartsWith(command == SFXCommand.otterFootstep ? "otterFoodstep_" : command + "_", database.GetTrack(command).clips[0].name));
    }
}
