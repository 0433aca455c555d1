// Stand-in for the Unity engine's player loop, which the engine runs but doesn't publish: for the
// host (the example and the tests) alone. It loads a scene that the host builds in code, runs its
// frames on a virtual clock, and hands taps and key presses to the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        // The scene's components, in the order in which they were added.
        internal static readonly List<Component> scene = new List<Component>();
        private static readonly HashSet<Component> awoken = new HashSet<Component>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool loaded;
        private static int frame;

        private class Routine
        {
            public IEnumerator body;
            public MonoBehaviour owner;
            public string method;
            public double resumeAt;
            public int frame;
        }

        /// <summary>
        /// Clears the previous scene, builds the new one, then runs Awake of every component
        /// before any Start, each phase in the order in which the components were added.
        /// </summary>
        public static void Load(Action build)
        {
            objects.Clear();
            scene.Clear();
            awoken.Clear();
            started.Clear();
            routines.Clear();
            loaded = false;
            frame = 0;
            Time.Reset();
            Input.pressed.Clear();
            build();
            loaded = true;
            for (int i = 0; i < scene.Count; i++) Awake(scene[i]);
            for (int i = 0; i < scene.Count; i++) StartOnce(scene[i]);
        }

        /// <summary>
        /// Takes the object out of the scene: an asset that Find, the life cycle and the screen
        /// don't see, and whose clones are in the scene.
        /// </summary>
        public static GameObject Prefab(GameObject asset)
        {
            objects.Remove(asset);
            scene.RemoveAll(c => c.gameObject == asset);
            asset.inScene = false;
            return asset;
        }

        public static void Frame()
        {
            frame++;
            Time.Advance(FrameTime);
            for (int i = 0; i < scene.Count; i++) StartOnce(scene[i]);
            Send("FixedUpdate");
            Send("Update");
            List<Routine> due = routines.FindAll(r => r.resumeAt >= 0 ? r.resumeAt <= Time.gameTime : r.frame < frame);
            routines.RemoveAll(due.Contains);
            foreach (Routine routine in due) Resume(routine.body, routine.owner, routine.method);
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) source.Advance(FrameTime);
            Input.pressed.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        /// <summary>
        /// Taps the object of that name; false where the scene has none.
        /// </summary>
        public static bool Tap(string name)
        {
            GameObject tapped = GameObject.Find(name);
            if (tapped == null) return false;
            foreach (Component component in tapped.components.ToArray()) Call(component, "OnMouseDown");
            return true;
        }

        /// <summary>
        /// The key, or the "Jump" button, is down during the next frame.
        /// </summary>
        public static void Press(object keyOrButton)
        {
            Input.pressed.Add(keyOrButton);
        }

        internal static void Added(Component component)
        {
            scene.Add(component);
            if (loaded) Awake(component);
        }

        internal static void Resume(IEnumerator body, MonoBehaviour owner, string method)
        {
            if (!body.MoveNext()) return;
            WaitForSeconds wait = body.Current as WaitForSeconds;
            routines.Add(new Routine { body = body, owner = owner, method = method, resumeAt = wait == null ? -1 : Time.gameTime + wait.seconds, frame = frame });
        }

        /// <summary>
        /// Drops the owner's waiting coroutines: those started by that method name, or all of them.
        /// </summary>
        internal static void Stop(MonoBehaviour owner, string method)
        {
            routines.RemoveAll(r => r.owner == owner && (method == null || r.method == method));
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            // Private methods declared in a base class count too, as in the engine.
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name);
            }
            return messages[(type, name)] = found;
        }

        private static void Awake(Component component)
        {
            if (!awoken.Add(component)) return;
            AudioSource source = component as AudioSource;
            if (source != null && source.playOnAwake) source.Play();
            Call(component, "Awake");
        }

        private static void StartOnce(Component component)
        {
            if (Enabled(component) && started.Add(component)) Call(component, "Start");
        }

        private static void Send(string message)
        {
            foreach (Component component in scene.ToArray())
            {
                if (Enabled(component)) Call(component, message);
            }
        }

        private static bool Enabled(Component component)
        {
            return component is MonoBehaviour && ((MonoBehaviour)component).enabled;
        }

        private static void Call(Component component, string message)
        {
            if (!(component is MonoBehaviour)) return;
            MethodInfo method = Message(component.GetType(), message);
            if (method != null && method.GetParameters().Length == 0) method.Invoke(component, null);
        }
    }
}
