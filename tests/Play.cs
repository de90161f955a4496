using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene and the stand-in's objects are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scene with its own commands.
/// </summary>
static class Play
{
    public static Scene Start(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        var scene = new Scene();
        scene.Do("wait 1");
        return scene;
    }

    // Year 0 through the animator until the player gives gifts, with time for guests and gifts to arrive.
    public static Scene Giving()
    {
        Scene scene = Start();
        foreach (string command in new[] { "enter StartOfYear", "enter Itinerary", "enter NextGuests", "wait 6", "enter ReceivingGifts", "wait 6", "enter GivingGifts" })
        {
            scene.Do(command);
        }
        return scene;
    }

    public static Person[] Guests(Scene scene) => scene.rack.GetComponentsInChildren<Person>();

    public static Gift PileGift(Scene scene, int slot) => scene.pile.giftDefaultPositions[slot].GetChild(0).GetComponent<Gift>();

    public static string At(Vector3 p) => FormattableString.Invariant($"{p.x} {p.y}");

    public static void Drag(Scene scene, Component from, Component to)
    {
        scene.Do("press " + At(from.transform.position));
        scene.Do("move " + At(to.transform.position));
        scene.Do("release");
    }

    public static StringWriter Capture()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    public static Transform Child(GameObject parent, string name) => parent.transform.Cast<Transform>().First(t => t.name == name);

    public static T[] All<T>() where T : class => UnityEngine.Object.FindObjectsOfType<T>();

}
