// Stand-in for the Unity engine: the host's side, which the editor and the player do in Unity. It keeps
// prefabs out of the scene, empties the scene, and runs a frame with its callbacks and mouse messages.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static Collider2D hover;
        static GameObject pressed;
        static bool wasHeld;

        public static void Reset()
        {
            GameObject.scene.Clear();
            Shader.all.Clear();
            Input.mouseButton = false;
            hover = null;
            pressed = null;
            wasHeld = false;
        }

        public static GameObject Prefab(GameObject root)
        {
            root.prefab = true;
            return root;
        }

        /// <summary>
        /// Awake and Start for behaviours that have not had them, the mouse messages, Update, the animators'
        /// step, LateUpdate; a behaviour made during the frame waits for the next one. An exception in a callback is printed and the frame goes on.
        /// </summary>
        public static void Frame()
        {
            Input.mouseDown = Input.mouseButton && !wasHeld;
            Input.mouseUp = !Input.mouseButton && wasHeld;
            wasHeld = Input.mouseButton;

            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            MouseMessages();
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
            {
                Send(b, "Update");
            }
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                Guard(animator.Step, "Animator");
            }
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
            {
                Send(b, "LateUpdate");
            }
            Input.keysDown.Clear();
            Input.keysHeld.Clear();
        }

        static void MouseMessages()
        {
            Collider2D hit = Physics2D.OverlapCircle(Input.mousePosition, 0f, ~0);
            if (hit != hover)
            {
                hover = hit;
                if (hit)
                {
                    SendAll(hit.gameObject, "OnMouseEnter");
                }
            }

            if (Input.mouseDown)
            {
                pressed = hit ? hit.gameObject : null;
                SendAll(pressed, "OnMouseDown");
            }
            else if (Input.mouseButton)
            {
                SendAll(pressed, "OnMouseDrag");
            }
            else if (Input.mouseUp)
            {
                SendAll(pressed, "OnMouseUp");
                pressed = null;
            }
        }

        static void SendAll(GameObject target, string message)
        {
            if (target)
            {
                foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray())
                {
                    Send(b, message);
                }
            }
        }

        // Finds the method by name, whatever its access, as Unity does.
        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            if (method != null && b && b.gameObject.activeInHierarchy)
            {
                Guard(() => method.Invoke(b, null), b.GetType().Name + "." + message);
            }
        }

        static void Guard(Action callback, string where)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message + " (in " + where + ")");
            }
        }
    }
}
