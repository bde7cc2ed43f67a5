// Stand-in for UnityEngine.GameObject: a named object in the scene that holds components and a
// Transform.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        /// <summary>Every GameObject not destroyed, for the frame and the physics queries.</summary>
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            All.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return All.FirstOrDefault(gameObject => gameObject.name == name && gameObject.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
            // components.
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Awake runs as the component is added, as in Unity.</summary>
        public Component AddComponent(System.Type type)
        {
            Component component = Attach((Component)System.Activator.CreateInstance(type, true));
            Frame.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            // Inactive objects are searched too, while Unity's GetComponentInParent skips them
            // unless includeInactive is passed.
            for (Transform current = transform; current != null; current = current.parent)
            {
                T found = current.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive) where T : Component
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive) where T : Component
        {
            if (!includeInactive && !active)
            {
                return;
            }

            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }

            foreach (Component component in components)
            {
                component.destroyed = true;
            }

            transform.parent = null;
            All.Remove(this);
        }

        internal GameObject Clone()
        {
            var copy = new GameObject(name) { layer = layer, active = active };
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components.Where(component => !(component is Transform)))
            {
                copy.Attach(component.Copy());
            }

            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone().transform.parent = copy.transform;
            }

            return copy;
        }
    }
}
