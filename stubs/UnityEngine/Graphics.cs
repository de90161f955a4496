// Stand-in for the Unity engine: what the scripts draw with. Nothing is rendered: a Sprite is a blank
// placeholder with a name and a size, and a Material keeps the values set on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;

        // One material for each renderer, made when first asked for.
        public Material material => _material ?? (_material = new Material(null));

        /// <summary>
        /// Unlike Unity, which gives the renderer's world-space extent, this stub gives a zero-size
        /// box at the transform's position; the sprite override takes the sprite's size alone,
        /// ignoring scale.
        /// </summary>
        public virtual Bounds bounds => new Bounds { center = transform.position };
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;

        public override Bounds bounds => new Bounds { center = transform.position, size = sprite ? sprite.size : new Vector3() };
    }

    public class Sprite : Object
    {
        public Vector3 size;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            size = new Vector3(width, height, 0f);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Camera : Component
    {
        // The camera tagged MainCamera.
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // Screen and world points map 1:1 in x and y; the screen's z is the depth from the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x, position.y, position.z - transform.position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x, position.y, position.z + transform.position.z);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            return floats.TryGetValue(nameID, out float value) ? value : 0f;
        }
    }

    public class Shader : Object
    {
        // The shaders the scene holds.
        internal static readonly List<Shader> all = new List<Shader>();
        static readonly List<string> properties = new List<string>();

        // Host side: a shader that the scene holds.
        public Shader(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public static Shader Find(string name)
        {
            return all.FirstOrDefault(s => s && s.name == name);
        }

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name))
            {
                properties.Add(name);
            }
            return properties.IndexOf(name);
        }
    }

    public class RenderTexture : Object
    {
    }

    public enum HideFlags
    {
        None,
        DontSave
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public static bool operator ==(Color x, Color y)
        {
            // Compares channels exactly, whereas Unity treats colours within a tiny tolerance as
            // equal.
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Color color && this == color;
        }

        public override int GetHashCode()
        {
            return (r, g, b, a).GetHashCode();
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return Hex(color.r) + Hex(color.g) + Hex(color.b);
        }

        static string Hex(float channel)
        {
            return ((int) Math.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");
        }
    }
}
