// Stand-in for the Unity engine: Debug, the sound (a clip played is printed), the attributes the scripts
// carry, and the namespaces they name.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        // The sound device's stand-in.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Console.WriteLine("sound: " + clip.name + " at " + position);
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

// Named by the scripts' usings, which take nothing from them.
namespace UnityEngine.Rendering
{
    internal static class Namespace
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class Namespace
    {
    }
}
