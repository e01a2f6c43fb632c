// Stand-in for Unity's UnityEngine core objects: Object (fake null, Instantiate, Destroy), GameObject, Component,
// Behaviour, MonoBehaviour (messages by name, coroutines), Transform and RectTransform, and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Core object model. The == operator and the bool conversion treat destroyed objects as null,
    /// Destroy only queues objects for Host.Frame, and GameObject keeps its components and activity
    /// flags. Transform keeps a parent and a child list, with positions and angles combined by
    /// plain addition.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        internal string m_Name;

        public virtual string name { get => m_Name; set => m_Name = value; }
        internal virtual bool Alive => !m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o is not null && o.Alive;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && !Alive;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);
        public static void Destroy(Object obj) { if (obj is not null) Host.s_DestroyQueue.Add(obj); }
        public static void DontDestroyOnLoad(Object target) { (target as GameObject ?? (target as Component)?.gameObject).m_DontDestroy = true; }
    }

    public sealed class GameObject : Object
    {
        internal bool m_DontDestroy;   // kept by Host.Reset, as a scene load keeps it
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal string m_Tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene, bool withTransform = true)
        {
            m_Name = name;
            m_InScene = inScene;
            if (inScene) Host.s_Objects.Add(this);
            // Every GameObject built here gets a RectTransform, unlike Unity, where a new
            // GameObject gets a plain Transform.
            if (withTransform) Attach(new RectTransform());
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (GameObject g = this; ; g = g.m_Transform.m_Parent.m_GameObject)
                {
                    if (!g.m_ActiveSelf || !g.m_InScene || g.m_Destroyed) return false;
                    if (g.m_Transform.m_Parent is null) return true;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value) Lifecycle.ChangeActivation(this, () => m_ActiveSelf = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) is null) AddComponent(req.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Lifecycle.Activate(mb);
            return c;
        }
        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform t) m_Transform = t;
            m_Components.Add(c);
            if (m_InScene && c is MonoBehaviour mb) Host.s_Behaviours.Add(mb);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>
        /// Only the exact name is matched, unlike Unity, which also accepts a slash-separated path
        /// here.
        /// </summary>
        public static GameObject Find(string name) =>
            Host.AllObjects.FirstOrDefault(g => g.m_Name == name && g.activeInHierarchy);
        /// <summary>
        /// Any tag string is accepted, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Host.AllObjects.FirstOrDefault(g => g.m_Tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        internal override bool Alive => !m_Destroyed && m_GameObject is not null && !m_GameObject.m_Destroyed;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_GameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && Messages.Find(mb.GetType(), methodName) != null)
                {
                    received = true;
                    Messages.Send(mb, methodName, value);
                }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject.activeInHierarchy)
                {
                    if (value) Lifecycle.Activate(mb); else Lifecycle.Deactivate(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_OnEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Host.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition, m_LocalEulerAngles, m_LocalScale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            Vector3 world = position;
            Lifecycle.ChangeActivation(m_GameObject, () =>
            {
                if (m_Parent is not null) m_Parent.m_Children.Remove(this);
                else Host.s_Objects.Remove(m_GameObject);
                m_Parent = parent;
                if (parent is not null) parent.m_Children.Add(this);
                else if (m_GameObject.m_InScene) Host.s_Objects.Add(m_GameObject);
                if (parent is not null && parent.m_GameObject.m_InScene != m_GameObject.m_InScene)
                    Lifecycle.SetInScene(m_GameObject, parent.m_GameObject.m_InScene);
            });
            // Only the world position is kept, unlike Unity, which also keeps world rotation and
            // scale when worldPositionStays is true.
            if (worldPositionStays) position = world;
        }

        public void SetAsLastSibling()
        {
            List<Transform> list = m_Parent?.m_Children;
            if (list != null) { list.Remove(this); list.Add(this); }
            else if (Host.s_Objects.Remove(m_GameObject)) Host.s_Objects.Add(m_GameObject);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.m_GameObject.m_Name == part && !c.m_GameObject.m_Destroyed);
                if (t is null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 position
        {
            // World position is the parent's position plus the local one, ignoring parent rotation
            // and scale, unlike Unity, which applies the full parent transform.
            get => m_Parent is null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
            set => m_LocalPosition = m_Parent is null ? value : value - m_Parent.position;
        }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalEulerAngles; set => m_LocalEulerAngles = value; }
        public Vector3 eulerAngles
        {
            // Angles are summed per axis, unlike Unity, which composes the rotations as
            // quaternions; the two agree only for turns about a single axis.
            get => m_Parent is null ? m_LocalEulerAngles : m_Parent.eulerAngles + m_LocalEulerAngles;
            set => m_LocalEulerAngles = m_Parent is null ? value : value - m_Parent.eulerAngles;
        }
        public void Rotate(Vector3 eulers) => m_LocalEulerAngles += eulers;
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// The rect is always centered on the origin, as if the pivot were at the middle, unlike
        /// Unity, where the pivot places the rect.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            // The camera, rotation and scale are ignored and the result is always true, unlike
            // Unity, which can return false when the point misses the rectangle's plane.
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
