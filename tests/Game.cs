using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens a scene as the example builds it and plays it with the commands a player types.
/// </summary>
static class Game
{
    public static void Open(int scene, bool playing = true, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Engine.Open(scene, playing);
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    /// <summary>
    /// Runs the commands and returns what they printed.
    /// </summary>
    public static string Output(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>().Single();
    }

    public static GameObject[] Prey => Object.FindObjectsOfType<AnimatorParameter>().Select(p => p.gameObject).ToArray();

    public static string Selected => EventSystem.current.currentSelectedGameObject?.name;

    /// <summary>
    /// The clips that the object's audio sources play.
    /// </summary>
    public static string[] Playing(Component owner)
    {
        return Object.FindObjectsOfType<AudioSource>()
            .Where(s => s.gameObject == owner.gameObject && s.isPlaying)
            .Select(s => s.clip.name)
            .ToArray();
    }
}
