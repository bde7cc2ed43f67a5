// Stand-in for Unity's player loop: one call runs a frame, giving each live behaviour its Update.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Frame
    {
        private static readonly Dictionary<(System.Type, string), MethodInfo> Methods = new Dictionary<(System.Type, string), MethodInfo>();
        private static float lastFrame;

        /// <summary>
        /// Skips disabled behaviours and inactive objects, as Unity does. Objects made or destroyed
        /// during the frame are taken as they stood at its start.
        /// </summary>
        public static void Run()
        {
            float now = Time.realtimeSinceStartup;
            Time.unscaledDeltaTime = now - lastFrame;
            lastFrame = now;
            foreach (GameObject gameObject in GameObject.All.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }

                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is Behaviour behaviour && behaviour.enabled && !behaviour.destroyed)
                    {
                        Send(behaviour, "Update");
                    }
                }
            }
        }

        /// <summary>Calls a message method such as Awake or Update, whatever its access, if the class has one.</summary>
        internal static void Send(Component component, string message)
        {
            System.Type type = component.GetType();
            if (!Methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (System.Type current = type; current != null && method == null; current = current.BaseType)
                {
                    method = current.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                }

                Methods[(type, message)] = method;
            }

            method?.Invoke(component, null);
        }
    }
}
