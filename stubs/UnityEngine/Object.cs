// Stand-in for UnityEngine.Object, the base of everything the engine owns. As in Unity, a destroyed
// object compares equal to null.
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object first, Object second)
        {
            bool firstGone = ReferenceEquals(first, null) || first.destroyed;
            bool secondGone = ReferenceEquals(second, null) || second.destroyed;
            return firstGone || secondGone ? firstGone && secondGone : ReferenceEquals(first, second);
        }

        public static bool operator !=(Object first, Object second)
        {
            return !(first == second);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destroys at once rather than at the end of the frame. A GameObject takes its components
        /// and children with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.DestroyTree();
            }
            else if (obj is Component component && component.gameObject != null)
            {
                component.gameObject.components.Remove(component);
            }

            if (!ReferenceEquals(obj, null))
            {
                obj.destroyed = true;
            }
        }

        /// <summary>No scene is ever unloaded here, so every object already lives on.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Clones a GameObject with its components and children, as a prefab is cloned, and names
        /// the clone as Unity does.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Clone();
            copy.name += "(Clone)";
            return copy;
        }
    }
}
