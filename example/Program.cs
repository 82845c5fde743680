/*
 * Reads commands from standard input, one per line, and plays the scene that Scenes builds. A
 * number advances that many frames of frameTime seconds, and axis and button names set Input.
 * Hover and click move the pointer onto a named object, show prints a text snapshot of the scene,
 * and gizmos prints the shapes drawn. Main must call Scenes.Register before Engine.Open, because
 * Open runs the builder registered for the chosen index. The loop ends at the end of the input or
 * once Application.hasQuit turns true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TELLETOR.Managment;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

/// <summary>
/// The host: opens a scene and plays it from commands typed one a line, printing what the screen
/// shows on request.
/// </summary>
public static class Program
{
    /// <summary>
    /// The fixed time step of one frame, in seconds.
    /// </summary>
    public const float frameTime = 0.02f;

    public static void Main(string[] args)
    {
        // Set before any scene is built, so behaviours that read Application.version in Awake or
        // later see this value.
        Application.version = "1.0.0";
        Scenes.Register();
        // The first argument that parses as an integer is the scene index, and 0 when none does;
        // for example "--edit 2" opens fish hunt. An index with no registered builder makes the
        // dictionary lookup in Engine.Load throw.
        var scene = args.Where(a => int.TryParse(a, out _)).Select(int.Parse).FirstOrDefault();
        // With --edit, isPlaying is false: Engine sends no Awake and Frame returns at once, so
        // only show and gizmos give output.
        Engine.Open(scene, !args.Contains("--edit"));

        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>
    /// Carries out one typed command.
    /// </summary>
    public static void Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;

        // A leading number is a frame count: "50" runs 50 frames, one second at 0.02 s each, and
        // zero or a negative count runs none. An axis value after Horizontal or Vertical is parsed
        // with the invariant culture, so it is written with a dot.
        if (int.TryParse(words[0], out var frames))
        {
            // Checked before each frame, so the run stops as soon as something calls
            // Application.Quit.
            for (int i = 0; i < frames && !Application.hasQuit; i++)
                Engine.Frame(frameTime);
        }
        else if ((words[0] == "Horizontal" || words[0] == "Vertical") && words.Length == 2)
            Input.SetAxis(words[0], float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "Fire1" || words[0] == "Cancel" || words[0] == "Submit")
            Input.Press(words[0]);
        else if (words[0] == "hover" || words[0] == "click")
            EventSystem.current.MovePointer(words.Length > 1 ? GameObject.Find(words[1]) : null, words[0] == "click");
        else if (words[0] == "show")
            Console.Write(Show());
        else if (words[0] == "gizmos")
            Engine.DrawGizmos().ForEach(Console.WriteLine);
        else
            Console.WriteLine($"unknown command: {command}");
    }

    /// <summary>
    /// What the screen shows: scene, state, panels, selection, animators, positions and sounds.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        screen.AppendLine($"scene {Scenes.current}, state {Scenes.statistics.gameState}");
        foreach (var landingPage in Object.FindObjectsOfType<LandingPageAnimator>())
            screen.AppendLine($"overlay alpha {landingPage.overlay.color.a:0.00}");
        foreach (var ui in Object.FindObjectsOfType<UIManager>())
        {
            screen.AppendLine($"overlay alpha {ui.overlay.color.a:0.00}");
            if (ui.ingamePanel.enabled)
                screen.AppendLine($"in-game panel: score {ui.scoreText.text}, time bar {ui.timeImage.fillAmount:0.00}, input hint alpha {ui.inputInfo.alpha:0.00}");
            // Carriage returns are stripped so the food text prints with plain line breaks.
            if (ui.summaryPanel.enabled)
                screen.AppendLine($"summary panel: score {ui.summaryScoreText.text}\n{ui.summaryFoodInfoText.text.Replace("\r", "")}");
            if (ui.creditsPanel.enabled)
                screen.AppendLine($"credits panel: version {ui.versionNumber.text}");
        }

        var selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
        screen.AppendLine($"selected: {(selected ? selected.name : "none")}");
        // Animators whose object has an AnimatorParameter are prey, listed by position further
        // down. Offset and Speed print only where an AnimatorOffset sits, as on the start menu's
        // otter and owl.
        foreach (var animator in Object.FindObjectsOfType<Animator>().Where(a => !a.GetComponent<AnimatorParameter>()))
            screen.AppendLine($"animator {animator.name}: speed {animator.speed:0.00}" +
                (animator.GetComponent<AnimatorOffset>() ? $", Offset {animator.GetFloat("Offset"):0.00}, Speed {animator.GetFloat("Speed"):0.00}" : ""));

        foreach (var scene in Object.FindObjectsOfType<MouseHunt_SceneSettings>())
            screen.AppendLine($"otter {scene.otterTransform.position}, owl {scene.owlTransform.position}");
        foreach (var scene in Object.FindObjectsOfType<FishHunt_SceneSettings>())
            screen.AppendLine($"otter {scene.otterTransform.position}, owl sight {scene.owlSightTransform.position}");
        foreach (var prey in Object.FindObjectsOfType<AnimatorParameter>())
            screen.AppendLine($"{prey.name} {prey.transform.position}");

        // Only sources playing at this moment are listed; a source without a mixer group prints an
        // empty group name.
        foreach (var source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
            screen.AppendLine($"{source.name} plays {source.clip.name} on {source.outputAudioMixerGroup?.name}{(source.loop ? ", looping" : "")}");
        screen.AppendLine($"snapshot: {(AudioMixerSnapshot.active ? AudioMixerSnapshot.active.name : "none")}");
        return screen.ToString();
    }
}
