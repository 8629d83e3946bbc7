// Stand-in for Unity's UnityEngine: Object, GameObject, Component and Transform as plain objects,
// the scene a list of them. No rendering, physics or frames; Destroy acts at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>A deep copy of a GameObject, components and children, that is in the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be cloned here, while Unity's Instantiate also clones
            // components and other objects.
            GameObject source = original as GameObject;
            if (source == null)
                throw new ArgumentException("The object to instantiate is null or not a GameObject");
            GameObject copy = GameObject.Copy(source);
            copy.name = source.name + "(Clone)";
            return copy as T;
        }

        /// <summary>Runs OnDestroy of the object's MonoBehaviours, then takes it out of its parent and the scene.</summary>
        public static void Destroy(Object obj)
        {
            GameObject target = obj as GameObject;
            // Non-GameObjects and objects already out of the scene are ignored, and removal is
            // immediate. Unity also destroys components and delays destruction until after the
            // current Update loop.
            if (target == null || !GameObject.scene.Contains(target))
                return;
            foreach (GameObject each in target.Hierarchy().ToList())
                each.SendMessage("OnDestroy");
            foreach (GameObject each in target.Hierarchy().ToList())
                GameObject.scene.Remove(each);
            target.transform.parent = null;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag is set; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable are not called here, unlike in Unity.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Hierarchy().Where(each => includeInactive || each.activeInHierarchy)
                .SelectMany(each => each.components.OfType<T>()).ToArray();
        }

        /// <summary>The first active object in the scene with that name; assets are not in the scene.</summary>
        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(each => each.name == name && each.activeInHierarchy);
        }

        /// <summary>Calls the method of that name, private too, on each MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                method?.Invoke(behaviour, null);
            }
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            for (int i = 0; i < transform.childCount; i++)
                foreach (GameObject each in transform.GetChild(i).gameObject.Hierarchy())
                    yield return each;
        }

        internal static GameObject Copy(GameObject source)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
                copy.components.Add(component.CopyTo(copy));
            for (int i = 0; i < source.transform.childCount; i++)
                Copy(source.transform.GetChild(i).gameObject).transform.parent = copy.transform;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform
        {
            get { return gameObject.transform; }
        }
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    /// <summary>Positions add up along the parents; rotation and scale do not move children here.</summary>
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        internal Transform(GameObject owner)
        {
            gameObject = owner;
        }

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount
        {
            get { return children.Count; }
        }
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // The local position is kept, so the world position moves; Unity's parent setter
                // instead adjusts the local values to keep the world position.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform value)
        {
            parent = value;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }
}
