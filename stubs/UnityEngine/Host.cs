// Stand-in for the Unity player's host side (the engine is not available here): it registers and
// loads scenes, runs frames in Unity's order, presses keys and delivers UnitySendMessage.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invoke
        {
            internal MonoBehaviour m_Owner;
            internal string m_strMethod;
            internal float m_fTime;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void SendMessageCallback(string strObject, string strMethod, string strMessage);

        [DllImport("__Internal")]
        private static extern void UnitySetSendMessage(SendMessageCallback callback);

        internal static List<GameObject> m_Roots = new List<GameObject>();
        internal static List<Object> m_Destroy = new List<Object>();
        internal static List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal static List<Invoke> m_Invokes = new List<Invoke>();
        internal static HashSet<KeyCode> m_Keys = new HashSet<KeyCode>();
        private static ConcurrentQueue<string[]> m_Messages = new ConcurrentQueue<string[]>();
        private static Dictionary<string, Action> m_Scenes = new Dictionary<string, Action>();
        private static SendMessageCallback m_Callback = UnitySendMessage;
        private static string m_strPending;
        private static bool m_bLoading;
        private static int m_iFrame;

        public static string LoadedScene { get; private set; }

        static Host()
        {
            try
            {
                UnitySetSendMessage(m_Callback);
            }
            catch (DllNotFoundException)
            {
            }
        }

        public static void RegisterScene(string strName, Action build)
        {
            m_Scenes[strName] = build;
        }

        // A built scene's objects are woken once the whole scene exists.
        public static void Load(string strName)
        {
            foreach (GameObject go in m_Roots.ToArray())
            {
                Kill(go);
            }
            LoadedScene = strName;
            if (!m_Scenes.ContainsKey(strName))
            {
                Console.WriteLine("Scene " + strName + " is not part of this source.");
                return;
            }
            m_bLoading = true;
            m_Scenes[strName]();
            m_bLoading = false;
            Scene().ForEach(go => go.m_Components.ForEach(Awake));
        }
        internal static void LoadAsync(string strName)
        {
            m_strPending = strName;
        }

        // Takes a built object out of the scene, to be kept as a prefab.
        public static GameObject Prefab(GameObject go)
        {
            m_Roots.Remove(go);
            return go;
        }

        public static void PressKey(KeyCode key)
        {
            m_Keys.Add(key);
        }

        // Queued to the next frame, as Unity does.
        public static void UnitySendMessage(string strObject, string strMethod, string strMessage)
        {
            m_Messages.Enqueue(new string[] { strObject, strMethod, strMessage });
        }

        // One frame of 1/30 s: pending Start, Update, coroutines, Invoke timers, removals.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            m_iFrame++;
            while (m_Messages.TryDequeue(out string[] msg))
            {
                GameObject go = GameObject.Find(msg[0]);
                if (go)
                {
                    go.SendMessage(msg[1], msg[2]);
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb && mb.m_bAwoken && !mb.m_bStarted && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.m_bStarted = true;
                    Call(mb, "Start", null);
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb && mb.m_bStarted && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "Update", null);
                }
            }
            // LateUpdate and FixedUpdate are never called here, unlike Unity, which runs
            // LateUpdate after all Updates each frame.
            m_Keys.Clear();
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.m_bDone = true;
                }
                if (co.m_iFrame != m_iFrame)
                {
                    Step(co);
                }
            }
            m_Coroutines.RemoveAll(co => co.m_bDone);
            foreach (Invoke i in m_Invokes.ToArray())
            {
                if (!i.m_Owner || i.m_fTime <= Time.time)
                {
                    m_Invokes.Remove(i);
                    if (i.m_Owner)
                    {
                        Call(i.m_Owner, i.m_strMethod, null);
                    }
                }
            }
            for (int i = 0; i < m_Destroy.Count; i++)
            {
                Kill(m_Destroy[i]);
            }
            m_Destroy.Clear();
            if (m_strPending != null)
            {
                string strName = m_strPending;
                m_strPending = null;
                Load(strName);
            }
        }

        // Quitting the player: PlayerPrefs are saved and everything of this run is dropped.
        public static void Quit()
        {
            // OnApplicationQuit is not sent here, whereas Unity sends it to the behaviours before
            // the scene is torn down.
            PlayerPrefs.Save();
            PlayerPrefs.m_Prefs = null;
            foreach (GameObject go in m_Roots.ToArray())
            {
                Kill(go);
            }
            m_Coroutines.Clear();
            m_Invokes.Clear();
            m_Destroy.Clear();
            m_Keys.Clear();
            m_Messages.Clear();
            m_strPending = null;
        }

        // The active objects of the loaded scene, parents before children.
        public static List<GameObject> Scene()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in m_Roots.ToArray())
            {
                list.AddRange(Tree(go).Where(o => o.activeInHierarchy));
            }
            return list;
        }
        internal static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            foreach (Transform t in go.transform.m_Children)
            {
                list.AddRange(Tree(t.gameObject));
            }
            return list;
        }
        private static List<MonoBehaviour> Behaviours()
        {
            return Scene().SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Awake(Component c)
        {
            if (c.m_bAwoken || m_bLoading || !c.gameObject.activeInHierarchy || !InScene(c.gameObject))
            {
                return;
            }
            c.m_bAwoken = true;
            Call(c, "Awake", null);
        }
        private static bool InScene(GameObject go)
        {
            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
            }
            return m_Roots.Contains(go);
        }

        // A returned IEnumerator is started as a coroutine; an exception is logged, as Unity does.
        internal static void Call(Component c, string strMethod, object oValue)
        {
            MethodInfo mi = null;
            for (Type t = c.GetType(); mi == null && t != typeof(Component); t = t.BaseType)
            {
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == strMethod && m.GetParameters().Length <= 1);
            }
            if (mi == null)
            {
                return;
            }
            try
            {
                object r = mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new object[] { oValue });
                if (r is IEnumerator routine && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Step(Coroutine co)
        {
            if (co.m_bDone || (co.m_Wait != null && !co.m_Wait.m_bDone))
            {
                return;
            }
            co.m_iFrame = m_iFrame;
            try
            {
                co.m_bDone = !co.m_Routine.MoveNext();
                co.m_Wait = co.m_bDone ? null : co.m_Routine.Current as Coroutine;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                co.m_bDone = true;
            }
        }

        // Unity's Instantiate: the tree, its components' public fields, and references inside the
        // tree pointed at the copies.
        internal static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Clone(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.GetValue(c) is Object o && map.ContainsKey(o))
                    {
                        f.SetValue(c, map[o]);
                    }
                }
            }
            Tree(clone).ForEach(go => go.m_Components.ToList().ForEach(Awake));
            return clone;
        }
        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name);
            go.m_bActive = original.m_bActive;
            // Only local position and scale are copied, where Unity's Instantiate copies the whole
            // Transform, rotation included.
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.m_Components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                // Only public instance fields are copied, each value as is, so an array or list
                // field is shared with the original; Unity's Instantiate also copies private
                // fields marked SerializeField and gives the copy its own arrays and lists.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    f.SetValue(copy, f.GetValue(c));
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).m_bEnabled = b.m_bEnabled;
                }
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform t in original.transform.m_Children)
            {
                Clone(t.gameObject, go.transform, map);
            }
            return go;
        }

        private static void Kill(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject go)
            {
                List<GameObject> tree = Tree(go);
                foreach (GameObject g in tree.Where(g => g.activeInHierarchy))
                {
                    g.m_Components.ForEach(c => Disable(c));
                }
                // Destroyed behaviours get OnDisable but never OnDestroy in this stub, unlike
                // Unity, which calls OnDestroy on each awoken MonoBehaviour.
                tree.ForEach(g => g.m_Components.ForEach(c => c.m_bDestroyed = true));
                tree.ForEach(g => g.m_bDestroyed = true);
                go.transform.parent?.m_Children.Remove(go.transform);
                m_Roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Disable(c);
                }
                c.gameObject.m_Components.Remove(c);
            }
            o.m_bDestroyed = true;
        }
        private static void Disable(Component c)
        {
            if (c is Behaviour b && b.enabled && c.m_bAwoken)
            {
                Call(c, "OnDisable", null);
            }
        }
    }
}
