// Stand-in for the engine's (Unity's) object model: objects, game objects, components,
// behaviours with coroutines, and transforms. It draws nothing; FrameLoop runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal bool destroyed;

        /// <summary>
        /// Immediate here, and no OnDestroy is called; Unity destroys at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.transform.parent = null;
                go.DestroyTree();
            }
            else if (obj is Component)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
                obj.destroyed = true;
            }
        }

        //---------------------------------------------------------
        // Deep copy of a game object (or of the one a component sits on) with its children and
        // components; references inside the copied tree point at the copies.
        //---------------------------------------------------------
        public static Object Instantiate(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(null, copies);
            foreach (Component c in copies.Values.OfType<Component>())
            {
                RemapFields(c, copies);
            }
            FrameLoop.WakeAll();
            return copies[original];
        }

        static void RemapFields(Component c, Dictionary<Object, Object> copies)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    Object o = value as Object;
                    if (o != null && copies.ContainsKey(o))
                    {
                        f.SetValue(c, copies[o]);
                    }
                    else if (value is Array)
                    {
                        Array array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            Object e = array.GetValue(i) as Object;
                            if (e != null && copies.ContainsKey(e))
                            {
                                array.SetValue(copies[e], i);
                            }
                        }
                        f.SetValue(c, array);
                    }
                }
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FrameLoop.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c)).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            FrameLoop.Objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                FrameLoop.WakeAll();
            }
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
            {
                FrameLoop.Behaviours.Add((MonoBehaviour)c);
                FrameLoop.WakeAll();
            }
            return c;
        }

        //---------------------------------------------------------
        // Calls the named method on every behaviour of this object, as the engine does.
        //---------------------------------------------------------
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently; Unity by default reports a
            // message without a receiver as an error.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                mb.Invoke(methodName, value);
            }
        }

        internal void DestroyTree()
        {
            destroyed = true;
            FrameLoop.Objects.Remove(this);
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.DestroyTree();
            }
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copies[this] = copy;
            copies[transform] = copy.transform;
            FrameLoop.Loading++;
            foreach (Component c in components.Skip(1))
            {
                // A shallow copy of every field, public or not, so a List stays shared with the
                // original; Unity copies only serialized fields, lists as new ones.
                Component cc = c.Clone();
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour)
                {
                    FrameLoop.Behaviours.Add((MonoBehaviour)cc);
                }
                copies[c] = cc;
            }
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.parent = parent;
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(copy.transform, copies);
            }
            FrameLoop.Loading--;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        internal Component Clone()
        {
            Component c = (Component)MemberwiseClone();
            c.destroyed = false;
            if (c is MonoBehaviour)
            {
                ((MonoBehaviour)c).ResetLife();
            }
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void ResetLife() { awoken = false; started = false; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Invoke(methodName, value), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { owner = this, name = methodName, routine = routine };
            FrameLoop.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            FrameLoop.Coroutines.RemoveAll(co => co.owner == this && co.name == methodName);
        }

        //---------------------------------------------------------
        // Calls a method by name, public or not, with the value when it takes one.
        //---------------------------------------------------------
        internal object Invoke(string methodName, object value)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == methodName && mi.GetParameters().Length <= 1)
                    .OrderByDescending(mi => mi.GetParameters().Length == (value == null ? 0 : 1))
                    .FirstOrDefault();
                if (m != null)
                {
                    try
                    {
                        return m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value ?? m.GetParameters()[0].DefaultValue });
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            return null;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal float waitUntil;
        internal int frame;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                routine = null;
                FrameLoop.Coroutines.Remove(this);
                return;
            }
            frame = Time.frameCount;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            waitUntil = wait != null ? Time.time + wait.seconds : 0;
        }
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localEulerAngles = Vector3.zero;

        public Transform parent
        {
            get { return parentTransform; }
            // Keeps localPosition, so the world position moves with the new parent; Unity's parent
            // setter keeps the world position.
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
                Vector3 p = parent == null ? value : value - parent.position;
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        /// <summary>
        /// Only adds to localEulerAngles; localRotation stays apart and position ignores both,
        /// unlike Unity, where they are one rotation.
        /// </summary>
        public void Rotate(Vector3 eulerAngles)
        {
            localEulerAngles = localEulerAngles + eulerAngles;
        }
    }
}
