// Stands in for the Unity engine: objects, components, the transform tree and Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>Copies the object with its children and components; references into the copied tree point at the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject srcGO = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Engine.holdAwakeCount++;
            GameObject copyGO = CopyTree(srcGO, null, map);
            Engine.holdAwakeCount--;
            copyGO.transform.position = srcGO.transform.position;
            copyGO.transform.rotation = srcGO.transform.rotation;
            foreach (Object copy in map.Values) {
                if (copy is Component comp && !(comp is Transform)) FixReferences(comp, map);
            }
            Engine.AwakeTree(copyGO);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            Transform st = src.transform;
            // The copy keeps the source's name, unlike Unity, whose Instantiate appends "(Clone)".
            GameObject go = new GameObject(src.name, st is RectTransform ? typeof(RectTransform) : null);
            go.activeFlg = src.activeSelf;
            map[src] = go;
            map[st] = go.transform;
            if (st is RectTransform srt) ((RectTransform)go.transform).sizeDelta = srt.sizeDelta;
            if (parent != null) go.transform.AttachTo(parent);
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            foreach (Component comp in src.components) {
                if (comp is Transform) continue;
                Component copy = (Component)comp.MemberwiseClone();
                copy.gameObject = go;
                go.AddCopied(copy);
                map[comp] = copy;
            }
            for (int i = 0; i < st.childCount; i++) CopyTree(st.GetChild(i).gameObject, go.transform, map);
            return go;
        }

        static void FixReferences(Component comp, Dictionary<Object, Object> map)
        {
            comp.CopiedFrom();
            for (Type t = comp.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object v = f.GetValue(comp);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) {
                        f.SetValue(comp, mapped);
                    }
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType())) {
                        Array copyArr = (Array)arr.Clone();
                        for (int i = 0; i < copyArr.Length; i++) {
                            if (copyArr.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) copyArr.SetValue(me, i);
                        }
                        f.SetValue(comp, copyArr);
                    }
                }
            }
        }

        /// <summary>Removes the object at the frame's end.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is queued here, so passing a component does nothing in this stub,
            // unlike Unity, where Destroy on a component removes just that component.
            GameObject go = obj as GameObject;
            if (go != null) Engine.destroyList.Add(go);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlg = true;
        internal bool destroyedFlg = false;
        public Transform transform { get; private set; }

        /// <summary>Pass typeof(RectTransform) for a UI object.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = Array.IndexOf(types ?? new Type[0], typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return activeFlg; } }
        public bool activeInHierarchy { get { return activeFlg && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            activeFlg = value;
            if (value) Engine.AwakeTree(this);
        }

        /// <summary>
        /// The new() constraint means only types with a public parameterless constructor can be
        /// added, unlike Unity, whose AddComponent&lt;T&gt; needs only T : Component.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T comp = new T();
            comp.gameObject = this;
            AddCopied(comp);
            Engine.AwakeTree(this);
            return comp;
        }

        internal void AddCopied(Component comp)
        {
            components.Add(comp);
            Engine.AddComponent(comp);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T t) return t;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal int orderIndex;
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        /// <summary>Lets a copy made by Instantiate drop the state it shares with its original.</summary>
        internal virtual void CopiedFrom() { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakeFlg = false;
        internal bool startFlg = false;
        internal override void CopiedFrom() { awakeFlg = false; startFlg = false; }
    }

    public class Transform : Component
    {
        Transform parentTrans;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentTrans; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string childName)
        {
            // Only direct children are compared by whole name, so a path such as "Stage1/Clear"
            // gives null here, unlike Unity, whose Find follows slash-separated paths.
            foreach (Transform c in children) if (c.name == childName) return c;
            return null;
        }

        internal Vector3 lossyScale { get { return parentTrans == null ? localScale : Vector3.Scale(parentTrans.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTrans == null ? localPosition : parentTrans.position + parentTrans.rotation * Vector3.Scale(parentTrans.lossyScale, localPosition); }
            set
            {
                if (parentTrans == null) { localPosition = value; return; }
                Vector3 p = Quaternion.Inverse(parentTrans.rotation) * (value - parentTrans.position);
                Vector3 s = parentTrans.lossyScale;
                localPosition = new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
            }
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Quaternion rotation
        {
            get { return parentTrans == null ? localRotation : parentTrans.rotation * localRotation; }
            set { localRotation = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            AttachTo(newParent);
            position = pos;
            rotation = rot;
            Vector3 ps = parentTrans == null ? Vector3.one : parentTrans.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        internal void AttachTo(Transform newParent)
        {
            if (parentTrans != null) parentTrans.children.Remove(this);
            parentTrans = newParent;
            if (newParent != null) newParent.children.Add(this);
            Engine.AwakeTree(gameObject);
        }

        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position, Vector3.up); }
    }

    /// <summary>A UI object's transform; its position is in screen pixels and its pivot at its centre.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Rect rect { get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); } }
    }
}
