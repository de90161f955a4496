// The start: builds the scene, runs a frame, then reads one command a line and prints what the screen
// shows after each. An optional argument seeds Random.
using System;

if (args.Length > 0)
{
    UnityEngine.Random.InitState(int.Parse(args[0]));
}

var scene = new Scene();
Console.Write(scene.Do("wait 1"));
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine("> " + line);
    try
    {
        Console.Write(scene.Do(line));
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine(Scene.Usage);
    }
}
