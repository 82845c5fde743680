/*
 * Plays each job of the game end to end. Every test opens a scene with Game.Open, which seeds
 * Random with 1 by default so random choices repeat between runs. It then feeds command strings
 * through Game.Run and asserts on the components it finds and on the static Scenes state. From
 * what the tests check, scene 0 holds the start menu, scene 1 the owl's mouse hunt and scene 2 the
 * otter's fish hunt.
 */
using System.Linq;
using TELLETOR.Audio;
using TELLETOR.Managment;
using TELLETOR.Managment.GameMode;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// One test for each of the game's jobs, played as the example plays it.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartMenuOpensTheHuntOfTheHoveredCharacter()
    {
        Game.Open(0);
        Game.Run("hover OtterButton", "1");
        var menu = Game.Find<LandingPageAnimator>();
        Assert.Equal("OtterButton", Game.Selected);
        // Hovering the otter button runs the otter's animator at speed 1 and holds the owl's at 0,
        // while the overlay's alpha sits part-way, at least 0.01 away from both 0 and 1.
        Assert.Equal((1.0f, 0.0f), (menu.otterAnimator.speed, menu.owlAnimator.speed));
        Assert.InRange(menu.overlay.color.a, 0.01f, 0.99f);
        Game.Run("Submit", "1");
        // Submit on the selected otter button opens scene 2; the second half checks that the owl
        // button opens scene 1.
        Assert.Equal(2, Scenes.current);

        Game.Open(0);
        Game.Run("hover OwlButton", "1", "Submit", "1");
        Assert.Equal(1, Scenes.current);
        // Single also proves that the mouse hunt's settings exist exactly once after the switch.
        Assert.Single(Object.FindObjectsOfType<MouseHunt_SceneSettings>());
    }

    [Fact]
    public void OwlCatchesTheMouseTheOtterStartlesAndFliesBack()
    {
        Game.Open(1);
        var scene = (MouseHunt_SceneSettings)Game.Find<GameController>().sceneSettings;
        Game.Run("45", "Fire1", "20");
        Assert.Equal(1, Scenes.statistics.score);
        // A caught mouse is the one prey object, found by its AnimatorParameter, that is now
        // parented to the owl's transform.
        var mouse = Assert.Single(Game.Prey, p => p.transform.parent == scene.owlTransform);

        Game.Run("60");
        Assert.False(mouse.activeSelf);
        Game.Run("110", "Fire1", "1");
        // Both Fire1 presses are counted: the one that caught the mouse and the one after it was
        // gone.
        Assert.Equal(2, Scenes.statistics.inputPressed);
    }

    [Fact]
    public void OtterCatchesTheFishItIsSteeredOnto()
    {
        Game.Open(2);
        var otter = ((FishHunt_SceneSettings)Game.Find<GameController>().sceneSettings).otterTransform;
        // Steers the otter at the first fish each step by sending the normalized offset's x and y
        // as the Horizontal and Vertical axes; with no fish the direction is zero, and the loop
        // stops at the first point or after 1500 rounds.
        for (int frame = 0; frame < 1500 && Scenes.statistics.score == 0; frame++)
        {
            var fish = Game.Prey.FirstOrDefault();
            var direction = fish ? (fish.transform.position - otter.position).normalized : Vector3.zero;
            Game.Run($"Horizontal {direction.x:0.000}", $"Vertical {direction.y:0.000}", "1");
        }
        Assert.Equal(1, Scenes.statistics.score);

        Game.Run("Horizontal 1", "110");
        Assert.True(Scenes.statistics.inputPressed > 0);
    }

    [Fact]
    public void RoundEndsOnTimeRestartsTheSameModeAndQuits()
    {
        Game.Open(2);
        Game.Run("2990");
        Assert.Equal(GameState.Game, Scenes.statistics.gameState);
        Game.Run("20");
        // The round is still running after 2990 and has ended after 20 more.
        Assert.Equal(GameState.End, Scenes.statistics.gameState);

        Game.Run("20", "Submit", "2");
        Assert.Equal(GameState.Game, Scenes.statistics.gameState);
        // A restart returns to scene 2 with score and currentTime back at zero.
        Assert.Equal((0, 0.0f), (Scenes.statistics.score, Scenes.statistics.currentTime));
        Assert.Equal(2, Scenes.current);

        Game.Run("Cancel", "2", "click QuitButton", "1");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void HudShowsTheRoundAndTheSummaryItsResultAndCredits()
    {
        Game.Open(1);
        Game.Run("45", "Fire1", "20");
        var ui = Game.Find<UIManager>();
        Assert.True(ui.ingamePanel.enabled);
        Assert.Equal("1", ui.scoreText.text);
        // The fill must lie between 0.0200 and about 0.0217.
        Assert.InRange(ui.timeImage.fillAmount, 1.2f / 60.0f, 1.3f / 60.0f);
        Assert.Equal(1.0f, ui.inputInfo.alpha);

        Game.Run("Cancel", "2");
        Assert.Equal((false, true), (ui.ingamePanel.enabled, ui.summaryPanel.enabled));
        Assert.Equal("1", ui.summaryScoreText.text);
        // StartsWith leaves room for any text after the hungry message.
        Assert.StartsWith("Owl is still hungry, try again!", ui.summaryFoodInfoText.text);

        Game.Run("click CreditsButton", "2");
        Assert.Equal((false, true), (ui.summaryPanel.enabled, ui.creditsPanel.enabled));
        Assert.Equal(Application.version, ui.versionNumber.text);
        // Opening the credits moves the selection to BackButton, so the Submit below presses it
        // and returns to the summary.
        Assert.Equal("BackButton", Game.Selected);
        Game.Run("Submit", "2");
        Assert.Equal((true, false), (ui.summaryPanel.enabled, ui.creditsPanel.enabled));
    }

    [Fact]
    public void MusicAndAmbienceLayersLoopOnTheirMixerGroups()
    {
        Game.Open(0);
        // Set before the first command so the layers take their clips from this track; each
        // expected entry is a clip name followed by its mixer group name.
        Game.Find<AudioController>().adaptiveAudioTrack = "Base_Track_02";
        Game.Run("1");
        var sources = Object.FindObjectsOfType<AudioSource>().Where(s => s.GetComponent<AudioController>());
        Assert.All(sources, s => Assert.True(s.isPlaying && s.loop));
        Assert.Equal(
            new[] { "Base_Track_02_Drums Music", "Base_Track_02_Melody Music", "Wind Ambience", "Water Ambience" },
            sources.Select(s => $"{s.clip.name} {s.outputAudioMixerGroup.name}"));
        Assert.Equal("Base_Track_02", AudioMixerSnapshot.active.name);
    }

    [Fact]
    public void OwlAttackSoundPlaysAtTheOwl()
    {
        Game.Open(1);
        Game.Run("5", "Fire1", "1");
        var owl = ((MouseHunt_SceneSettings)Game.Find<GameController>().sceneSettings).owlSFXObject;
        // Single means exactly one clip plays on the owl's sound object.
        Assert.StartsWith("owlAttack", Assert.Single(Game.Playing(owl)));
    }

    [Fact]
    public void EachAnimatedCopyGetsItsOwnOffsetAndSpeed()
    {
        Game.Open(0);
        var menu = Game.Find<LandingPageAnimator>();
        var animators = new[] { menu.otterAnimator, menu.owlAnimator };
        Assert.All(animators, a => Assert.InRange(a.GetFloat("Offset"), 0.0f, 1.0f));
        Assert.All(animators, a => Assert.InRange(a.GetFloat("Speed"), 0.8f, 1.0f));
        // Distinct values show that each animator drew its own random offset and speed.
        Assert.NotEqual(animators[0].GetFloat("Offset"), animators[1].GetFloat("Offset"));
        Assert.NotEqual(animators[0].GetFloat("Speed"), animators[1].GetFloat("Speed"));
    }

    [Fact]
    public void GizmosDrawTheModesShapesInEditModeAndWhilePlaying()
    {
        // With playing false the mouse hunt opens in edit mode, and its gizmos are drawn before
        // any command runs.
        Game.Open(1, playing: false);
        var shapes = Engine.DrawGizmos();
        Assert.Contains("wire sphere (-4.00, 0.00) r 1.00 RGBA(1.00, 1.00, 1.00, 1.00)", shapes);
        Assert.Contains("wire cube (-1.00, -1.00) size (4.00, 4.00) RGBA(1.00, 1.00, 1.00, 1.00)", shapes);
        Assert.Equal(10, shapes.Count(s => s.StartsWith("line")));

        Game.Open(2);
        Game.Run("1");
        shapes = Engine.DrawGizmos();
        Assert.Contains("wire sphere (0.00, 0.00) r 1.50 RGBA(1.00, 1.00, 1.00, 1.00)", shapes);
        Assert.Contains("wire cube (0.00, 0.00) size (10.00, 6.00) RGBA(1.00, 1.00, 1.00, 1.00)", shapes);
        // Ten half-unit cubes are drawn at (0, -20) in the fish hunt.
        Assert.Equal(10, shapes.Count(s => s.StartsWith("wire cube (0.00, -20.00) size (0.50, 0.50)")));
    }
}
