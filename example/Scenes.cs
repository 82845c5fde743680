/*
 * Builds each scene from code and stores one builder per build index in SceneManager.builders.
 * Engine runs a builder when a scene opens or a pending load comes due, after destroying every
 * object of the scene before. Register has to run first: it makes the GameStatistics, mixer and
 * audio database that the builders wire in, so every round gets the same statistics instance. Each
 * builder records its index in current, adds a fresh EventSystem and creates its objects through
 * Create and Add. Both hunts fill their scene and gameplay settings, then end in Round, which adds
 * the UI, the game controller and the audio controller in that order.
 */
using System;
using System.Linq;
using TELLETOR.Audio;
using TELLETOR.Managment;
using TELLETOR.Managment.GameMode;
using TELLETOR.States;
using TELLETOR.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's three scenes in code, as the scene files would hold them: 0 the start menu,
/// 1 mouse hunt, 2 fish hunt.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Build index of the scene last built; each builder sets it first, and Program.Show prints it.
    /// </summary>
    public static int current;
    /// <summary>
    /// One instance for the whole run, handed to the UI and the controller of every round.
    /// </summary>
    public static GameStatistics statistics;
    public static AudioDatabase audioDatabase;

    private static AudioMixer audioMixer;

    /// <summary>
    /// Registers the scene builders and makes the assets that every scene shares.
    /// </summary>
    public static void Register()
    {
        statistics = ScriptableObject.CreateInstance<GameStatistics>();
        audioMixer = new AudioMixer { name = "Mixer" };
        // Made before any builder runs, because Sfx and Music read audioDatabase while a scene is
        // built.
        audioDatabase = CreateAudioDatabase();
        // Keys 0 to 2 are the indices Main accepts and the ones the menu buttons load; any other
        // index has no builder.
        SceneManager.builders[0] = BuildStartMenu;
        SceneManager.builders[1] = BuildMouseHunt;
        SceneManager.builders[2] = BuildFishHunt;
    }

    private static void BuildStartMenu()
    {
        current = 0;
        // Each scene adds its own EventSystem, since loading a scene destroys every object of the
        // one before.
        Create("EventSystem").AddComponent<EventSystem>();
        var landingPage = Add<LandingPageAnimator>("LandingPage");
        landingPage.overlay = Add<Image>("Overlay");
        // The menu animals stand at x -2 and 2 and carry AnimatorOffset, which makes Show print
        // their Offset and Speed parameters.
        landingPage.otterAnimator = Animated("Otter", -2.0f);
        landingPage.owlAnimator = Animated("Owl", 2.0f);
        landingPage.otterButton = Add<Button>("OtterButton");
        landingPage.owlButton = Add<Button>("OwlButton");

        var sceneLoader = Add<SceneLoader>("SceneLoader");
        // The commands are listed owl first, the same order as the buttons array below, so one
        // index i serves both.
        var cues = Sfx(Create("MenuSFX"), 1, SFXCommand.owlQuick, SFXCommand.otterQuick);
        // Index order decides the scene: the owl button, at 0, loads scene 1, mouse hunt; the
        // otter button, at 1, loads scene 2, fish hunt.
        var buttons = new[] { landingPage.owlButton, landingPage.otterButton };
        for (int i = 0; i < buttons.Length; i++)
        {
            // A copy for each pass: the lambdas would otherwise share i and all see 2 after the
            // loop, playing cue 2 and loading scene 3, which has no builder.
            var index = i;
            buttons[i].gameObject.AddComponent<ButtonSelectCheck>().landingPage = landingPage;
            buttons[i].onClick.AddListener(() => cues.PlaySFX(index));
            // LoadScene only records the index; the scene changes at the end of the frame in which
            // the button was clicked.
            buttons[i].onClick.AddListener(() => sceneLoader.LoadScene(index + 1));
        }
        Music();
    }

    private static void BuildMouseHunt()
    {
        current = 1;
        Create("EventSystem").AddComponent<EventSystem>();
        var scene = Add<MouseHunt_SceneSettings>("Meadow");
        // The pool sits at y -20, away from the burrows and paths.
        scene.preyPoolTransform = Create("PreyPool", 0.0f, -20.0f).transform;
        // Coordinates come in x, y pairs: burrows at (-4, 0), (0, 0) and (4, 0).
        scene.preyLocations = Points("Burrow", -4.0f, 0.0f, 0.0f, 0.0f, 4.0f, 0.0f);
        scene.owlTransform = Create("Owl").transform;
        scene.owlSFXObject = Sfx(scene.owlTransform.gameObject, 2);
        // The attack path runs through (-4, -2), (0, -3) and (4, -2) and leaves to (9, 5); the
        // return path then runs from (9, 6) to (-9, 4).
        scene.owlAttackPath = Points("AttackPoint", -4.0f, -2.0f, 0.0f, -3.0f, 4.0f, -2.0f, 9.0f, 5.0f);
        scene.owlReturnPath = Points("ReturnPoint", 9.0f, 6.0f, -9.0f, 4.0f);
        var otter = Create("Otter", -4.0f, 0.0f);
        scene.otterTransform = otter.transform;
        scene.otterSFXObject = Sfx(otter, 2);
        scene.otterSpriteRenderer = otter.AddComponent<SpriteRenderer>();
        scene.otterAnimator = otter.AddComponent<Animator>();

        var settings = ScriptableObject.CreateInstance<MouseHunt_GameplaySettings>();
        Prey(settings, "Mouse", 0.025f, 0.1f, "Owl");
        // Rect takes x, y, width and height, so this box spans -1 to 1 on both axes around the
        // owl's position.
        settings.owlDimension = new Rect(-1.0f, -1.0f, 2.0f, 2.0f);
        settings.owlClawOffset = new Vector3(0.0f, -0.6f, 0.0f);
        settings.otterEffectRadius = 1.0f;
        settings.owlAttackDuration = 1.5f;
        settings.otterSpeed = new MinMaxValue(1.5f, 3.0f);
        Round(GameMode.MouseHunt, scene, settings);
    }

    private static void BuildFishHunt()
    {
        current = 2;
        Create("EventSystem").AddComponent<EventSystem>();
        var scene = Add<FishHunt_SceneSettings>("Pond");
        scene.preyPoolTransform = Create("PreyPool", 0.0f, -20.0f).transform;
        // Six spots in two rows of three: x -3, 0 and 3 at y -1.5 and 1.5.
        scene.preyLocations = Points("Spot", -3.0f, -1.5f, 0.0f, -1.5f, 3.0f, -1.5f, -3.0f, 1.5f, 0.0f, 1.5f, 3.0f, 1.5f);
        // The owl sits at (0, 5) and is also the point its sight looks at.
        scene.owlTransform = Create("Owl", 0.0f, 5.0f).transform;
        scene.owlSightLookatTransform = scene.owlTransform;
        scene.owlSightTransform = Create("OwlSight").transform;
        scene.owlSFXObject = Sfx(scene.owlTransform.gameObject, 2);
        var otter = Create("Otter");
        scene.otterTransform = otter.transform;
        scene.otterSFXObject = Sfx(otter, 2);
        scene.otterSpriteRenderer = otter.AddComponent<SpriteRenderer>();
        scene.otterAnimator = otter.AddComponent<Animator>();

        var settings = ScriptableObject.CreateInstance<FishHunt_GameplaySettings>();
        // Fish count for more than mice: factor 0.2 and 1 food a day for the otter, against 0.025
        // and 0.1 for the owl in mouse hunt.
        Prey(settings, "Fish", 0.2f, 1.0f, "Otter");
        settings.playgroundArea = new Vector2(5.0f, 3.0f);
        settings.preyDuration = 3.0f;
        settings.owlSightRadius = 1.5f;
        settings.owlSpeedDamping = 0.8f;
        settings.otterSpeed = new MinMaxValue(1.5f, 3.0f);
        Round(GameMode.FishHunt, scene, settings);
    }

    /// <summary>
    /// The prey prefab and the summary's numbers; the prefab sits under an inactive holder, so
    /// like an asset it is not part of the running scene.
    /// </summary>
    private static void Prey(BaseGameplaySettings settings, string preyName, float preyToDayFactor, float foodPerDay, string predatorName)
    {
        // A new holder for each call, made inactive before the prey is parented under it, so the
        // prefab is inactive in the hierarchy. Engine sends no Awake, Update or Advance to
        // inactive objects.
        var prefabs = Create("Prefabs");
        prefabs.SetActive(false);
        var prey = Create(preyName);
        prey.transform.parent = prefabs.transform;
        Sfx(prey, 2);
        // AnimatorParameter finds its Animator with GetComponent in Awake, so the Animator has to
        // sit on the same object; Show also treats anything with an AnimatorParameter as prey.
        prey.AddComponent<Animator>();
        prey.AddComponent<AnimatorParameter>();

        settings.preyPrefab = prey;
        settings.preyDimension = new Vector2(0.5f, 0.5f);
        settings.preyToDayFactor = preyToDayFactor;
        settings.foodPerDayPreditor = foodPerDay;
        settings.preditorName = predatorName;
        settings.preyName = preyName;
    }

    /// <summary>
    /// The UI with its three panels, the game controller, and the music.
    /// </summary>
    private static void Round(GameMode gameMode, BaseSceneSettings scene, BaseGameplaySettings settings)
    {
        var ui = Add<UIManager>("UI");
        ui.gameStatistics = statistics;
        ui.gameplaySettings = settings;
        ui.overlay = Add<Image>("Overlay");

        // Each panel is a root Canvas with its own GraphicRaycaster; Show decides what is on
        // screen from Canvas.enabled.
        ui.ingamePanel = Add<Canvas>("IngamePanel");
        ui.ingameRaycaster = ui.ingamePanel.gameObject.AddComponent<GraphicRaycaster>();
        ui.scoreText = Add<TextMeshProUGUI>("ScoreText", ui.ingamePanel);
        ui.timeImage = Add<Image>("TimeBar", ui.ingamePanel);
        ui.inputInfo = Add<CanvasGroup>("InputHint", ui.ingamePanel);

        ui.summaryPanel = Add<Canvas>("SummaryPanel");
        ui.summaryRaycaster = ui.summaryPanel.gameObject.AddComponent<GraphicRaycaster>();
        ui.summaryScoreText = Add<TextMeshProUGUI>("SummaryScoreText", ui.summaryPanel);
        ui.summaryFoodInfoText = Add<TextMeshProUGUI>("SummaryFoodText", ui.summaryPanel);
        ui.summaryButtons = new[]
        {
            UIButton("RestartButton", ui.summaryPanel, ui.Restart),
            UIButton("CreditsButton", ui.summaryPanel, () => ui.ShowCredits(true)),
            UIButton("QuitButton", ui.summaryPanel, ui.Quit),
        };

        ui.creditsPanel = Add<Canvas>("CreditsPanel");
        ui.creditsRaycaster = ui.creditsPanel.gameObject.AddComponent<GraphicRaycaster>();
        ui.versionNumber = Add<TextMeshProUGUI>("VersionText", ui.creditsPanel);
        // The credits panel's only button hides the credits again, the opposite of CreditsButton
        // on the summary.
        ui.creditsButton = UIButton("BackButton", ui.creditsPanel, () => ui.ShowCredits(false));

        // After the UI, so its first frame still sees the state Undefined and holds the summary's
        // focus back for a moment.
        var controller = Add<GameController>("GameController");
        controller.gameMode = gameMode;
        controller.sceneSettings = scene;
        controller.gameplaySettings = settings;
        controller.gameStatistics = statistics;
        Music();
    }

    private static void Music()
    {
        // Each scene gets a new AudioController, wired to the mixer and database that Register
        // made once.
        var audioController = Add<AudioController>("Audio");
        audioController.audioMixer = audioMixer;
        audioController.audioDatabase = audioDatabase;
    }

    private static AudioDatabase CreateAudioDatabase()
    {
        var music = new AudioMixerGroup { name = "Music" };
        var ambience = new AudioMixerGroup { name = "Ambience" };
        var effects = new AudioMixerGroup { name = "SFX" };

        var database = ScriptableObject.CreateInstance<AudioDatabase>();
        // Two music tracks, each with two 8-second layers on the Music group. Each has a snapshot
        // named after the track, which is the name Show prints once that snapshot is transitioned
        // to.
        database.tracks = new[] { "Base_Track_01", "Base_Track_02" }.Select(label =>
        {
            var track = ScriptableObject.CreateInstance<AdaptiveAudioTrack>();
            track.label = label;
            track.clips = new[] { Layer(label + "_Drums", music), Layer(label + "_Melody", music) };
            track.mixerSnapshot = new AudioMixerSnapshot { name = label };
            return track;
        }).ToArray();

        database.ambients = ScriptableObject.CreateInstance<AmbientAudioTrack>();
        database.ambients.label = "Forest";
        database.ambients.clips = new[] { Layer("Wind", ambience), Layer("Water", ambience) };

        database.sfxDatabase = ScriptableObject.CreateInstance<SFXDatabase>();
        // Fills every public SFXTrack field that SFXDatabase declares, found by reflection, so an
        // added field needs no change here. A field named X gets clips X_1 and X_2, half a second
        // each, on the SFX group.
        foreach (var field in typeof(SFXDatabase).GetFields().Where(f => f.FieldType == typeof(SFXTrack)))
            field.SetValue(database.sfxDatabase, new SFXTrack { clips = new[] { Clip(field.Name + "_1", 0.5f), Clip(field.Name + "_2", 0.5f) }, mixerGroup = effects });
        return database;
    }

    private static AudioTrack Layer(string name, AudioMixerGroup mixerGroup)
    {
        return new AudioTrack { clip = Clip(name, 8.0f), mixerGroup = mixerGroup };
    }

    /// <summary>
    /// A blank placeholder clip of that length.
    /// </summary>
    private static AudioClip Clip(string name, float seconds)
    {
        // Mono at 44100 Hz, so the sample count is seconds times 44100: 8 s gives 352800 samples
        // and 0.5 s gives 22050.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    private static SFXObject Sfx(GameObject gameObject, int sourceCount, params SFXCommand[] commands)
    {
        var sfxObject = gameObject.AddComponent<SFXObject>();
        sfxObject.sourceCount = sourceCount;
        sfxObject.sfxDatabase = audioDatabase.sfxDatabase;
        // With no commands given, params makes this an empty array, not null.
        sfxObject.commands = commands;
        return sfxObject;
    }

    private static Animator Animated(string name, float x)
    {
        var animator = Add<Animator>(name);
        animator.transform.position = new Vector3(x, 0.0f, 0.0f);
        animator.gameObject.AddComponent<AnimatorOffset>();
        return animator;
    }

    private static Button UIButton(string name, Component panel, Action onClick)
    {
        var button = Add<Button>(name, panel);
        // Wrapped in a lambda to turn the Action into the listener delegate onClick takes.
        button.onClick.AddListener(() => onClick());
        return button;
    }

    private static Transform[] Points(string name, params float[] coordinates)
    {
        // Each pair of numbers becomes one point, named from 1, as Burrow1 to Burrow3; an odd last
        // number is dropped by the integer division.
        return Enumerable.Range(0, coordinates.Length / 2)
            .Select(i => Create(name + (i + 1), coordinates[2 * i], coordinates[2 * i + 1]).transform)
            .ToArray();
    }

    private static T Add<T>(string name, Component parent = null) where T : Component, new()
    {
        var gameObject = Create(name);
        // Without a parent the object goes to the scene root.
        gameObject.transform.parent = parent ? parent.transform : null;
        return gameObject.AddComponent<T>();
    }

    private static GameObject Create(string name, float x = 0.0f, float y = 0.0f)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0.0f);
        return gameObject;
    }
}
