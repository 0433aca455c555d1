// Stand-in for the Unity engine (UnityEngine), which can't be had here: scene objects and their
// components, with only the members that the game's scripts, the other stand-ins, the example and
// the tests call. PlayerLoop runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Scene objects and their components live in PlayerLoop's lists, so that the loop can find,
    /// wake and run them as the host builds the scene.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Clones a GameObject: each component's fields copied, its Awake run at once after the load.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here: a component passed in throws at this cast, and
            // children aren't copied. Unity clones the component's whole object with its children
            // and returns the clone's component.
            GameObject source = (GameObject)original;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.transform.position = source.transform.position;
            clone.transform.rotation = source.transform.rotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (!(component is Transform)) clone.Attach(component.Copy());
            }
            return clone;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return PlayerLoop.scene.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// The first object of the scene with that name; a prefab isn't in the scene.
        /// </summary>
        public static GameObject Find(string name)
        {
            // This matches the whole name only. Unity also takes a path with slashes and skips
            // inactive objects.
            return PlayerLoop.objects.Find(o => o.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null) AddComponent(required.type);
            }
            return Attach((Component)Activator.CreateInstance(type));
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (inScene) PlayerLoop.Added(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    /// <summary>
    /// Position only, no rotation or scale of the parent: a child's position follows its parent's
    /// moves, and setting the parent keeps the world position.
    /// </summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        private Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 kept = position;
                parentTransform = value;
                position = kept;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Resume(routine, this, null);
        }

        public void StartCoroutine(string methodName, object value)
        {
            PlayerLoop.Resume((IEnumerator)PlayerLoop.Message(GetType(), methodName).Invoke(this, new[] { value }), this, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.Stop(this, null);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
