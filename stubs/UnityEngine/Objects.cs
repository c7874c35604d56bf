// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and the attributes the scripts carry). Plain C#, no engine behind it: only what
// the game calls. Objects live in one scene that Host runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>Adding a component also adds the components it requires, as Unity does.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        /// <summary>False once destroyed; a component also needs an object to live on.</summary>
        internal virtual bool Alive { get { return !destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.Alive;
            bool bNull = (object)b == null || !b.Alive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        /// <summary>Destruction happens at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Host.pendingDestroy.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.objects.Where(o => o.Alive && o.activeInHierarchy)
                .SelectMany(o => o is T t ? new[] { t } : o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity allows only tags defined in the
        /// project and reports an error when an undefined one is set or compared.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        /// <summary>
        /// Unity names a GameObject made without a name "New Game Object", not "GameObject" as
        /// here.
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Host.Activated(this);
            if (was && !activeInHierarchy) Host.Deactivated(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null) AddComponent(r.type);
            }
            if (activeInHierarchy) Host.Wake(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => c.Alive && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return components.Where(c => c.Alive).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => c.Alive).OfType<T>().ToArray(); }

        /// <summary>Calls the named method, private ones too, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) Host.Send(m, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal override bool Alive { get { return !destroyed && (object)owner != null && !owner.destroyed; } }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string tag) { return owner.CompareTag(tag); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        /// <summary>
        /// Setting enabled only flips the flag, whereas Unity also calls OnEnable or OnDisable on
        /// the script when it changes on an active object.
        /// </summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isActiveAndEnabled { get { return m_Enabled && Alive && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(routine, this);
            Host.coroutines.Add(c);
            Host.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }
    }

    public sealed class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only direct children with exactly this name are searched, whereas Unity's Transform.Find
        /// also takes a slash-separated path to reach deeper descendants.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are kept and localScale is left as it was, whereas Unity
            // with worldPositionStays also changes the local scale to keep the world scale.
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
            if (!was && gameObject.activeInHierarchy) Host.Activated(gameObject);
            if (was && !gameObject.activeInHierarchy) Host.Deactivated(gameObject);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
            return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
        }

        private static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }
    }

    /// <summary>Copies an object tree the way Unity's Instantiate does.</summary>
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            Host.Activated(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform) && c.Alive))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>Public and [SerializeField] fields, as Unity serializes them.</summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            // Arrays or lists whose elements are themselves arrays or lists pass here too, though
            // Unity does not serialize nested containers, so such fields are copied here but not
            // by Unity's Instantiate.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // A struct from outside the UnityEngine namespace fails here even with [Serializable],
            // so the copy keeps what its constructor gave that field, whereas Unity serializes and
            // copies such structs.
            if (t.IsValueType) return Nullable.GetUnderlyingType(t) == null && t.Namespace == "UnityEngine";
            return t.IsDefined(typeof(SerializableAttribute), false) || typeof(StateMachineBehaviour).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field stays null in the copy, whereas Unity's serializer gives a null
                // field of a [Serializable] class type a new default instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                case ValueType _:
                    return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
                default:
                    object instance = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, instance, map);
                    return instance;
            }
        }
    }
}
