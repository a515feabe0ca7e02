// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a plain in-process hierarchy with Unity's lifecycle,
// driven by EngineHost. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _Destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o._Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            var component = original as Component;
            var go = Clone((component != null ? component.gameObject : original as GameObject));
            if (component == null) return go as T;
            var index = Array.IndexOf(component.gameObject.GetComponents<Component>(), component);
            return (T)(Object)go.GetComponents<Component>()[index];
        }
        public static GameObject Instantiate(GameObject original) { return Instantiate<GameObject>(original); }

        static GameObject Clone(GameObject src)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            EngineHost._Deferring++;
            try { copy = CloneTree(src, map); }
            finally { EngineHost._Deferring--; }
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            copy.name = src.name + "(Clone)";
            EngineHost.Refresh(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = src.tag;
            go._ActiveSelf = src._ActiveSelf;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            var rect = src.transform as RectTransform;
            if (rect != null) ((RectTransform)go.transform).sizeDelta = rect.sizeDelta;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src._Components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go._Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform._Children.ToArray())
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            if (src is GameObject || src is Transform) return;
            var b = src as Behaviour;
            if (b != null) ((Behaviour)dst)._Enabled = b._Enabled;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity serializes neither readonly fields nor dictionaries, but here every
                    // public field is copied, as is every field, private ones included, of a class
                    // in a UnityEngine namespace.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true) || (t.Namespace ?? "").StartsWith("UnityEngine");
                    if (!serialized || f.IsDefined(typeof(NonSerializedAttribute), true)) continue;
                    var v = f.GetValue(src);
                    var o = v as Object;
                    Object mapped;
                    if (o != null && map.TryGetValue(o, out mapped)) v = mapped;
                    // Listeners added at run time are not part of the copied object.
                    if (v is Events.UnityEventBase) v = Activator.CreateInstance(v.GetType());
                    // Values are assigned as they are, so a list or array field is shared by the
                    // original and the copy and its elements are not remapped, whereas Unity gives
                    // the copy its own serialized collections.
                    f.SetValue(dst, v);
                }
            }
        }

        public static void Destroy(Object obj) { if (obj) EngineHost._DestroyQueue.Add(obj); }
        /// <summary>
        /// The delay is ignored: the object joins the same end-of-frame queue as Destroy(obj),
        /// while Unity waits t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t) { Destroy(obj); }
        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            var c = obj as Component;
            var go = c != null ? c.gameObject : obj as GameObject;
            // Unity honours this only for a root object and warns otherwise, but here a child's
            // whole root tree is kept.
            if (go) go.transform.root.gameObject._Scene = -1;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost._Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._Components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _Components = new List<Component>();
        internal bool _ActiveSelf = true;
        internal int _Scene;
        Transform _Transform;

        public GameObject(string name = null, params Type[] components)
        {
            this.name = name ?? "New Game Object";
            tag = "Untagged";
            _Scene = SceneManagement.SceneManager._TargetScene;
            _Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _Attach(_Transform);
            EngineHost._Objects.Add(this);
            foreach (var t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public string tag { get; set; }
        public int layer { get; set; }
        public Transform transform { get { return _Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return _ActiveSelf && !_Destroyed && (_Transform.parent == null || _Transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// An object kept by DontDestroyOnLoad gets a default Scene here, with a null name and
        /// buildIndex -1, while in Unity its scene is named DontDestroyOnLoad.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene { get { return SceneManagement.SceneManager._Get(transform.root.gameObject._Scene); } }

        public void SetActive(bool value)
        {
            if (_ActiveSelf == value) return;
            _ActiveSelf = value;
            EngineHost.Refresh(this);
        }

        internal void _Attach(Component c)
        {
            c._GameObject = this;
            _Components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            _Attach(c);
            if (EngineHost._Deferring == 0) EngineHost.Refresh(this);
            else EngineHost._Pending.Add(this);
            return c;
        }

        public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return _Components.Where(c => !c._Destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform._Children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy) return c;
            }
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost._Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object
    {
        internal GameObject _GameObject;
        public override string name { get { return _GameObject.name; } set { _GameObject.name = value; } }
        public GameObject gameObject { get { return _GameObject; } }
        public Transform transform { get { return _GameObject.transform; } }
        public string tag { get { return _GameObject.tag; } set { _GameObject.tag = value; } }
        public T GetComponent<T>() { return _GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool _Enabled = true;
        public bool enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled == value) return;
                _Enabled = value;
                EngineHost.Refresh(gameObject);
                OnEnabledChanged();
            }
        }
        internal virtual void OnEnabledChanged() { }
        public bool isActiveAndEnabled { get { return _Enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _Awoken, _On, _Started;
        internal readonly List<Coroutine> _Routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and logs an error, but here
            // it is created and runs up to its first yield.
            var c = new Coroutine(routine);
            _Routines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine._Done = true; }
        public void StopAllCoroutines() { _Routines.ForEach(c => c._Done = true); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _Children = new List<Transform>();
        Transform _Parent;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }

        internal Transform() { localScale = Vector3.one; }

        public Transform parent { get { return _Parent; } set { SetParent(value); } }
        public Transform root { get { return _Parent == null ? this : _Parent.root; } }
        public Vector3 position
        {
            // World position is the parent's plus the local one, with neither the parent's scale
            // nor any rotation applied as in Unity.
            get { return _Parent == null ? localPosition : _Parent.position + localPosition; }
            set { localPosition = _Parent == null ? value : value - _Parent.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            if (_Parent != null) _Parent._Children.Remove(this);
            _Parent = p;
            if (p != null) p._Children.Add(this);
            if (worldPositionStays) position = world;
            EngineHost.Refresh(gameObject);
        }

        public int childCount { get { return _Children.Count; } }
        public Transform GetChild(int index) { return _Children[index]; }
        /// <summary>
        /// Only a direct child's name is matched, while Unity also takes a slash-separated path.
        /// </summary>
        public Transform Find(string n) { return _Children.FirstOrDefault(c => c.gameObject.name == n); }
        List<Transform> Siblings { get { return _Parent != null ? _Parent._Children : new List<Transform>(); } }
        public int GetSiblingIndex() { return Siblings.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            // A root transform has no sibling list here, so the call does nothing, while Unity
            // reorders roots within their scene.
            if (!s.Remove(this)) return;
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public IEnumerator GetEnumerator() { return _Children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition
        {
            // This is simply the local position, while in Unity it is measured from the anchor
            // reference point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
