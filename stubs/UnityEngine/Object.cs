// Stand-in for Unity's object model (the engine is not available here): Object, GameObject,
// Component, Behaviour, MonoBehaviour and Transform, with only the members that src/ and the other
// stand-ins call. The frame loop that drives them is Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_bDestroyed = false;

        public string name { get; set; }

        // Unity's rule: a destroyed object equals null and tests false.
        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_bDestroyed;
        }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }
        public override bool Equals(object o)
        {
            // Only the same reference is equal here, so a destroyed object does not Equals null.
            // This is unlike Unity, whose Equals follows the == rule above.
            return ReferenceEquals(this, o);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Destroyed at the end of the frame, as Unity does.
        public static void Destroy(Object o)
        {
            if (o)
            {
                Host.m_Destroy.Add(o);
            }
        }
        public static void DestroyObject(Object o)
        {
            Destroy(o);
        }
        public static Object Instantiate(Object o)
        {
            // Only a GameObject can be cloned in this stub, and a component throws
            // InvalidCastException. This is unlike Unity, which clones the component's GameObject
            // and returns the copy of that component.
            return Host.Instantiate((GameObject)o);
        }
        public static Object FindObjectOfType(Type t)
        {
            foreach (GameObject go in Host.Scene())
            {
                foreach (Component c in go.m_Components)
                {
                    if (t.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool m_bAwoken = false;
        internal bool m_bStarted = false;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
        // The active ones, this object's first.
        public T[] GetComponentsInChildren<T>()
        {
            return Host.Tree(gameObject).Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.OfType<T>()).ToArray();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;

        public bool enabled
        {
            get { return m_bEnabled; }
            // Turning a behaviour back on calls nothing in this stub, unlike Unity, which calls
            // OnEnable when it becomes enabled on an active object.
            set
            {
                if (m_bEnabled && !value && m_bAwoken && gameObject.activeInHierarchy)
                {
                    Host.Call(this, "OnDisable", null);
                }
                m_bEnabled = value;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal Coroutine m_Wait;
        internal bool m_bDone;
        internal int m_iFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine to its first yield at once, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = this, m_Routine = routine };
            Host.Step(co);
            if (!co.m_bDone)
            {
                Host.m_Coroutines.Add(co);
            }
            return co;
        }
        public void StopAllCoroutines()
        {
            Host.m_Coroutines.ForEach(co => co.m_bDone |= co.m_Owner == this);
        }
        public void Invoke(string strMethod, float fDelay)
        {
            Host.m_Invokes.Add(new Host.Invoke { m_Owner = this, m_strMethod = strMethod, m_fTime = Time.time + fDelay });
        }
        public void CancelInvoke(string strMethod)
        {
            Host.m_Invokes.RemoveAll(i => i.m_Owner == this && i.m_strMethod == strMethod);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> m_Children = new List<Transform>();
        private Transform m_Parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (ReferenceEquals(m_Parent, null))
                {
                    Host.m_Roots.Remove(gameObject);
                }
                else
                {
                    m_Parent.m_Children.Remove(this);
                }
                m_Parent = value;
                if (ReferenceEquals(value, null))
                {
                    Host.m_Roots.Add(gameObject);
                }
                else
                {
                    value.m_Children.Add(this);
                }
            }
        }

        // The children, as Unity's Transform enumerates them.
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_bActive = true;

        // A new object is a root of the loaded scene; Host.Prefab takes one out of it.
        public GameObject(string strName)
        {
            name = strName;
            Host.m_Roots.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }
        public bool activeInHierarchy
        {
            get { return m_bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // "/A/B" starts from a root, "A/B" or "A" from any object; active objects only.
        public static GameObject Find(string strPath)
        {
            string[] names = strPath.TrimStart('/').Split('/');
            foreach (GameObject go in strPath.StartsWith("/") ? Host.m_Roots.ToArray() : Host.Scene().ToArray())
            {
                GameObject found = go.name == names[0] ? go : null;
                for (int i = 1; found != null && i < names.Length; i++)
                {
                    Transform t = found.transform.m_Children.Find(c => c.gameObject.name == names[i] && c.gameObject.m_bActive);
                    found = t == null ? null : t.gameObject;
                }
                if (found != null && found.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            m_Components.Add(c);
            Host.Awake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }
        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }
        public Component GetComponent(string strType)
        {
            return m_Components.Find(c => c.GetType().Name == strType);
        }
        public T GetComponentInChildren<T>()
        {
            // Inactive objects are searched too in this stub, unlike Unity, whose
            // GetComponentInChildren by default finds components only on active GameObjects.
            foreach (GameObject go in Host.Tree(this))
            {
                T t = go.GetComponent<T>();
                if (t != null)
                {
                    return t;
                }
            }
            return default(T);
        }

        // Every component's method of that name, private too, with or without the argument.
        public void SendMessage(string strMethod, object oValue = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components.ToArray())
            {
                Host.Call(c, strMethod, oValue);
            }
        }

        public void SetActive(bool bActive)
        {
            Change(() => m_bActive = bActive);
        }
        public void SetActiveRecursively(bool bActive)
        {
            Change(() => Host.Tree(this).ForEach(go => go.m_bActive = bActive));
        }

        // Objects that become active are woken; behaviours that stop being active get OnDisable.
        private void Change(Action change)
        {
            List<GameObject> tree = Host.Tree(this);
            List<bool> was = tree.ConvertAll(go => go.activeInHierarchy);
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                if (was[i] == tree[i].activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in tree[i].m_Components.ToArray())
                {
                    if (was[i] && c is Behaviour b && b.enabled && c.m_bAwoken)
                    {
                        Host.Call(c, "OnDisable", null);
                    }
                    else
                    {
                        Host.Awake(c);
                    }
                }
            }
        }
    }
}
